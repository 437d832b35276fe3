namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A software product a device is exposed through ("unknownid"/"unknownname" when the read left them blank).
/// </summary>
public class DefenderExposedSoftware
{
    public string Id { get; set; }
    public string Name { get; set; }
}
