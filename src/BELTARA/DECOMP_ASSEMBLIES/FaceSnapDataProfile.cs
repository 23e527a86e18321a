/*
 * Asset created from the Tools menu, holding snap rule sets and a mass transit snap flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Tools/Face Snap Data Profile", fileName = "NewFaceSnapDataProfile")]
public class FaceSnapDataProfile : ScriptableObject
{
	public FaceSnapRuleSet[] SnapRules;

	public bool massTransitSnap;
}
