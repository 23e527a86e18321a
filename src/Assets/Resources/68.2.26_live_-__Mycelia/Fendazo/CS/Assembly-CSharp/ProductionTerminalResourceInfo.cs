/*
 * Shows one resource requirement row: an icon, a received/needed count, a whole-number percentage
 * and a fill bar, coloured by whether the need is met.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class ProductionTerminalResourceInfo : MonoBehaviour
{
  public RectTransform _xfm;
  
  public RectTransform xfm
  {
    get => this.MakeSureReferenceIsSet(ref _xfm);
  }

  [SerializeField]
  public Image resImage;
  
  [Space(10)]
  [SerializeField]
  public TextMeshProUGUI resourceName;
  [SerializeField]
  public TextMeshProUGUI resourceCount;
  [SerializeField]
  public TextMeshProUGUI resourcePercentText;
  [SerializeField]
  public Image resourceFill;

  [Space(10)]
  [SerializeField]
  public Color unfulfilledPrimaryColor;
  [SerializeField]
  public Color unfulfilledSecondaryColor;
  [SerializeField]
  public Color fulfilledColor;

  public void Set(ResourceInfo res, int amountReceived, int amountNeeded)
  {
    resImage.sprite = res.sprite;
    // With 3 received of 4 needed this gives "(3/4)", "75%" and a fill of 0.75. The int cast
    // truncates, so 2 of 3 shows 66%. Image.fillAmount is clamped to 0..1, so a surplus fills the
    // bar while the text can go above 100%.
    resourceCount.text = $"({amountReceived}/{amountNeeded})";
    resourcePercentText.text = $"{(int)((float)amountReceived / (float)amountNeeded * 100f)}%";
    resourceFill.fillAmount = (float)amountReceived / (float)amountNeeded;

    // The need counts as met when received is at least needed, so 4 of 4 and 5 of 4 both use
    // fulfilledColor.
    SetColors(amountReceived >= amountNeeded);
  }

  public void SetColors(bool fulfilled)
  {
    // Name and count take the primary colour; percentage and fill take the secondary. When
    // fulfilled, both use the same colour.
    Color primary = fulfilled ? fulfilledColor : unfulfilledPrimaryColor;
    Color secondary = fulfilled ? fulfilledColor : unfulfilledSecondaryColor;

    resourceName.color = resourceCount.color = primary;
    resourcePercentText.color = resourceFill.color = secondary;
  }
}
