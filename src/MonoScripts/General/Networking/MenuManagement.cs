/*
 * Exposes the most recently awakened MenuManagement as Instance, together with a development IP
 * address field.
 */
using UnityEngine;

public class MenuManagement : MonoBehaviour
{
    public static MenuManagement Instance;

    public string devIpAddress = "localhost";

    public void Awake()
    {
        Instance = this;
    }
}
