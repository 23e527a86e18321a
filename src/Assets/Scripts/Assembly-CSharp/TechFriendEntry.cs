/*
 * Holds the scene references for one friend row: title and status texts, canvas groups for the
 * online dot, join and invite buttons and controller highlight, plus the friend shown and a
 * main-menu flag.
 */
using Steamworks;
using TMPro;
using UnityEngine;

public class TechFriendEntry : MonoBehaviour
{
	public const string TITLE_FORMAT_LOC_HASH = "668B934A84B075BA00944C8F5414EA3512F579AA18FC5B70B01FE7A8726CDC1F";

	[SerializeField]
	public TextMeshProUGUI title;

	[SerializeField]
	public TextMeshProUGUI status;

	[SerializeField]
	public CanvasGroup onlineIndicator;

	[SerializeField]
	public CanvasGroup joinButton;

	[SerializeField]
	public CanvasGroup inviteButton;

	[SerializeField]
	public CanvasGroup controllerHighlight;

	public bool onMainMenu;

	public TechFriend friend;
}
