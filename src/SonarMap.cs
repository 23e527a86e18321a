using UnityEngine;

public class SonarMap : Equipment {
}
