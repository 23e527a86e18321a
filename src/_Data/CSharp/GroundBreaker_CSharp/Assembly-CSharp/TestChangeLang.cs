/*
 * Holds language names, a current index and a main-menu reference.
 */
using System.Collections.Generic;
using UnityEngine;
public class TestChangeLang : MonoBehaviour
{
    public List<string> langs;
    public int idx;
    public MainMenuUI mainMenu;
}
