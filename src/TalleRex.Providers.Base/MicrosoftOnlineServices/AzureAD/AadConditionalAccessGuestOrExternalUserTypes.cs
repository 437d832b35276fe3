namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A guest or external user kind of a conditional access condition, named as Graph writes it
/// (a comma-separated list there).
/// </summary>
public enum AadConditionalAccessGuestOrExternalUserTypes
{
    all,
    none,
    internalGuest,
    b2bCollaborationGuest,
    b2bCollaborationMember,
    b2bDirectConnectUser,
    otherExternalUser,
    serviceProvider
}
