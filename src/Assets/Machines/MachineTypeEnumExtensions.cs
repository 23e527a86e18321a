/*
 * Extension predicates over MachineTypeEnum that the machine code uses to decide per type. Most
 * are fixed switch tables that return true for listed values and false for everything else, so a
 * new machine type gets false everywhere until it is added to the relevant table. VerifyType
 * instead builds a throwaway instance from the registered definition, and GenerateReference
 * resolves a handle through the manager's id lookup. The manager's HandleOcclusionChanges relies
 * on CanRotate to choose which lists resolve occlusion overrides.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


public static class EXTENSIONS_ForMachineTypeEnum
{
    [MethodImpl(MethodImplOptions.NoInlining)] 
    public static bool IsResourceContainer(this MachineTypeEnum me) {
        // True for every value except NONE, INVALID_TYPE included.
        return me != MachineTypeEnum.NONE;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool VerifyType<T>(this MachineTypeEnum me) where T : IUntypedMachineInstance {
        // Creates a new instance from the source definition on each call just to test its type. An
        // unregistered type gives a null list, and then the test is false. NONE and INVALID_TYPE
        // throw inside GetMachineList before the null-conditional is reached.
        return MachineManager.instance.GetMachineList(me)?.GetSourceDef().CreateGenericInstance() is T;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanRotate(this MachineTypeEnum me) {
        // Types listed here are the only ones whose lists resolve occlusion overrides in
        // MachineManager.HandleOcclusionChanges.
        switch (me) {
            case MachineTypeEnum.TRANSPORT_CUBE:
            case MachineTypeEnum.FACTORY_CUBE:
            case MachineTypeEnum.CUT_MONITOR:
            case MachineTypeEnum.PORTAL_PANEL:
            case MachineTypeEnum.MAIN_TERMINAL:
            case MachineTypeEnum.SPLITTER:
            case MachineTypeEnum.RECYCLING:
            case MachineTypeEnum.SORTER:
            case MachineTypeEnum.DECONSTRUCTION:
            case MachineTypeEnum.TABLE:
            case MachineTypeEnum.AUTO_REGEN_RECYCLING:
            case MachineTypeEnum.DETAIL_PAINTER:
            case MachineTypeEnum.ITEM_INJECTION:
            case MachineTypeEnum.ORE_INJECTION:
            case MachineTypeEnum.ORE_INJECTION2:
            case MachineTypeEnum.TERRAIN_SPAWNER:
            case MachineTypeEnum.ORE_LOADER:
            case MachineTypeEnum.TRIGGER_PORT:
            case MachineTypeEnum.DEBUG_REFERENCE_MACHINE:
            case MachineTypeEnum.POWER_SIPHON:
            case MachineTypeEnum.POWER_SUPPLY:
            case MachineTypeEnum.POWER_CONDUCTOR:
            case MachineTypeEnum.POWER_CONSUMER:
            case MachineTypeEnum.SAPLING_MACHINE:
            case MachineTypeEnum.ORE_MACHINE:
            case MachineTypeEnum.TRIGGER_SPAWN:
            case MachineTypeEnum.RESPAWN_CHALLENGE:
            case MachineTypeEnum.CUBE_TRANSFORMER:
            case MachineTypeEnum.ENERGY_ROUTER:
            case MachineTypeEnum.SOIL_GENERATOR:
            case MachineTypeEnum.SOIL_DESTRUCTOR:
            case MachineTypeEnum.FRACK_TURBINE:
            case MachineTypeEnum.TRIGGER_EVENT:
            case MachineTypeEnum.SELL_AREA:
            case MachineTypeEnum.SKILL_CHIP_MACHINE:
            case MachineTypeEnum.TRANSPORT_CRATE:
            case MachineTypeEnum.TERRAFORMER:
            case MachineTypeEnum.VOXEL_GENERATOR:
            case MachineTypeEnum.FLUID_GENERATOR:
            case MachineTypeEnum.EXCAVATOR:
            case MachineTypeEnum.ORE_TURBINE:
            case MachineTypeEnum.QUEUE_CUBE:
            case MachineTypeEnum.CHEAT_MACHINE:
            case MachineTypeEnum.TASK_MACHINE:
            case MachineTypeEnum.AREA_MARKER:
            case MachineTypeEnum.RUNE_STABILIZER:
            case MachineTypeEnum.GENERATOR:
            case MachineTypeEnum.TAPPED_GENERATOR:
            case MachineTypeEnum.CRANK_GENERATOR:
            case MachineTypeEnum.WORMHOLE_GENERATOR:
            case MachineTypeEnum.RESEARCH_UPGRADE:
            case MachineTypeEnum.SELL_POINT:
            case MachineTypeEnum.SPITTER:
            case MachineTypeEnum.AFFIXER:
            case MachineTypeEnum.CHARGE_MACHINE:
            
            case MachineTypeEnum.COMPOSITE_CLUSTERING:
            case MachineTypeEnum.INVENTORS_DESK:
            case MachineTypeEnum.FACTORY_MACHINE_DRILL:
            case MachineTypeEnum.CROPS_MACHINE:
            case MachineTypeEnum.PURCHASE_MACHINE:
            case MachineTypeEnum.CHUNK_LOADER:
            case MachineTypeEnum.RESOURCE_SUPPLY:
            case MachineTypeEnum.SOUNDTRACK:
            case MachineTypeEnum.BOSS_STEPS:
            case MachineTypeEnum.BOSS_BRIDGE:
            case MachineTypeEnum.SPAWN_PRESET_MONSTER:
            case MachineTypeEnum.BOSS_AGGRO:
            case MachineTypeEnum.BOSS_HEARTH:
            case MachineTypeEnum.DEFENSE_TURRET:
            case MachineTypeEnum.SPAWN_MONSTER_HEIGHTMAP:
            case MachineTypeEnum.BOSS_FINAL_FIGHT:
            case MachineTypeEnum.CIRCUIT:
            case MachineTypeEnum.FILTER:
            case MachineTypeEnum.AMPLIFIER_RKEY:
            case MachineTypeEnum.PRISM:
            case MachineTypeEnum.INVERTER:
            case MachineTypeEnum.PASSTHROUGH:
            case MachineTypeEnum.END_CRAWLERS:
            case MachineTypeEnum.SPAWN_MONSTER:
            case MachineTypeEnum.SPAWN_ZONE:
            case MachineTypeEnum.ACTIVATE_BATTLE:
            case MachineTypeEnum.ACTIVATE_TIMER_VICTORY:
            case MachineTypeEnum.ACTIVATE_SPAWNER:
            case MachineTypeEnum.ACTIVATE_STOP_SPAWNER:
            case MachineTypeEnum.ACTIVATE_BOSS_FIGHT:
            case MachineTypeEnum.MATERIAL_CHANGER:
            case MachineTypeEnum.SELL_AREA_ITEM_QUALIFICATION:
            case MachineTypeEnum.FLUID_GENERATOR_SIMPLE:
            case MachineTypeEnum.SPAWN_ITEM_PRESET:
            case MachineTypeEnum.REMOVE_DETAIL:
            case MachineTypeEnum.BOUNDARY_DESPAWN:
            case MachineTypeEnum.SPAWN_CHARACTER:
            case MachineTypeEnum.ACTIVATE_DIMENSION:
            case MachineTypeEnum.PERMISSION_NODE:
            case MachineTypeEnum.PERMISSIONS_GRID:
            case MachineTypeEnum.RULES_CRAWLER:
            case MachineTypeEnum.RULES_INSPECTOR:
            case MachineTypeEnum.RULES_BLOCKER:
            case MachineTypeEnum.DIGGER_CRAWLER:
            case MachineTypeEnum.MULTI_TARGET_MACHINE:
            case MachineTypeEnum.SINKING_LANDING:
            case MachineTypeEnum.RUNKEY_PASSTHROUGH:
            case MachineTypeEnum.DRONE:
                return true;
            // Any value not listed, including NONE and INVALID_TYPE, cannot rotate.
            default:
                return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsResourceTakeable(this MachineTypeEnum me) {
        // Fixed membership table; a type missing from it answers false.
        switch (me) {
            case MachineTypeEnum.INDICATOR_BALL: //Indicator balls etc([small] machines with only 1 input port
            case MachineTypeEnum.RECYCLING:
            case MachineTypeEnum.SORTER:
            case MachineTypeEnum.AUTO_REGEN_RECYCLING:
            case MachineTypeEnum.TERRAIN_SPAWNER:
            case MachineTypeEnum.LOGIC_GATE: //These work like [small] machines but aren't named as such
            case MachineTypeEnum.SPLITTER:
            case MachineTypeEnum.CUBE_TRANSFORMER: //Improper solution but resource ring is using transformers osv where they can pull resources out, but not small machines
            case MachineTypeEnum.DEBUG_REFERENCE_MACHINE:
            case MachineTypeEnum.POWER_SIPHON:
            case MachineTypeEnum.POWER_SUPPLY:
            case MachineTypeEnum.SAPLING_MACHINE:
            case MachineTypeEnum.ORE_MACHINE:
            case MachineTypeEnum.SOIL_GENERATOR:
            case MachineTypeEnum.SOIL_DESTRUCTOR:
            case MachineTypeEnum.CHEAT_MACHINE:
            case MachineTypeEnum.TASK_MACHINE:
            case MachineTypeEnum.AREA_MARKER:
            case MachineTypeEnum.RUNE_STABILIZER: //Stabilizer
            case MachineTypeEnum.GENERATOR:
            case MachineTypeEnum.TAPPED_GENERATOR:
            case MachineTypeEnum.CRANK_GENERATOR:
            case MachineTypeEnum.TRIGGER_PORT:
            case MachineTypeEnum.WORMHOLE_GENERATOR:
            case MachineTypeEnum.RESEARCH_UPGRADE:
            case MachineTypeEnum.SELL_POINT:
            case MachineTypeEnum.TRANSPORT_CRATE:
            
            case MachineTypeEnum.COMPOSITE_CLUSTERING:
            case MachineTypeEnum.INVENTORS_DESK:
            case MachineTypeEnum.FACTORY_MACHINE_DRILL:
            case MachineTypeEnum.PURCHASE_MACHINE:
            
            //World Boss Encounter v3
            case MachineTypeEnum.SPAWN_EVENT:
            case MachineTypeEnum.SOUNDTRACK:
            case MachineTypeEnum.BOSS_INCOME:
            case MachineTypeEnum.BOSS_RESOURCE_EVENT:
            case MachineTypeEnum.BOSS_STEPS:
            case MachineTypeEnum.BOSS_BRIDGE:
            case MachineTypeEnum.SPAWN_PRESET_MONSTER:
            case MachineTypeEnum.BOSS_AGGRO:
            case MachineTypeEnum.BOSS_HEARTH:
            case MachineTypeEnum.DEFENSE_TURRET:
            case MachineTypeEnum.SPAWN_MONSTER_HEIGHTMAP:
            case MachineTypeEnum.BOSS_FINAL_FIGHT:
            case MachineTypeEnum.PUZZLE_LOCK_CONTROLLER:
            case MachineTypeEnum.CORE:
            case MachineTypeEnum.CIRCUIT:
            case MachineTypeEnum.FILTER:
            case MachineTypeEnum.AMPLIFIER_RKEY:
            case MachineTypeEnum.SHIFT_NW:
            case MachineTypeEnum.INVERTER:
            case MachineTypeEnum.RUNKEY_JUNCTION:
            case MachineTypeEnum.PASSTHROUGH:
            case MachineTypeEnum.PURIFIER: 
            case MachineTypeEnum.ENTANGLER: 
            case MachineTypeEnum.POLARIS: 
            case MachineTypeEnum.STAR: 
            case MachineTypeEnum.STRAFING_PROJECTILE: 

            case MachineTypeEnum.END_CRAWLERS: 
            case MachineTypeEnum.SPAWN_MONSTER: 
            case MachineTypeEnum.SPAWN_ZONE: 
            case MachineTypeEnum.ACTIVATE: 
            case MachineTypeEnum.ACTIVATE_BATTLE: 
            case MachineTypeEnum.ACTIVATE_TIMER_VICTORY: 
            case MachineTypeEnum.ACTIVATE_SPAWNER: 
            case MachineTypeEnum.ACTIVATE_STOP_SPAWNER: 
            case MachineTypeEnum.ACTIVATE_BOSS_FIGHT: 
            case MachineTypeEnum.MATERIAL_CHANGER: 
            
            case MachineTypeEnum.SINKING_LANDING: 
            
            case MachineTypeEnum.SELL_AREA_ITEM_QUALIFICATION: 
            case MachineTypeEnum.FLUID_GENERATOR_SIMPLE: 
            case MachineTypeEnum.SPAWN_ITEM_PRESET: 
            case MachineTypeEnum.REMOVE_DETAIL: 
            case MachineTypeEnum.BOUNDARY_DESPAWN: 
            case MachineTypeEnum.SPAWN_CHARACTER:
            case MachineTypeEnum.ACTIVATE_DIMENSION:
            
            case MachineTypeEnum.PERMISSION_NODE:
            case MachineTypeEnum.PERMISSIONS_GRID:
            case MachineTypeEnum.RULES_CRAWLER:
            case MachineTypeEnum.RULES_BLOCKER:
            case MachineTypeEnum.RULES_INSPECTOR:

            case MachineTypeEnum.DIGGER_CRAWLER:

            case MachineTypeEnum.MULTI_TARGET_MACHINE:

            case MachineTypeEnum.RUNKEY_PASSTHROUGH:
                return true;
            // Any unlisted value, including NONE and INVALID_TYPE, is not takeable.
            default:
                return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IMachineInstanceRef GenerateReference(in GenericMachineInstanceRef genericRef) {
        MachineManager.instance.GetRefFromId(genericRef.instanceId, out IMachineInstanceRef ret);
        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ContributesToMusicIntensity(this MachineTypeEnum me) {
        // Unlisted values fall out of the switch to the false below.
        switch (me) {
            case MachineTypeEnum.FACTORY_CUBE:
            case MachineTypeEnum.TRANSPORT_CUBE:
            case MachineTypeEnum.LIFETIME_CUBE:
            case MachineTypeEnum.LOGIC_GATE:
            case MachineTypeEnum.SPLITTER:
            case MachineTypeEnum.CUT_MONITOR:
            case MachineTypeEnum.PORTAL_PANEL:
            case MachineTypeEnum.MAIN_TERMINAL:
            case MachineTypeEnum.RECYCLING:
            case MachineTypeEnum.SORTER:
            case MachineTypeEnum.TABLE:
            case MachineTypeEnum.DETAIL_PAINTER:
            case MachineTypeEnum.ITEM_INJECTION:
            case MachineTypeEnum.POWER_SIPHON:
            case MachineTypeEnum.POWER_SUPPLY:
            case MachineTypeEnum.POWER_CONDUCTOR:
            case MachineTypeEnum.SAPLING_MACHINE:
            case MachineTypeEnum.ORE_MACHINE:
            case MachineTypeEnum.CUBE_TRANSFORMER:
            case MachineTypeEnum.FRACK_TURBINE:
            case MachineTypeEnum.TRIGGER_EVENT:
            case MachineTypeEnum.SELL_AREA:
            case MachineTypeEnum.TRANSPORT_CRATE:
            case MachineTypeEnum.TERRAFORMER:
            case MachineTypeEnum.FLUID_GENERATOR:
            case MachineTypeEnum.EXCAVATOR:
            case MachineTypeEnum.ORE_TURBINE:
            case MachineTypeEnum.QUEUE_CUBE:
            case MachineTypeEnum.RUNE_STABILIZER:
            case MachineTypeEnum.WORMHOLE_GENERATOR:
            case MachineTypeEnum.COMPOSITE_CLUSTERING:
            case MachineTypeEnum.RESOURCE_SUPPLY:
            
            //World Boss Encounter v3
            case MachineTypeEnum.BOSS_BRIDGE:
            case MachineTypeEnum.BOSS_AGGRO:
            case MachineTypeEnum.CIRCUIT:
            case MachineTypeEnum.FILTER:
            case MachineTypeEnum.AMPLIFIER_RKEY:
            case MachineTypeEnum.ENTANGLER:
            case MachineTypeEnum.UMACHINE_TYPE:

            case MachineTypeEnum.END_CRAWLERS:
            case MachineTypeEnum.SPAWN_MONSTER:
            case MachineTypeEnum.SPAWN_ZONE:
            case MachineTypeEnum.ACTIVATE:
            case MachineTypeEnum.ACTIVATE_BATTLE:
            case MachineTypeEnum.ACTIVATE_TIMER_VICTORY:
            case MachineTypeEnum.ACTIVATE_SPAWNER:
            case MachineTypeEnum.ACTIVATE_STOP_SPAWNER:
            case MachineTypeEnum.ACTIVATE_BOSS_FIGHT:
            case MachineTypeEnum.SINKING_LANDING:
            case MachineTypeEnum.SELL_AREA_ITEM_QUALIFICATION:
            case MachineTypeEnum.FLUID_GENERATOR_SIMPLE:
            case MachineTypeEnum.SPAWN_ITEM_PRESET:
            case MachineTypeEnum.BOUNDARY_DESPAWN:
            case MachineTypeEnum.ACTIVATE_DIMENSION:
            case MachineTypeEnum.PERMISSION_NODE:
            case MachineTypeEnum.RULES_CRAWLER:
            case MachineTypeEnum.RULES_INSPECTOR:
            case MachineTypeEnum.RULES_BLOCKER:
            case MachineTypeEnum.DIGGER_CRAWLER:
            case MachineTypeEnum.RUNKEY_PASSTHROUGH:
                return true;
        }
        return false;
    }
}
