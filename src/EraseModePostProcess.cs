using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EraseModePostProcess : MonoBehaviour {
    [SerializeField] public Camera camera;
    [SerializeField] public Material eraseModeEffect;
}
