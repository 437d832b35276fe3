using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// What an Entra ID diagnostic setting must send for the security settings page to count it as configured: the
/// log categories that the Enterprise Server enables on a setting that it creates, each enabled (by name, or all at
/// once by an enabled "allLogs" category group), with no error in its place.
/// </summary>
public static class DiagnosticSettingsHelper
{
    public static readonly string[] RequiredLogCategories = { "AuditLogs", "SignInLogs", "NonInteractiveUserSignInLogs", "ServicePrincipalSignInLogs" };

    public static bool IsMeetRequirements(DiagnosticSettingsModel setting)
    {
        if (setting == null || setting.HasErrors)
            return false;
        var enabled = (setting.Logs ?? []).Where(l => l.Enabled).ToList();
        if (enabled.Any(l => string.Equals(l.CategoryGroup, "allLogs", StringComparison.OrdinalIgnoreCase)))
            return true;
        return RequiredLogCategories.All(c => enabled.Any(l => string.Equals(l.Category, c, StringComparison.OrdinalIgnoreCase)));
    }
}
