using UnityEngine;

public class PedestalInteraction : MonoBehaviour
{
    public ResourceInfo pickedUpItem;
}
