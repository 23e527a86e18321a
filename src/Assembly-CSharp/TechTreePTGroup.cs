/*
 * Group label for production terminals: Setup sets the background to 40% alpha while keeping its
 * colour, and LateUpdate calls ScrollLabelToTopOfScrollRect every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreePTGroup : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI productionTerminalGroupName;

	[SerializeField]
	public Image background;

	public ScrollRect _scrollRect;

	public void Setup(ProdTerminalConfig config)
	{
		this.background.color = new Color(this.background.color.r, this.background.color.g, this.background.color.b, 0.4f);
	}

	public void LateUpdate()
	{
		this.ScrollLabelToTopOfScrollRect();
	}

	public void ScrollLabelToTopOfScrollRect()
	{
	}
}
