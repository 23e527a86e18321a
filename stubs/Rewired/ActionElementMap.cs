// Stand-in for Rewired.ActionElementMap: one binding of an action to a controller element.
using UnityEngine;

namespace Rewired
{
    public class ActionElementMap
    {
        public ControllerElementType elementType;
        public int elementIdentifierId;
        public string elementIdentifierName;
        public Pole axisContribution;
        public KeyCode keyboardKeyCode;
        public string name => elementIdentifierName;
    }
}
