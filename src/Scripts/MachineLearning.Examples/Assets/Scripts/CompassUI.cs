/*
 * Drives the HUD compass: a ribbon of CompassWaypoint markers placed horizontally by their angle
 * from the player's heading, plus a depth readout. AddWaypoint creates markers from a prefab and
 * tracks them in waypoints. playerWaypoints maps network ids to their markers, and both removal
 * paths keep the two collections in step. Update works only while the canvas group is visible. In
 * each frame, at most one timed, expired marker goes through the extra offset and timer pass,
 * because timeToAdd drops to zero after the first one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CompassUI : MonoBehaviour
{
    /// <summary>
    /// Holds the most recent CompassUI to run Awake.
    /// </summary>
    public static CompassUI instance;

    public void Awake() {
        instance = this;
    }

    [Header("Compass Properties")]
    public float degreesToDistance;
    public float waypointFadeoffDistance;
    
    [Header("GPS Properties")]
    public float metersPerLongLatLine;
    
    public float waterLevelHeight;

    [Space(10)]
    public Vector3 originNCoordinates; // N and W signs represent directions
    public Vector3 originWCoordinates;
    
    [Header("Local Assigns")]
    public Canvas myCanvas;
    public CanvasGroup canvasGroup;
    public RectTransform topLevelRect;
    public RectTransform compassTransform; // controls the rotating compass ribbon
    public RectTransform waypointContainerTransform;

    [Space(10)]
    public CompassWaypoint compassWaypointPrefab;

    [Space(10)]
    public TextMeshProUGUI depthText;
    public float depthOffset;

    public float angleOffset;

    [Header("Runtime Variables")]
    public List<CompassWaypoint> waypoints;
    /// <summary>
    /// Created in Start, so AddPlayerWaypoint needs Start to have run first.
    /// </summary>
    public Dictionary<uint, CompassWaypoint> playerWaypoints;
    public float originNDegrees;
    public float originWDegrees;

    /// <summary>
    /// Holds this frame's elapsed-time budget. Update sets it to deltaTime and zeroes it after
    /// handling the first expired timed marker.
    /// </summary>
    public float timeToAdd;
    /// <summary>
    /// Scratch name that decides whether UpdateTimers runs. It is reset at the start of each frame
    /// and after each use.
    /// </summary>
    public string updateNamesMatching;

    public static bool adding;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        playerWaypoints = new();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // While the compass is hidden (alpha exactly 0), all work is skipped, including the
        // countdown below.
        if (canvasGroup.alpha == 0f)
            return;

        updateNamesMatching = null;
        timeToAdd = Time.deltaTime;

        Vector3 f = Player.instance.transform.forward;
        // Atan2(z, x) gives the heading from +X toward +Z, and adding 180 moves the range into (0,
        // 360]. Facing +X gives 180; facing +Z gives 270.
        float playerDegrees = Mathf.Atan2(f.z, f.x) * Mathf.Rad2Deg + 180f;
        // With originNDegrees 270, angleOffset 0 and a heading of 180, compassAngle is 90.
        float compassAngle = originNDegrees - playerDegrees + angleOffset;

        foreach (CompassWaypoint waypoint in waypoints)
        {
            // Every marker counts down except the local player's own entry in playerWaypoints.
            waypoint.hasDuration = playerWaypoints.ContainsKey(Player.instance.networkedPlayer.netId) == false || playerWaypoints[Player.instance.networkedPlayer.netId] != waypoint;
            // CompassWaypoint.Update also lowers duration by deltaTime while duration is positive.
            waypoint.duration -= waypoint.hasDuration ? timeToAdd : 0;

            // Untimed markers, and every marker after the frame's budget is spent, go straight to
            // their plain compass position. A timed marker that has not yet expired gets no
            // position update this frame.
            if (waypoint.hasDuration == false || timeToAdd == 0)
            {
                UpdateWaypointAngle(waypoint, compassAngle);
            }
            else if (waypoint.duration <= 0)
            {
                var playerPosition = Player.instance.transform.position;
                // Measures the angle between the player's forward and the direction from the
                // marker to the player. A marker at the world origin uses Acos(0), which is 90
                // degrees.
                var angleToWaypoint = Mathf.Acos(waypoint.position.magnitude == 0 ? 0 : Vector3.Dot(Player.instance.transform.forward, (playerPosition - waypoint.position).normalized)) * Mathf.Rad2Deg;
                // The extra shift grows with squared distance beyond 8 units and shrinks as the
                // angle grows. At 12 units and 90 degrees it is (144 − 64) / 360 ≈ 0.22; within 8
                // units it is 0.
                var degreeCalc = (Mathf.Max(((playerPosition - waypoint.position).sqrMagnitude - 64f), 0f) / ((angleToWaypoint * 4)));

                if (updateNamesMatching == null)
                    updateNamesMatching = waypoint.waypointName;

                // A shift greater than 1 wraps the name in markers, so the equality check below
                // fails and UpdateTimers is skipped for this marker.
                if (updateNamesMatching == waypoint.waypointName && degreeCalc > 1)
                    updateNamesMatching = "~$~" + waypoint.waypointName + "~l~";

                UpdateWaypointAngle(waypoint, compassAngle - degreeCalc);

                // Passes the remaining duration, clamped to zero.
                if (updateNamesMatching == waypoint.waypointName)
                    UpdateTimers(waypoint.waypointName, Mathf.Max(waypoint.duration, 0f));

                timeToAdd = 0;
                updateNamesMatching = null;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CompassWaypoint AddWaypoint(Vector3 pos, string waypointName, Sprite waypointSprite = null, bool hasDuration = false, float duration = 0f)
    {
        // The clone is activated explicitly, so an inactive prefab still produces a visible
        // marker.
        CompassWaypoint waypoint = Instantiate(compassWaypointPrefab.gameObject, waypointContainerTransform).GetComponent<CompassWaypoint>();
        waypoint.gameObject.SetActive(true);
        waypoint.Init(pos, waypointName, waypointSprite, hasDuration, duration);
        waypoints.Add(waypoint);
        return waypoint;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddPlayerWaypoint(uint id, Vector3 pos, string playerName)
    {
        // If the id already has a marker, the earlier marker stays in waypoints and only the
        // dictionary entry is replaced.
        playerWaypoints[id] = AddWaypoint(pos, playerName);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveWaypoint(CompassWaypoint waypoint)
    {
        // Iterates over a copy so that entries can be removed during the loop; every id that
        // points at this marker is dropped.
        foreach (var item in new List<KeyValuePair<uint, CompassWaypoint>>(playerWaypoints))
        {
            if (item.Value == waypoint)
            {
                playerWaypoints.Remove(item.Key);
            }
        }

        // The marker's GameObject is not destroyed here; the static overload destroys it when
        // asked to.
        waypoints.Remove(waypoint);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveWaypoint(int waypointId, bool destroy)
    {
        // Searches every active CompassUI, not just the instance field, and matches markers by
        // their instance id.
        foreach (CompassUI compass in FindObjectsOfType<CompassUI>())
        {
            CompassWaypoint waypoint = compass.waypoints.Find(w => w.waypointId == waypointId);
            if (waypoint == null)
                continue;

            compass.RemoveWaypoint(waypoint);
            if (destroy)
                Destroy(waypoint.gameObject);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateTimers(string nameToUpdate, float time)
    {
        foreach (CompassWaypoint waypoint in waypoints)
        {
            if (waypoint.waypointName == nameToUpdate)
            {
                // Markers with the given name show their real distance from the player, or 0 for a
                // marker at the origin. Every other marker that still has duration left shows the
                // time value instead.
                waypoint.mainElement.UpdateDistance(waypoint.position.magnitude == 0 ? 0f : (waypoint.position - Player.instance.transform.position).magnitude);
                continue;
            }

            if (waypoint.rectTransform == null)
                continue;

            if (waypoint.duration <= 0)
                continue;

            waypoint.mainElement.UpdateDistance(time);
        }

        // The depth text is rebuilt only when UpdateTimers runs. It is cleared first, so at
        // exactly the depthOffset height it stays empty.
        depthText.text = "";
        var inwater = GenericWorldState.IsLevelPositionInWater(Player.instance.transform.position);
        if (Player.instance.transform.position.y < depthOffset)
        {
            // Below depthOffset, the first line gives the gap to depthOffset. The gap to
            // waterLevelHeight is added only when the position is not in water. For example, y =
            // −5 with depthOffset 0 and waterLevelHeight 2 gives 5 and 7.
            depthText.text = "CompassUI_MeterBelowGlobalWaterLevel".LocFormat(depthOffset - Player.instance.transform.position.y);
            if(inwater == false)
                depthText.text += "\n" + "CompassUI_MeterBelowWater".LocFormat((waterLevelHeight - Player.instance.transform.position.y));
        }
        else if (Player.instance.transform.position.y > depthOffset)
        {
            depthText.text = "CompassUI_MeterAboveGlobalWaterLevel".LocFormat(Player.instance.transform.position.y - depthOffset);
            if (inwater == false)
                depthText.text += "\n" + "CompassUI_MeterAboveWater".LocFormat((Player.instance.transform.position.y - waterLevelHeight));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateWaypointAngle(CompassWaypoint waypoint, float compassAngle)
    {
        // The horizontal offset is linear in the angle: 90 degrees with degreesToDistance 4 puts
        // the marker 360 units from the centre. No wrapping is applied here.
        waypoint.rectTransform.anchoredPosition = new Vector2(compassAngle * degreesToDistance, 0f);
    }
}

/// <summary>
/// One visual copy of a marker, with its name, icon and distance text; CompassWaypoint holds a main
/// copy and two clones.
/// </summary>
[Serializable]
public class WaypointUI
{
    public TextMeshProUGUI nameText, distanceText;
    public Image img;
    public RectTransform rectTransform;
    public CanvasGroup canvasGroup;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Set(string name, Sprite sprite)
    {
        nameText.text = name;
        img.sprite = sprite;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateDistance(float distance)
    {
        // Formats with one decimal place, so 12.345 shows as 12.3, using the current culture's
        // decimal separator.
        distanceText.text = distance.ToString("F1");
    }
}
