/*
 * Caches Unity shader property IDs: CacheShaderIDs turns each property name into an int with
 * Shader.PropertyToID and stores it in the public static field whose name is exactly that string.
 * A read-only static property without the leading underscore returns each field. Init clears the
 * _didInitShaderIds flag and caches again at once. Init runs from the
 * RuntimeInitializeOnLoadMethod hook at subsystem registration and again from Awake of every
 * instance of this component. Other code can call InitShaderIdsIfNeeded before reading an ID to
 * make sure the cache has been filled, because every field reads 0 until the first caching.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// ExecuteAlways lets Awake run in the editor outside play mode as well, so IDs are cached when a
/// scene holding this component loads while editing, not only when play starts.
/// </summary>
[ExecuteAlways]
public class ShaderIDManager : MonoBehaviour
{
    /// <summary>
    /// Each field below gets the ID that Shader.PropertyToID returns for the string identical to
    /// the field name, leading underscore included, and stays 0 until CacheShaderIDs runs. The
    /// fields are public and writable, so a value assigned from outside is what every caller gets
    /// until the next caching overwrites it.
    /// </summary>
    public static int _MainTex;
    public static int _BumpMap;
    public static int _GlossinessMap;
    public static int _MetallicGlossMap;
    public static int _EmissionMap;
    public static int _ScrollSpeed;
    public static int _WorldSpaceScannerPos;
    public static int _StartPoint;
    public static int _EndPoint;
    public static int _GlobalObjectPosition;
    public static int _GlobalFollowPosition;
    public static int _GlobalTMLightPosition;
    public static int _GlobalObjectDimensions;
    public static int _GlobalDeconstructPosition;
    public static int _MAP_PlayerPosition;
    public static int _VLB_NoiseGlobal;
    public static int _Color;
    public static int _MainColor;
    public static int _EmissionColor;
    public static int _SparksVolume;
    public static int _PaladinVolume;
    public static int _BlinkAmount;
    public static int _IsOn;
    public static int _ShowError;
    public static int _MotionMask;
    public static int _VariationMask;
    public static int _DetailMask;
    public static int _BoundsHeight;
    public static int _BoundsRadius;
    public static int _WindSwayStrength;
    /// <summary>
    /// The numbered motion fields pair with their strings one to one by exact name.
    /// _MotionVariation_20 sits among the _21 entries here and in CacheShaderIDs, but it still
    /// looks up its own _20 name, so declaration order has no effect on which ID a field receives.
    /// </summary>
    public static int _MotionSpeed_10;
    public static int _MotionScale_10;
    public static int _MotionVariation_10;
    public static int _MotionAmplitude_20;
    public static int _MotionAmplitude_21;
    public static int _MotionSpeed_21;
    public static int _MotionScale_21;
    public static int _MotionVariation_20;
    public static int _MotionAmplitude_32;
    public static int _MotionSpeed_32;
    public static int _MotionScale_32;
    public static int _MotionVariation_32;
    public static int _LayerReactValue;
    public static int _InteractionAmplitude;
    public static int _UseRolling;
    public static int _UseFlutter;
    public static int _UseSwaying;
    public static int _CameraDitherFade;
    public static int _Cutoff;
    public static int _FaceCulling;
    public static int _Intensity;
    public static int _CrackAmount;
    public static int _ScanDistance;
    public static int _Alpha;
    public static int _IsErasing;
    public static int _Progress;
    public static int _Metallic;
    public static int _Smoothness;
    public static int _Glossiness;
    public static int _BumpStrength;
    public static int _GlobalTMIntensity;
    public static int _BumpScale;
    public static int _FresnelScale;
    public static int _FresnelPower;
    public static int _FresnelStrength;
    public static int _SoftFresnelAmount;
    public static int _IsSelected;
    public static int _OutlineStrength;
    public static int _UseDynamicEmission;
    public static int _AllowOverlayMode;
    public static int _UseMetallicReflections;
    public static int _GlobalGridVisibility;
    public static int _GlobalPlacementError;
    public static int _GlobalOnBuildAnim;
    public static int _GlobalDeconstructOn;
    public static int _GlobalDeconstructRange;
    public static int _AltModeRange;
    public static int _AltModePerimeterHardness;
    public static int _PerimeterBoost;
    public static int _AltModeOn;
    public static int _BuildEffectUVRescale;
    public static int _BuildEffectUVOffset;
    public static int _BuildEffectUVBackwards;
    public static int _MAP_Range;


    /// <summary>
    /// Each getter reads its backing field at the moment of the call, so it always reflects the
    /// latest CacheShaderIDs result, or 0 before the first one. NoInlining keeps the getter a real
    /// method call instead of letting the JIT fold the field read into the caller.
    /// </summary>
    public static int MainTex
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MainTex; }
    }
    public static int BumpMap
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BumpMap; }
    }
    public static int GlossinessMap
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlossinessMap; }
    }
    public static int MetallicGlossMap
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MetallicGlossMap; }
    }
    public static int EmissionMap
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _EmissionMap; }
    }
    public static int ScrollSpeed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _ScrollSpeed; }
    }
    public static int WorldSpaceScannerPos
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _WorldSpaceScannerPos; }
    }
    public static int StartPoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _StartPoint; }
    }
    public static int EndPoint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _EndPoint; }
    }
    public static int GlobalObjectPosition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalObjectPosition; }
    }
    public static int GlobalFollowPosition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalFollowPosition; }
    }
    public static int GlobalTMLightPosition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalTMLightPosition; }
    }
    public static int GlobalObjectDimensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalObjectDimensions; }
    }
    public static int GlobalDeconstructPosition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalDeconstructPosition; }
    }
    public static int MAP_PlayerPosition
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MAP_PlayerPosition; }
    }
    public static int VLB_NoiseGlobal
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _VLB_NoiseGlobal; }
    }
    /// <summary>
    /// Inside this class the bare name Color resolves to this int property, so the Unity colour
    /// struct has to be written as UnityEngine.Color in any code added here.
    /// </summary>
    public static int Color
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Color; }
    }
    public static int MainColor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MainColor; }
    }
    public static int EmissionColor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _EmissionColor; }
    }
    public static int SparksVolume
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _SparksVolume; }
    }
    public static int PaladinVolume
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _PaladinVolume; }
    }
    public static int BlinkAmount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BlinkAmount; }
    }
    public static int IsOn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _IsOn; }
    }
    public static int ShowError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _ShowError; }
    }
    public static int MotionMask
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionMask; }
    }
    public static int VariationMask
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _VariationMask; }
    }
    public static int DetailMask
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _DetailMask; }
    }
    public static int BoundsHeight
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BoundsHeight; }
    }
    public static int BoundsRadius
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BoundsRadius; }
    }
    public static int WindSwayStrength
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _WindSwayStrength; }
    }
    /// <summary>
    /// Each suffixed accessor returns only the field with the identical suffix; for example,
    /// MotionSpeed_10 and MotionSpeed_21 are separate IDs and are never interchangeable.
    /// </summary>
    public static int MotionSpeed_10
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionSpeed_10; }
    }
    public static int MotionScale_10
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionScale_10; }
    }
    public static int MotionVariation_10
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionVariation_10; }
    }
    public static int MotionAmplitude_20
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionAmplitude_20; }
    }
    public static int MotionAmplitude_21
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionAmplitude_21; }
    }
    public static int MotionSpeed_21
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionSpeed_21; }
    }
    public static int MotionScale_21
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionScale_21; }
    }
    public static int MotionVariation_20
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionVariation_20; }
    }
    public static int MotionAmplitude_32
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionAmplitude_32; }
    }
    public static int MotionSpeed_32
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionSpeed_32; }
    }
    public static int MotionScale_32
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionScale_32; }
    }
    public static int MotionVariation_32
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MotionVariation_32; }
    }
    public static int LayerReactValue
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _LayerReactValue; }
    }
    public static int InteractionAmplitude
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _InteractionAmplitude; }
    }
    public static int UseRolling
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _UseRolling; }
    }
    public static int UseFlutter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _UseFlutter; }
    }
    public static int UseSwaying
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _UseSwaying; }
    }
    public static int CameraDitherFade
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _CameraDitherFade; }
    }
    public static int Cutoff
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Cutoff; }
    }
    public static int FaceCulling
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _FaceCulling; }
    }
    public static int Intensity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Intensity; }
    }
    public static int CrackAmount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _CrackAmount; }
    }
    public static int ScanDistance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _ScanDistance; }
    }
    public static int Alpha
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Alpha; }
    }
    public static int IsErasing
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _IsErasing; }
    }
    public static int Progress
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Progress; }
    }
    public static int Metallic
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Metallic; }
    }
    public static int Smoothness
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Smoothness; }
    }
    public static int Glossiness
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _Glossiness; }
    }
    public static int BumpStrength
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BumpStrength; }
    }
    public static int GlobalTMIntensity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalTMIntensity; }
    }
    public static int BumpScale
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BumpScale; }
    }
    public static int FresnelScale
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _FresnelScale; }
    }
    public static int FresnelPower
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _FresnelPower; }
    }
    public static int FresnelStrength
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _FresnelStrength; }
    }
    public static int SoftFresnelAmount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _SoftFresnelAmount; }
    }
    public static int IsSelected
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _IsSelected; }
    }
    public static int OutlineStrength
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _OutlineStrength; }
    }
    public static int UseDynamicEmission
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _UseDynamicEmission; }
    }
    public static int AllowOverlayMode
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _AllowOverlayMode; }
    }
    public static int UseMetallicReflections
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _UseMetallicReflections; }
    }
    public static int GlobalGridVisibility
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalGridVisibility; }
    }
    public static int GlobalPlacementError
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalPlacementError; }
    }
    public static int GlobalOnBuildAnim
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalOnBuildAnim; }
    }
    public static int GlobalDeconstructOn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalDeconstructOn; }
    }
    public static int GlobalDeconstructRange
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _GlobalDeconstructRange; }
    }
    public static int AltModeRange
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _AltModeRange; }
    }
    public static int AltModePerimeterHardness
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _AltModePerimeterHardness; }
    }
    public static int PerimeterBoost
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _PerimeterBoost; }
    }
    public static int AltModeOn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _AltModeOn; }
    }
    public static int BuildEffectUVRescale
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BuildEffectUVRescale; }
    }
    public static int BuildEffectUVOffset
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BuildEffectUVOffset; }
    }
    public static int BuildEffectUVBackwards
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _BuildEffectUVBackwards; }
    }
    /// <summary>
    /// The accessors only read. To change an ID, write the underscore field directly or call Init
    /// to recompute all of them from their strings.
    /// </summary>
    public static int MAP_Range
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return _MAP_Range; }
    }



    /// <summary>
    /// Awake goes through Init rather than the guarded InitShaderIdsIfNeeded, so every instance
    /// that wakes repeats the full set of lookups, even when the IDs were already cached.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        Init();
    }

    /// <summary>
    /// The SubsystemRegistration hook runs before the first scene loads, so the IDs are ready even
    /// if no ShaderIDManager exists in any scene. When domain reload is disabled, static fields
    /// keep their values between play sessions in the editor. Clearing the flag first stops a
    /// leftover true value from skipping the caching step.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    public static void Init()
    {
        _didInitShaderIds = false;
        InitShaderIdsIfNeeded(); // Try to init ShaderIds right away so scripts may always use them.
    }

    /// <summary>
    /// True once caching has started in this session. It is public, so outside code that sets it to
    /// false makes the next InitShaderIdsIfNeeded call cache everything again.
    /// </summary>
    public static bool _didInitShaderIds;

    /// <summary>
    /// A guard for callers that need IDs before reading them: the first call caches, and later
    /// calls return at once until Init or outside code clears the flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitShaderIdsIfNeeded()
    {
        if (!_didInitShaderIds)
        {
            // The flag is set before caching begins. If CacheShaderIDs throws partway through, the
            // flag stays true and later guarded calls do not retry, so the fields not yet reached
            // keep their previous values.
            _didInitShaderIds = true;
            CacheShaderIDs();
        }
    }

    /// <summary>
    /// Shader.PropertyToID returns the same int for the same name throughout a run, and that ID is
    /// shared by every shader and material, so repeated calls just overwrite each field with an
    /// equal value. IDs can differ between runs of the application, so they are looked up at
    /// startup and must not be saved or serialized.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CacheShaderIDs()
    {
        // The string must match the shader's property name exactly, case included. PropertyToID
        // also returns an ID for a name that no shader declares, so a misspelled string gives no
        // error; the lookup simply addresses nothing.
        _MainTex = Shader.PropertyToID("_MainTex");
        _BumpMap = Shader.PropertyToID("_BumpMap");
        _GlossinessMap = Shader.PropertyToID("_GlossinessMap");
        _MetallicGlossMap = Shader.PropertyToID("_MetallicGlossMap");
        _EmissionMap = Shader.PropertyToID("_EmissionMap");
        _ScrollSpeed = Shader.PropertyToID("_ScrollSpeed");
        _WorldSpaceScannerPos = Shader.PropertyToID("_WorldSpaceScannerPos");
        _StartPoint = Shader.PropertyToID("_StartPoint");
        _EndPoint = Shader.PropertyToID("_EndPoint");
        _GlobalObjectPosition = Shader.PropertyToID("_GlobalObjectPosition");
        _GlobalFollowPosition = Shader.PropertyToID("_GlobalFollowPosition");
        _GlobalTMLightPosition = Shader.PropertyToID("_GlobalTMLightPosition");
        _GlobalObjectDimensions = Shader.PropertyToID("_GlobalObjectDimensions");
        _GlobalDeconstructPosition = Shader.PropertyToID("_GlobalDeconstructPosition");
        _MAP_PlayerPosition = Shader.PropertyToID("_MAP_PlayerPosition");
        _VLB_NoiseGlobal = Shader.PropertyToID("_VLB_NoiseGlobal");
        // The same "_Color" name is passed as a literal string to SetColor in
        // SolarEntity.SetLight, which resolves it on each call instead of reading this cached
        // field.
        _Color = Shader.PropertyToID("_Color");
        _MainColor = Shader.PropertyToID("_MainColor");
        _EmissionColor = Shader.PropertyToID("_EmissionColor");
        _SparksVolume = Shader.PropertyToID("_SparksVolume");
        _PaladinVolume = Shader.PropertyToID("_PaladinVolume");
        _BlinkAmount = Shader.PropertyToID("_BlinkAmount");
        _IsOn = Shader.PropertyToID("_IsOn");
        _ShowError = Shader.PropertyToID("_ShowError");
        _MotionMask = Shader.PropertyToID("_MotionMask");
        _VariationMask = Shader.PropertyToID("_VariationMask");
        _DetailMask = Shader.PropertyToID("_DetailMask");
        _BoundsHeight = Shader.PropertyToID("_BoundsHeight");
        _BoundsRadius = Shader.PropertyToID("_BoundsRadius");
        _WindSwayStrength = Shader.PropertyToID("_WindSwayStrength");
        _MotionSpeed_10 = Shader.PropertyToID("_MotionSpeed_10");
        _MotionScale_10 = Shader.PropertyToID("_MotionScale_10");
        _MotionVariation_10 = Shader.PropertyToID("_MotionVariation_10");
        _MotionAmplitude_20 = Shader.PropertyToID("_MotionAmplitude_20");
        _MotionAmplitude_21 = Shader.PropertyToID("_MotionAmplitude_21");
        _MotionSpeed_21 = Shader.PropertyToID("_MotionSpeed_21");
        _MotionScale_21 = Shader.PropertyToID("_MotionScale_21");
        _MotionVariation_20 = Shader.PropertyToID("_MotionVariation_20");
        _MotionAmplitude_32 = Shader.PropertyToID("_MotionAmplitude_32");
        _MotionSpeed_32 = Shader.PropertyToID("_MotionSpeed_32");
        _MotionScale_32 = Shader.PropertyToID("_MotionScale_32");
        _MotionVariation_32 = Shader.PropertyToID("_MotionVariation_32");
        _LayerReactValue = Shader.PropertyToID("_LayerReactValue");
        _InteractionAmplitude = Shader.PropertyToID("_InteractionAmplitude");
        _UseRolling = Shader.PropertyToID("_UseRolling");
        _UseFlutter = Shader.PropertyToID("_UseFlutter");
        _UseSwaying = Shader.PropertyToID("_UseSwaying");
        _CameraDitherFade = Shader.PropertyToID("_CameraDitherFade");
        _Cutoff = Shader.PropertyToID("_Cutoff");
        _FaceCulling = Shader.PropertyToID("_FaceCulling");
        _Intensity = Shader.PropertyToID("_Intensity");
        _CrackAmount = Shader.PropertyToID("_CrackAmount");
        _ScanDistance = Shader.PropertyToID("_ScanDistance");
        _Alpha = Shader.PropertyToID("_Alpha");
        _IsErasing = Shader.PropertyToID("_IsErasing");
        _Progress = Shader.PropertyToID("_Progress");
        _Metallic = Shader.PropertyToID("_Metallic");
        _Smoothness = Shader.PropertyToID("_Smoothness");
        _Glossiness = Shader.PropertyToID("_Glossiness");
        _BumpStrength = Shader.PropertyToID("_BumpStrength");
        _GlobalTMIntensity = Shader.PropertyToID("_GlobalTMIntensity");
        _BumpScale = Shader.PropertyToID("_BumpScale");
        _FresnelScale = Shader.PropertyToID("_FresnelScale");
        _FresnelPower = Shader.PropertyToID("_FresnelPower");
        _FresnelStrength = Shader.PropertyToID("_FresnelStrength");
        _SoftFresnelAmount = Shader.PropertyToID("_SoftFresnelAmount");
        _IsSelected = Shader.PropertyToID("_IsSelected");
        _OutlineStrength = Shader.PropertyToID("_OutlineStrength");
        _UseDynamicEmission = Shader.PropertyToID("_UseDynamicEmission");
        _AllowOverlayMode = Shader.PropertyToID("_AllowOverlayMode");
        _UseMetallicReflections = Shader.PropertyToID("_UseMetallicReflections");
        _GlobalGridVisibility = Shader.PropertyToID("_GlobalGridVisibility");
        _GlobalPlacementError = Shader.PropertyToID("_GlobalPlacementError");
        _GlobalOnBuildAnim = Shader.PropertyToID("_GlobalOnBuildAnim");
        _GlobalDeconstructOn = Shader.PropertyToID("_GlobalDeconstructOn");
        _GlobalDeconstructRange = Shader.PropertyToID("_GlobalDeconstructRange");
        _AltModeRange = Shader.PropertyToID("_AltModeRange");
        _AltModePerimeterHardness = Shader.PropertyToID("_AltModePerimeterHardness");
        _PerimeterBoost = Shader.PropertyToID("_PerimeterBoost");
        _AltModeOn = Shader.PropertyToID("_AltModeOn");
        _BuildEffectUVRescale = Shader.PropertyToID("_BuildEffectUVRescale");
        _BuildEffectUVOffset = Shader.PropertyToID("_BuildEffectUVOffset");
        _BuildEffectUVBackwards = Shader.PropertyToID("_BuildEffectUVBackwards");
        // Adding a property takes three matching edits: the field, its getter, and a line here. A
        // field without a line here keeps reading 0.
        _MAP_Range = Shader.PropertyToID("_MAP_Range");

    }

}
