/*
 * Sets an AudioCollection's volume from the player's position relative to a box given by this
 * object's position, rotation and scale, with a fade band around it set by fadeInDistances. Start
 * mutes every source and starts it playing, so Update only has to unmute and set a volume each
 * frame. Inside the inner box the volume is 1; in the band it falls toward 0 with distance from
 * the inner faces; farther out the sources are muted but keep playing. The corner properties feed
 * both the containment tests and the editor gizmos.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;

public class AudioZone : MonoBehaviour
{
    [SerializeField] public AudioCollection audioCollection;
	[SerializeField] public Vector3 fadeInDistances;

	#region Touch corners, for gizmos and player detection
	/// <summary>
	/// Each corner is a half-scale offset rotated by TransformDirection and added to the position;
	/// the Outer corners push each axis out by fadeInDistances. The containment tests in Update and
	/// InBounds compare world coordinates only against the BackBottomLeft and FrontTopRight
	/// corners, treating them as the box's minimum and maximum.
	/// </summary>
	public Vector3 InnerBackBottomLeft => transform.position + transform.TransformDirection(new Vector3( -transform.localScale.x / 2, -transform.localScale.y / 2, transform.localScale.z / 2 * -1));
	public Vector3 InnerBackBottomRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2, -transform.localScale.y / 2, transform.localScale.z / 2 * -1));
	public Vector3 InnerBackTopLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2, transform.localScale.y / 2, transform.localScale.z / 2 * -1));
	public Vector3 InnerBackTopRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2, transform.localScale.y / 2, transform.localScale.z / 2 * -1 ));
	public Vector3 InnerFrontBottomLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2, -transform.localScale.y / 2, transform.localScale.z / 2));
	public Vector3 InnerFrontBottomRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2, -transform.localScale.y / 2, transform.localScale.z / 2));
	public Vector3 InnerFrontTopLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2, transform.localScale.y / 2, transform.localScale.z / 2));
	public Vector3 InnerFrontTopRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2, transform.localScale.y / 2, transform.localScale.z / 2));
	public Vector3 OuterBackBottomLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2 - fadeInDistances.x, -transform.localScale.y / 2 - fadeInDistances.y, transform.localScale.z / 2 * -1 - fadeInDistances.z));
	public Vector3 OuterBackBottomRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2 + fadeInDistances.x, -transform.localScale.y / 2 - fadeInDistances.y, transform.localScale.z / 2 * -1 - fadeInDistances.z));
	public Vector3 OuterBackTopLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2 - fadeInDistances.x, transform.localScale.y / 2 + fadeInDistances.y, transform.localScale.z / 2 * -1 - fadeInDistances.z));
	public Vector3 OuterBackTopRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2 + fadeInDistances.x, transform.localScale.y / 2 + fadeInDistances.y, transform.localScale.z / 2 * -1 - fadeInDistances.z));
	public Vector3 OuterFrontBottomLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2 - fadeInDistances.x, -transform.localScale.y / 2 - fadeInDistances.y, transform.localScale.z / 2 + fadeInDistances.z));
	public Vector3 OuterFrontBottomRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2 + fadeInDistances.x, -transform.localScale.y / 2 - fadeInDistances.y, transform.localScale.z / 2 + fadeInDistances.z));
	public Vector3 OuterFrontTopLeft => transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 2 - fadeInDistances.x, transform.localScale.y / 2 + fadeInDistances.y, transform.localScale.z / 2 + fadeInDistances.z));
	public Vector3 OuterFrontTopRight => transform.position + transform.TransformDirection(new Vector3(transform.localScale.x / 2 + fadeInDistances.x, transform.localScale.y / 2 + fadeInDistances.y, transform.localScale.z / 2 + fadeInDistances.z));
	#endregion

	/// <summary>
	/// Sources begin playing muted, so entering the zone only needs Unmute; nothing here ever stops
	/// playback.
	/// </summary>
	public void Start()
    {
        audioCollection.Mute();
        audioCollection.Play();
    }
    
    public void Update()
    {
        // When no player is referenced the frame is skipped, and volume and mute state stay as
        // they were.
        if (GameManager.instance.ReferencedPlayer != null)
        {
            Vector3 pos = GameManager.instance.ReferencedPlayer.transform.position;
            
            if (pos.x >= InnerBackBottomLeft.x && pos.x <= InnerFrontTopRight.x && pos.y >= InnerBackBottomLeft.y &&
                pos.y <= InnerFrontTopRight.y && pos.z >= InnerBackBottomLeft.z && pos.z <= InnerFrontTopRight.z)
            {
                audioCollection.Unmute();
                audioCollection.SetVolume(1);
            } else {
                // Pre-check: distance from the centre minus the largest scale component. Example:
                // scale (10,4,10) with the player 12 from the centre gives 2, which passes if the
                // largest fade distance exceeds 2. A player less than 10 from the centre but
                // outside the inner box gives a value of zero or less and is muted.
                float distToInner = Vector3.Distance(pos, transform.position) - Mathf.Max(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                if (distToInner > 0 && 
                    distToInner < Mathf.Max(fadeInDistances.x, fadeInDistances.y, fadeInDistances.z) &&
                    pos.x >= OuterBackBottomLeft.x && pos.x <= OuterFrontTopRight.x &&
                    pos.y >= OuterBackBottomLeft.y && pos.y <= OuterFrontTopRight.y &&
                    pos.z >= OuterBackBottomLeft.z && pos.z <= OuterFrontTopRight.z) {
                        // Each axis value is the distance to the nearer inner face on that axis
                        // divided by that axis's fade distance, and the smallest of the three is
                        // used. Example: inner x faces at 0 and 10, fade x 4, player x at 11 gives
                        // min(11/4, 1/4) = 0.25 and a volume of 0.75. SetVolume also rewrites the
                        // collection's stored volumes each frame.
                        float valX = Mathf.Min(Mathf.Abs(pos.x - InnerBackBottomLeft.x) / fadeInDistances.x,
                                                Mathf.Abs(pos.x - InnerFrontTopRight.x) / fadeInDistances.x);
                        float valY = Mathf.Min(Mathf.Abs(pos.y - InnerBackBottomLeft.y) / fadeInDistances.y,
                                                Mathf.Abs(pos.y - InnerFrontTopRight.y) / fadeInDistances.y);
                        float valZ = Mathf.Min(Mathf.Abs(pos.z - InnerBackBottomLeft.z) / fadeInDistances.z,
                                                Mathf.Abs(pos.z - InnerFrontTopRight.z) / fadeInDistances.z);
                        float val = Mathf.Min(valX, valY, valZ);
                        audioCollection.Unmute();
                        audioCollection.SetVolume(1 - val);
                } else {
                    // Out here the sources keep playing muted and keep their last volume.
                    audioCollection.Mute();
                }
            }
        }
    }

    /// <summary>
    /// Editor gizmo: both boxes are drawn cyan when the first source's mixer group is named
    /// BackgroundMusic and magenta otherwise. It reads element 0 and its output group, so the
    /// collection needs at least one source with a mixer group assigned.
    /// </summary>
    public void OnDrawGizmosSelected() {
		if (audioCollection == null)
			return;
		
	    var color = audioCollection.audioSources[0].outputAudioMixerGroup.name == "BackgroundMusic" ? Color.cyan : Color.magenta;

	    DrawWireCube(color,
			    InnerBackBottomLeft,
			    InnerBackBottomRight,
			    InnerBackTopLeft,
			    InnerBackTopRight,
			    InnerFrontBottomLeft,
			    InnerFrontBottomRight,
			    InnerFrontTopLeft,
			    InnerFrontTopRight);
	    
	    DrawWireCube(color,
		    OuterBackBottomLeft,
		    OuterBackBottomRight,
		    OuterBackTopLeft,
		    OuterBackTopRight,
		    OuterFrontBottomLeft,
		    OuterFrontBottomRight,
		    OuterFrontTopLeft,
		    OuterFrontTopRight);
    }

    /// <summary>
    /// Draws the twelve edges of a box from its eight corners, so the drawing follows the rotated
    /// corners rather than an axis-aligned shape.
    /// </summary>
    public void DrawWireCube(Color color, Vector3 backBottomLeft, Vector3 backBottomRight, Vector3 backTopLeft, Vector3 backTopRight,
	    Vector3 frontBottomLeft, Vector3 frontBottomRight, Vector3 frontTopLeft, Vector3 frontTopRight)
    {
	    #region Draw corners
	    Gizmos.color = color;
	    // Back bottom left
	    Gizmos.DrawLine(backBottomLeft, backBottomRight);
	    Gizmos.DrawLine(backBottomLeft, backTopLeft);
	    Gizmos.DrawLine(backBottomLeft, frontBottomLeft);
	    // Back bottom right
	    Gizmos.DrawLine(backBottomRight, backTopRight);
	    Gizmos.DrawLine(backBottomRight, frontBottomRight);
	    // Back top left
	    Gizmos.DrawLine(backTopLeft, backTopRight);
	    Gizmos.DrawLine(backTopLeft, frontTopLeft);
	    // Back top right
	    Gizmos.DrawLine(backTopRight, frontTopRight);
	    // Front bottom left
	    Gizmos.DrawLine(frontBottomLeft, frontBottomRight);
	    Gizmos.DrawLine(frontBottomLeft, frontTopLeft);
	    // Front bottom right
	    Gizmos.DrawLine(frontBottomRight, frontTopRight);
	    // Front top left
	    Gizmos.DrawLine(frontTopLeft, frontTopRight);
	    #endregion
    }

	/// <summary>
	/// An axis-aligned box built from position and scale that ignores rotation, unlike the corner
	/// properties.
	/// </summary>
	public Bounds bounds => new Bounds(transform.position, transform.localScale);

	/// <summary>
	/// Runs the same inner-box test as Update and returns false when no player is referenced; it
	/// changes no audio state.
	/// </summary>
	public bool InBounds()
	{
		if (GameManager.instance.ReferencedPlayer == null)
		{
			return false;
		}
		Vector3 pos = GameManager.instance.ReferencedPlayer.transform.position;
		return pos.x >= InnerBackBottomLeft.x && pos.x <= InnerFrontTopRight.x && pos.y >= InnerBackBottomLeft.y &&
			pos.y <= InnerFrontTopRight.y && pos.z >= InnerBackBottomLeft.z && pos.z <= InnerFrontTopRight.z;
	}
}
