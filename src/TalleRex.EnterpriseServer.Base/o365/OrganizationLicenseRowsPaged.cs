namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// One page (by cursor) of an organization's licence rows.
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class OrganizationLicenseRowsPaged
{
}
