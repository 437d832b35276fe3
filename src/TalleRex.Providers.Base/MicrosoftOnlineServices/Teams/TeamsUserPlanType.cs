namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// Who a Teams user plan belongs to and how it applies.
/// </summary>
public enum TeamsUserPlanType
{
    MyLicense,
    Customer,
    BRILALIN,
    General,
    OrganizationDefault,
    OrganizationLimit,
}
