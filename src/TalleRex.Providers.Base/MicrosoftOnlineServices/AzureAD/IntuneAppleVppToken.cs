using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Apple Volume Purchase Program token of the tenant's Intune.
/// </summary>
public class IntuneAppleVppToken
{
    public string Id { get; set; }
    public string OrganizationName { get; set; }
    public string AppleId { get; set; }
    public string Token { get; set; }
    public EnumParsedValueModel<IntuneAppleVppTokenState> State { get; set; }
    public string CountryOrRegion { get; set; }
    public DateTime? ExpirationDateTime { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
}
