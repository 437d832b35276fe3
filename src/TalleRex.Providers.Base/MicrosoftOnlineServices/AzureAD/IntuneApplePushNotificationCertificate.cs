using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's Apple MDM push certificate; only Status is set when none is uploaded.
/// </summary>
public class IntuneApplePushNotificationCertificate
{
    public string Id { get; set; }
    public IntuneApplePushNotificationCertificateStatusEnum Status { get; set; }
    public int DaysUntilExpiration { get; set; }
    public DateTime? LastUpdated { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string AppleId { get; set; }
    public string SubjectId { get; set; }
    public string SerialNumber { get; set; }
}
