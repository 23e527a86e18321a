/*
 * Holds a static instance field and a default initial pool size.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PooledBuildEffectSystemManager : MonoBehaviour
{
	public static PooledBuildEffectSystemManager instance;

	public int defaultPoolInitSize;
}
