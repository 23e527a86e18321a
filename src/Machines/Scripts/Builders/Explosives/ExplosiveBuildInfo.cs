/*
 * Holds the build request for an explosive: the inherited simple build data plus the visual
 * offset, the visual orientation and the blast direction. Clone copies all of these into a new
 * object, so a build or network copy does not share this instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

#region SpecificBuilders

[System.Serializable]
public class ExplosiveBuildInfo : SimpleBuildInfo
{
    public override BuilderInfo.BuilderType builderType { [MethodImpl(MethodImplOptions.NoInlining)] get { return BuilderInfo.BuilderType.ExplosiveBuilder; } }
	public Vector3 visualPositionOffset;
	public Vector3 visualOrientation;
	public Vector3 blastDirection;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkBuildInfo Clone()
	{
		ExplosiveBuildInfo result = new ExplosiveBuildInfo();
		// DataClone and SimpleDataClone fill the inherited fields on result before the three
		// explosive vectors are set.
		DataClone(result);
		SimpleDataClone(result);
		result.visualPositionOffset = visualPositionOffset;
		result.visualOrientation = visualOrientation;
		result.blastDirection = blastDirection;

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
    {
        return "{" + this.GetType().Name + ": " + base.ToString() + ", visualPositionOffset: " + visualPositionOffset + ", visualOrientation: " + visualOrientation + ", blastDirection: " + blastDirection + " }";
    }
}
#endregion
