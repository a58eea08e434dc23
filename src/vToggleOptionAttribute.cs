/*
 * A field attribute that holds a label plus display texts for false and true, defaulting to "No"
 * and "Yes". Being a PropertyAttribute, it is meant for a custom editor drawer.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
public class vToggleOptionAttribute : PropertyAttribute
{
    public string label;
    public string falseValue;
    public string trueValue;

    public vToggleOptionAttribute(string label = "", string falseValue = "No", string trueValue = "Yes")
    {
        this.label = label;
        this.falseValue = falseValue;
        this.trueValue = trueValue;
    }
}
