using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Obsolete("Use the PerlinScreenShake class instead")]
public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;

    /// <summary>
    /// Captured once in Start; every shake offsets from this local position and ends back on it.
    /// </summary>
    public Vector3 originalPos;

    public bool _isShaking = false;
    public bool isShaking
    {
        [MethodImpl(MethodImplOptions.NoInlining)]     
        get { return _isShaking; }
    }	

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // This destroys the old component, not its GameObject.
        if (instance != null)
            Destroy(instance);
        
		instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
		originalPos = transform.localPosition;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Shake(Vector3 amount, float duration, int numShakes, bool useExactAmount = false, bool useKickBack = true, float kickBackRatio = 0.5f)
    {
        StopCoroutine("ShakeCoroutine");
        StartCoroutine(ShakeCoroutine(amount, duration, numShakes, useExactAmount, useKickBack, kickBackRatio));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ShakeCoroutine(Vector3 amount, float duration, int numShakes, bool useExactAmount, bool useKickBack, float kickBackRatio)
    {
		_isShaking = true;

		float timeElapsed = 0.0f;

		int shakesPerformed = 0;
		bool firstShake = true;
		bool isScaling = false;

		float startTime = 0.0f;

		float endTime = 0.0f;

		// Both start at originalPos, so the first frame is already "at target"; firstShake forces
		// the first pick anyway.
		Vector3 oldPos = originalPos;
		Vector3 newPos = originalPos;
        while (timeElapsed < duration)
        {

            //the bool at the end checks if this is the first time the while loop has executed, and if so ignores the shake amount
            if (Vector3.Distance(transform.localPosition, newPos) <= Vector3.kEpsilon || firstShake)
            {
                // New shakes start only in the first half of the duration, and at most numShakes
                // times.
                if ((shakesPerformed < numShakes) && (timeElapsed < duration / 2)) //is it time for another shake
                {
                    if (useExactAmount)
                    {
                        // Exact mode uses a random direction with a fixed length of
                        // amount.magnitude. Otherwise each axis is scaled by amount, so the length
                        // varies.
                        newPos = originalPos + (UnityEngine.Random.onUnitSphere * amount.magnitude);
                    }
                    else
                    {
                        Vector3 scaledAmount = Vector3.Scale((UnityEngine.Random.onUnitSphere), amount);
                        newPos = originalPos + scaledAmount;
                    }
                    firstShake = false;
                    isScaling = false;
                    shakesPerformed++;
                    oldPos = transform.localPosition;
                    startTime = timeElapsed;
                    // Assuming a linear rate, this determines the shake time to match the shake intensity, so that the camera moves at a uniform speed.
                    endTime = startTime + (Vector3.Distance(transform.localPosition, newPos) / amount.magnitude);
                }
                else if (!isScaling && Vector3.Distance(transform.localPosition, originalPos) > float.Epsilon)
                {
                    // Once shakes are used up, one final leg heads back to originalPos at the same
                    // speed.
                    isScaling = true;
                    oldPos = transform.localPosition;
                    startTime = timeElapsed;
                    // Linear rate similar to above
                    endTime = startTime + (Vector3.Distance(transform.localPosition, originalPos) / amount.magnitude);
                    newPos = originalPos;
                }
                else if (!isScaling)
                {
                    break; //we hit the original position and were done!
                }
            }
            else if (useKickBack)
            {
                // Kickback moves the leg's start toward the original position; a ratio of 0.5
                // starts it halfway between originalPos and newPos.
                oldPos = Vector3.Lerp(originalPos, newPos, kickBackRatio);
            }
            // Uses a lerp based on how far the camera has traveled relative to the total trip.
            transform.localPosition = Vector3.Lerp(oldPos, newPos, (timeElapsed - startTime) / (endTime - startTime) );

            // Time is advanced after positioning, so the first frame of a leg lerps at 0.
            timeElapsed = timeElapsed + Time.deltaTime;
            //important - wait until next frame
            yield return null;
        }

        //we are at the end - just set to original position, to ensure the position lines up with the original. And end the shake coroutine.
        transform.localPosition = originalPos;
		_isShaking = false;
	
		yield break;
	}
}
