using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class RecipeGroupUI : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI title;

	[SerializeField]
	public Transform _gridParent;

	[SerializeField]
	public RectTransform _rect;

	public Transform gridParent
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _gridParent;
		}
	}

	public RectTransform rect
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _rect;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(SchematicsSubHeader header)
	{
		title.text = header.title;
	}
}
