/*
 * Spins the assigned Rigidbody by adding a fixed world-Y torque every physics step.
 */
using UnityEngine;

namespace BeautifyEffect {
  public class SphereAnimator : MonoBehaviour {
    public Rigidbody rb;

    public void Start () {
    }

    public void FixedUpdate () {
      rb.AddTorque (new Vector3 (0, 10f, 0));
    }
  }
}
