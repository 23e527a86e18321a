/*
 * Lazily created singleton component. Its first access also adds a SolarEntity filled from a JSON
 * text asset in Resources.
 */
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
                // FromJsonOverwrite fills the new component's serialized fields from the
                // Levels/Generic Solar Entity asset.
                JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Levels/Generic Solar Entity").text, _main.gameObject.AddComponent<SolarEntity>());
            }
            return _main;
        }
    }
}
