/*
 * Lists the possible results of an interior placement check. IsValid is true only for Valid, so
 * every other status counts as a failure.
 */
using System.Runtime.CompilerServices;

public static class InteriorPlacementValidator
{
	public enum InteriorStatus
	{
		Valid,
		NoPlacementMode,
		IllegalOverlappingFloors,
		Obstructed
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsValid(this InteriorStatus status)
	{
		return status == InteriorStatus.Valid;
	}
}
