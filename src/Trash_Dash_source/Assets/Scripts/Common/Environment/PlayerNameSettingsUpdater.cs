/*
 * Keeps a TextMeshPro label in step with the player-name setting, rereading the name from
 * PlayerPrefs on each change event.
 */
using TMPro;
using UnityEngine;

public class PlayerNameSettingsUpdater : MonoBehaviour
{
    [SerializeField]
    public TextMeshPro playerNameText;

    public void Start() => SettingsManager.Instance.PlayerNameChanged += OnPlayerNamesChanged;

    public void OnDestroy() => SettingsManager.Instance.PlayerNameChanged -= OnPlayerNamesChanged;

    public void OnPlayerNamesChanged() => playerNameText.SetText(PlayerPrefs.GetString(PPKeys.SETTING_PLAYER_NAME));
}
