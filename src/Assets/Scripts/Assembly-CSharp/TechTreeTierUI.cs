using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeTierUI : MonoBehaviour
{
	public RectTransform xfm;

	[SerializeField]
	public TextMeshProUGUI titleText;

	[SerializeField]
	public Image titleBG;

	[SerializeField]
	public Sprite discoveredTitleBGSprite;

	[SerializeField]
	public Sprite undiscoveredTitleBGSprite;

	[Space(10f)]
	[SerializeField]
	public Image tierLine;

	[SerializeField]
	public Sprite discoveredTierLine;

	[SerializeField]
	public Sprite undiscoveredTierLine;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup selectionHighlight;

	[SerializeField]
	public CanvasGroup cursorHighlight;

	[Space(10f)]
	[SerializeField]
	public List<TextMeshProUGUI> terminalNames;

	[SerializeField]
	public List<Image> terminalHighlightBGs;

	[SerializeField]
	public Color unlockedTerminalBGColor;

	[SerializeField]
	public Color lockedTerminalBGColor;

	[Space(10f)]
	[SerializeField]
	public Color unlockedTierTitleColor;

	[SerializeField]
	public Color lockedTierTitleColor;

	[Space(10f)]
	[SerializeField]
	public Color unlockedTerminalNameColor;

	[SerializeField]
	public Color lockedTerminalNameColor;

	[Header("Tier Hero Tech")]
	[SerializeField]
	public MouseInteraction heroTechMouseInteraction;

	[SerializeField]
	public CanvasGroup heroTechCG;

	[Space(10f)]
	[SerializeField]
	public Image heroTechImage;

	[SerializeField]
	public Image heroTechBGImage;

	[SerializeField]
	public CanvasGroup undiscoveredTierHeroTechCG;

	[SerializeField]
	public CanvasGroup discoveredTierHeroTechCG;

	[Space(10f)]
	[SerializeField]
	public Sprite discoveredBGSprite;

	[SerializeField]
	public Sprite undiscoveredBGSprite;

	[Space(10f)]
	[SerializeField]
	public Image tierBlockerUI;

	public Unlock heroTech;

	public TechTreeState.ResearchTier tier;

	public bool wasDiscovered;

	public Sprite unlockedTechHeroBackground;
}
