/*
 * Keeps the player's level and experience between runs in a text file of "name=value" lines.
 * DataManager reads the file once when it is constructed, and writes the defaults when the file is
 * absent; later changes to the profile reach the file only through Save. Numbers are written and
 * parsed with the invariant culture, so a file written on one locale reads back the same on
 * another.
 */
using System.Globalization;
using System.IO;

/// <summary>
/// The player's level and experience.
/// </summary>
internal class PlayerProfile
{
    internal int level = 1;
    internal float savedXp;
    internal float neededXp = 100;

    internal int GetLevel()
    {
        return level;
    }
}

/// <summary>
/// Keeps the profile in a file of this machine, one "name=value" a line, between runs.
/// </summary>
internal class DataManager
{
    private string m_path;
    private PlayerProfile m_profile = new PlayerProfile();

    internal DataManager(string a_path)
    {
        m_path = a_path;
        if (!File.Exists(m_path))
        {
            Save();
            return;
        }
        foreach (string line in File.ReadAllLines(m_path))
        {
            string[] pair = line.Split('=');
            // Names other than these three are skipped, which leaves that field at its default.
            if (pair[0] == "level")
            {
                m_profile.level = int.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            else if (pair[0] == "savedXp")
            {
                m_profile.savedXp = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
            else if (pair[0] == "neededXp")
            {
                m_profile.neededXp = float.Parse(pair[1], CultureInfo.InvariantCulture);
            }
        }
    }

    internal PlayerProfile GetProfile()
    {
        return m_profile;
    }

    internal void Save()
    {
        // The folder is created on the first save, and an existing folder is left as it is.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_path)));
        File.WriteAllLines(m_path, new string[]
        {
            "level=" + m_profile.level.ToString(CultureInfo.InvariantCulture),
            "savedXp=" + m_profile.savedXp.ToString(CultureInfo.InvariantCulture),
            "neededXp=" + m_profile.neededXp.ToString(CultureInfo.InvariantCulture)
        });
    }
}
