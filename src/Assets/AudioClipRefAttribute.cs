/*
 * A marker PropertyAttribute with no members, used to tag serialized fields.
 */
using UnityEngine;

public class AudioClipRefAttribute : PropertyAttribute
{
}
