/*
 * Model for SpamExperts settings, bound by the base component through lowercased property names,
 * with two required fields.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public class SpamExpertsSettingsUi
{
    /// <summary>
    /// Url and User carry the LocRequired validation attribute, checked when the form validates
    /// before saving.
    /// </summary>
    [LocRequired]
    public string Url { get; set; }

    [LocRequired]
    public string User { get; set; }

    public string Password { get; set; }
    public string Schema { get; set; }
    public string ExternalFqdn { get; set; }
    public bool EnableDailyJournalEmails { get; set; }
    public string Language { get; set; }
    public string Format { get; set; }
    public bool IncludeExtraSpamTable { get; set; }
    /// <summary>
    /// Stored as a string and parsed with the invariant culture; a value that does not parse loads
    /// as 0.
    /// </summary>
    public int Frequency { get; set; }
    public string LogAnalyticsWorkspaceId { get; set; }
    public string LogAnalyticsTenantId { get; set; }
    public string LogAnalyticsClientId { get; set; }
    public string LogAnalyticsClientSecret { get; set; }
}
