/*
 * UI panel holding a block's image, name text and info text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BlockInfoPanel : MonoBehaviour
{
    public Image blockImage;
    public TMP_Text blockNameText;
    public TMP_Text blockInfoText;
}
