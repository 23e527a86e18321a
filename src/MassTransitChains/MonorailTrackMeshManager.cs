/*
 * Singleton that maps cable instance ids to MonorailTrackMesh objects. It reuses meshes from a
 * queue of released ones and instantiates new ones, with a collider child, when the queue is
 * empty. Setup must run before any other call, and MonorailRailMachineList.Destroy returns meshes
 * through EraseForInstance.
 */
using System.Collections.Generic;
using FluffyUnderware.Curvy.Generator.Modules;
using UnityEngine;

public class MonorailTrackMeshManager {
    public Dictionary<uint, MonorailTrackMesh> meshes;
    public Queue<MonorailTrackMesh> unused;

    public MonorailTrackMesh prefab;

    public static MonorailTrackMeshManager instance;

    public static void Setup(TransitCableDefinition railDef){
        if (instance == null){
            instance = new MonorailTrackMeshManager();
            instance.meshes = new Dictionary<uint, MonorailTrackMesh>();
            instance.unused = new Queue<MonorailTrackMesh>();
        }
        // prefab is refreshed from the definition on every call, even when the singleton already
        // exists.
        instance.prefab = railDef.railVisualsPrefab.GetComponentInChildren<MonorailTrackMesh>(true);
    }

    /// <summary>
    /// Hides the mesh without unmapping it, so a later GetMesh for the same id reuses and
    /// reactivates it.
    /// </summary>
    public void HideMesh(uint id){
        if(meshes.ContainsKey(id)){
            meshes[id].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lookup order is the mesh already mapped to this id, then a released mesh, then a new
    /// instance. Every path ends with Init on the given cable and activation.
    /// </summary>
    public MonorailTrackMesh GetMesh(ref TransitCableInstance inst){
        uint id = inst.commonInfo.instanceId;
        MonorailTrackMesh ret = null;

        if(meshes.ContainsKey(id)){
            ret = meshes[id];
        } else if(unused.Count > 0){
            ret = unused.Dequeue();
            meshes[id] = ret;
        } else {
            ret = Object.Instantiate(prefab.gameObject).GetComponent<MonorailTrackMesh>();
            meshes[id] = ret;
            // Setup the cable colliders.
            ret.initAction = ret.InitColliderAction;
            // If child already exists, replace with a new one
            CreateGameObject ccoTemp = ret.gameObject.GetComponentInChildren<CreateGameObject>(true);
            if(ccoTemp != null) {
                Object.Destroy(ccoTemp.gameObject);
            }
            // Remove old
            for(int i=ret.gameObject.transform.childCount-1;i>=0;--i) {
                Transform child = ret.gameObject.transform.GetChild(i);
                // Assumes that the magic number 8 corresponds to the LayerMask layers.
                if (child != null && child.gameObject != null && child.gameObject.layer == 8) {
                    Object.Destroy(child.gameObject);
                }
            }
            // A fresh collider object from Resources is parented to the mesh. If it resolves to a
            // machine, that instance gets a placeholder label until Init runs.
            GameObject tempColliderObj = Object.Instantiate(Resources.Load<GameObject>("TransitCableColliderPrefab"), ret.gameObject.transform, false);
            if (WorldGrid.inst.TryGetGenericMachineMatchingObject(tempColliderObj.GetInstanceID(), out ret.instanceRef)) {
                ref TransitCableInstance nInst = ref ret.instanceRef.GetTyped<TransitCableInstance>();
                nInst.debug_displayText = "UNINITIALIZED TRACK MESH";
            }
            // Turning the collider object off and on runs its enable callbacks again.
            tempColliderObj.SetActive(false);
            tempColliderObj.SetActive(true);
        }

        ret.Init(ref inst);
        ret.gameObject.SetActive(true);

        return ret;
    }

    /// <summary>
    /// Only drops the singleton; the next Setup builds a new dictionary and queue.
    /// </summary>
    public static void ClearAndDestroy(){
        instance = null;
    }

    /// <summary>
    /// Unmaps and hides the mesh, then queues it for reuse. Unknown ids are ignored.
    /// </summary>
    public void EraseForInstance(uint id){
        if(meshes.ContainsKey(id)){
            MonorailTrackMesh r = meshes[id];
            meshes.Remove(id);

            r.gameObject.SetActive(false);

            unused.Enqueue(r);
        }
    }
}
