using Mirror;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Client requests the host to build a machine
/// If Success(true), then the host accepted the build request and already made changes to State
/// Any client with this scene will also execute the build action logic with their predictions of the State data to change the scene
///
/// Finally, the client that wants the build and the host submits the change of inventory
///
/// If Success(false), then the host rejected the build. The client that submitted the build also Undoes the build action, causing state to revert.
/// </summary>
public class SimpleBuildAction : BuildMachineAction
{
	public SimpleBuildInfo info;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
	{
		// If the position is powered, all changes are reported. Otherwise only the lowest-power
		// slot is, or a default slot for an empty list.
		if (IMachine.IsWithinMachinePowerability(this.info.worldPos, this.playerChanges) > 0)
		{
			return this.playerChanges;
		}
		NetworkInventorySlot? changeLowestPower = null;
		this.playerChanges.ForEach(change => {
			if (changeLowestPower == null || change.currentPowerLevel < changeLowestPower.Value.currentPowerLevel) {
				changeLowestPower = change;
			}
		});
		return new List<NetworkInventorySlot>() { changeLowestPower.GetValueOrDefault() };
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		// With no power at the position, the site browns out and the change list is emptied.
		if (this.info.needsPowerToBuild) {
			if (IMachine.IsWithinMachinePowerability(this.info.worldPos, this.playerChanges) <= 0) {
				this.info.worldPos.GetSimMachineAtPosition().BrownOutSequence();
				this.playerChanges = new List<NetworkInventorySlot>();
			}
		}

		/* trigger as many powered cores as possible first */
		var cores = this.playerChanges
			.Where(s => s.currentPowerLevel > 0)
			.OrderByDescending(s => s.currentPowerLevel)
			.ToList();

		/* take remainder from unpowered cores */
		if (info.needsPowerToBuild) {
			var unpowered = this.playerChanges
				.Where(s => s.currentPowerLevel == 0)
				.OrderBy(s => s.slotIndex)
				.ToList();

			cores.AddRange(unpowered);
		}

		return base.ProcessOnHost(sender, false, cores);
	}
}
