using UnityEngine;

public class BuildEffect : MonoBehaviour
{
}
