using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class CanvasCameraAssigner : MonoBehaviour
{
    [SerializeField] public Canvas canvas;

    public void Start()
    {
        StartCoroutine(AssignCameraWhenAvailable());
    }

    /// <summary>
    /// Polls every frame with no timeout until Camera.main exists. Only a world-space canvas gets
    /// the camera; a null canvas or any other mode only logs a warning.
    /// </summary>
    public IEnumerator AssignCameraWhenAvailable()
    {
        // Wait until the main camera is available
        while (Camera.main == null)
        {
            yield return null;
        }

        Camera mainCamera = Camera.main;

        // Check if the canvas is set to World Space render mode
        if (canvas != null && canvas.renderMode == RenderMode.WorldSpace)
        {
            // Assign the main camera to the canvas
            canvas.worldCamera = mainCamera;
        }
        else
        {
            Debug.LogWarning("Canvas is not set to World Space render mode.");
        }
    }
}
