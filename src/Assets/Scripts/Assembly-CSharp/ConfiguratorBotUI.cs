/*
 * Exposes one static flag for the circle menu's open state, shared by all instances.
 */
using UnityEngine;

public class ConfiguratorBotUI : MonoBehaviour
{
	public static bool circleMenuOpen;
}
