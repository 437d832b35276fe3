namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Resource groups the portal looks for in a user's licenses; a member's name is compared with an
/// O365ResourceGroup's Name.
/// </summary>
public enum O365ResourceGroups
{
    Root,
    ExchangeOnline,
    ExchangeArchive,
    ExchangeArchiveAddOn,
    SharepointOnline,
    Teams
}
