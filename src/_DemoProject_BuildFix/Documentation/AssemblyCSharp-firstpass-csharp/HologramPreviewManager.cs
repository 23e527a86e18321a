using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramPreviewManager : MonoBehaviour
{
}
