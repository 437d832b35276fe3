namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// A new privileged access request: who asks access to which customer, for TimeToLeave seconds, why, and how the
/// request is confirmed (token, pin code and two-factor provider name).
/// </summary>
public class CreatePAMRequestData
{
    public int CustomerId { get; set; }
    public int AccessUserId { get; set; }
    public int TimeToLeave { get; set; }
    public string ReasonForElevation { get; set; }
    public string UserIPAddress { get; set; }
    public string ConfirmationPageUrl { get; set; }
    public Guid ConfirmationRequestToken { get; set; }
    public string ConfirmationRequestPincode { get; set; }
    public string TwoFactorProvider { get; set; }
    public int ServiceId { get; set; }
    public PrivilegeIdentities PrivilegeIdentities { get; set; }
    public int OrgItemIdForPim { get; set; }
}
