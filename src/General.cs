public static class General
{
    public static bool IsNull(object obj)
    {
        return obj == null || (obj is UnityEngine.Object unityObject && unityObject == null);
    }
}
