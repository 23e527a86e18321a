/*
 * Each frame this resets the camera's near clip plane, then pulls it closer when raycasts from a
 * grid around the near plane hit colliders within maxClippingDistance. The grid is (2 × numCasts.x
 * + 1) by (2 × numCasts.y + 1) rays, 289 at the default 8 by 8. Each ray starts ten units above
 * its grid point along the camera's up axis and is cast along its down axis.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraClippingPlaneCulling : MonoBehaviour
{
    [SerializeField] public Camera    cam;
    [SerializeField] public Vector2Int numCasts              = new Vector2Int(8, 8);
    [SerializeField] public float     maxClippingDistance    = 3;
    [SerializeField] public LayerMask collisionMask          = 1;

    private float baseNearClipPlane;

    public void Awake()
    {
        // Captures the inspector near plane once, so each frame's reduction starts from it instead
        // of compounding on the last frame.
        baseNearClipPlane = cam.nearClipPlane;
    }

    public void LateUpdate()
    {
        cam.nearClipPlane = baseNearClipPlane;
	    var xPlus                   = cam.nearClipPlane * cam.aspect * cam.transform.right * numCasts.x;
	    var yPlus                   = cam.nearClipPlane * cam.transform.up * numCasts.y;
	    var bounds                  = cam.transform.position + cam.transform.forward * cam.nearClipPlane;

        for (var i = -numCasts.y; i <= numCasts.y; i++)
        {
	        for (var j = -numCasts.x; j <= numCasts.x; j++)
	        {
		        // With the doubling here and on the next line, column j sits 4 × near × aspect × j
		        // along the camera's right axis; near 0.3 and aspect 1.5 put j = 1 at 1.8 units.
		        var offsetV = xPlus * 2 / numCasts.x * j + yPlus * 2 / numCasts.y * i;
		        var pos     = bounds                     + offsetV * 2;

                pos += cam.transform.up * 10;

				var ray = new Ray(pos, cam.transform.up);
				ray.direction *= -1;
		        
                if (Physics.Raycast(ray, out var hit, maxClippingDistance, collisionMask)) {
                    // The plane moves only when the hit is closer than the current near plane plus
                    // 0.1, and only inward: near 0.3 with a hit distance of 0.25 gives 0.15.
                    var d = cam.nearClipPlane - hit.distance + 0.1f;
                    if (d > 0)
                        cam.nearClipPlane = Mathf.Min(cam.nearClipPlane, d);
                }
	        }
        }
    }

    public void OnDrawGizmosSelected()
    {
    }
}
