namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

/// <summary>
/// The state of a Partner Center subscription; Unknown when the API reports none of the others;
/// Updating while an Azure plan entitlement is inactive (changing).
/// </summary>
public enum SubscriptionStatus
{
    Active = 0,
    Suspended = 1,
    Deleted = 2,
    Unknown = 3,
    Updating = 4
}
