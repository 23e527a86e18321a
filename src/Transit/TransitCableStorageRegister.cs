/*
 * Converts implicitly into a function container marked initialised, whose deconstruct callback
 * returns the cable's output list, or a new empty list when that is null.
 */
using System.Collections.Generic;

public class TransitCableStorageRegister {
    public TransitCableDefinition machineDef;

    public static implicit operator FunctionContainerForMachineInstance<TransitCableInstance>(TransitCableStorageRegister register) {
        return new FunctionContainerForMachineInstance<TransitCableInstance> {
            hasInit = true,
            getAllResourcesOnDeconstruct = (ref TransitCableInstance me) => me.output ?? new List<ResourceStack>()
        };
    }
}
