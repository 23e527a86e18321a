/*
 * Drives the visible body of a networked player. Synced color, visibility and name values trigger
 * hooks that recolor the skinned meshes, toggle child objects and rebuild the rich-text name
 * label. A set of voxel offsets is built from the meshes. For the local player, each LateUpdate
 * after movement writes those offsets around the player's position into VoxelPool and commits
 * them, and they are returned when the object is destroyed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Mirror;
using System.Runtime.CompilerServices;
using TMPro;

public class NetworkedThirdPerson : NetworkBehaviour
{
    public GameObject[] togglableObjects;
    public TextMeshPro nameDisplay;

    public List<PlayerColorPalette> colors;

    [SyncVar(hook = "SetColorPalette")]
    public PlayerColorPalette networkColor = new PlayerColorPalette { suitColor = new Color(.85f,.85f,.85f), stripeColor1 = new Color(0f,0f,0f) };

    [SyncVar(hook = "DisplayPlayer")]
    public bool displayModel;

    [SyncVar(hook = "DisplayName")]
    public string displayNameRaw;

    public string displayNameRichText
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            Color clr = networkColor.suitColor;

            // Each channel is scaled to 0-255 and truncated, for example a suit color of (1, 0.5,
            // 0, 1) becomes <color=#FF7F00FF>, since 127.5 truncates to 127.
            return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", 
                (byte)(clr.r * 255f), 
                (byte)(clr.g * 255f), 
                (byte)(clr.b * 255f), 
                (byte)(clr.a * 255f), 
                displayNameRaw);
        }
    }

    public SkinnedMeshRenderer[] meshes;

    public HashSet<Vector3Int> _playerVoxels;

    public HashSet<Vector3Int> playerVoxels
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _playerVoxels;
        }
    }

    public Vector3 previousPlayerPosition;

    [Header("Player Voxels")]
    [SerializeField]
    public float playerVoxelRadius = 2f;

    [SerializeField]
    public CapsuleCollider bodyCollider;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // Only the local player's body follows the local Player transform and camera.
        if(isLocalPlayer)
            UpdatePosition(Player._instance.transform, Player._instance.camController.transform);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _playerVoxels = new HashSet<Vector3Int>();

        previousPlayerPosition = Vector3.zero;

        // Offsets from all meshes are merged, so positions shared by several meshes appear once.
        foreach(var mesh in meshes)
        {
            _playerVoxels.UnionWith(mesh.sharedMesh.GetVoxelsForRenderer(playerVoxelRadius));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePosition(Transform otherTransform, Transform lookTarget)
    {
        Vector3 positionalDifference = (otherTransform.position - previousPlayerPosition);

        // Any nonzero movement triggers the voxel update; frames without movement skip it.
        if (positionalDifference.magnitude > 0)
        {
            Vector3[] _voxelDifferences = _playerVoxels.ToVector3Arr();

            // There is only a default branch, so every structure value, including null, takes the
            // same path.
            switch (BuildModeUI._instance?.currentStructure)
            {
                default:
                    VoxelPool.GetVoxelsAroundWorld(otherTransform.position, playerVoxelRadius);// get voxel before putting
                    for (int i = 0; i < _voxelDifferences.Length; i++)
                    {
                        Vector3 temp = otherTransform.position + _voxelDifferences[i];
                        // Writes -1 at each body offset relative to the current player position.
                        VoxelPool.SetVoxel(temp, -1);
                    }
                    VoxelPool.PutVoxelPool();
                    break;
            }
        }

        // Stored every frame so the next frame compares against this position.
        previousPlayerPosition = otherTransform.position;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetColorPalette(PlayerColorPalette oldColor, PlayerColorPalette newColor)
    {
        foreach (SkinnedMeshRenderer mesh in meshes)
        {
            // Palette mapping: glove color to skin, suit color to shirt, first stripe color to
            // pants.
            FlatColoredMeshInstance.recolorSkinnedMesh(new FlatColoredPalette() { skin = newColor.gloveColor, shirt = newColor.suitColor, pants = newColor.stripeColor1 }, mesh);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisplayName(string oldName, string newName)
    {
        // Ignores the hook arguments and rebuilds the label from the current name and suit color.
        nameDisplay.text = displayNameRichText;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStartClient()
    {
        // Only the server picks a palette; Random.Range with ints excludes the upper bound, so the
        // index is 0 to Count-1, and the SyncVar carries the choice to clients.
        if (isServer)
            networkColor = colors[UnityEngine.Random.Range(0, colors.Count)];

        if (name == "LocalPlayer")
            name = "NTP_Local_" + name;
        else if (name == "RemotePlayer(Clone)")
            name = "NTP_Remote_" + name + "_" + netId;
            
        // Rebuilds the voxel set made in Awake; a failure is logged rather than thrown, leaving
        // the set empty or partly filled.
        try
        {
            _playerVoxels = new HashSet<Vector3Int>();

            previousPlayerPosition = Vector3.zero;

            foreach (var mesh in meshes)
            {
                _playerVoxels.UnionWith(mesh.sharedMesh.GetVoxelsForRenderer(playerVoxelRadius));
            }
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Error creating playerVoxels in networked player body! {0}", e);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisplayPlayer(bool oldValue, bool newValue)
    {
        foreach(GameObject obj in togglableObjects)
        {
            obj.SetActive(newValue);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Only the local player wrote voxels in UpdatePosition, so only it returns them.
        if (isLocalPlayer)
            VoxelPool.ReturnVoxelsAroundWorld(this.transform.position, playerVoxelRadius);
    }
}
