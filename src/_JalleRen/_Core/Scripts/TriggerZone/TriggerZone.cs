/*
 * Base behaviour for axis-aligned box zones that TriggerZoneUpdater checks against player
 * positions. On Start a zone registers with the updater, at once when processLocally is true and
 * otherwise after a coroutine waits for Player.instance. LateStart runs just before registration,
 * and OnDisable removes the zone again. Bounds come from position and lossyScale rounded to
 * integer corners, which also feed the coordinate list and the gizmo drawn when the zone is
 * selected. Subclasses override the enter and exit hooks, and DirectionMatch tests the player's
 * camera pitch against a Direction mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// TriggerZones can have custom behaviour from this base class
// As well as be connected to the quest system to optionally create trigger events for when the player enters the zone
public class TriggerZone : MonoBehaviour
{
	// General Trigger Zone behaviour
	[Header("Base Trigger Zone Settings")]
	public bool requireAllPlayers; // Can optionally require all players in the zone (defaults to at least one player)

	// Temp / For tutorial optimization
	[System.NonSerialized]
	public bool playerInZone; // We cache this value for some tutorial stuff

	public readonly bool initialized;

	/// <summary>
	/// Local zones register immediately, and the updater only copies the local player's presence
	/// into playerInZone, without calling the enter or exit hooks.
	/// </summary>
	public virtual bool processLocally { get { return false; } } // Used for trigger zones that are used for non-networked tasks

	public virtual void Start()
	{
		if (processLocally == false)
		{
			StartCoroutine(WaitForPlayerInstance());
			return;
		}
		LateStart();

		TriggerZoneUpdater.RegisterTriggerZone(this);
	}

	/// <summary>
	/// Polls once per frame until Player.instance exists, because the updater reads the player's
	/// position for every registered zone.
	/// </summary>
	public IEnumerator WaitForPlayerInstance() //Wait for player instance to exist before cashing this zone
	{
		while (Player.instance == null) { yield return null; }

		LateStart();

		TriggerZoneUpdater.RegisterTriggerZone(this);
	}

	public void OnDisable()
	{
		TriggerZoneUpdater.UnregisterTriggerZone(this);
	}

	public virtual void LateStart()
    {

	}

	/// <summary>
	/// Called by TriggerZoneUpdater only for non-local zones, once per transition, after
	/// playerInZone has been updated.
	/// </summary>
	public virtual void OnPlayerEnter()
	{

	}

	public virtual void OnPlayerExit()
	{

	}

	/// <summary>
	/// Rotation is ignored: position (2,0,0) with scale (4,2,2) gives this corner as (4,1,1) and
	/// the opposite corner as (0,-1,-1).
	/// </summary>
	public Vector3Int FrontTopRightInt { get { return new Vector3Int(Mathf.RoundToInt(transform.position.x + transform.lossyScale.x / 2f), Mathf.RoundToInt(transform.position.y + transform.lossyScale.y / 2f), Mathf.RoundToInt(transform.position.z + transform.lossyScale.z / 2f)); } }
	public Vector3Int BackBottomLeftInt { get { return new Vector3Int(Mathf.RoundToInt(transform.position.x - transform.lossyScale.x / 2f), Mathf.RoundToInt(transform.position.y - transform.lossyScale.y / 2f), Mathf.RoundToInt(transform.position.z - transform.lossyScale.z / 2f)); } }
	public Vector3Int minCoord { get { return BackBottomLeftInt; } }
	public Vector3Int maxCoord { get { return FrontTopRightInt; } }
	/// <summary>
	/// Returns every integer point between the corners, both ends included; the example box gives 5
	/// by 3 by 3, so 45 coordinates.
	/// </summary>
	public List<Vector3Int> GetCoordsList()
	{
		List<Vector3Int> result = new List<Vector3Int>();
		for (int x = BackBottomLeftInt.x; x <= FrontTopRightInt.x; ++x)
		{
			for (int y = BackBottomLeftInt.y; y <= FrontTopRightInt.y; ++y)
			{
				for (int z = BackBottomLeftInt.z; z <= FrontTopRightInt.z; ++z)
				{
					result.Add(new Vector3Int(x, y, z));
				}
			}
		}

		return result;
	}

	// Draws out zone size in the Scene window when selected
	public virtual void OnDrawGizmosSelected()
	{
		var colors = new Color(1f, 0f, 0f, 1.0f);
		DrawWireCube(colors, BackBottomLeftInt, FrontTopRightInt);
	}

	// Used in OnDrawGizmosSelected()
	public void DrawWireCube(Color color, Vector3Int backtBottomLeftInt, Vector3Int frontTopRightInt)
	{
		// Pads each integer corner outward by half a unit, then lists 24 points that DrawLineList
		// pairs into 12 edges: four on the near face, four on the far face and four joining them.
		float sz = 0.5f;
		var points = new List<Vector3>();
		{
			points.Add(new Vector3(backtBottomLeftInt.x - sz, backtBottomLeftInt.y - sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, backtBottomLeftInt.y - sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, backtBottomLeftInt.y - sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, frontTopRightInt.y + sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, frontTopRightInt.y + sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, frontTopRightInt.y + sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, frontTopRightInt.y + sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, backtBottomLeftInt.y - sz, backtBottomLeftInt.z - sz));

			points.Add(new Vector3(backtBottomLeftInt.x - sz, backtBottomLeftInt.y - sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, backtBottomLeftInt.y - sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, backtBottomLeftInt.y - sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, frontTopRightInt.y + sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, frontTopRightInt.y + sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, frontTopRightInt.y + sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, frontTopRightInt.y + sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, backtBottomLeftInt.y - sz, frontTopRightInt.z + sz));

			points.Add(new Vector3(backtBottomLeftInt.x - sz, backtBottomLeftInt.y - sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, backtBottomLeftInt.y - sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, backtBottomLeftInt.y - sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, backtBottomLeftInt.y - sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, frontTopRightInt.y + sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(frontTopRightInt.x + sz, frontTopRightInt.y + sz, frontTopRightInt.z + sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, frontTopRightInt.y + sz, backtBottomLeftInt.z - sz));
			points.Add(new Vector3(backtBottomLeftInt.x - sz, frontTopRightInt.y + sz, frontTopRightInt.z + sz));
		}

		Gizmos.color = color;
		Gizmos.DrawLineList(points.ToArray());
	}

	/// <summary>
	/// Reads PitchAngle from the player's orbit-look component, which must exist. A pitch strictly
	/// between -15 and 15 matches only a mask that contains every bit of All; 15 or more matches a
	/// mask with Up, and -15 or less matches a mask with Down. A NaN pitch fails all three tests
	/// and returns false.
	/// </summary>
	public bool DirectionMatch(Direction targetDirection)
	{
		KinematicCharacterController.Walkthrough.LookInput_OrbitLook lookObject = Player.instance.GetComponentInChildren<KinematicCharacterController.Walkthrough.LookInput_OrbitLook>();
		float viewAngle = lookObject.PitchAngle;
		if (viewAngle > -15f && viewAngle < 15f)
		{
			return (targetDirection == Direction.All || targetDirection.HasFlag(Direction.All));
		}
		else if (viewAngle >= 15f)
		{
			return (targetDirection == Direction.Up || targetDirection.HasFlag(Direction.Up));
		}
		else if (viewAngle <= -15f)
		{
			return (targetDirection == Direction.Down || targetDirection.HasFlag(Direction.Down));
		}

		return false;
	}

	/// <summary>
	/// The named members start at 1 &lt;&lt; 1, so OR-ing all six gives 126, while All is 127 and
	/// also sets bit 0; HasFlag(All) is false for that combination.
	/// </summary>
	[System.Flags]
	public enum Direction
	{
		None = 0,
		Forward = 1 << 1,
		Left = 1 << 2,
		Backwards = 1 << 3,
		Right = 1 << 4,
		Up = 1 << 5,
		Down = 1 << 6,
		All = 127,
	}

	public BoxCollider box;
	public System.Action onTriggerHit;
}
