/*
 * Tests two UI helpers using objects built in memory. One is a pattern list that replaces or
 * strips tokens through the definitions asset it references. The other is a voxel action manager
 * that takes markers from object pools and returns them. The manager test runs one engine frame
 * after the pools are assigned and before any action is set.
 */
using UnityEngine;
using Xunit;

public class UiHelpersTests
{
    [Fact]
    public void StringPatternsReplaceAndRemoveWhatWasAdded()
    {
        var resources = ScriptableObject.CreateInstance<StringPatternDefines>();
        resources.Add("<iron>", "Iron Ore");
        var list = ScriptableObject.CreateInstance<StringPatternsList>();
        list.resourcePatterns = resources;

        Assert.Equal("Mine Iron Ore", list.Replace("Mine <iron>"));
        // Remove deletes the token entirely, so the space before it stays.
        Assert.Equal("Mine ", list.Remove("Mine <iron>"));
        // Clearing the definitions afterwards shows the list reads them on each call, so the token
        // is now left unchanged.
        resources.Clear();
        Assert.Equal("Mine <iron>", list.Replace("Mine <iron>"));
    }

    [Fact]
    public void VoxelActionMarkersComeFromThePoolAndGoBack()
    {
        EngineLoop.Reset();
        var manager = new GameObject("VoxelActionUIManager").AddComponent<VoxelActionUIManager>();
        manager.addActionPool = new ObjectPool { prefab = new GameObject("AddMarker") };
        manager.removeActionPool = new ObjectPool { prefab = new GameObject("RemoveMarker") };
        EngineLoop.RunFrame();

        var coord = new Vector3Int(1, 2, 3);
        manager.SetAction(coord, VoxelActionUIManager.VoxelAction.Add);
        GameObject marker = manager.coordToActionObj[VoxelActionUIManager.VoxelAction.Add][coord];
        Assert.True(marker.activeSelf);

        // The marker is deactivated, not destroyed, and the coordinate leaves the action map.
        manager.RemoveAction(coord);
        Assert.False(marker.activeSelf);
        Assert.False(manager.coordToAction.ContainsKey(coord));

        manager.SetAction(new Vector3Int(4, 5, 6), VoxelActionUIManager.VoxelAction.Add);
        // Assert.Same shows the pool hands the returned marker back for a new coordinate.
        Assert.Same(marker, manager.coordToActionObj[VoxelActionUIManager.VoxelAction.Add][new Vector3Int(4, 5, 6)]);
        Assert.True(marker.activeSelf);
    }
}
