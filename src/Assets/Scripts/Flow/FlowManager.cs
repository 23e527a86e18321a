/*
 * Drives transitions between the main menu and a running game through one coroutine,
 * LoadScreenCoroutine, which every entry point starts on the static instance set in Awake. The
 * game branch connects as client or host and loads the voxel factory and level scenes additively.
 * It then spawns the player and a networked player, seeds the simulation's cached states and
 * applies a pending save. The menu branch swaps music and loads the menu scene. Quitting runs
 * through ClearGameState, which tears down networking, singletons and static caches before the
 * menu loads again. Static flags such as isQuitting and isSinglePlayerGame carry state across
 * transitions.
 */
using TMPro;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;
using FMOD.Studio;
using UnityEngine.Rendering;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Linq;
using Mirror;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;

public partial class FlowManager : MonoBehaviour
{
    public enum ScreenType
    {
        /// <summary>
        /// Starting value before the first screen load.
        /// </summary>
        Any,
        MainMenu,
        Game,
    }

    public static FlowManager instance;
    public BuildVersionSetting versionSetting;
    public static bool isTransitioning = false;
    public static bool isSinglePlayerGame = true;
    /// <summary>
    /// Blocks repeated quits; set in OnStartQuit and cleared once a game has finished loading.
    /// </summary>
    public static bool isQuitting = false;
    public static string sessionGUID;
    public static bool isReplayMode = false;
    public static bool isEditorDebugMode = false;  // True when running from editor, to reinit settings
    public ScreenType currentScreen = ScreenType.Any;

    [SerializeField] public AudioManager _audioManager = null;
    public FMODAudioSource titleMusic;
    [SerializeField] public InputHandler _inputHandler = null;
    public LevelDefinition curLevel;
    public List<LevelDefinition> altLevels = null;
    /// <summary>
    /// Null for a new game or a client join; otherwise LoadScreenCoroutine applies it after the
    /// scenes and player exist.
    /// </summary>
    [NonSerialized] public SaveState _saveToLoad = null;
    [NonSerialized] public bool _joinAsClient;
    public bool useController;
    public bool _showMultiplayerMenus;
    public static bool shouldShowWarningMessage = false;
    public static bool showingPauseMenu = false;
    /// <summary>
    /// Incremented by each StartNewGame; CustomSaveInfo appends it to save names.
    /// </summary>
    public static int PLAYER_GENERATED_WORLD_COUNT = 0;

    public const string LOADING_SCENE_NAME = "Loading";
    public const string MAIN_MENU_SCENE_NAME = "Main Menu";
    public const string GAME_SCENE_NAME = "Player Scene";
    public const string UI_SCENE_NAME = "UI";
    public const string VOXELAND_SCENE_NAME = "Voxeland Scene";

    public SceneList uiScenes;
    public FMOD.Studio.PARAMETER_ID gameLoadingStatusAudioParamId;
    /// <summary>
    /// Collects chunked save data in LoadInitialSaveDataFromServer.
    /// </summary>
    public readonly List<string> partialMessages = new List<string>();

    public AudioManager audioManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _audioManager;
        }
    }

    public InputHandler inputHandler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _inputHandler;
        }
    }

    public bool showMultiplayerMenus
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Multiplayer menus show when toggled on, or whenever the settings flag is off.
            return _showMultiplayerMenus || !OrangeFertilizerSettings.multiplayerMenus;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // LoadScreen and the other static entry points start their coroutine on this instance, so
        // Awake must run first.
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        LoadScreen(ScreenType.MainMenu);

        // Moved down here. In start since we are listening in startup scene
        gameLoadingStatusAudioParamId = AudioManager.GetParameterIDFromPath(OrangeSaveSystem.gameLoadingStatusAudioParam);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Quit/close the game at any time for testing faster
        if(Input.GetKeyDown(KeyCode.F1) && !FlowManager.isEditorDebugMode)
        {
            FlowManager.instance.OnStartQuit();
        }

        // Runs only on frames whose clock milliseconds are a multiple of 113, which is nine values
        // out of 1000, so adaptation is sparse and depends on the clock.
        if(DateTime.Now.Millisecond % 113 == 0)
            StreamingSystem.AdaptPrecisionToFPS();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool OnStartQuit()
    {
        // Only the first call acts and returns true until a later game load clears isQuitting.
        if (!isQuitting)
        {
            isQuitting = true;
            NetworkManagerNfrGameBased.QuitMultiplayerGame();
            // Single-player clears state and loads the menu directly; otherwise QuitToMainMenu
            // applies its loading guard and shuts networking down.
            if (isSinglePlayerGame)
            {
                ClearGameState();
                LoadScreen(ScreenType.MainMenu);
            }
            else
            {
                QuitToMainMenu();
            }

            if (NetClientSettings.localClient)
            {
                NetClientSettings.localClient.Shutdown();
            }

            return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadScreen(ScreenType targetScreenType, Action callback = null)
    {
        // Each screen load gets a new session id, a reset load state and restarted machine ids
        // before the coroutine runs.
        sessionGUID = System.Guid.NewGuid().ToString();
        StartGameFromVoxelLoad.LastState = SaveState.LoadState.NotLoaded;

        MachineIDManager.ResetID();
        instance.StartCoroutine(instance.LoadScreenCoroutine(targetScreenType, callback));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearGameState()
    {
        // Only if we are quitting to main menu
        OrangeFertilizerSettings.OverrideState = FertilizerSettingsState._NOT_SET;

        PlatformLogInOut.LogOut();

        // To stop multiplayer sessions etc
        NetworkSystemManager.instance.OnCloseGame();
        // Pairs keyboard and mouse back to the input user after networking closes.
        InputUser.PerformPairingWithDevice(Keyboard.current);
        InputUser.PerformPairingWithDevice(Mouse.current);
        MachineManager.ClearFramesSinceLoad();
        SingleActionProcessor.ClearStatics();
        // Disabling stops the simulation's Update ticking, but the object stays alive.
        if (FactorySimManager._instance != null) FactorySimManager._instance.enabled = false;
        MachineManager._instance = null;
        WorldGrid.inst.occupiedCells.Clear();
        VoxelManager.instance.floorMap.Clear();
        if (UIManager.instance != null) Destroy(UIManager.instance.gameObject);
        // Destroy is deferred to the end of the frame, so Player.instance is still set for the
        // next line.
        if (Player.instance != null) Destroy(Player.instance.networkedPlayer.gameObject);
        if (Player.instance != null) Destroy(Player.instance.gameObject);
        if (PlayerQuestSystem.instance != null) Destroy(PlayerQuestSystem.instance.gameObject);
        if (DataMapping._instance != null) Destroy(DataMapping._instance.gameObject);


        AirDynamics.ObjectIsInAir.Clear();
        AirDynamics.objectToGroundRaycastM.Clear();
        AirDynamics.RemoteForcesPerMachine.Clear();

        // clear these anyway
        MainCamera.ClearStatics();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator LoadScreenCoroutine(ScreenType targetScreen, Action callback = null)
    {
        // Recorded before the first yield, so currentScreen already names the target while
        // loading.
        currentScreen = targetScreen;
        LoadingScreenController.instance.OpenPanel();

        yield return new WaitForSeconds(0.25f);
        if (targetScreen == ScreenType.Game)
        {
            if (NetworkConnector.instance == null)
            {
                // A connector is created on demand, with a local lobby connector.
                var connector = new GameObject("NetworkConnector").AddComponent<NetworkConnector>();
                connector.lobbyConnector = connector.gameObject.AddComponent<LocalLobbyConnector>();
            }
            if (_joinAsClient)
            {
                NetworkConnector.ConnectAsClient();
                // A failed client connection backs out to the main menu and ends this load.
                if (!NetworkClient.active)
                {
                    NetworkConnector.Disconnect(false);
                    LoadMainMenu();
                    yield break;
                }
            }
            // Set before any scene loads, so code in those scenes that reads SaveState.current
            // sees this save, or null for a new game.
            SaveState.current = _saveToLoad;
            var voxelFactory = SceneManager.GetSceneByBuildIndex((int)OrangeBuildIndex.VoxelFactorySceneMain);
            // The factory scenes load only once and are reused by later games.
            if(!voxelFactory.IsValid())
            {
                var asyncLoad = SceneManager.LoadSceneAsync((int)OrangeBuildIndex.VoxelFactorySceneMain, LoadSceneMode.Additive);
                while (!asyncLoad.isDone)
                {
                    yield return null;
                }
                asyncLoad = SceneManager.LoadSceneAsync((int)OrangeBuildIndex.VoxelFactorySceneFXMesh, LoadSceneMode.Additive);
                while (!asyncLoad.isDone)
                {
                    yield return null;
                }
            }
            SetCurrentLevelByName("Generic");
            // The level scene is loaded additively on every game load.
            var asyncLoadLev = SceneManager.LoadSceneAsync("Generic", LoadSceneMode.Additive);
            while (!asyncLoadLev.isDone)
            {
                yield return null;
            }
            if (curLevel.useVoxelData)
            {
                VoxelManager.instance.LoadLevelTerrain(curLevel);
            }
            PropStreaming.PropStreamer.PlaceLevelProps(curLevel);


            yield return new WaitForSeconds(0.5f); // Wait for boxophobic to add slightly more wind as well

            PlayerInventoryController.instance.needsInitialization = true;
            PlayerInventoryController.instance.InitializeStartingItems();

            // New GameObjects go into the active scene, so this must come before the player and UI
            // are spawned.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(curLevel.sceneName));

            // Needs to happen after starting terrain scene is there
            RenderSettings.sun = (GameObject.Find("Main Directional Light") ?? new GameObject("Main Directional Light", typeof(Light))).GetComponent<Light>();
            yield return null;

            if (curLevel.useVoxelData) 
            {
                yield return MachinePlacementPreviewController.instance.SetupPreviewers();
            }

            // Spawn player (but not input)
            yield return Player.SpawnPlayer();
            // Captured before hosting, for the cube spawn offset below.
            var spawnPlayerPosition = Player.instance.transform.position;
            if (!_joinAsClient)
            {
                NetworkConnector.ConnectAsHost();
            }
            // If spawning gave no networked player, one is wired to the local connection by hand
            // and its server, client and local-player callbacks run in that order, with the
            // inventory copied before the local-player callback.
            if (Player.instance.networkedPlayer == null)
            {
                var networkedPlayer = new GameObject("NetworkedPlayer", typeof(NetworkIdentity)).AddComponent<NetworkedPlayer>();
                networkedPlayer.connection = NetworkServer.localConnection;
                networkedPlayer.NetworkID = networkedPlayer.netId.ToString();
                NetworkServer.localConnection.identity = networkedPlayer.netIdentity;
                networkedPlayer.OnStartServer();
                networkedPlayer.OnStartClient();
                networkedPlayer.serverInventory.myInv.CopyFrom(ref Player.instance.inventory.myInv);
                networkedPlayer.OnStartLocalPlayer();
                Player.instance.networkedPlayer = networkedPlayer;
            }
            if (PlayerQuestSystem.instance == null)
            {
                GameManager.instance.PlayerQuestSystem = new GameObject("PlayerQuestSystem").AddComponent<PlayerQuestSystem>();
            }
            if (UIManager.instance == null)
            {
                UIManager.Create();
            }

            if (curLevel.useVoxelData)
            {
                yield return ConstructionProgressManager.instance.SpawnPlayerObjectTray();

                // Same sequence of opening panel at start
                InventoryHud.instance.isOpen = true;
                InventoryHud.instance.SetConstructionSetToDefaultIfInConstruction();
            }

            // Build cached states
            CreateStartingCachedStates();

            if (curLevel.levelIsVoxelFactory)
            {
                if (curLevel.sceneIndex == 0)
                {
                    // In the first voxel factory scene, cubes spawn at (15, 1, 6) from the player.
                    SpawnPointChecker.SpawnCubes(spawnPlayerPosition + new Vector3(15, 1, 6));

                    // Rules are relaxed only while the scanners settle and are restored right
                    // after.
                    OrangeFertilizerSettings.OverrideState = FertilizerSettingsState.GAME_LOAD_NO_RULES_ENFORCEMENT;

                    yield return PlayerInventoryController.instance.TrackUntilScannersFreezeItem();

                    OrangeFertilizerSettings.OverrideState = FertilizerSettingsState._NOT_SET;
                }
            }
            else
            {
                if(FactorySimManager.instance != null)
                {
                    // Destroy takes effect at the end of the frame, so the yield lets it finish
                    // before inventory setup.
                    Destroy(FactorySimManager.instance.gameObject);
                    yield return null;
                }

                yield return InitializeInventoryAndPrebuiltMachines(_saveToLoad != null);
            }

            // A save is applied only after cached states exist: buildings first, then general
            // load, inventory mirror, quests, transit batches and scan, detection and recipe
            // states.
            if (_saveToLoad != null)
            {
                _saveToLoad.GenerateBuildingsOnLoad();
                _saveToLoad.OnLoad();
                Player.instance.networkedPlayer.serverInventory.myInv.CopyFrom(ref Player.instance.inventory.myInv);
                PlayerQuestSystem.instance.LoadQuestState(_saveToLoad.questTracking);
                _saveToLoad.GenerateTransitBatchesOnLoad();
                _saveToLoad.UpdateScannableStatesOnLoad();
                _saveToLoad.UpdateDetectionStatesOnLoad();
                _saveToLoad.ToggleFindableRecipesOnLoad();
            }

            NetworkManagerNfrGameBased.PerformBuildBasedAction(BuildVersionSetting.BuildEnabledState.StartSimWorldOnStart, delegate { },
                delegate { FactorySimManager.instance.enabled = true; CreateStartingCachedStates(); });
            isQuitting = false;
        }
        else if (targetScreen == ScreenType.MainMenu)
        {
            // Fading to an empty event reference silences gameplay music; the returned coroutine
            // may be null.
            var splitCoroutine = GameplayMusicController.instance.FadeOutCurrentEventAndPlayEvent(new FMODUnity.EventReference());
            if (splitCoroutine != null)
            {
                yield return splitCoroutine;
            }

            PlayMainMenuMusic();
            yield return new WaitForSeconds(0.25f);
            var asyncLoad = SceneManager.LoadSceneAsync(MAIN_MENU_SCENE_NAME, LoadSceneMode.Additive);
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
            MainMenuUI.instance.enabled = true;
        }

        tk2dCamera.Instance.EnableViewportClipping(true);

        LoadingScreenController.instance.ClosePanel();

        // Cleared here but not set anywhere in this class.
        isTransitioning = false;

        yield return null;

        // Voxel processing is re-enabled one frame after the panel closes.
        VoxelSettings.instance.enabled = true;
        VoxelSettings.instance.autoRunTask = true;

        if (callback != null)
        {
            callback();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator EmergencyRefreshVoxels()
    {
        // Unloading the menu scene is started and not awaited.
        SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(MAIN_MENU_SCENE_NAME));
        VoxelSettings vox = VoxelSettings.instance;
        vox.enabled = false;
        vox.gameObject.SetActive(false);
        // Toggling the object re-runs its disable and enable callbacks.
        vox.gameObject.SetActive(true);

        vox._vlandComponent.enabled = false;
        vox.enabled = true;
        foreach (var child in vox.worldChildrenHolder.GetComponentsInChildren<Voxeland5.Voxeland>())
        {
            child.enabled = true;
        }

        yield return null;

        vox._vlandComponent.enabled = true;

        yield return null;
        // Waits every frame until the main block map is generated, with no timeout.
        while (!vox.mainBlockMap.isGenerated)
        {
            yield return null;
        }

        foreach (var child in vox.worldChildrenHolder.GetComponentsInChildren<Voxeland5.Voxeland>())
        {
            child.enabled = false;
        }

        yield return null;
        
        vox.UpdateInstantly(0, 0, false, -1);
        // Hole data is locked after the instant update.
        vox.Voxels.holes.locked = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator InitializeInventoryAndPrebuiltMachines(bool hasSaveFile)
    {
        // Starting machines are placed only for new games on voxel levels, while the fresh
        // inventory is set up for every voxel level.
        if (!hasSaveFile && curLevel.useVoxelData)
        {
            yield return TutorialMachinePlacer.PlaceStartingMachines();
        }

        if(curLevel.useVoxelData)
        {
            yield return MachineManager.instance.inventory.InitFreshInventory();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleShowMultiplayer()
    {
        _showMultiplayerMenus = !_showMultiplayerMenus;
        ScreensController.RefreshMainMenu();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool LoadInitialSaveDataFromServer(string partialData, int index, int numTotal)
    {
        var builder = GenericSimPacket.messageBuilder.PartMessage;
        // Chunk 0 resets the buffers; with numTotal 3, chunks 0, 1 and 2 arrive and only chunk 2
        // assembles, parses and returns true.
        if (index == 0)
        {
            partialMessages.Clear();
            builder.ClearMessage();
        }
        builder.Encode(partialData, index, numTotal);

        if (index == numTotal - 1)
        {
            builder.ExtractIntoBuffer(partialMessages);
            var str = string.Join(string.Empty, partialMessages);
            _saveToLoad = SaveState.ReadFromString(str);
        }

        return index == numTotal - 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void QuitToMainMenu(bool shouldAutosave = false)
    {
        // Ignored while a game is loading.
        if(!GameManager.isLoading)
        {
            // Remove paused state
            showingPauseMenu = false;
            Player.instance.isPaused = false;
            PauseMenuController.instance.ClosePanel();

            instance._saveToLoad = null;
            BasePanelController.CloseAllCurrent();
            isSinglePlayerGame = true;  // Doing so that enemies/environment do AI, when loading next game
            if(shouldAutosave)
            {
                // Autosave runs before teardown, while game state still exists.
                SaveState.AutoSave();
                LoadMainMenu();
            }
            else
            {
                LoadMainMenu();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadMainMenu()
    {
        NetClientSettings.shouldDisconnect = false;

        // Client, server and local client are all shut down before game state is cleared.
        if (NetworkClient.active)
        {
            NetworkClient.Disconnect();
        }

        if (NetworkServer.active)
        {
            NetworkServer.Shutdown();
        }

        if (NetClientSettings.localClient != null)
        {
            NetClientSettings.localClient.Shutdown();
            NetClientSettings.localClient = null;
        }

        if (NetClientSettings.tempClient != null)
        {
            NetClientSettings.tempClient.Disconnect();
        }

        ClearGameState();
        LoadScreen(ScreenType.MainMenu);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void PlayMainMenuMusic()
    {
        GameplayMusicController.instance.FadeOutCurrentMusicAndPlayEvent(instance.titleMusic.eventReference);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadSaveGame(SaveState loadingState, Action callback = null, bool asClient = false)
    {
        // Tech tree state is initialised and read from the save before the coroutine starts, so it
        // is ready before the scenes load.
        sessionGUID = System.Guid.NewGuid().ToString();

        MachineIDManager.ResetID();
        new GameObject("GameLogic").AddComponent<GameLogic>().ResetGameState();
        MachineManager.instance.techTreeState.Init();
        MachineManager.instance.techTreeState.ReadSaveState(loadingState.techTree);
        instance._saveToLoad = loadingState;
        instance._joinAsClient = asClient;
        instance.StartCoroutine(instance.LoadScreenCoroutine(ScreenType.Game, callback));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StartNewGame(Action callback = null)
    {
        sessionGUID = System.Guid.NewGuid().ToString();
        // Bumps the world count that save names include.
        PLAYER_GENERATED_WORLD_COUNT++;
        new GameObject("GameLogic").AddComponent<GameLogic>().ResetGameState();
        MachineManager.instance.techTreeState.Init();

        instance._saveToLoad = null;
        instance._joinAsClient = false;
        instance.StartCoroutine(instance.LoadScreenCoroutine(ScreenType.Game, callback));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void JoinGameAsClient(Action callback = null)
    {
        sessionGUID = System.Guid.NewGuid().ToString();

        // Unlike the other entry points, joining resets neither game logic nor the tech tree.
        instance._saveToLoad = null;
        instance._joinAsClient = true;
        instance.StartCoroutine(instance.LoadScreenCoroutine(ScreenType.Game, callback));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SetCurrentLevelByName(string name)
    {
        if(name == curLevel.name)
        {
            // Matching the current level keeps it without searching altLevels.
            return true;
        }

        foreach(var level in altLevels)
        {
            if(level.name == name)
            {
                curLevel = level;
                return true;
            }
        }

        // On failure curLevel stays unchanged.
        Debug.LogError($"Could not set level to {name}");
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateStartingCachedStates()
    {
        var sim = FactorySimManager.instance;
        if (sim == null || MachineManager.instance == null)
        {
            return;
        }

        sim.Reset();
        // After Reset, every ring slot receives a clone of the live MachineManager, so all
        // snapshots start identical.
        for (int i = 0; i < sim.machineManagers.Length; ++i)
        {
            MachineManager.instance.CloneTo(ref sim.machineManagers[i]);
        }
    }
}
