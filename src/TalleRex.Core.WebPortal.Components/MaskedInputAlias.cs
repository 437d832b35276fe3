using TalleRex.Core.WebPortal.Components.Attributes;

/// <summary>
/// Alias to mask numbers for the <see cref="MaskedInput"/>
/// </summary>
public enum MaskedInputAlias
{
    /// <summary>
    /// IP address masking
    /// </summary>
    [Text("ip")]
    IP,
    Ip = IP,
}
