/*
 * Base for every player action sent to the host. A subclass pairs with one NetworkActionInfo
 * through GetInfo, runs its host logic in ProcessOnHost, and exposes predicted inventory,
 * mouse-buffer and machine changes through the Get...Changes methods. Actions are stored as
 * strings of the form type name, colon, Base64 MessagePack. The NetworkActionType enum maps each
 * name to its action and info classes through NetworkAttr. Once a pending action is settled,
 * FinalizePendingAction drops its change data, and CleanupPendingAction undoes it first.
 */
using System;
using System.Collections.Generic;
using Mirror;
using MessagePack;
using System.Runtime.CompilerServices;

[System.Serializable]
public abstract class NetworkAction : IEquatable<NetworkAction>
{
	/// <summary>
	/// Identity of the action: equality and hashing look only at this value.
	/// </summary>
	public string actionID;
	public NetworkAction.NetworkActionType actionType;
	/// <summary>
	/// Keyed by machine id; it starts empty, so subclasses can add to it straight away.
	/// </summary>
	[NonSerialized]
	public Dictionary<uint, MachineInventoryChange> machineChanges = new Dictionary<uint, MachineInventoryChange>();
	[NonSerialized]
	public MouseBufferChange mouseBufferChange;
	/// <summary>
	/// Has no initializer, so it stays null until something fills it, and the default
	/// GetPlayerInventoryChanges returns it unchanged.
	/// </summary>
	[NonSerialized]
	public List<NetworkInventorySlot> playerChanges;

	public abstract bool ProcessOnHost(NetworkConnectionToClient sender);
	public abstract NetworkActionInfo GetInfo();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Undo()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ClientFake()
	{
		/* left to individual classes now so that they can have different processing that is aware of power */
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual List<NetworkInventorySlot> GetPlayerInventoryChanges()
	{
		return this.playerChanges;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual MouseBufferChange GetMouseBufferChange()
	{
		return this.mouseBufferChange;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual Dictionary<uint, MachineInventoryChange> GetMachineInventoryChanges()
	{
		return this.machineChanges;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void HandleResponse(bool success)
	{
	}
	/// <summary>
	/// Writes the sender's display name into the object GetInfo returns, so GetInfo must not return
	/// null here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SerializeForHost(NetworkConnectionToClient sender)
	{
		GetInfo().senderDisplayNameRichText = NetworkMapSharedCommon.GetSerializablePlayerDisplayName(sender);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Equals(NetworkAction other)
	{
		// Two actions are equal when their actionID hashes match; other must not be null.
		return this.GetHashCode() == other.GetHashCode();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetHashCode() => HashCode.Combine(this.actionID);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return this.actionType.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string SerializeMessagePackToString(NetworkAction action)
	{
		// The result is the enum name, a colon, then Base64 of the MessagePack bytes. The runtime
		// type is serialized, so subclass fields are included.
		return action.actionType + ":" + Convert.ToBase64String(MessagePackSerializer.Serialize(action.GetType(), action, SaveState.normalOptions));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static NetworkAction ParseNetworkAction(string str)
	{
		// Base64 never contains ':', so the first colon always ends the type name.
		int split = str.IndexOf(':');
		// No colon, or a prefix that is not a NetworkActionType, gives null rather than an
		// exception; Enum.TryParse also accepts numeric text here.
		if (split < 0 || !Enum.TryParse(str.Substring(0, split), out NetworkActionType type))
			return null;
		// The concrete class comes from the enum's NetworkAttr, so each attribute must name the
		// class that was serialized; malformed Base64 or bytes still throw.
		return (NetworkAction)MessagePackSerializer.Deserialize(type.GetActionType(), Convert.FromBase64String(str.Substring(split + 1)), SaveState.normalOptions);
	}

	/// <summary>
	/// Each member needs a NetworkAttr as its first attribute, which NetworkAttrHelper reads to
	/// pick the classes. Parsing goes by name, so renaming a member stops strings stored under the
	/// old name from parsing.
	/// </summary>
	public enum NetworkActionType
	{
		[NetworkAttr(Action = typeof(SimpleBuildAction), Info = typeof(SimpleBuildInfo))]
		BuildSimple,
		[NetworkAttr(Action = typeof(ConveyorBuildAction), Info = typeof(ConveyorBuildInfo))]
		BuildConveyor,
		[NetworkAttr(Action = typeof(StairsBuildAction), Info = typeof(StairsBuildInfo))]
		BuildStairs,
		[NetworkAttr(Action = typeof(HVCBuildAction), Info = typeof(HvcBuildInfo))]
		BuildHVC,
		[NetworkAttr(Action = typeof(MassTransitBuildAction), Info = typeof(MassTransitBuildInfo))]
		BuildMassTransit,
		[NetworkAttr(Action = typeof(MassTransitChainBuildAction), Info = typeof(MassTransitChainBuildInfo))]
		BuildMassTransitChain,
		[NetworkAttr(Action = typeof(ResearchCoreBuildAction), Info = typeof(ResearchCoreBuildInfo))]
		BuildResearchCore,
		[NetworkAttr(Action = typeof(FloorBuildAction), Info = typeof(FloorBuildInfo))]
		BuildFloor,
		[NetworkAttr(Action = typeof(ExchangeMachineAction), Info = typeof(ExchangeMachineInfo))]
		ExchangeWithMachine,
		[NetworkAttr(Action = typeof(RotateMachineAction), Info = typeof(RotateMachineInfo))]
		RotateMachine,
		[NetworkAttr(Action = typeof(EraseMachineAction), Info = typeof(EraseMachineInfo))]
		EraseMachine,
		[NetworkAttr(Action = typeof(ChangeFilterAction), Info = typeof(ChangeFilterInfo))]
		SetFilter,
		[NetworkAttr(Action = typeof(HarvestPlantAction), Info = typeof(HarvestPlantInfo))]
		HarvestPlant,
		[NetworkAttr(Action = typeof(TakeAllAction), Info = typeof(TakeAllInfo))]
		TakeAll,
		[NetworkAttr(Action = typeof(HitDestructibleAction), Info = typeof(HitDestructibleInfo))]
		HitDestructible,
		[NetworkAttr(Action = typeof(HitVoxelAction), Info = typeof(HitVoxelInfo))]
		HitVoxel,
		[NetworkAttr(Action = typeof(RepairAction), Info = typeof(RepairInfo))]
		RepairMachine,
		[NetworkAttr(Action = typeof(CheatAction), Info = typeof(CheatInfo))]
		Cheat,
		[NetworkAttr(Action = typeof(CraftAction), Info = typeof(CraftInfo))]
		Craft,
		[NetworkAttr(Action = typeof(ActivatePowerAction), Info = typeof(ActivatePowerInfo))]
		ActivatePower,
		[NetworkAttr(Action = typeof(ScanAction), Info = typeof(ScanInfo))]
		Scan,
		[NetworkAttr(Action = typeof(UnlockTechAction), Info = typeof(UnlockTechInfo))]
		ActivateTech,
		[NetworkAttr(Action = typeof(DeactivateTechAction), Info = typeof(DeactivateTechInfo))]
		DeactivateTech,
		[NetworkAttr(Action = typeof(ModifyMouseBufferAction), Info = typeof(EmptyNetworkInfo))]
		MouseBuffer,
		[NetworkAttr(Action = typeof(InteractAction), Info = typeof(InteractInfo))]
		Interact,
		[NetworkAttr(Action = typeof(ActivateMachineAction), Info = typeof(ActivateMachineInfo))]
		ActivateMachine,
		[NetworkAttr(Action = typeof(MOLEAction), Info = typeof(MOLEActionInfo))]
		MOLE,
		[NetworkAttr(Action = typeof(SortInventoryAction), Info = typeof(SortInventoryInfo))]
		Sort,
		[NetworkAttr(Action = typeof(TempConveyorAction), Info = typeof(TempConveyorInfo))]
		TempConveyors,
		[NetworkAttr(Action = typeof(UpgradeProductionTerminalAction), Info = typeof(UpgradeProductionTerminalInfo))]
		UpgradeProductionTerminal,
		[NetworkAttr(Action = typeof(UnlockDatabankEntryAction), Info = typeof(UnlockDatabankEntryInfo))]
		Databank,
		[NetworkAttr(Action = typeof(QuestStatusAction), Info = typeof(QuestStatusInfo))]
		Quest,
		[NetworkAttr(Action = typeof(ExplosiveBuildAction), Info = typeof(ExplosiveBuildInfo))]
		BuildExplosive,
		[NetworkAttr(Action = typeof(ExplodeAction), Info = typeof(ExplodeActionInfo))]
		Explode,
		[NetworkAttr(Action = typeof(CompleteResourceGateAction), Info = typeof(CompleteResourceGateInfo))]
		CompleteResourceGate,
		[NetworkAttr(Action = typeof(CompleteRepairElevatorAction), Info = typeof(CompleteRepairElevatorInfo))]
		CompleteRepairElevator,
		[NetworkAttr(Action = typeof(CheatUpgradeAction), Info = typeof(CheatUpgradeInfo))]
		CheatUpgrade,
		[NetworkAttr(Action = typeof(MemoryTreeCoreBuildAction), Info = typeof(MemoryTreeCoreBuildInfo))]
		MemoryTreeCoreBuild,
		[NetworkAttr(Action = typeof(MainReceiverAction), Info = typeof(MainReceiverInfo))]
		MainReceiver,
		[NetworkAttr(Action = typeof(MemoryTreeCanBuildAction), Info = typeof(MemoryTreeCanBuildInfo))]
		MemoryTreeCanBuild,
		[NetworkAttr(Action = typeof(BuildWithRecipeAction), Info = typeof(BuildWithRecipeInfo))]
		BuildWithRecipe,
		[NetworkAttr(Action = typeof(MultiPlaceBuildAction), Info = typeof(MultiPlaceBuildInfo))]
		MultiPlaceBuild,
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void FinalizePendingAction()
	{
		// After this the Get...Changes methods return null.
		machineChanges = null;
		playerChanges = null;
		mouseBufferChange = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void CleanupPendingAction()
	{
		// Order matters: the undo happens while the change data is still present, and only then is
		// it cleared.
		Undo();
		FinalizePendingAction();
	}
}
