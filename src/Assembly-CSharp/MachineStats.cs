using System.Runtime.CompilerServices;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MachineStats : MonoBehaviour
{
	public TextMeshProUGUI labels;

	public TextMeshProUGUI values;

	public GameObject[] meters;

	public Image[] meterFills;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string PowerValue(bool hasPowerConnection, int maxPowerConsumption = -1, float powerSatisfaction = -1f)
	{
		if (hasPowerConnection)
		{
			if (maxPowerConsumption == -1)
			{
				return "0/0 kW";
			}
			return $"{(maxPowerConsumption * powerSatisfaction * PowerNetwork.kwPerUnit).ToString("0.00")}/{maxPowerConsumption * PowerNetwork.kwPerUnit} kW";
		}
		return "No connection";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string PowerValue(PowerInfo powerInfo)
	{
		return $"{powerInfo.currentConsumptionKw}/{powerInfo.maxConsumptionKw} kW";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAssemblerStats(AssemblerInstance assembler)
	{
		labels.text = "Status\nName\nPower\nProcessors\nExcess outputs";
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GameDefines.GetMachineState(assembler));
		stringBuilder.Append('\n');
		stringBuilder.Append((assembler.recipe == null) ? "?" : assembler.recipe.meta.displayName);
		stringBuilder.Append('\n');
		stringBuilder.Append(PowerValue(assembler.powerInfo));
		stringBuilder.Append('\n');
		stringBuilder.AppendFormat("{0}/{1}", assembler.ValueOrDefault((AssemblerInstance cc) => cc.processors, 0), (assembler.hardcodedAssembler == null) ? "?" : ((object)assembler.hardcodedAssembler.processorCount));
		stringBuilder.Append('\n');
		stringBuilder.AppendFormat("{0}/{1}", assembler.ValueOrDefault((AssemblerInstance cc) => cc.totalBufferItems, 0), (assembler.recipe == null) ? "?" : ((object)(assembler.recipe.outputCountInt * 20)));
		values.text = stringBuilder.ToString();
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: true);
		if (assembler.recipe == null)
		{
			meterFills[0].fillAmount = 0f;
			meterFills[1].fillAmount = 0f;
		}
		else
		{
			meterFills[0].fillAmount = assembler.powerInfo.powerSatisfaction;
			meterFills[1].fillAmount = (float)assembler.ValueOrDefault((AssemblerInstance cc) => cc.totalBufferItems, 0) / (float)(assembler.recipe.outputCountInt * 20);
		}
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetConveyorStats(ConveyorInstance conveyor)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Status\nBelt Name\nMove Speed\nTransported";
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GameDefines.GetMachineState(conveyor));
		stringBuilder.Append('\n');
		stringBuilder.Append(GameDefines.GetMachineTypeName(conveyor));
		stringBuilder.Append('\n');
		stringBuilder.Append(conveyor.definition.vertexMoveRate);
		stringBuilder.Append('\n');
		if (conveyor.isFilled)
		{
			stringBuilder.Append("1");
		}
		else
		{
			stringBuilder.Append("0");
		}
		stringBuilder.Append("/1");
		values.text = stringBuilder.ToString();
		meterFills[0].fillAmount = conveyor.vertexProgress * MachineManager.TICK_SIZE;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetInserterStats(InserterInstance inserter)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Status\nInserter Name\nInsert Speed\nTransported";
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GameDefines.GetMachineState(inserter));
		stringBuilder.Append('\n');
		stringBuilder.Append(GameDefines.GetMachineTypeName(inserter));
		stringBuilder.Append('\n');
		stringBuilder.Append(inserter.definition.speedInSecondsPerCycle);
		stringBuilder.Append('\n');
		if (inserter.isFilled)
		{
			stringBuilder.Append("1");
		}
		else
		{
			stringBuilder.Append("0");
		}
		stringBuilder.Append("/1");
		values.text = stringBuilder.ToString();
		meterFills[0].fillAmount = inserter.progress;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetDrillStats(DrillInstance drill)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: true);
		meters[2].SetActive(value: false);
		if (drill.definition.sciFiDrill)
		{
			meters[3].SetActive(value: true);
			labels.text = "Status\nName\nPower\nProgress\nGathering Speed\nBuffered Coins";
		}
		else
		{
			meters[3].SetActive(value: false);
			labels.text = "Status\nName\nPower\nProgress\nGathering Speed";
		}
		values.text = $"{GameDefines.GetMachineState(drill)}\n{drill.processInfo.guiDisplayFriendlyName}\n{PowerValue(drill.powerInfo)}\n{drill.mProgress100Eff:0}%\n{drill.processInfo.speedEfficiency * 3600f / drill.definition.cycleLength:0.0} {drill.processInfo.guiDisplaySpeedUnit}" + (drill.definition.sciFiDrill ? $"\n{Mathf.Floor((float)drill.mBufferedCoins)}" : "");
		meterFills[0].fillAmount = ((drill.hasPower && drill.hasMetadata) ? drill.mProgress : 0f);
		if (drill.definition.sciFiDrill)
		{
			meterFills[1].fillAmount = (float)drill.mBufferedCoins;
		}
		else
		{
			meterFills[1].fillAmount = ((drill.hasPower && drill.hasMetadata) ? (drill.mPowerSatisfaction100 / 100f) : 0f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAccumulatorStats(AccumulatorInstance accum)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Energy Stored";
		values.text = $"{accum.mCurrentEnergyStored * PowerNetwork.kwPerUnit} kwh/{accum.definition.powerUnitCapacity * PowerNetwork.kwPerUnit} kwh";
		meterFills[0].fillAmount = ((float)accum.mCurrentEnergyStored / (float)accum.definition.powerUnitCapacity);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetWaterWheelStats(WaterWheelInstance wheel)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Status\nPower";
		values.text = $"{GameDefines.GetMachineState(wheel)}\n{PowerValue(wheel.powerInfo.hasConnection, wheel.definition.maxPowerGeneration, wheel.poweredSpeedModifier)}";
		meterFills[0].fillAmount = wheel.poweredSpeedModifier;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGeneratorStats(PowerGeneratorInstance generator)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Status\nName\nPower\nEfficiency";
		values.text = $"{GameDefines.GetMachineState(generator)}\n{generator.definition.fuelInfo.displayName}\n{PowerValue(generator.powerInfo)}\n{generator.speedEfficiency100 / 100f * generator.definition.productionPercent:0.0%}";
		meterFills[0].fillAmount = generator.progressEff;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPlanterStats(PlanterInstance planter)
	{
		if (planter.fertileSeedReceptacle.isFilled && planter.currentPlant != null)
		{
			ResourceStack meta = planter.fertileSeedReceptacle.meta;
			GameDefines.ResourceData resourceInfo = GameDefines.GetResourceInfo(meta.id);
			meters[0].SetActive(value: false);
			meters[1].SetActive(value: false);
			meters[2].SetActive(value: true);
			meters[3].SetActive(value: true);
			labels.text = "Status\nPlant Name\nGrowth";
			values.text = $"{GameDefines.GetMachineState(planter)}\n{resourceInfo.displayName}\n{Mathf.RoundToInt(planter.mGrowthProgress100 * 100f) / 100f}/100%";
			meterFills[2].fillAmount = planter.mWaterTank / (float)planter.fertileSeedReceptacle.meta.definition.plantInfo.fertileSeedThreshold100;
			meterFills[3].fillAmount = planter.mGrowthProgress01;
		}
		else
		{
			meters[0].SetActive(value: false);
			meters[1].SetActive(value: false);
			meters[2].SetActive(value: false);
			meters[3].SetActive(value: false);
			labels.text = "";
			values.text = "";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMemoryTreeStats(MemoryTreeInstance tree)
	{
		meters[0].SetActive(value: false);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: true);
		labels.text = "\nGrowth";
		values.text = $"\n{tree.mPowerFinished && tree.currentCraftingProcess.processEnabled}\n{Mathf.RoundToInt(tree.mGrowthProgress100 * 100f) / 100f}/100%";
		meterFills[3].fillAmount = tree.mGrowthProgress01;
	}

	public bool hasFuel;

	public ResourceStack curFuel;

	public bool hasPower;

	public float satisfaction;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSatisfactionRating(float newSatisfaction, float powerUsage)
	{
		hasPower = powerUsage > 0f;
		satisfaction = newSatisfaction;
		meters[0].SetActive(hasPower);
		meterFills[0].fillAmount = hasPower ? Mathf.Clamp01(newSatisfaction) : 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetResourceRow(int slots, ResourceStack stack, string label)
	{
		hasFuel = stack.count > 0;
		curFuel = stack;
		labels.text = label;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetProductivityRating(int produced, float capacity, string label)
	{
		values.text = $"{produced}/{capacity}{label}";
		meterFills[0].fillAmount = capacity > 0f ? Mathf.Clamp01(produced / capacity) : 0f;
	}
}
