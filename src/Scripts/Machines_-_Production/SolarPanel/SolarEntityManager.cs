using UnityEngine;

public class SolarEntityManager : MonoBehaviour
{
    private static SolarEntityManager _main;
    public int updateRange;

    public static SolarEntityManager main
    {
        get
        {
            if (_main == null)
            {
                _main = new GameObject("SolarEntityManager").AddComponent<SolarEntityManager>();
            }
            return _main;
        }
    }
}
