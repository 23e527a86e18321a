/*
 * A ScriptableObject holding an array of light snapshots. Each LightData copies a Light's basic
 * settings and adds fast GI tuning and a local offset and rotation.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

public class StreamableLight : ScriptableObject
{
    [ReadOnly] public LightData[] lightData;

    [System.Serializable]
    public struct LightData
    {
        public bool mainLightEnabled;

        public LightType lightType;

        public float range;
        public float intensity;
        public float angle;
        public Color color;

        [Space(10)] 
        public bool useFastGI;
        public float rangeMultiplier;
        public float intensityMultiplier;
        public float minRange;
        public float maxRange;

        [Space(10)] 
        public Vector3 offset;
        public Quaternion rotation;

        /// <summary>
        /// Assigning default first zeroes every field. The fast GI values, offset and rotation
        /// therefore start at zero, and rotation is the all-zero quaternion rather than identity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LightData(Light light)
        {
            this = default;

            this.mainLightEnabled = light.enabled;

            this.lightType = light.type;
            this.range = light.range;
            this.intensity = light.intensity;
            this.angle = light.spotAngle;
            this.color = light.color;
        }
    }
}
