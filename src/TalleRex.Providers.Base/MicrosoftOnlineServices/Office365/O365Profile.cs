namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The profile of a Microsoft 365 tenant: its company, contact and address. Address is never
/// null on a new profile, so callers can fill it in place.
/// </summary>
public class O365Profile
{
    public Guid TenantId { get; set; }
    public string CompanyName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string[] MixedEmailAddresses { get; set; }
    public string Culture { get; set; }
    public string Language { get; set; }
    public O365Address Address { get; set; } = new O365Address();
    public bool IsOnPremiseSyncEnabled { get; set; }
    public OrganizationServicePlan[] ServicePlans { get; set; }
}
