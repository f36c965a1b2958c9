using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Game;

/// <summary>
/// The sockets between the phones and the TV, at the room address of GameRoot: the TV hosts the
/// room there (a TCP listener, and a UDP socket on the same port that answers the phones'
/// searches); a phone searches, then connects to the TV that answered. Both sides read their
/// sockets once a frame and hand each line to the TennisRoom.
/// </summary>
internal class NetworkManager
{
    private const string SearchMessage = "SearchForServer";
    private const string AnswerMessage = "Room";

    /// <summary>
    /// The key of the phone's connection to the TV.
    /// </summary>
    internal const int TvId = -1;

    /// <summary>
    /// Asked for before a search; the room is on this machine, so there is no proxy to go round.
    /// </summary>
    internal bool BypassProxy;

    /// <summary>
    /// The phone is connected to the room, with the client id the TV gave it.
    /// </summary>
    internal Action<int> OnConnectionSuccess;

    internal TennisRoom TennisRoom;

    private IPEndPoint m_roomEndPoint;
    private TcpListener m_listener;
    private UdpClient m_udp;
    private Dictionary<int, Connection> m_connections = new Dictionary<int, Connection>();
    private int m_nextClientId;

    internal NetworkManager(string a_roomAddress)
    {
        m_roomEndPoint = IPEndPoint.Parse(a_roomAddress);
        TennisRoom = new TennisRoom(this);
    }

    /// <summary>
    /// The connected phones' client ids, on the TV.
    /// </summary>
    internal List<int> ClientIds
    {
        get { return new List<int>(m_connections.Keys); }
    }

    /// <summary>
    /// The TV opens its room, if it is not open yet.
    /// </summary>
    internal void Host()
    {
        if (m_listener == null)
        {
            m_listener = new TcpListener(m_roomEndPoint);
            m_listener.Start();
            m_udp = new UdpClient(m_roomEndPoint);
        }
    }

    /// <summary>
    /// The phone asks at the room address whether a TV is there.
    /// </summary>
    internal void SearchForServer()
    {
        if (m_udp == null)
        {
            m_udp = new UdpClient(m_roomEndPoint.AddressFamily);
        }
        byte[] message = Encoding.ASCII.GetBytes(SearchMessage);
        m_udp.Send(message, message.Length, m_roomEndPoint);
    }

    internal void StopSearch()
    {
        if (m_listener == null && m_udp != null)
        {
            m_udp.Close();
            m_udp = null;
        }
    }

    /// <summary>
    /// Sends a line on that connection: a phone's on the TV, TvId on the phone.
    /// </summary>
    internal void Send(int a_clientId, string a_line)
    {
        Connection connection;
        if (m_connections.TryGetValue(a_clientId, out connection))
        {
            connection.Send(a_line);
        }
    }

    /// <summary>
    /// Once a frame: takes the new phones and answers the searches on the TV, connects to the TV
    /// that answered on the phone, and hands on every line received. A phone that loses the TV
    /// has lost its network.
    /// </summary>
    internal void Update()
    {
        while (m_listener != null && m_listener.Pending())
        {
            int clientId = m_nextClientId++;
            m_connections[clientId] = new Connection(m_listener.AcceptSocket());
            Send(clientId, "OnConnectionSuccess " + clientId);
        }
        while (m_udp != null && m_udp.Available > 0)
        {
            IPEndPoint sender = null;
            string message = Encoding.ASCII.GetString(m_udp.Receive(ref sender));
            if (m_listener != null && message == SearchMessage)
            {
                byte[] answer = Encoding.ASCII.GetBytes(AnswerMessage);
                m_udp.Send(answer, answer.Length, sender);
            }
            else if (m_listener == null && message == AnswerMessage && !m_connections.ContainsKey(TvId))
            {
                Socket socket = new Socket(sender.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(sender);
                m_connections[TvId] = new Connection(socket);
            }
        }
        foreach (KeyValuePair<int, Connection> connection in new List<KeyValuePair<int, Connection>>(m_connections))
        {
            string line;
            while ((line = connection.Value.ReadLine()) != null)
            {
                TennisRoom.Receive(connection.Key, line);
            }
            if (connection.Value.IsClosed)
            {
                m_connections.Remove(connection.Key);
                connection.Value.Close();
                if (connection.Key == TvId)
                {
                    ServiceLocator<GameRoot>.Instance.InputManager.SetNetworkStatus(false);
                }
                else
                {
                    TennisRoom.OnClientLeft(connection.Key);
                }
            }
        }
    }

    internal void Close()
    {
        foreach (Connection connection in m_connections.Values)
        {
            connection.Close();
        }
        m_connections.Clear();
        if (m_listener != null)
        {
            m_listener.Stop();
        }
        if (m_udp != null)
        {
            m_udp.Close();
        }
    }

    /// <summary>
    /// One TCP connection, read without waiting: the bytes come in, the lines go out.
    /// </summary>
    private class Connection
    {
        private Socket m_socket;
        private StringBuilder m_received = new StringBuilder();

        internal bool IsClosed;

        internal Connection(Socket a_socket)
        {
            m_socket = a_socket;
            m_socket.NoDelay = true;
        }

        internal void Send(string a_line)
        {
            try
            {
                m_socket.Send(Encoding.UTF8.GetBytes(a_line + "\n"));
            }
            catch (SocketException)
            {
                IsClosed = true;
            }
        }

        /// <summary>
        /// The next whole line received, or null.
        /// </summary>
        internal string ReadLine()
        {
            try
            {
                while (!IsClosed && m_socket.Poll(0, SelectMode.SelectRead))
                {
                    byte[] bytes = new byte[m_socket.Available];
                    // Readable with nothing to read: the other side closed.
                    IsClosed = bytes.Length == 0;
                    m_received.Append(Encoding.UTF8.GetString(bytes, 0, m_socket.Receive(bytes)));
                }
            }
            catch (SocketException)
            {
                IsClosed = true;
            }
            string received = m_received.ToString();
            int end = received.IndexOf('\n');
            if (end < 0)
            {
                return null;
            }
            m_received.Remove(0, end + 1);
            return received.Substring(0, end);
        }

        internal void Close()
        {
            m_socket.Close();
        }
    }
}
