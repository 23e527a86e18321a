using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class UIPage : MonoBehaviour
{
	public static UIPage _main;

	public int inventoryGridColumns;

	public int inventoryGridRows;

	public Button investButton;

	public static UIPage main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("UIPage").AddComponent<UIPage>();
			}
			return _main;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_main = this;
	}
}
