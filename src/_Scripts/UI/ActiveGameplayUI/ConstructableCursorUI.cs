/*
 * Holds the Inspector references, warning strings and shake-animation tuning for a construction
 * cursor's recipe label. It also has public runtime fields for the shake, the set resource and a
 * craft-more message timer, and it declares no methods.
 */
using TMPro;
using UnityEngine;

public class ConstructableCursorUI : MonoBehaviour {
    [SerializeField]
    public TextMeshProUGUI recipeName;

    [SerializeField]
    public TextMeshProUGUI variantName;

    [SerializeField]
    public CanvasGroup recipeNameCG;

    [SerializeField]
    public Color cannotBuildColor;

    [SerializeField]
    public CanvasGroup errorMessageGroup;

    [SerializeField]
    public TextMeshProUGUI errorMessage;

    [SerializeField]
    [Header("Warning Messages")]
    public string invalidPlacementMessage;

    [SerializeField]
    public string insufficientResourcesMessage;

    [SerializeField]
    public string playerObstructingMessage;

    [SerializeField]
    public string otherPlayerObstructingMessage;

    [SerializeField]
    [Header("Recipe Name Shake Anim")]
    public float recipeNameShakeDuration;

    [SerializeField]
    public AnimationCurve recipeNameShakeCurve;

    public Color defaultColor;

    public Vector4 originalRecipeNameMargin;

    public float recipeNameShakeStartTime;

    public bool animatingRecipeName;

    public ResourceInfo setInfo;

    public int lastSetCraftMoreMessage;

    public float craftMoreMsgTimer;

    /// <summary>
    /// A const is fixed at compile time and not serialized, so unlike the fields above, the value 5
    /// cannot be changed from the Inspector.
    /// </summary>
    public const float CRAFT_MORE_MSG_DISPLAY_TIME = 5f;

    public bool craftWasVisible;
}
