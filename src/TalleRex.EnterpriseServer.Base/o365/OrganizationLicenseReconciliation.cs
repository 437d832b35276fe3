namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// The comparison of an organization's Microsoft 365 licences in the tenant with the panel's records.
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class OrganizationLicenseReconciliation
{
}
