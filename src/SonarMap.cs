/*
 * Equipment that adds nothing when it updates.
 */
using UnityEngine;

public class SonarMap : Equipment {
    public override void OnUpdate() {
    }
}
