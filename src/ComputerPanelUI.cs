/*
 * Component that owns a level logs list created together with it.
 */
using UnityEngine;

public class ComputerPanelUI : MonoBehaviour
{
    public LevelLogsList levelLogsList = new LevelLogsList();
}
