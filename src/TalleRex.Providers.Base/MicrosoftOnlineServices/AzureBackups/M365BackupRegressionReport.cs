namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The check of an organization's Microsoft 365 backup protection for items that fell out of protection.
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class M365BackupRegressionReport
{
}
