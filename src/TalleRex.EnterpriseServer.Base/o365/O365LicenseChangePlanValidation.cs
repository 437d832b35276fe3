namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// The outcome of checking a planned change of an organization's Microsoft 365 licences / service plans before it runs.
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class O365LicenseChangePlanValidation
{
}
