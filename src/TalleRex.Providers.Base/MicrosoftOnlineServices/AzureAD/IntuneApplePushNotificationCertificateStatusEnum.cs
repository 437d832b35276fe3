namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// State of the tenant's Apple MDM push certificate: none uploaded, valid, or past its expiry date.
/// </summary>
public enum IntuneApplePushNotificationCertificateStatusEnum
{
    NotExist,
    Active,
    Expired
}
