using System.Text.Encodings.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls.Select2;

/// <inheritdoc />
public class Select2Group : Select2ItemBase
{
    /// <summary>
    /// Encoded text
    /// </summary>
    public string EncodedText => HtmlEncoder.Default.Encode(Text);

    /// <summary>
    /// Items
    /// </summary>
    public Select2Item[] Items { get; set; }

    /// <summary>
    /// Text
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <inheritdoc />
    public override string Type { get; } = "optgroup";

    /// <summary>
    /// Create an instance
    /// </summary>
    public Select2Group()
    {
        // Starts with an empty array so a group built without items renders no options.
        Items = [];
    }

    /// <summary>
    /// Create an instance using the text and items
    /// </summary>
    /// <param name="text"></param>
    /// <param name="items"></param>
    public Select2Group(string text, Select2Item[] items)
    {
        // Text and items are stored as given; a null items array is not replaced with an empty
        // one.
        Text = text;
        Items = items;
    }
}
