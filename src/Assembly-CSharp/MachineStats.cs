/*
 * Fills a two-column stats panel for the machine being inspected. Each machine-specific method
 * writes newline-separated captions into labels and the matching values into values, so line n of
 * one sits beside line n of the other. It then shows or hides the four meters and sets their fill
 * amounts. Meters and meterFills are indexed 0 to 3 directly, so both arrays need at least four
 * entries. The two PowerValue helpers build the shared "current/max kW" text, and the last three
 * methods update single rows, keeping the latest fuel, power and satisfaction figures in public
 * fields.
 */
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
			// -1 is the default, meaning no consumption was supplied, so a connected machine with
			// no figure reads as zero of zero.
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
		// The five caption rows must stay in the same order as the five appends below, or captions
		// and values drift out of line.
		labels.text = "Status\nName\nPower\nProcessors\nExcess outputs";
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(GameDefines.GetMachineState(assembler));
		stringBuilder.Append('\n');
		// "?" stands in for the recipe name when none is set. The same test guards the
		// output-capacity line and the meters below.
		stringBuilder.Append((assembler.targetRecipe == null) ? "?" : assembler.targetRecipe.name);
		stringBuilder.Append('\n');
		stringBuilder.Append(PowerValue(assembler.powerInfo));
		stringBuilder.Append('\n');
		// Processors row: total items in the input inventory over the assembler's ingredient
		// limit.
		stringBuilder.AppendFormat("{0}/{1}", assembler.GetInputInventory().GetTotalResourceCount(), assembler.maxIngredients);
		stringBuilder.Append('\n');
		// Output capacity is 20 times the recipe's first output quantity. A recipe yielding 2 per
		// craft shows "n/40".
		stringBuilder.AppendFormat("{0}/{1}", assembler.GetOutputInventory().GetTotalResourceCount(), (assembler.targetRecipe == null) ? "?" : ((object)(assembler.targetRecipe.outputQuantities[0] * 20)));
		values.text = stringBuilder.ToString();
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: true);
		// Without a recipe there is no output capacity to divide by, so both meters are emptied
		// instead.
		if (assembler.targetRecipe == null)
		{
			meterFills[0].fillAmount = 0f;
			meterFills[1].fillAmount = 0f;
		}
		else
		{
			meterFills[0].fillAmount = assembler.powerInfo.powerSatisfaction;
			// Same capacity as the text row. For example, 10 items held against 2 × 20 = 40 gives
			// a fill of 0.25.
			meterFills[1].fillAmount = (float)assembler.GetOutputInventory().GetTotalResourceCount() / (float)(assembler.targetRecipe.outputQuantities[0] * 20);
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
		stringBuilder.Append(conveyor.beltSpeed);
		stringBuilder.Append('\n');
		// Any held resource counts as one, so the row only ever reads "1/1" or "0/1".
		if (conveyor.curResCount > 0)
		{
			stringBuilder.Append("1");
		}
		else
		{
			stringBuilder.Append("0");
		}
		stringBuilder.Append("/1");
		values.text = stringBuilder.ToString();
		// The meter shows belt speed scaled by the simulation tick size rather than a count.
		meterFills[0].fillAmount = conveyor.beltSpeed * MachineManager.TICK_SIZE;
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
		stringBuilder.Append(inserter.cyclesPerMinute);
		stringBuilder.Append('\n');
		if (inserter.currentHeldStackCount > 0)
		{
			stringBuilder.Append("1");
		}
		else
		{
			stringBuilder.Append("0");
		}
		stringBuilder.Append("/1");
		values.text = stringBuilder.ToString();
		// The meter follows the inserter's animation state, so it shows how far through its swing
		// it is.
		meterFills[0].fillAmount = inserter.animState;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetDrillStats(DrillInstance drill)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: true);
		meters[2].SetActive(value: false);
		// Drills that use explosives get a sixth row and meter 3 for the fuel left. Other drills
		// show five rows with meter 3 hidden.
		if (drill.myDef.usesExplosives)
		{
			meters[3].SetActive(value: true);
			labels.text = "Status\nName\nPower\nProgress\nGathering Speed\nBuffered Coins";
		}
		else
		{
			meters[3].SetActive(value: false);
			labels.text = "Status\nName\nPower\nProgress\nGathering Speed";
		}
		// Progress 0.375 prints as "38%", and a digRate of 0.01 prints as "36.0 /h" after
		// multiplying by 3600. The fuel row is floored and appended only for explosive drills,
		// matching the caption branch above.
		values.text = $"{GameDefines.GetMachineState(drill)}\n{drill.myDef.displayName}\n{PowerValue(drill.powerInfo)}\n{drill.progress * 100f:0}%\n{drill.digRate * 3600f:0.0} /h" + (drill.myDef.usesExplosives ? $"\n{Mathf.Floor(drill.fuelLeft)}" : "");
		// The progress meter drops to zero whenever the drill is off or has no fuel, even if
		// progress is stored.
		meterFills[0].fillAmount = ((drill.isOn && drill.hasFuel) ? drill.progress : 0f);
		if (drill.myDef.usesExplosives)
		{
			// For explosive drills the second meter shows fuelLeft directly. Other drills show
			// power satisfaction there, gated like the progress meter.
			meterFills[1].fillAmount = drill.fuelLeft;
		}
		else
		{
			meterFills[1].fillAmount = ((drill.isOn && drill.hasFuel) ? drill.powerInfo.powerSatisfaction : 0f);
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
		// Both stored energy and capacity are scaled by kwPerUnit, while the meter uses the
		// unscaled ratio.
		values.text = $"{accum.storedEnergy * PowerNetwork.kwPerUnit} kwh/{accum.maxCapacity * PowerNetwork.kwPerUnit} kwh";
		meterFills[0].fillAmount = ((float)accum.storedEnergy / (float)accum.maxCapacity);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetWaterWheelStats(WaterWheelInstance wheel)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Status\nPower";
		// The wheel reports no PowerInfo figures here: its torque production is passed as the
		// maximum and its current efficiency as the satisfaction, so the first PowerValue overload
		// does the kW scaling.
		values.text = $"{GameDefines.GetMachineState(wheel)}\n{PowerValue(wheel.powerInfo.hasConnection, wheel.myDef.torqueProduction, wheel.curEfficiency)}";
		meterFills[0].fillAmount = wheel.curEfficiency;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGeneratorStats(PowerGeneratorInstance generator)
	{
		meters[0].SetActive(value: true);
		meters[1].SetActive(value: false);
		meters[2].SetActive(value: false);
		meters[3].SetActive(value: false);
		labels.text = "Status\nName\nPower\nEfficiency";
		// powerRatio uses a percent format, so 0.756 prints as "75.6%". If there is no current
		// fuel info, the name line is left blank.
		values.text = $"{GameDefines.GetMachineState(generator)}\n{generator.currentFuelInfo?.displayName}\n{PowerValue(generator.powerInfo)}\n{generator.powerRatio:0.0%}";
		meterFills[0].fillAmount = generator.powerRatio;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPlanterStats(PlanterInstance planter)
	{
		// Only the first plant slot is shown, and a seedId of 0 is treated as empty, so a planter
		// without slots or seed clears the panel in the else branch.
		if (planter.plantSlots != null && planter.plantSlots.Length > 0 && planter.plantSlots[0].seedId != 0)
		{
			ResourceStack meta = new ResourceStack(planter.plantSlots[0].seedId, 1);
			ResourceInfo resourceInfo = SaveState.GetResInfoFromId(meta.id);
			meters[0].SetActive(value: false);
			meters[1].SetActive(value: false);
			meters[2].SetActive(value: true);
			meters[3].SetActive(value: true);
			labels.text = "Status\nPlant Name\nGrowth";
			// Growth is shown to two decimals: progress 0.12346 becomes 1234.6, rounds to 1235,
			// and divides back to 12.35.
			values.text = $"{GameDefines.GetMachineState(planter)}\n{resourceInfo.displayName}\n{Mathf.RoundToInt(planter.plantSlots[0].progress * 100f * 100f) / 100f}/100%";
			meterFills[2].fillAmount = planter.adjustedPowerSatisfaction;
			meterFills[3].fillAmount = planter.plantSlots[0].progress;
		}
		else
		{
			meters[0].SetActive(value: false);
			meters[1].SetActive(value: false);
			meters[2].SetActive(value: false);
			meters[3].SetActive(value: false);
			// With nothing planted, all meters are hidden and both columns are blanked so stale
			// values do not linger.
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
		// Efficiency is rounded to two decimals in the same way as planter growth, e.g. 0.5
		// becomes "50/100%".
		values.text = $"\n{tree.canBuild}\n{Mathf.RoundToInt(tree.curEfficiency * 100f * 100f) / 100f}/100%";
		meterFills[3].fillAmount = tree.curEfficiency;
	}

	/// <summary>
	/// The fields below hold the last values given to the single-row setters.
	/// </summary>
	public bool hasFuel;

	public ResourceStack curFuel;

	public bool hasPower;

	public float satisfaction;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSatisfactionRating(float newSatisfaction, float powerUsage)
	{
		// Any usage of zero or less counts as unpowered, which hides meter 0 and zeroes its fill.
		// Powered satisfaction is clamped to 0..1.
		hasPower = powerUsage > 0f;
		satisfaction = newSatisfaction;
		meters[0].SetActive(hasPower);
		meterFills[0].fillAmount = hasPower ? Mathf.Clamp01(newSatisfaction) : 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetResourceRow(int slots, ResourceStack stack, string label)
	{
		// A stack counts as fuel only when its count is above zero. The stack itself is kept
		// whether or not it is empty.
		hasFuel = stack.count > 0;
		curFuel = stack;
		labels.text = label;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetProductivityRating(int produced, float capacity, string label)
	{
		values.text = $"{produced}/{capacity}{label}";
		// produced is divided as a float, so 3 of 12 fills 0.25. A capacity of zero or less shows
		// an empty meter instead of dividing.
		meterFills[0].fillAmount = capacity > 0f ? Mathf.Clamp01(produced / capacity) : 0f;
	}
}
