namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A value read from Graph as text, with the enum member it names; EnumValue is null when the
/// text names none, and Value keeps the text as read.
/// </summary>
public class EnumParsedValueModel<T> where T : struct
{
    public T? EnumValue { get; set; }
    public string Value { get; set; }
}
