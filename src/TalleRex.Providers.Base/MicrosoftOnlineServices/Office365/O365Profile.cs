using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Company profile of a Microsoft 365 tenant: contact, company, language and address; the address starts non-null.
/// </summary>
public class O365Profile
{
    public Guid TenantId { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string[] MixedEmailAddresses { get; set; }
    public string CompanyName { get; set; }
    public string Culture { get; set; }
    public string Language { get; set; }
    public O365Address Address { get; set; } = new O365Address();
    public bool IsOnPremiseSyncEnabled { get; set; }
    public OrganizationServicePlan[] ServicePlans { get; set; }
}
