namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// What a request on a delegated admin (GDAP) relationship asks for: Lock sends it for approval,
/// Unlock terminates it.
/// </summary>
public enum AdminRelationshipRequestAction
{
    Lock,
    Unlock
}
