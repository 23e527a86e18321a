/*
 * Scan request: when the info carries an unlock id, the host passes it to the tech tree, and the
 * host always accepts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[System.Serializable]
public class ScanAction : NetworkAction
{
	public ScanInfo info;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
	{
		return this.playerChanges;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		// unlockId defaults to -1 in ScanInfo, so a negative value means there is no tech to
		// process.
		if (this.info.unlockId >= 0)
			TechTreeState.instance.ProcessScan(this.info.unlockId);
		return true;
	}
}
