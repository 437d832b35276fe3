using System;

namespace TalleRex.Core.WebPortal.Components.Attributes;

/// <summary>
/// Custom attribute with a text value
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TextAttribute : Attribute
{
    /// <summary>
    /// Receives a custom attribute as string
    /// </summary>
    /// <param name="text">Custom attribute</param>
    public TextAttribute(string text)
    {
        // The text is fixed at construction, and its value is the CSS class or alias used in place
        // of the enum name.
        Text = text;
    }

    /// <summary>
    /// A custom attribute
    /// </summary>
    public string Text
    {
        get;
    }
}
