using System.Collections.Generic;

public class Area {
    public uint uniqueId;
    public Priority priority;
    public List<GenericMachineInstanceRef> attachedMachines = new List<GenericMachineInstanceRef>();
}
