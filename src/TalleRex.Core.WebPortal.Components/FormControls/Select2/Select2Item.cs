using System.ComponentModel;
using System.Globalization;
using System.Text.Encodings.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls.Select2;

/// <inheritdoc />
public class Select2Item : Select2ItemBase
{
    /// <summary>
    /// Encoded text
    /// </summary>
    public string? EncodedText => Text is null ? string.Empty : HtmlEncoder.Default.Encode(Text);

    /// <summary>
    /// Disabled
    /// </summary>
    public bool Disabled { get; set; }

    /// <summary>
    /// Id
    /// </summary>
    public string? Id { get => Value; set => Value = value!; }

    /// <summary>
    /// Cast to the specified type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T? Cast<T>()
    {
        // Nullable targets take their own path because Convert.ChangeType cannot produce a
        // Nullable; an empty Value maps to null instead of failing to parse.
        if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            if (string.IsNullOrEmpty(Value))
            {
                return default;
            }
            var itemType = typeof(T).GetGenericArguments()[0];
            // Enums are parsed by member name, other types through their TypeDescriptor converter
            // with invariant culture, so "1.5" reads the same under any UI culture.
            var convertedValue = itemType.IsEnum ? Enum.Parse(itemType, Value) : TypeDescriptor.GetConverter(itemType).ConvertFromInvariantString(Value);
            // Wraps the converted underlying value, e.g. an int 3 becomes an int? holding 3.
            return (T)Activator.CreateInstance(typeof(T), convertedValue)!;
        }

        if (typeof(T).IsEnum)
        {
            // Enum.Parse accepts a member name or a numeric string and throws on null or on text
            // matching neither.
            return (T)Enum.Parse(typeof(T), Value!);
        }

        // Everything else goes through IConvertible; a Value that does not parse as T throws
        // FormatException.
        return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture)!;
    }

    /// <summary>
    /// Value
    /// </summary>
    public string Value { get; set; } = string.Empty;

    /// <summary>
    /// Text
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <inheritdoc />
    public override string Type { get; } = "option";

    /// <summary>
    /// Create an instance
    /// </summary>
    public Select2Item() { }

    /// <summary>
    /// Create an instance using the value and text
    /// </summary>
    /// <param name="value"></param>
    /// <param name="text"></param>
    public Select2Item(string? value, string? text) : this(value, text, false) { }

    /// <summary>
    /// Create an instance using the value, text, and disabled state
    /// </summary>
    /// <param name="value"></param>
    /// <param name="text"></param>
    /// <param name="disabled"></param>
    public Select2Item(string? value, string? text, bool disabled)
    {
        // A null value or text is stored as given despite the non-nullable declarations.
        Value = value!;
        Text = text!;
        Disabled = disabled;
    }

    /// <summary>
    /// Tag
    /// </summary>
    public string? Tag { get; set; }
}
