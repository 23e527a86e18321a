/*
 * Component that destroys its own game object; the instaBreak argument has no effect.
 */
using UnityEngine;

public class ResourceHolder : MonoBehaviour
{
    public void Destroy(bool instaBreak)
    {
        Destroy(gameObject);
    }
}
