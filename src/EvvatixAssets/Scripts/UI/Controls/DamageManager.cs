/*
 * Tracks the set of damaged machine references and reports how many there are; duplicate
 * registrations are ignored, and damagedMachines must be assigned before any call.
 */
using System.Collections.Generic;

[System.Serializable]
public class DamageManager
{
	public HashSet<GenericMachineInstanceRef> damagedMachines;

	public int numDamaged => damagedMachines.Count;

	public void RegisterDamagedMachine(GenericMachineInstanceRef po)
	{
		damagedMachines.Add(po);
	}

	public void DeregisterDamagedMachine(GenericMachineInstanceRef po)
	{
		damagedMachines.Remove(po);
	}
}
