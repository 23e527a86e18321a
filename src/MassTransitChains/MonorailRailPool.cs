/*
 * Singleton pool of StreamableMonorailRail objects used by hologram previews. It prewarms itself
 * in Awake and sizes the Curvy mesh pools in Start.
 */
using UnityEngine;

public class MonorailRailPool : MonoBehaviour {
    public Material hologramRailMaterial;
    public Material hologramInvalidRailMaterial;
    public Material hologramEraseRailMaterial;
    public Material buildRailMaterial;

    public static MonorailRailPool instance;

    public StreamableMonorailRail prefab;

    public ObjectPool monorailRailPool;
    public int poolStartSize;

    public void Awake(){
        instance = this;
        // Taking and then returning poolStartSize instances fills the object pool before its first
        // real use.
        for(int i = 0; i < poolStartSize; ++i) {
            RecycleInstance(GetMonorailRailInstance());
        }
    }

    public void Start() {
        // The prefab and, when present, the temporary intersection object each get a re-enable
        // pool size of 2 and an immediate minimum of 4.
        prefab.poolSize = 2;
        prefab.CreateMinPoolSize(4);

        if (GameState.GetSingletonObjectIfAvailable(out LineRendHolderRefs lineRefs))
        {
            lineRefs.tempCableIntersectionObj.GetComponent<StreamableMonorailRail>().poolSize = 2;
            lineRefs.tempCableIntersectionObj.GetComponent<StreamableMonorailRail>().CreateMinPoolSize(4);
            Debug.Log("Monorail Pool in");
        }
    }

    public StreamableMonorailRail GetMonorailRailInstance(){
        GameObject ret = monorailRailPool.GetObject();
        StreamableMonorailRail retComp = ret.GetComponent<StreamableMonorailRail>();
        return retComp;
    }

    public void RecycleInstance(StreamableMonorailRail inst) {
        monorailRailPool.ReturnObject(inst.gameObject);
    }


}
