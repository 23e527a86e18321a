/*
 * Cable hologram preview that adds a connector cube object to the base preview.
 */
using UnityEngine;


public class HighVoltageCableHologramPreview : HologramPreview
{
    public GameObject connectorCube;
}
