using System.Runtime.CompilerServices;
using UnityEngine;

public class SchematicsHeader : UniqueIdScriptableObject {
	public string title;
	public int order;
}
