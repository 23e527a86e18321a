/*
 * Shows one power network in a carousel page: its stored power, that power's share of stored plus
 * battery capacity, stored power against output, and per-machine usage rows. TryOpen or Open(int)
 * picks the network by its index in PowerNetwork.networks. Open then brings up the HUD power meter
 * and either the network page or the no-network message, and runs OnOpen and SoftRefresh.
 * SoftRefresh reads the network at that index and rewrites the texts and fills. In test mode or in
 * the editor, opening steps testVal down, closing steps it up, and the value is fed to the test
 * power recording.
 */
using System.Collections.Generic;
using AwesomeCharts;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PowerMenu : CarouselMenu
{
	[SerializeField] public TextMeshProUGUI title;

	[Space(10)]
	[SerializeField]
	public Image satisfactionFill;
	[SerializeField] public TextMeshProUGUI satisfactionText;
	[Space(10)]
	[SerializeField]
	public Image productionFill;
	[SerializeField] public TextMeshProUGUI productionText;
	[Space(10)]
	[SerializeField]
	public Image accumulatorFill;
	[SerializeField] public TextMeshProUGUI accumulatorText;

	[Space(10)]
	[SerializeField]
	public Gradient fillGradient;

	[Space(10)]
	[SerializeField]
	public MachineUsageInfoUI[] powerUsageInfos;

	[Space(10)]
	[SerializeField]
	public CanvasGroup networkSpecificInfoCG;
	[SerializeField] public CanvasGroup noNetworkMessage;

	[SerializeField]
	public AwesomeCharts.LineChart usageChart;
	[SerializeField, Range(-0f, 0.5f)]
	public float smoothingRate;

	public int powerNetworkIndex;
	public int _lastPowerNetworkIndex;

	public List<int> biggestPowerTypes;
	public int testVal;

	public int numMachinesToShow => 3;

	public override void OnOpen()
	{
		base.OnOpen();
		For.Instance.playerHUD.powerMeter.Show();

		if (SaveState.testMode || Application.isEditor)
		{
			if (testVal > 0)
			{
				Debug.Log("Bumping down test power val");
				// The value before the decrement is passed, so opening at 3 records 3 and leaves
				// testVal at 2.
				For.Instance.stateOfTheUnion.TestPowerRecording(testVal--);
			}
		}
	}

	public override void ProcessInput()
	{
	}

	/// <summary>
	/// Scales energyAmount by powers of a thousand and returns a localization key suffix. mag is
	/// floor(log10(amount) / 3), so 25000 gives log10 ≈ 4.4, mag 1, an amount of 25 and suffix k.
	/// Amounts below 1 and magnitudes above 6 fall to the default branch, which leaves the amount
	/// unscaled and the key without a suffix. The unit from Localization is overwritten by the key
	/// at the end.
	/// </summary>
	public static void GetTranslatedEnergyUnits(ref float energyAmount, out string unitType)
	{
		double mag = Mathf.Floor((float)((double)Mathf.Log10(energyAmount) / 3.0));

		unitType = Localization.GetEnergyUnitForMagnitude(mag);
		
		string LOC_Sigil = "Power_Menu_Metric_Sigil_"; 
		
		switch ((int)mag)
		{
			case 0:
				break;
			case 1:
				energyAmount /= 1000.0f;
				LOC_Sigil += "k";
				break;
			case 2:
				energyAmount /= 1000000.0f;
				LOC_Sigil += "M";
				break;
			case 3:
				energyAmount /= 1000000000.0f;
				LOC_Sigil += "G";
				break;
			case 4:
				energyAmount /= 1000000000000.0f;
				LOC_Sigil += "T";
				break;
			case 5:
				energyAmount /= 1000000000000000.0f;
				LOC_Sigil += "P";
				break;
			case 6:
				energyAmount /= 1000000000000000000.0f;
				LOC_Sigil += "E";
				break;

			default:
				break;
		}

		unitType = LOC_Sigil;
	}

	public override void SoftRefresh()
	{
		if (For.Instance.stateOfTheUnion.testRecordingEnabled)
		{
			return;
		}

		// An index past the end yields null and the refresh stops, so the texts from the last
		// refresh stay on screen.
		PowerNetwork powerNetwork = PowerNetwork.networks.Count > powerNetworkIndex ? PowerNetwork.networks[powerNetworkIndex] : null;

		if (General.IsNull(powerNetwork))
		{
			return;
		}
		
		if (PowerNetwork.networks.Count > powerNetworkIndex)
		{
			// Capacity counts stored power plus battery capacity. For example, 300 stored with 100
			// battery capacity gives 75 percent and a satisfaction fill of 0.75. With zero
			// capacity the text is "0" and the fill is 0.
			float accumulatorTotalCapacity = powerNetwork.storedPower + powerNetwork.batteryCapacity;

			float totalPower = powerNetwork.storedPower;

			float remainingPower = powerNetwork.storedPower;

			UpdateUsageChart(powerNetwork);
			
			if (powerNetwork.id != PowerNetwork.networks[powerNetworkIndex].id)
			{
				Debug.LogError("Page mismatch");
			}

			title.text = "";

			GetTranslatedEnergyUnits(ref remainingPower, out string TextUnit);
			// Shows the scaled number with three significant digits and no unit.
			accumulatorText.text = remainingPower.ToString("G3", System.Globalization.CultureInfo.InvariantCulture);

			string locSatisfactionText = "0";
			if (accumulatorTotalCapacity > 0)
				locSatisfactionText = Localization.GetAndFormat("Power_Menu_Info_Metric_Format", General.LocCategory.ItemMenu,
					(powerNetwork.storedPower / accumulatorTotalCapacity * 100).ToString("G5", System.Globalization.CultureInfo.InvariantCulture));
			
			
			float lerpProgress = accumulatorTotalCapacity > 0 ? Mathf.Clamp01((powerNetwork.storedPower / accumulatorTotalCapacity)) : 0f;
			satisfactionFill.fillAmount = lerpProgress;
			satisfactionText.text = locSatisfactionText;
			
			// TextUnit is overwritten here, and this later unit is the one the production text and
			// every usage row use.
			GetTranslatedEnergyUnits(ref totalPower, out TextUnit);
			productionText.text =
				Localization.GetAndFormat("Power_Menu_Info_PowerRate_Format", General.LocCategory.ItemMenu,
					totalPower.ToString("G5", System.Globalization.CultureInfo.InvariantCulture), TextUnit);
			
			productionFill.fillAmount = Mathf.Clamp01(powerNetwork.storedPower / powerNetwork.outputPower);

			biggestPowerTypes.Clear();
			foreach (KeyValuePair<MachineUsageInfoType, int> val in PowerUsageInfoManager.instance.typesToIndeces)
			{
				biggestPowerTypes.Add(val.Value);
				MachineUsageInfoUI target = powerUsageInfos[val.Value];
				target.SoftRefetch();
				// Moves the bar toward its target by four times the health bar fill rate on each
				// refresh, rather than jumping straight there.
				target.healthBar.healthBar.fillAmount = Mathf.MoveTowards(target.healthBar.healthBar.fillAmount, target.healthBar.GetTargetFillAmount(), Healthbar.fillRate * 4);
				target.powerUseInfo.text = target.powerInfo.power.ToString("G5", System.Globalization.CultureInfo.InvariantCulture) + " " + TextUnit;
			}
			
			// Rows from the _COUNT index upward are hidden.
			for (int i = (int)MachineUsageInfoType._COUNT; i < powerUsageInfos.Length; i++)
			{
				powerUsageInfos[i].containerGroup.alpha = 0f;
			}
			
			return;
		}
	}

	public override void TryOpen(GenericMachineInstanceRef machineRef)
	{
		int network = machineRef.GetPowerInfo().powerNetwork;
		// FindIndex returns -1 when no network has the machine's id, and Max turns that into the
		// first network.
		Open(Mathf.Max(0, PowerNetwork.networks.FindIndex(powerNetwork => powerNetwork.id == network)));
	}

	public void Open(int networkIndex)
	{
		powerNetworkIndex = networkIndex;
		Open();
	}

	public override void Open()
	{
		base.Open();

		For.Instance.playerHUD.powerMeter.Show();
		networkSpecificInfoCG.gameObject.SetActive(PowerNetwork.networks.Count > 0);
		if (PowerNetwork.networks.Count > 0)
		{
			StepAhead((currentMenu as CanvasGroup).transform as RectTransform);
		}
		else
		{
			noNetworkMessage.gameObject.SetActive(true);
		}
		OnOpen();
		SoftRefresh();
	}

	public override void Close(bool closeCarousel = false)
	{
		if (isOpen)
		{
			For.Instance.playerHUD.powerMeter.Hide();
			noNetworkMessage.gameObject.SetActive(false);
		}
		
		base.Close(closeCarousel);

		if (SaveState.testMode || Application.isEditor)
		{
			// The comparison reads testVal before the increment, so a recording is sent only while
			// the old value is below 99, which caps the recorded value at 99. testVal still rises
			// on every close.
			if (testVal++ < 99)
			{
				Debug.Log("Bumping up test power val");
				For.Instance.stateOfTheUnion.TestPowerRecording(testVal);
			}
		}
	}
	
	
	public override bool ShouldGrayOut()
	{
		return false;
	}

	/// <summary>
	/// Adds a network first when there are none, so Count - 1 is never negative and the index ends
	/// up within 0 to Count - 1.
	/// </summary>
	public void ValidatePowerNetwork()
	{
		if (PowerNetwork.networks.Count == 0)
		{
			PowerNetwork.networks.Add(new PowerNetwork());
		}
		if (PowerNetwork.networks.Count <= powerNetworkIndex)
		{
			powerNetworkIndex = PowerNetwork.networks.Count - 1;
		}
		if (powerNetworkIndex < 0)
		{
			powerNetworkIndex = 0;
		}
	}

	public void UpdateUsageChart(PowerNetwork network)
	{
	}

	/// <summary>The power menu's view as the scene held it: the network's page with its texts and fills, and the no-network message.</summary>
	public static PowerMenu CreateView(Transform parent)
	{
		// The page group also serves as currentMenu, which Open passes to StepAhead. The usage
		// rows start as an empty array.
		var menu = CreateMenuView<PowerMenu>(parent);
		menu.myRaycaster = menu.gameObject.AddComponent<GraphicRaycaster>();
		menu.menuType = CarouselMenuType.Power;
		menu.networkSpecificInfoCG = CreatePart<RectTransform>("NetworkSpecificInfo", menu.transform).gameObject.AddComponent<CanvasGroup>();
		menu.currentMenu = menu.networkSpecificInfoCG;
		Transform page = menu.networkSpecificInfoCG.transform;
		menu.title = CreatePart<TextMeshProUGUI>("Title", page);
		menu.satisfactionFill = CreatePart<Image>("SatisfactionFill", page);
		menu.satisfactionText = CreatePart<TextMeshProUGUI>("SatisfactionText", page);
		menu.productionFill = CreatePart<Image>("ProductionFill", page);
		menu.productionText = CreatePart<TextMeshProUGUI>("ProductionText", page);
		menu.accumulatorText = CreatePart<TextMeshProUGUI>("AccumulatorText", page);
		menu.powerUsageInfos = new MachineUsageInfoUI[0];
		menu.biggestPowerTypes = new List<int>();
		menu.noNetworkMessage = CreatePart<CanvasGroup>("NoNetworkMessage", menu.transform);
		menu.noNetworkMessage.gameObject.SetActive(false);
		return menu;
	}
}
