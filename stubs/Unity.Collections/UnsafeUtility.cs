// Stand-in for Unity.Collections.LowLevel.Unsafe: raw struct copies through System.Runtime.CompilerServices.Unsafe.
namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class UnsafeUtility
    {
        public static void CopyStructureToPtr<T>(ref T input, void* ptr) where T : struct => System.Runtime.CompilerServices.Unsafe.Write(ptr, input);

        public static T ReadArrayElement<T>(void* source, int index) => System.Runtime.CompilerServices.Unsafe.Read<T>((byte*)source + index * System.Runtime.CompilerServices.Unsafe.SizeOf<T>());
    }
}
