// Stand-in for Sirenix Odin Inspector: editor attributes that only mark members (no inspector here),
// and SerializedMonoBehaviour, a MonoBehaviour (Instantiate copies its fields as the engine does).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        /// <summary>
        /// The group name and flag are ignored in this stub, unlike Odin, whose group attributes
        /// keep them for drawing.
        /// </summary>
        public FoldoutGroupAttribute(string groupName) { }
        public FoldoutGroupAttribute(string groupName, bool expanded) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ButtonGroupAttribute : Attribute
    {
        public ButtonGroupAttribute() { }
        public ButtonGroupAttribute(string group) { }
    }

    /// <summary>
    /// Only Small here; Odin's ButtonSizes also has larger sizes.
    /// </summary>
    public enum ButtonSizes { Small }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { }
        public ButtonAttribute(ButtonSizes size) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { }
        public ShowIfAttribute(string condition, bool animate) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string memberName) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FilePathAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public int NumberOfItemsPerPage { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class InlinePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float minValue, float maxValue) { }
    }

    /// <summary>
    /// A plain MonoBehaviour in this stub: unlike Odin's, it does not serialize fields Unity
    /// cannot, such as dictionaries.
    /// </summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour { }
}
