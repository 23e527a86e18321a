/*
 * Awake makes the latest awakened instance the static instance. CloseInfo hides the info panel if
 * one is assigned.
 */
using UnityEngine;

public class WorkholdingTrialUI : MonoBehaviour
{
	public static WorkholdingTrialUI instance;

	public GameObject infoPanel;

	public void Awake()
	{
		WorkholdingTrialUI.instance = this;
	}

	public void CloseInfo()
	{
		if (this.infoPanel != null)
		{
			this.infoPanel.SetActive(false);
		}
	}
}
