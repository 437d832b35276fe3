namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// What a failed SharePoint Online / OneDrive call means for the user: refused (403), the user's
/// OneDrive (personal site) not provisioned yet, or locked and worth retrying (423). Untyped (0) is a
/// failure with no kind of its own.
/// </summary>
public enum SharePointOnlineErrorKind
{
    Untyped = 0,
    Forbidden,
    MySiteNotProvisioned,
    TransientRetryable
}
