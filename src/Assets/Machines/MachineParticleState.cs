using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;


/// <summary>
/// Equality comparer for MachineTypeEnum keys. The hash is the enum's int value.
/// </summary>
public struct EnumComparerMachineType : IEqualityComparer<MachineTypeEnum>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(MachineTypeEnum x, MachineTypeEnum y) {
        return (int) x == (int) y; //Casting enums to ints results in faster comparison sequences, avoids on boxing
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetHashCode(MachineTypeEnum obj) {
        return (int) obj;
    }
}
