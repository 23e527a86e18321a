using TMPro;
using UnityEngine;
using System.Runtime.CompilerServices;
public class ReplayOption : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI description;

	public LoadReplayPopup parent;

	public string fileName;
}
