/*
 * Inspector button with a label that calls the named method of the component.
 */
using UnityEngine;

public class CustomButtonAttribute : PropertyAttribute
{
    public readonly string label;
    public readonly string method;

    public CustomButtonAttribute(string label, string method)
    {
        this.label = label;
        this.method = method;
    }
}
