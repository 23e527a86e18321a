/*
 * Detail panel for the unlock selected in the grid. SetUnlock stores the unlock and, when it is
 * null, hides the whole panel; otherwise it fills in name, description, image, power cost and core
 * requirement. The CurrentUnlock setter goes through SetUnlock, so assigning it has the same
 * effect. Nodes clear the panel only when it still shows their own unlock.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeSidebar : MonoBehaviour
{
	public Unlock CurrentUnlock
	{
		get
		{
			return this.aus;
		}
		set
		{
			this.SetUnlock(value);
		}
	}

	public void SetUnlock(Unlock unlock)
	{
		this.aus = unlock;
		if (unlock == null)
		{
			this._myCanvasGroup.DisableAndInactivate();
			return;
		}
		this._myCanvasGroup.EnableAndActivate();

		this.unlockName.text = unlock.displayName;
		this.unlockDescription.text = unlock.description;
		
		AnimatedUnlockSprite component = this.unlockImage.GetComponent<AnimatedUnlockSprite>();

        bool currentlyAnimated = false;
		if (component != null)
		{
			// Gives the animated sprite component a chance to take the unlock id; the static
			// sprite below is still assigned either way.
			currentlyAnimated = component.TrySetAnimatedSprite(unlock.uniqueId);
		}
		Sprite sprite = unlock.sprite;
		if (sprite != null)
		{
			this.unlockImage.sprite = sprite;
			this.unlockImage.transform.localScale = Vector3.one;
			// The aspect ratio fitter follows the sprite's texture rect; for example, 256 by 128
			// gives 2.
			this.unlockImage.GetComponent<AspectRatioFitter>().aspectRatio = this.unlockImage.sprite.textureRect.width / this.unlockImage.sprite.textureRect.height;

			//Switch when icon size x and y are both 128px
			//It will display the image center in its container
			if (this.unlockImage.sprite.textureRect.width == 128 && this.unlockImage.sprite.textureRect.height == 128) 
			{
				this.unlockImage.transform.localScale = new Vector3(1.625f, 1.625f, 1.625f);
			}
		}
		else
		{
			// Without an unlock sprite the panel uses normalSprite, or glitchedSprite when
			// normalSprite is not set, at normal scale.
			this.unlockImage.sprite = ((this.normalSprite) ? this.normalSprite : this.glitchedSprite);
			this.unlockImage.transform.localScale = Vector3.one;
			this.unlockImage.GetComponent<AspectRatioFitter>().aspectRatio = this.unlockImage.sprite.textureRect.width / this.unlockImage.sprite.textureRect.height;
		}

		//set energy wattage of the selected unlock
        powerRequired.fontMaterial.SetFloat(ShaderUtilities.ID_ScaleRatioA, 0.75f);
        powerRequired.text = CurrentUnlock.GetActivationEnergy().ToString() + "w";
        // The material's dilate and scale ratio are set on the copy read back here, and that copy
        // is then assigned back to the text.
        var wattsMaterial = powerRequired.fontMaterial;
        wattsMaterial.SetFloat(ShaderUtilities.ID_FaceDilate, 0.5f);
        wattsMaterial.SetFloat(ShaderUtilities.ID_ScaleRatioA,1f);
        powerRequired.fontMaterial = wattsMaterial;
        // A zero or negative energy cost hides the power row by switching off the grandparent of
        // the power text.
        if (CurrentUnlock.GetActivationEnergy() <= 0)
		{
			//for currentUnlock watts to effect display
			powerRequired.transform.parent.parent.gameObject.SetActive(false);
		}
		else
		{
			powerRequired.transform.parent.parent.gameObject.SetActive(true);
		}

		// The core card appears only for an inactive unlock that still needs scans, and it shows
		// the cores available of the unlock's associated resource type.
		if (this.CurrentUnlock.numScansNeeded > 0 && !TechTreeState.instance.IsUnlockActive(unlock.uniqueId))
		{
			this.unlockCoreReq.UpdateValuesFromResource(GameDefines.instance.coreTypes[(int)this.CurrentUnlock.associatedResourceType], TechTreeState.instance.NumCoresAvailable(this.CurrentUnlock.associatedResourceType));
			this.unlockCoreReq.gameObject.SetActive(true);
			return;
		}
		this.unlockCoreReq.gameObject.SetActive(false);
	}

	/// <summary>
	/// Asks TechTreeState whether the recipe is known; HandlePurchaseAction in the grid uses this
	/// to gate activation of unlocks that carry schematic recipes.
	/// </summary>
	public bool DoesRecipeExists(SchematicsRecipeData schematicsRecipeData)
	{
		return TechTreeState.instance.IsRecipeKnown(schematicsRecipeData);
	}

    [Tooltip("Main canvas group for the entire panel to be shown when selecting any Unlock in the tech tree")]
    [SerializeField]
    public CanvasGroup _myCanvasGroup;

    [Header("Unlock Item")]
    [Tooltip("Shows the Unlock's name when reveleaed, otherwise an \"unknown\" label")]
    [SerializeField]
    public TextMeshProUGUI unlockName;

    [Tooltip("If not blocked, shows the Unlock's required tier")]
    [SerializeField]
    public TextMeshProUGUI unlockStatus;

    [Space(10f)]
    [Tooltip("Shows the Unlock's description when reveleaed, otherwise an \"unknown\" label")]
    [SerializeField]
    public TextMeshProUGUI unlockDescription;

    [Space(10f)]
    [Tooltip("Shows the Unlock's icon when reveleaed, \"Glitched Sprite\" when completely hidden, or \"Normal Sprite\" if the Unlock doesn't have a custom icon")]
    [SerializeField]
    public Image unlockImage;

    [Tooltip("Sprite to use when the Unlock is completely hidden")]
    [SerializeField]
    public Sprite glitchedSprite;

    [Tooltip("Sprite to use when the Unlock is visible but doesn't have a custom icon")]
    [SerializeField]
    public Sprite normalSprite;

    [Header("Requirements")]
    [Tooltip("Show how many cores this unlock needs.\n If it does NOT require any cores, its parent will get deactivated")]
    [SerializeField]
    public CoreNeedCard unlockCoreReq;

    [Tooltip("Show how much power this Unlock requires if applicable.\nIf it does NOT require any power, its parent will get deactivated")]
    [SerializeField]
    public TextMeshProUGUI powerRequired;

    [Tooltip("Show any dependencies for this unlock, or turn the game object off")]
    [SerializeField]
    public TextMeshProUGUI dependenciesText;

    [Header("Active State")]
    [Tooltip("Shown when the Unlock is currently Active")]
    [SerializeField]
    public GameObject showWhenActive;

    [Tooltip("Shown when the Unlock is Inactive")]
    [SerializeField]
    public GameObject showWhenInactive;

    [Tooltip("Shown when the Unlock requires more scans.\nUpdating both its text and toggles the game object on or off.")]
    [SerializeField]
    public TextMeshProUGUI showWhenNeedsScanning;

    [Header("Dependencies")]
    [Tooltip("Will show the Unlocks title unless the Unlock is blocked, in which case will show an empty string")]
    [SerializeField]
    public TextMeshProUGUI unlockTitle;

    [Tooltip("Shown if the Unlock has more dependencies than the number of Instanced Unlock List items below")]
    [SerializeField]
    public TextMeshProUGUI moreUnlocksText;

    [Tooltip("A list of all the technologies getting unlocked")]
    [SerializeField]
    public List<UnlockSidebarInfo> instancedUnlockList;

    public const string LOC_SCANS_STATUS = "[ SCANNED: {0}/{1} ]";

    public const string LOC_UNLOCKS_TITLE = "Unlocks:";

    public const string LOC_UKNOWN_NODE = "[ UNKNOWN ]";

    public const string LOC_DEPENDENCY = "Dependency: {0}";

    public List<SchematicsRecipeData> _reusedListForUnlockedResources = new List<SchematicsRecipeData>();

    /// <summary>
    /// Backing field of CurrentUnlock, written only through SetUnlock.
    /// </summary>
    public Unlock aus;
}
