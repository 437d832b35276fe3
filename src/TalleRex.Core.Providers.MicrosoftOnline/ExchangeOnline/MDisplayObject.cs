namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

/// <summary>
/// Which property of a recipient object stands for it as text (PSObjectExtensions.ToObjectString).
/// </summary>
public enum MDisplayObject
{
    DISPLAYNAME
}
