/*
 * SetText stores the string in a field; nothing is rendered here.
 */
using UnityEngine;

namespace TLC
{
    public class TextItem : MonoBehaviour
    {
        public string text;

        public void SetText(string text)
        {
            this.text = text;
        }
    }
}
