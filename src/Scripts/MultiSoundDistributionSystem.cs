/*
 * Declares a MonoBehaviour type with no members.
 */
using UnityEngine;

public class MultiSoundDistributionSystem : MonoBehaviour
{
}
