using UnityEngine;
using Voxeland5;

public class VoxelandManager : MonoBehaviour
{
    public static VoxelandManager _instance;

    public static VoxelandManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("VoxelandManager").AddComponent<VoxelandManager>();
            }
            return _instance;
        }
    }

    public Voxeland voxeland;
    public LocalMiscManager localMiscManager;
    public ChunkStreaming chunkStreaming;

    public void Awake()
    {
        voxeland = GetComponentInChildren<Voxeland>();
        if (voxeland == null)
        {
            voxeland = gameObject.AddComponent<Voxeland>();
        }
        localMiscManager = new LocalMiscManager(voxeland);
        chunkStreaming = new ChunkStreaming(voxeland);
    }
}
