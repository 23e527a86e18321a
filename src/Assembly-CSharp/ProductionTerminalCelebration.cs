/*
 * Holds the scene parts for the production terminal's celebration: a title line and a tech line,
 * each with a drop-shadow text mesh, plus particles and an animator. The terminal menu calls Stop
 * on every open and calls PlayCelebration when an upgrade reaches stage 3.
 */
using Unity.Mathematics;
using UnityEngine;

public class ProductionTerminalCelebration : MonoBehaviour
{
    public const string TIER_UNLOCK_LOC_HASH = "BEF50C79BB3A031343EAD88C8C0FFB280BD7B5D8BBFF6C81638ACE758A1871AE";
    public const string NEW_TECH_LOC_HASH = "A28426F56582551A3A600DF9CF6E802B21752D890479AE1FFA903EB40F489D3D";

    [SerializeField]
    public TextMesh mainTitle;

    [SerializeField]
    public TextMesh mainTitleDropshadow;

    [Space(10)]
    [SerializeField]
    public TextMesh newTech;

    [SerializeField]
    public TextMesh newTechDropShadow;

    [Space(10)]
    [SerializeField]
    public ParticleSystem celebrationVFX;

    [Space(10)]
    [SerializeField]
    public Animator textAnimator;

    /// <summary>
    /// ContextMenu lets this method be run from the component's menu in the Unity editor.
    /// </summary>
    [ContextMenu("Test Production Terminal Celebration")]
    public void PlayCelebration()
    {
    }

    public void Stop()
    {
    }
}
