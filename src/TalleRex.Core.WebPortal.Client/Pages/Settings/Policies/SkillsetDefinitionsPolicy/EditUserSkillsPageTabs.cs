namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy;

/// <summary>
/// Tabs of the edit user skills page.
/// </summary>
public enum EditUserSkillsPageTabs
{
    Skills,
    Certifications
}
