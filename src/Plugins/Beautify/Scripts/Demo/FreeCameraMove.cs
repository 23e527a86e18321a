/*
 * Moves and turns this object's transform from mouse and keyboard input each frame, but only while
 * the cursor is locked. Mouse motion adds to yaw and pitch angles that rebuild the local rotation
 * every frame. Q and E move along the local up axis, and the Vertical and Horizontal axes move
 * forward and sideways.
 */
using UnityEngine;

namespace BeautifyEffect {
  public class FreeCameraMove : MonoBehaviour {
    public float cameraSensitivity = 90;
    public float climbSpeed = 4;
    public float normalMoveSpeed = 6;
    public float slowMoveFactor = 0.25f;
    public float fastMoveFactor = 3;

    public float rotationX = 0.0f;
    public float rotationY = 0.0f;

    public Quaternion originalRotation;

    public void Start () {
    }

    public void Update () {
      if (Cursor.lockState == CursorLockMode.Locked) {
        float mouseMoveFactor = cameraSensitivity * Time.deltaTime;
        rotationX += Input.GetAxis ("Mouse X") * mouseMoveFactor;
        rotationY += Input.GetAxis ("Mouse Y") * mouseMoveFactor;
        // Pitch is clamped to plus or minus 90 degrees so the view cannot turn over past straight
        // up or straight down.
        rotationY = Mathf.Clamp (rotationY, -90, 90);

        Quaternion xQuaternion = Quaternion.AngleAxis (rotationX, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis (rotationY, -Vector3.right);
        transform.localRotation = xQuaternion * yQuaternion;

        if (Input.GetKey (KeyCode.Q)) { transform.position -= transform.up * climbSpeed * Time.deltaTime; }
        if (Input.GetKey (KeyCode.E)) { transform.position += transform.up * climbSpeed * Time.deltaTime; }

        float maxMoveSpeed = normalMoveSpeed;

        if (Input.GetKey (KeyCode.LeftShift)) maxMoveSpeed *= fastMoveFactor;
        // Both modifiers can apply together: with the defaults, 6 * 3 * 0.25 gives 4.5.
        if (Input.GetKey (KeyCode.LeftControl)) maxMoveSpeed *= slowMoveFactor;


        transform.position += transform.forward*maxMoveSpeed*Input.GetAxis ("Vertical")* Time.deltaTime;
        transform.position += transform.right*maxMoveSpeed*Input.GetAxis ("Horizontal")* Time.deltaTime;

        if (Input.GetKey (KeyCode.Escape)) {
          Cursor.lockState = CursorLockMode.None;
        }

      } else {
        if (Input.GetKeyUp (KeyCode.Escape)) {
          Cursor.lockState = CursorLockMode.Locked;
        }
      }
    }
  }
}
