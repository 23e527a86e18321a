/*
 * Singleton with parallel lists that map a stable index to a position and a sorted index, plus a
 * watch state for each position. Watch creates and stores a state with an empty problem list the
 * first time a position is seen. SetPossibleDir goes through Watch and then writes the direction
 * back. The write-back is needed because WatchState is a struct, so a change to the local copy
 * would otherwise be lost.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnaplessManagedSortedVectorShim
{
    public static readonly SnaplessManagedSortedVectorShim instance = new SnaplessManagedSortedVectorShim();

    public readonly List<int> stableIndexCache = new List<int>();
    public readonly List<Vector3> stablePositions = new List<Vector3>();
    public readonly Dictionary<Vector3, WatchState> watchedStates = new Dictionary<Vector3, WatchState>();

    public void GetPositionFromStable(int stableIndex, out Vector3 position, out int sortedIndex)
    {
        // Both lists are read at the same index, so they must stay the same length.
        position = stablePositions[stableIndex];
        sortedIndex = stableIndexCache[stableIndex];
    }

    public void Watch(Vector3 position, ref WatchState state)
    {
        // When the position is found, state receives the stored copy. When it is not, TryGetValue
        // leaves state at default, so problems is set before the state is stored.
        if (!watchedStates.TryGetValue(position, out state))
        {
            state.problems = new List<Connection>();
            watchedStates[position] = state;
        }
    }

    public void SetPossibleDir(Vector3 position, byte direction)
    {
        WatchState state = default;
        Watch(position, ref state);
        // The byte direction is widened to int on assignment.
        state.possiblePossibleDirection = direction;
        watchedStates[position] = state;
    }

    public struct WatchState
    {
        public List<Connection> problems;
        public int possiblePossibleDirection;
    }

    public struct Connection
    {
        public BeltState targetState;
        public Vector3 targetPos;
    }
}
