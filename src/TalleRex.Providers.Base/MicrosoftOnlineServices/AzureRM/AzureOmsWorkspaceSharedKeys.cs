namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;

/// <summary>The two shared keys that agents sign their reports to a Log Analytics workspace with.</summary>
public class AzureOmsWorkspaceSharedKeys
{
    public string PrimarySharedKey { get; set; }
    public string SecondarySharedKey { get; set; }
}
