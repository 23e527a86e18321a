/*
 * Holds the current machine usage changes and a usage text builder.
 */
using System.Collections.Generic;

public class HandHandler
{
    public List<MachineUsageChange> machineUsageChanges = new List<MachineUsageChange>();
    public MachineUsagesText        usageText           = new MachineUsagesText();
}
