/*
 * Component holding a quest target transform and an audio script object.
 */
using UnityEngine;

public class ScriptObjSystem : MonoBehaviour
{
    public Transform questTarget;
    public AudioScriptObject audioScriptObject;
}
