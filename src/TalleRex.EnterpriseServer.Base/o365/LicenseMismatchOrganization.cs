namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// An organization whose Microsoft 365 licences differ from what the panel holds for it.
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class LicenseMismatchOrganization
{
}
