using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using NaughtyAttributes;

/// <summary>
/// This component has methods used for managing the player's current crafting needs (an ingredient, not a craftable resource)
/// </summary>
public partial class PlayerCrafting : MonoBehaviour
{
    [SerializeField] public List<ResourceRemapping> remaps;

    [Space(10)]
    [SerializeField] public float _playerSlowDown = 1f; //Set to 0.1f to recreate Godmode-style crafting
    [SerializeField] public float _playerSmeltingSlowDown = 1f;

    public CraftingQueue craftingQueue; // This class no longer tracks crafting process

    /// <summary>
    /// Not created here; WriteSaveState and ReadSaveState use it directly, so it must be assigned
    /// before either runs.
    /// </summary>
    public HashSet<ResourceInfo> craftedUniques;

    // Official list of recipes The Player has discovered
    public List<ResourceInfo> discoveredRecipes;

    public InventoryWrapper inventory; //"inventory" is the player inventory. Same in all cases tested so far, but I think this was intended to be a handle in case I ever wanted a different kind of inventory. Original InventoryUI code makes no sense.

    public bool _isActivePlayer;
    public bool IsActivePlayer => _isActivePlayer;

    public float playerSmeltingSlowDown => _playerSmeltingSlowDown;
    public float playerSlowDown => _playerSlowDown;

    /// <summary>
    /// Built by Init from remaps. ApplyRemaps reads it without a null check, so Init must run
    /// first.
    /// </summary>
    public Dictionary<int, int> remapsLookup;

    /// <summary>
    /// Scratch state for one recursive crafting pass. InitDictionaryState clears all four together,
    /// and their contents only hold until the next pass starts.
    /// </summary>
    public readonly Dictionary<int, int> _pendingTakeFromInventory = new Dictionary<int, int>();
    public readonly List<QueuedCraftable.ResCount> _cachedConsumedResources = new List<QueuedCraftable.ResCount>();
    public readonly Dictionary<int, int> _pendingTotalResAvailable = new Dictionary<int, int>(); //Window into shadow copy of 'itemCounts' used for optimistic updates during crafting
    public readonly Dictionary<int, int> _pendingNetResourceChange = new Dictionary<int, int>(); //cached rcores to be removed from player's consumed thirsty items at the end of every crafting resolution (for fixedUpdate calc simplicity)

    public bool isDiscovered(ResourceInfo res) => discoveredRecipes.Contains(res); //Does the player have the recipe for this resource?

    /// <summary>
    /// Checks only the recipe's direct ingredients, not deeper levels. A null resource, a missing
    /// recipe or an empty ingredient list all count as craftable.
    /// </summary>
    public bool CanCraftResourceWithCurrentTech(ResourceInfo res)
    {
        ResourceInfo[] targets = (res == null || res.recipe == null) ? null : res.recipe.ingTypes;
        int ingredientCount = (targets == null) ? 0 : targets.Length;
        if (ingredientCount > 0)
        {
            for (int i = 0; i < ingredientCount; i++)
            {
                ResourceInfo targetRes = res.recipe.ingTypes[i];
                bool hasRecipe = isDiscovered(targetRes);
                if (!hasRecipe)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void Discover(ResourceInfo res)
    {
        if (!discoveredRecipes.Contains(res))
        {
            discoveredRecipes.Add(res);
        }
    }

    /// <summary>
    /// Must run before ApplyRemaps and any count or craft call, since those read the inventory and
    /// the remap lookup set here.
    /// </summary>
    public void Init(InventoryWrapper playerInventory, bool isActivePlayer)
    {
        inventory = playerInventory;
        _isActivePlayer = isActivePlayer;
        remapsLookup = ResourceRemapping.RemapsToLookup(remaps);
    }

    public void FixedUpdate()
    {
        if (craftingQueue != null && craftingQueue.init) craftingQueue.UpdateQueue(Time.fixedDeltaTime);
    }

    public int ApplyRemaps(int id)
    {
        return remapsLookup.TryGetValue(id, out var res) ? res : id;
    }

    public int GetMaxNumProducableResources(ResourceInfo targetResType)
    {
        return GetMaxNumProducableResourcesWithIngredientCounts(targetResType, out _, out _);
    }

    /// <summary>
    /// Give me a target resource type, and I will tell you how many of those you can craft given your current resource bank.
    /// This does not include any resources in the crafting queue
    /// </summary>
    public int GetMaxNumProducableResourcesWithIngredientCounts(ResourceInfo targetResType, out int[] ingCountAvailable, out bool[] ingUsedRecCraft)
    {
        // Raw resources have no recipe and report an unlimited count. Both out arrays are null in
        // that case, so callers must check before indexing them.
        if (targetResType == null || targetResType.recipe == null)
        {
            ingCountAvailable = null;
            ingUsedRecCraft = null;
            return int.MaxValue; //Raw Resources
        }

        // Starts unlimited and each ingredient can only lower it. With 7 of one ingredient at 3
        // per craft and 10 of another at 2, the limits are 2 and 5, so the result is 2.
        int retVal = int.MaxValue;
        int ingredientCount = targetResType.recipe.ingTypes.Length;
        ingCountAvailable = new int[ingredientCount];
        ingUsedRecCraft = new bool[ingredientCount];
        for (int resourceIndex = 0; resourceIndex < ingredientCount; resourceIndex++)
        {
            // An ingredient counts as missing only when none is held and the recipe is marked
            // required. The result is then capped at one batch of output if the ingredient can be
            // crafted, or forced to 0 if not. Once it is 0, later ingredients cannot raise it.
            var ing = targetResType.recipe.ingTypes[resourceIndex];
            //If the player has no inventory and requires this ingredient right now
            if (inventory.GetResourceCount(ing.uniqueId) == 0 && targetResType.recipe.required)
            {
                //Clamp not as queued, but as how queueing this would ideally work
                retVal = CanRecursiveCraft(ing, targetResType.recipe.ingQuantities[resourceIndex]) ?
                    (Mathf.Min(retVal, targetResType.recipe.outputQuantities[0])) : 0; //Clamps retVal to 0-craftAmount (could you produce at least 1 Recursive recipe? if not entire retVal is 0)

                // The CanRecursiveCraft call above clears the shared pending dictionaries, so this
                // method must not run in the middle of a RecursiveCraft pass.
                ingCountAvailable[resourceIndex] = 0;
                ingUsedRecCraft[resourceIndex] = true;
            }
            //All remaining cases, not requiring Recursively Crafted Ingredient should behave directly that player inventory's like crafting storage bank
            else
            {
                retVal = ((inventory.GetResourceCount(ing.uniqueId) / targetResType.recipe.ingQuantities[resourceIndex]) < retVal)
                                                                                //Indiv Ing produced counts as Producable Amount/recipe ingredient
                                                                                ? (inventory.GetResourceCount(ing.uniqueId) / targetResType.recipe.ingQuantities[resourceIndex])
                                                                                : (retVal);

                ingCountAvailable[resourceIndex] = inventory.GetResourceCount(ing.uniqueId);
                ingUsedRecCraft[resourceIndex] = false;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Returns true if any resourceInfo nodes in a resources dependency tree are the same
    /// </summary>
    public static bool CheckForCycleInRecursiveCraft(ResourceInfo targetResType)
    {
        if (targetResType == null || targetResType.recipe == null)
            return false;

        var parentsHashset = new HashSet<ResourceInfo>() { targetResType };
        // Do a breadth first search to iterate through the tree of recipes and check if any of the nodes are the same
        return CheckForCycleInRecursiveCrafting_Helper(parentsHashset, targetResType.recipe.ingTypes);
    }

    /// <summary>
    /// Depth-first walk. The set holds only the current path, so an ingredient shared by two
    /// branches is not a cycle; only one that reappears below itself is. Ingredients without a
    /// recipe are leaves.
    /// </summary>
    public static bool CheckForCycleInRecursiveCrafting_Helper(HashSet<ResourceInfo> parentsHashset, ResourceInfo[] ingredients)
    {
        for (int i = 0; i < ingredients.Length; i++)
        {
            ResourceInfo ingredient = ingredients[i];
            if (parentsHashset.Contains(ingredient))
                return true;
            if (ingredient.recipe == null)
                continue;

            parentsHashset.Add(ingredient);
            bool hasCycle = CheckForCycleInRecursiveCrafting_Helper(parentsHashset, ingredient.recipe.ingTypes);
            // Removed after its subtree so that sibling branches do not see it as an ancestor.
            parentsHashset.Remove(ingredient);
            if (hasCycle)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Dry run that takes nothing from the inventory. The cycle check must come first because the
    /// helper recurses with no depth limit.
    /// </summary>
    public bool CanRecursiveCraft(ResourceInfo targetResource, int quantity = 1)
    {
        // Check if any resource in the recipe tree is the same (there can be no loops) 
        if (CheckForCycleInRecursiveCraft(targetResource))
            return false;

        // Make sure to reset the pending dictionaries before proceeding.
        // We need them to be empty during this process
        InitDictionaryState();

        //Should I request a #Quantity of 'targetResource' from CraftingSubRoutine (*Not* Player Inventory Subroutine)
        return CanRecursiveCraft_Helper(targetResource, quantity);
    }

    /// <summary>
    /// Takes what the shadow counts hold, then crafts the shortfall batch by batch by recursing
    /// into each ingredient. Takes made earlier in the same pass reduce what later branches can
    /// use.
    /// </summary>
    public bool CanRecursiveCraft_Helper(ResourceInfo targetResource, int quantity)
    {
        if (targetResource == null)
            return false;

        // Check exact number of resources avaialble by calculating the "numAvaialble" variable below
        int availableQuantity = PretendTakeResources(targetResource.uniqueId, quantity);
        if (availableQuantity == quantity)
            return true;
        if (targetResource.recipe == null)
            return false;

        //Are we going to need to do recipe resolution here?
        int numToCraft = quantity - availableQuantity;
        // One iteration per batch. Needing 5 with 1 held and 2 per batch gives a shortfall of 4,
        // so two batches run.
        while (numToCraft > 0)
        {
            var resourceToCraft = targetResource.recipe.ingTypes;
            for (int resourceIndex = 0; resourceIndex < resourceToCraft.Length; resourceIndex++)
            {
                ResourceInfo nextResType = resourceToCraft[resourceIndex];
                if (!isDiscovered(nextResType)) { return false; }
                int amountRequired = targetResource.recipe.ingQuantities[resourceIndex];
                if (!CanRecursiveCraft_Helper(nextResType, amountRequired))
                    return false;
            }

            int amountProduced = targetResource.recipe.outputQuantities[0];
            PretendRefundResources(targetResource.uniqueId, amountProduced);
            numToCraft -= amountProduced;
        }
        // The loop leaves numToCraft at zero or below, so its negation is the surplus, which later
        // branches can still use. Needing 3 with none held at 2 per batch runs two batches and
        // stores 1.
        _pendingTotalResAvailable[targetResource.uniqueId] = -numToCraft;

        return true;
    }

    public void InitDictionaryState()
    {
        _pendingNetResourceChange.Clear();
        _cachedConsumedResources.Clear();
        _pendingTotalResAvailable.Clear();
        _pendingTakeFromInventory.Clear();
    }

    /// <summary>
    /// Reserves up to quantity from the shadow count and returns how much was actually reserved.
    /// The first touch of an id seeds its count from the inventory. With 3 held, asking for 5
    /// returns 3 and leaves 0.
    /// </summary>
    public int PretendTakeResources(int resId, int quantity)
    {
        /*
         If the value we about to access is not in the dictionary
         pendingTotalResAvailable then add it with its current value from the inventory.
         We need this value to be able to pretend to take or pretend to give a certain set of resources
         while still being able to reference the original values
         */
        if (!_pendingTotalResAvailable.ContainsKey(resId))
            _pendingTotalResAvailable[resId] = inventory.GetResourceCount(resId);
        if (!_pendingTakeFromInventory.ContainsKey(resId))
            _pendingTakeFromInventory[resId] = 0;

	    // We have enough for this
        if (_pendingTotalResAvailable[resId] >= quantity)
        {
            _pendingTotalResAvailable[resId] -= quantity;
            _pendingTakeFromInventory[resId] += quantity;
            return quantity;
        }

	    // We do not have enough for this
        int numTaken = _pendingTotalResAvailable[resId];
        _pendingTotalResAvailable[resId] -= numTaken;
        _pendingTakeFromInventory[resId] += numTaken;
        return numTaken;
    }

    /// <summary>
    /// Adds to the shadow count only, not to the take tally. An id first touched here starts from
    /// 0, so a later take in the same pass does not see its inventory count.
    /// </summary>
    public void PretendRefundResources(int resId, int quantity)
    {
        if (!_pendingTotalResAvailable.ContainsKey(resId))
            _pendingTotalResAvailable[resId] = 0;
        _pendingTotalResAvailable[resId] += quantity;
    }

    /// <summary>
    /// Held resources are marked discovered first, then the pending state is reset. The root
    /// quantity is rounded up to whole batches: 5 wanted at 2 per batch queues 6.
    /// </summary>
    public bool RecursiveCraft(ResourceInfo targetResource, int quantity)
    {
        CheckForUnlocks();
        InitDictionaryState();
        _pendingTotalResAvailable[targetResource.uniqueId] = 0; //What is held of the product is not part of the craft
        int made = targetResource.recipe == null ? 1 : targetResource.recipe.outputQuantities[0];
        QueuedCraftable rootCraftable = new QueuedCraftable(null, targetResource, (quantity + made - 1) / made * made, -1, 0, false);
        // The helper sets rootCraftable to null when any ingredient cannot be obtained, and that
        // null is what reaches TryStartCraft.
        RecursiveCraft_Helper(targetResource, quantity, ref rootCraftable);
        return craftingQueue.TryStartCraft(rootCraftable);
    }

    /// <summary>
    /// Builds the craftable tree while reserving against the shadow counts. Writing null through
    /// targetCraftable tells the caller that this branch failed.
    /// </summary>
    public void RecursiveCraft_Helper(ResourceInfo targetResource, int quantity, ref QueuedCraftable targetCraftable)
    {
        // Check exact number of resources avaialble by calculating the "numAvaialble" variable below
        int availableQuantity = PretendTakeResources(targetResource.uniqueId, quantity);
        if (availableQuantity >= quantity)
            return;
        if (targetResource.recipe == null)
        {
            targetCraftable = null;
            return;
        }

        //Are we going to need to do recipe resolution here?
        int numToCraft = quantity - availableQuantity;
        while (numToCraft > 0)
        {
            var resourceToCraft = targetResource.recipe.ingTypes;
            QueuedCraftable[] ingredientCraftables = new QueuedCraftable[resourceToCraft.Length];
            for (int resourceIndex = 0; resourceIndex < resourceToCraft.Length; resourceIndex++)
            {
                ResourceInfo nextResType = resourceToCraft[resourceIndex];

                // The held amount is reserved now and only the remainder is queued as a child
                // craft. A recipe needing 4 with 1 held queues 3.
                int amountRequired = targetResource.recipe.ingQuantities[resourceIndex] - PretendTakeResources(nextResType.uniqueId, targetResource.recipe.ingQuantities[resourceIndex]); //what is held is taken, the rest is crafted
                // A fully held ingredient needs no tech check. Otherwise all of its own direct
                // ingredients must be discovered.
                bool recursiveCraft = amountRequired == 0 || CanCraftResourceWithCurrentTech(nextResType);
                if (!recursiveCraft)
                {
                    targetCraftable = null;
                    return;
                }

                QueuedCraftable.ResCount[] resCounts = new QueuedCraftable.ResCount[_cachedConsumedResources.Count];
                for (int i = 0; i < resCounts.Length; i++)
                {
                    resCounts[i] = this._cachedConsumedResources[i];
                }

                int intermediateNumToQueue = amountRequired;
                QueuedCraftable nextCraftableItem = new QueuedCraftable(null, nextResType, intermediateNumToQueue, -1, 0, false);
                // Cached resources are pre-removed only when some of this ingredient was reserved
                // from the inventory during this pass.
                if (_pendingTakeFromInventory[nextResType.uniqueId] > 0)
                    nextCraftableItem.PreRemoveCachedResources(resCounts);

                ingredientCraftables[resourceIndex] = nextCraftableItem;
                // Passed by ref into the array slot so a failing child nulls that slot, which is
                // checked right after.
                RecursiveCraft_Helper(nextResType, intermediateNumToQueue, ref ingredientCraftables[resourceIndex]);
                if (ingredientCraftables[resourceIndex] == null)
                {
                    targetCraftable = null;
                    return;
                }
            }

            int amountProduced = targetResource.recipe.outputQuantities[0];
            PretendRefundResources(targetResource.uniqueId, amountProduced);
            numToCraft -= amountProduced;

            // Children are appended once per batch, so a two-batch craft lists each ingredient
            // craftable twice.
            for (int i = 0; i < ingredientCraftables.Length; i++)
            {
                targetCraftable.prerequisites.Add(ingredientCraftables[i]);
            }
        }
        // Unlike the dry run, no surplus is carried: the product's shadow count is zeroed once it
        // is crafted.
        _pendingTotalResAvailable[targetResource.uniqueId] = 0; //What is crafted here goes to the craft that asked for it
    }

    public void WriteSaveState(SaveState.PlayerSaveInfo playerSave)
	{
        playerSave.CraftedUniques = new List<long>(craftedUniques.Count);
        foreach(var res in craftedUniques)
        {
            playerSave.CraftedUniques.Add(res.uniqueId);
        }
    }

    /// <summary>
    /// A save with no list leaves the current set unchanged. Ids past the end of the lookup table,
    /// or ids that map to null, are logged and dropped.
    /// </summary>
    public void ReadSaveState(SaveState.PlayerSaveInfo playerSave)
	{
        var resources = GameDefines.instance.resourcesLookupSaveKeys;
        if (playerSave.CraftedUniques != null)
        {
            craftedUniques.Clear();
            foreach (var uni in playerSave.CraftedUniques)
            {
                if (uni < resources.Length)
                {
                    var resKey = resources[uni];
                    if (resKey != null)
                    {
                        craftedUniques.Add(resKey);
                    }
                    else
                    {
                        Debug.LogWarning("Missing resource for saveKey " + uni, this);
                    }
                }
                else
                {
                    Debug.LogWarning("Missing resource for saveKey " + uni, this);
                }
            }
        }
    }

    public bool isCrafting;

    /// <summary>
    /// Dequeues and returns false when there is nothing to craft. Otherwise each prerequisite's
    /// first output entry is removed from the inventory. The list is then cleared so a later step
    /// cannot repeat the removal.
    /// </summary>
    public bool TryStepQueue(QueuedCraftable craftable)
    {
        if (craftable == null || craftable.toCraft == null || craftable.toCraft.Count == 0)
        {
            craftingQueue.Dequeue();
            isCrafting = false;
            return false;
        }
        if (craftable.prerequisites != null)
        {
            foreach (var prerequisite in craftable.prerequisites)
            {
                inventory.TryRemoveResources(prerequisite.toCraft[0].resType, prerequisite.toCraft[0].quantity);
            }
            craftable.prerequisites.Clear();
        }
        return true;
    }

    public ResourceInfo lastItemEquipped;

    /// <summary>
    /// Holding a resource marks it discovered, so picking an item up is enough for recipe checks to
    /// accept it.
    /// </summary>
    public void CheckForUnlocks()
    {
        foreach (ResourceInfo res in inventory.GetAllResourceTypes())
        {
            if (!isDiscovered(res))
            {
                Discover(res);
            }
        }
    }
}

[Serializable]
public class InventoryStartingData
{
    // HACK special cases starting resources
    public List<SerializedResourceStack> startingResources;

    /// <summary>
    /// Raising Capacity only reserves list memory and adds no entries. Each starting index must lie
    /// inside myStacks.
    /// </summary>
    public bool InitializeInventory(ref PlayerInventory inv)
    {
        if (startingResources.Capacity < inv.myInv.myStacks.Length)
            startingResources.Capacity = inv.myInv.myStacks.Length;
        foreach (var startingResource in startingResources)
        {
            var first = inv.myInv.myStacks[startingResource.index];
            var resourceId = startingResource._info.uniqueId;
            first = new ResourceStack(SaveState.GetResInfoFromId(resourceId), first.count);
            first.count = startingResource._count;
            // The local was reassigned to a new stack above, so the slot must be overwritten for
            // the change to land.
            inv.myInv.myStacks[startingResource.index] = first;
            inv.OnAddedResource(resourceId);
            // Quest and tech-tree credit is given only when infinite crafting is on and resource
            // blocking is not disabled.
            if (Player.instance.cheats.infiniteCrafting && !Player.instance.cheats.disableResourceBlocking)
            {
                PlayerQuestSystem.instance.OnCraftResource(resourceId, startingResource._count);
                TechTreeState.instance.MarkResourceAsKnown(SaveState.GetResInfoFromId(resourceId), true);
            }
        }

        return true;
    }

    public bool InitializeInventory(ref Inventory inv, bool isPlayer = false)
    {
        if (startingResources.Capacity < inv.myStacks.Length)
            startingResources.Capacity = inv.myStacks.Length;
        foreach (var startingResource in startingResources)
        {
            inv.AddResourcesToSlot(startingResource._info.uniqueId, startingResource.index, out _, startingResource._count);
            // This overload grants credit only to the player inventory and does not check
            // disableResourceBlocking.
            if (Player.instance.cheats.infiniteCrafting && isPlayer)
            {
                PlayerQuestSystem.instance.OnCraftResource(startingResource._info.uniqueId, startingResource._count);
                TechTreeState.instance.MarkResourceAsKnown(startingResource._info, true);
            }
        }

        return true;
    }

    public void WriteStartingResourcesToSave(SaveState.PlayerSaveInfo saveData)
    {
        // Entries are appended to any existing list, so writing twice into the same save
        // duplicates them.
        saveData.startingResources ??= new List<SerializedStartingResource>();
        foreach (var value in startingResources)
        {
            saveData.startingResources.Add(new SerializedStartingResource
            {
                resourceName = value._info.name,
                amount = value._count,
                inventoryIndex = value.index,
            });
        }
    }
}
