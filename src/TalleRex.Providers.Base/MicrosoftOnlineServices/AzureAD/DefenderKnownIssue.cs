namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A security baseline setting a device misses ("unknownid"/"unknownname"/"unknowncategory" when the read
/// left them blank).
/// </summary>
public class DefenderKnownIssue
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Category { get; set; }
}
