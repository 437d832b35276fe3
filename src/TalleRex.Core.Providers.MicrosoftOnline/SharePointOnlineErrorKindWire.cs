namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// The value a SharePointOnlineErrorKind travels as in Exception.Data["UserErrorKind"] (and on to the
/// portal as the error's Kind): the kind's name; Untyped travels as null, i.e. no kind.
/// </summary>
public static class SharePointOnlineErrorKindWire
{
    public static string? ToWireValue(SharePointOnlineErrorKind kind)
    {
        return kind == SharePointOnlineErrorKind.Untyped ? null : kind.ToString();
    }
}
