/*
 * Shakes the object's local transform with Perlin noise. OnEnable picks a random noise offset for
 * each axis. LateUpdate samples the noise along scaled level time and adds the result to
 * originalPosition and originalRotation, which this class reads but never captures itself.
 * OnDisable puts those base values back.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Shaker : MonoBehaviour
{
    [SerializeField] public Vector3 translationStrength;
    [SerializeField] public Vector3 rotationStrength;
    [SerializeField] public float speed;
    [System.NonSerialized] public bool isShaking;

    public Vector3 originalPosition;
    public Quaternion originalRotation;

    public float translationXSeedOffset;
    public float translationYSeedOffset;
    public float translationZSeedOffset;

    public float rotationXSeedOffset;
    public float rotationYSeedOffset;
    public float rotationZSeedOffset;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Each offset, in the range 0 to 100, is the first Perlin coordinate for its channel, so
        // the six channels follow unrelated noise curves even though they share the same time
        // value.
        translationXSeedOffset = Random.Range(0f, 100f);
        translationYSeedOffset = Random.Range(0f, 100f);
        translationZSeedOffset = Random.Range(0f, 100f);

        rotationXSeedOffset = Random.Range(0f, 100f);
        rotationYSeedOffset = Random.Range(0f, 100f);
        rotationZSeedOffset = Random.Range(0f, 100f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        // A zero originalPosition is treated as "never set", so the transform is left where it is.
        // An object whose base really is the local origin is therefore not restored here.
        if (originalPosition != Vector3.zero)
        {
            transform.localPosition = originalPosition;
            transform.localRotation = originalRotation;
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        //Apply noise every frame
        var time = Time.timeSinceLevelLoad * speed;

        // PerlinNoise returns roughly 0 to 1, so subtracting 0.5 centres it on zero. With a
        // translationStrength of (2,0,0), the X offset swings about ±1.
        var translation = new Vector3(Mathf.PerlinNoise(translationXSeedOffset, time) - 0.5f, Mathf.PerlinNoise(translationYSeedOffset, time) - 0.5f, Mathf.PerlinNoise(translationZSeedOffset, time) - 0.5f);
        transform.localPosition = originalPosition +  Vector3.Scale(translation, translationStrength);

        var rotation = new Vector3(Mathf.PerlinNoise(rotationXSeedOffset, time) - 0.5f, Mathf.PerlinNoise(rotationYSeedOffset, time) - 0.5f, Mathf.PerlinNoise(rotationZSeedOffset, time) - 0.5f);
        // Doubling widens the noise to about -1 to 1, so each rotationStrength component is the
        // peak angle in degrees. The noise rotation is multiplied in front of originalRotation.
        transform.localRotation = Quaternion.Euler(Vector3.Scale(rotation * 2, rotationStrength)) * originalRotation;
    }
}
