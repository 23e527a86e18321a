/*
 * Shows a stretched bolt effect between two points and then removes it. Play centres fxTransform
 * on the segment, points its up axis along it and sets its Y scale to the length. Update destroys
 * the object once it has been active for more than timeOn seconds.
 */
using UnityEngine;

public class LightningVFX : MonoBehaviour
{
    [SerializeField] public float timeOn;

    [SerializeField] public Transform fxTransform;

    public bool active;

    public float timer;

    public void Update() {
        if ( active ) {
            timer += Time.deltaTime;
            if ( timer > timeOn ) {
                Destroy(gameObject);
            }
        }
    }

    public void Play(Vector3 startPoint, Vector3 endPoint) {
        fxTransform.position = (endPoint - startPoint)/2 + startPoint;
        fxTransform.up = (endPoint - startPoint).normalized;

        fxTransform.localScale = new Vector3(fxTransform.localScale.x, (endPoint - startPoint).magnitude, fxTransform.localScale.z);

        active = true;
    }
}
