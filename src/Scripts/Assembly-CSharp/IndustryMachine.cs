/*
 * Component holding an inventory table width, an invest button and input and output index lookups;
 * Invest only sets the invested flag.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class IndustryMachine : MonoBehaviour
{
	public int inventoryTableWidth;

	public bool invested;

	public Button investButton;

	public List<int> inputIndicesLookup = new List<int>();

	public List<int> outputIndicesLookup = new List<int>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Invest()
	{
		invested = true;
	}
}
