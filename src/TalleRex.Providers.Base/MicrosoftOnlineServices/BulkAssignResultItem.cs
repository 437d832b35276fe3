namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// One user's outcome of a bulk licence assignment; an empty StatusCode means success, otherwise
/// it holds the error text.
/// </summary>
public class BulkAssignResultItem
{
    public string UserPrincipalName { get; set; }
    public string StatusCode { get; set; }
}
