/*
 * Shows one row of a power network's usage breakdown: the machine in a resource slot beside its
 * formatted power draw.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class MachineUsageInfoUI : MonoBehaviour
{
	[SerializeField]
	public InventoryResourceSlotUI machineInfoUI;

	[SerializeField]
	public TextMeshProUGUI powerUseInfo;

	[SerializeField]
	public Healthbar healthBar;

	[SerializeField]
	public CanvasGroup containerGroup;

	public PowerNetwork.UsageBreakdownEntry powerInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(PowerNetwork.UsageBreakdownEntry entry)
	{
		// Entries without a value are ignored, so the row keeps whatever it showed before.
		if (entry.HasValue)
		{
			machineInfoUI.SetSlot(entry.machine);
			powerUseInfo.text = PowerNetwork.FormatPower(entry.power);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SoftRefetch()
	{
		Set(powerInfo);
	}
}
