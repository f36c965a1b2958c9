using System;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The start of the game: Awake builds the managers and enters the first game mode; Update
    /// ticks them every frame.
    /// </summary>
    public class GameRoot : MonoBehaviour
    {
        /// <summary>
        /// The app: "InstantTennisMenuGameMode" on the TV, "MenuDeviceGameMode" on the phone.
        /// </summary>
        public string firstGameMode = "InstantTennisMenuGameMode";

        /// <summary>
        /// The TV's room, address:port: the TV hosts it there and the phones search for it there.
        /// TENNIS_ROOM in the environment gives it; by default it is on this machine's loopback.
        /// </summary>
        public string roomAddress = Environment.GetEnvironmentVariable("TENNIS_ROOM") ?? "127.0.0.1:47100";

        /// <summary>
        /// Where the player's profile is kept between runs.
        /// </summary>
        public string profilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TennisGame", "profile.txt");

        internal InputManager InputManager;
        internal UIManager uiManager;
        internal AudioManager audio;
        internal GameManager gameManager;
        internal DataManager DataManager;
        internal GameSetupData GameDataManager;
        internal AmazonStoreBase store;
        internal MovementController MovementController;
        internal NetworkManager NetworkManager;
        internal MotionInputModule inputModule = new MotionInputModule();

        private void Awake()
        {
            ServiceLocator<GameRoot>.Instance = this;
            GameDataManager = new GameSetupData();
            GameDataManager.Load(Path.Combine(AppContext.BaseDirectory, "GameData.txt"));
            DataManager = new DataManager(profilePath);
            InputManager = new InputManager();
            audio = new AudioManager(transform);
            uiManager = new UIManager(transform);
            gameManager = new GameManager(transform);
            // The game names no item to sell.
            store = AmazonIAPManager.isPresent ? new AmazonStoreListener(new string[0]) : new AmazonStoreFallback(new string[0]);
            MovementController = new MovementController();
            NetworkManager = new NetworkManager(roomAddress);
            // A boot scene with an EntryPoint enters the first game mode when it is done.
            if (GetComponentInChildren<EntryPoint>() == null)
            {
                gameManager.SwitchMode(firstGameMode);
            }
        }

        private void Update()
        {
            InputManager.Update();
            MovementController.Update();
            NetworkManager.Update();
        }

        private void OnDestroy()
        {
            NetworkManager.Close();
        }
    }
}
