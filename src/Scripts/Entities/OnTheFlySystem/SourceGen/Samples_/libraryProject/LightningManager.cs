using NaughtyAttributes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using Random = System.Random;

[System.Serializable]
public partial class LightningManager {

    public static LightningManager instance {
        get { 
            if(_instance == null) {
        #if UNITY_EDITOR
                AssetDatabase.DisallowAutoRefresh();
        #endif
        LightningManager newLightning = new LightningManager();
                newLightning.Init();
        #if UNITY_EDITOR
                AssetDatabase.AllowAutoRefresh();
        #endif
            }
            return _instance;
        }
    }

    //-------------------------
    // PROPERTIES
    //-------------------------

    // Strike radius determines 2D space in X/Z axis to allow strikes on objects
    public int strikeRadius {
        get { return _strikeRadius; }
    }

    // Strike range determines 1D space in Y axis to allow strikes on objects
    public int strikeRange {
        get { return _strikeRange; }
    }

    // The larger this number gets, the more likely this will be around a map
    public float averageStrikesPerSecond {
        get { return _avgStrikesPerSecond; }
    }

    //-------------------------
    // SETUP VARIABLES
    //-------------------------

    [SerializeField] public int _strikeRadius;
    [SerializeField] public int _strikeRange;
    [SerializeField] public float _avgStrikesPerSecond;

    public List<LightningBounds> allBounds;

    #region INITIAL SETUP
    public void RegisterBounds(LightningBounds bounds) {
        allBounds.Add(bounds);
    }
    #endregion

    #region BOUNDS VALIDATION
    public void PrecalculateLightning() {

        foreach ( LightningBounds b in allBounds ) {
            if ( b != null )
                b.FindConductiveVoxels();
        }
    }
    #endregion

    public void SpawnLightningRand() {

        float rand = Maths.NextFloatInNormalDistribution();
        foreach ( var bound in allBounds ) {
            if ( bound.totalWeights < rand ) {
                rand -= bound.totalWeights;
                continue;
            }
            bound.SpawnLightningWeighted();
            return;
        }
    }

    #region RUNTIME CHECKS
    public void CalculateLightningProbability(float dt) {
        foreach ( var bounds in allBounds ) {
            bounds.CalculateLightningProbThisFrame(dt);
        }
    }
    #endregion

    public static LightningManager _instance;

    public void Init() {
        allBounds = new List<LightningBounds>();
        _instance = this;
    }
}
