/*
 * A row in a replay list that shows a description and holds its parent popup and file name.
 */
using TMPro;
using UnityEngine;
using System.Runtime.CompilerServices;
public class ReplayOption : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI description;

	public LoadReplayPopup parent;

	public string fileName;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(string replayDescription)
	{
		description.text = replayDescription;
	}
}
