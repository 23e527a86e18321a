// Stand-in for NaughtyAttributes: inspector markers, kept as plain attributes.
using System;
using UnityEngine;

namespace NaughtyAttributes
{
    public class ReadOnlyAttribute : PropertyAttribute { }
    public class AllowNestingAttribute : PropertyAttribute { }
    public class ExpandableAttribute : PropertyAttribute { }
    public class ReorderableListAttribute : PropertyAttribute { }
    public class ResizableTextAreaAttribute : PropertyAttribute { }

    public class ShowIfAttribute : PropertyAttribute
    {
        /// <summary>
        /// The condition is dropped here, unlike NaughtyAttributes, which keeps it to decide in the
        /// inspector whether the field is shown.
        /// </summary>
        public ShowIfAttribute(string condition) { }
    }

    public class HideIfAttribute : PropertyAttribute
    {
        public HideIfAttribute(string condition) { }
    }

    public class FoldoutAttribute : PropertyAttribute { public FoldoutAttribute(string name) { } }
    public class DropdownAttribute : PropertyAttribute { public DropdownAttribute(string valuesName) { } }
    public class MinMaxSliderAttribute : PropertyAttribute { public MinMaxSliderAttribute(float minValue, float maxValue) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
    }
}
