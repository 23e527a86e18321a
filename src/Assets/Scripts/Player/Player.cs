/*
 * Holds the local player as a static singleton plus references to its components, cameras and UI.
 * SpawnPlayer builds the player object at runtime when none exists. It adds components, cameras
 * and inactive child objects for interaction and movement, runs Init, sets up crafting and
 * registers the player with GameManager. It then grants starting items and creates one equipment
 * object for each equippable resource type in the inventory, plus the radar info, that is not yet
 * registered. The class also keeps health, toolbar lock state, equip handling and headlamp
 * toggling.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class Player : MonoBehaviour
{
    #region variables
    /// <summary>
    /// Assigned in both Awake and Init, so the most recently woken or initialized player wins.
    /// </summary>
    public static Player _instance;

    public PlayerInteraction interaction;
    public PlayerData data;
    public PlayerCrafting crafting;
    public PlayerEquipment equipment;
    public PlayerAudio audio;
    public PlayerToolbar toolbar;
    public PlayerOmniseeker omniseeker;
    public Camera cam;
    public Camera drawOverCam;
    public PlayerFirstPersonController fpcontroller;
    public FirstPersonCameraController camController;
    public PlayerIK ik;
    public PlayerBuilder builder;
    public GridManager grid;
    public PlayerCheats cheats;
    public PlayerInspector inspector;
    public DJManager djManager;
    public OverlayModeManager overlayMode;

    [NonSerialized]
    public List<GameObject> toCleanupOnExit;

    public Transform uiParent;
    public Camera uiCamera;
    public MapCameraController mapCam;
    public Camera upgenMaskCam;
    public Camera upGradientCam;
    public Camera outlineCam;
    public Camera armsCam;
    public Camera stillCam;
    public OutlinePostProcess outlinePrePassCam;

    public AltInputHandler altPlayerInput;

    public PlayerInventory inventory => data.inventory;

    /// <summary>
    /// Searches children, including inactive ones, on every access.
    /// </summary>
    public TerrainManipulator manipulator => GetComponentInChildren<TerrainManipulator>(true);

    public NetworkedPlayer networkedPlayer;

    public Headlamp headlamp;

    /// <summary>
    /// Floors each axis, so (1.7, -0.2, 3.0) becomes (1, -1, 3).
    /// </summary>
    public Vector3Int voxelPos => Vector3Int.FloorToInt(transform.position);

    public PlayerPersonalVehicleController serverPlayerPersonalVehicleController = new PlayerPersonalVehicleController();

    public static Player instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _instance; }
    }

    #endregion

    #region initialization
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        Debug.Log("<color=purple>Initting player.</color>");
        _instance = this;
        //Initialize Components
        data = this.gameObject.AddComponent<PlayerData>();
        cheats = this.gameObject.AddComponent<PlayerCheats>();
        // builder, toolbar, omniseeker and audio must already be assigned; SpawnPlayer adds them
        // before calling Init.
        builder.Init();
        toolbar.Init();

        omniseeker.Init();
        audio.Init();

        drawOverCam.enabled = false;
    }
    #endregion


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroyPlayer()
    {
        Destroy(gameObject);
        FlowManager.LoadMainMenu();
    }

    public Scanner scanner;

    public InventoryGridUI full_UI;
    public InventoryGridUI base_UI;

    public bool isPaused;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static System.Collections.IEnumerator SpawnPlayer()
    {
        // The object is built only when no player exists, but the starting items and equipment
        // setup below run either way.
        if (_instance == null)
        {
            var playerObject = new GameObject("Player");
            var player = playerObject.AddComponent<Player>();
            player.crafting = playerObject.AddComponent<PlayerCrafting>();
            player.equipment = playerObject.AddComponent<PlayerEquipment>();
            playerObject.AddComponent<PlayerState>();
            playerObject.AddComponent<WorldInteractionController>();
            player.builder = playerObject.AddComponent<PlayerBuilder>();
            player.toolbar = playerObject.AddComponent<PlayerToolbar>();
            player.omniseeker = playerObject.AddComponent<PlayerOmniseeker>();
            // First ResourceRadarInfo among the defined resources, or null if there is none.
            player.omniseeker.info = GameDefines.instance.resources.OfType<ResourceRadarInfo>().FirstOrDefault();
            player.audio = playerObject.AddComponent<PlayerAudio>();
            player.altPlayerInput = playerObject.AddComponent<AltInputHandler>();
            player.grid = BuildingManager.instance.gm;
            player.cam = new GameObject("Main Camera").AddComponent<Camera>();
            player.cam.transform.SetParent(playerObject.transform);
            player.drawOverCam = new GameObject("Draw Over Camera").AddComponent<Camera>();
            player.drawOverCam.transform.SetParent(player.cam.transform);
            player.Init();
            player.crafting.Init(player.inventory, true);
            player.crafting.craftingQueue = new CraftingQueue();
            player.crafting.craftingQueue.Init(player.crafting, player.inventory);
            GameManager.instance.ReferencedPlayer = player;
            GameManager.instance.cheats = player.cheats;
            GameManager.instance.grid = player.grid;
            GameManager.instance.playerDigger = playerObject.AddComponent<PlayerDigger>();
            // The digger fills with the first material of the current biome.
            GameManager.instance.playerDigger.playerFillMaterial = FlowManager.instance.curLevel.biome.materials[0];
            var interactionObject = new GameObject("Interaction");
            // The child is created inactive, so Unity does not run Awake on the components added
            // to it until it is activated.
            interactionObject.SetActive(false);
            interactionObject.transform.SetParent(playerObject.transform);
            player.interaction = interactionObject.AddComponent<PlayerInteraction>();
            var controllerObject = new GameObject("FirstPersonController");
            controllerObject.SetActive(false);
            controllerObject.transform.SetParent(playerObject.transform);
            player.fpcontroller = controllerObject.AddComponent<PlayerFirstPersonController>();
        }
        PlayerInventoryController.instance.InitializeStartingItems();
        // The radar info is appended even if it is null; a null fails the type check below and is
        // skipped.
        foreach (ResourceInfo info in _instance.inventory.myInv.GetAllResourceTypes().Append(_instance.omniseeker.info))
        {
            // Skips non-equippable types and types already in equipmentLookup; a null lookup
            // counts as nothing registered.
            if (!(info is EquippableResourceInfo equippable) || (_instance.equipment.equipmentLookup != null && _instance.equipment.equipmentLookup.ContainsKey(info)))
            {
                continue;
            }
            // Only pickaxe and scanner parts are stored on fields; other types map to null and are
            // skipped.
            Equipment part = equippable switch
            {
                PickaxeInfo => _instance.equipment._pickaxe = new GameObject(info.name).AddComponent<Pickaxe>(),
                ScannerInfo => _instance.scanner = new GameObject(info.name).AddComponent<Scanner>(),
                TerrainManipulatorInfo => new GameObject(info.name).AddComponent<TerrainManipulator>(),
                ResourceRadarInfo => new GameObject(info.name).AddComponent<ResourceRadar>(),
                _ => null
            };
            if (part == null)
            {
                continue;
            }
            part.transform.SetParent(_instance.transform);
            part._info = equippable;
            equippable.owner = _instance;
            if (part is Pickaxe pickaxe)
            {
                pickaxe.effectsXfm = new GameObject("Effects").transform;
                pickaxe.effectsXfm.SetParent(part.transform);
            }
            if (part is Scanner scanner)
            {
                scanner.mask = part.gameObject.AddComponent<CanvasGroup>();
            }
            // Each part gets an inactive empty Model child.
            part.mainObj = new GameObject("Model");
            part.mainObj.transform.SetParent(part.transform);
            part.mainObj.SetActive(false);
            _instance.equipment.RegisterEquipment(part);
        }
        yield return null;
    }

    public static Player otherPlayer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Returns the first Player that is not the singleton, or the singleton when it is the
            // only one.
            foreach (Player player in FindObjectsOfType<Player>())
            {
                if (player != _instance)
                {
                    return player;
                }
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TriggerMultiSoundSystem(MultiSoundDistributionSystem soundSystem)
    {
        AudioSource[] sources = soundSystem.GetComponentsInChildren<AudioSource>();
        if (sources.Length > 0)
        {
            // Plays one randomly chosen child source; the int overload of Random.Range excludes
            // the upper bound, so every index is valid.
            sources[UnityEngine.Random.Range(0, sources.Length)].Play();
        }
    }

    public bool hasToolbarLock;
    public ResourceInfo toolbarUnlockInfo;

    public const float MAX_HP = 100f;
    public float health = MAX_HP;

    /// <summary>
    /// Zero or negative health counts as dead.
    /// </summary>
    public bool isDead => health <= 0f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetMaxHp()
    {
        return MAX_HP;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEquipResource(int resId)
    {
        ResourceInfo info = SaveState.GetResInfoFromId(resId);
        crafting.lastItemEquipped = info;
        // Every equipped id updates lastItemEquipped, but only equippable resources are marked
        // equipped and given an owner.
        if (info is EquippableResourceInfo equippable)
        {
            equippable.equipped = true;
            equippable.owner = this;
            equippable.equippableItem = new EquippableItem { owner = this };
            equippable.OnEquip();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ServerEquipmentToggle_RPC(uint playerNetId, bool turnOn)
    {
        if (turnOn)
        {
            headlamp.TurnOn();
        }
        else
        {
            headlamp.TurnOff();
        }
    }
}
