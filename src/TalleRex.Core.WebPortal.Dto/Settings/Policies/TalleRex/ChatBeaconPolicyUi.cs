/*
 * Two settings classes carry chat widget policy for the portal, one for the main site and one for
 * the WebDav portal, both based on PolicyUiBase. They share the same switches, script tag and
 * display text fields and differ only in which site variables they hold; neither has any logic of
 * its own.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// The site variable fields default to empty strings, never null.
/// </summary>
public class ChatBeaconPolicyUi : PolicyUiBase
{
    /// <summary>
    /// All three switches default to false, so a new instance has chat off and neither the pre-chat
    /// nor the post-chat survey skipped.
    /// </summary>
    public bool ChatEnabled { get; set; }
    public bool SkipPreChatSurvey { get; set; }
    public bool SkipPostChatSurvey { get; set; }
    public string IntegrationScriptTag { get; set; } = string.Empty;
    public string SiteVariableUsername { get; set; } = string.Empty;
    public string SiteVariableEmail { get; set; } = string.Empty;
    public string SiteVariableFullName { get; set; } = string.Empty;
    public string SiteVariablePhone { get; set; } = string.Empty;
    /// <summary>
    /// Unlike the fields above, these display strings have no initializer and stay null until set,
    /// so readers must handle null.
    /// </summary>
    public string ChatIsActiveLable { get; set; }
    public string ChatIsActiveToolTip { get; set; }
    public string ChatSiteEnvironmentTitle { get; set; }
    public string ChatSiteEnvironmentTooltip { get; set; }
    public string DefaultUsernameTitle { get; set; }
    public string DefaultEmailTitle { get; set; }
    public string DefaultFullNameTitle { get; set; }
    public string DefaultPhoneTitle { get; set; }
}

/// <summary>
/// Same switches as the main chat widget, but with its own set of site variables.
/// </summary>
public class ChatBeaconWebDavPortalPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Defaults match the main class: chat off and no survey skipped.
    /// </summary>
    public bool ChatEnabled { get; set; }
    public bool SkipPreChatSurvey { get; set; }
    public bool SkipPostChatSurvey { get; set; }
    public string IntegrationScriptTag { get; set; } = string.Empty;
    /// <summary>
    /// Only these three site variables exist here, though the display titles below still name
    /// username, email, full name and phone.
    /// </summary>
    public string SiteVariableLoginName { get; set; } = string.Empty;
    public string SiteVariableDisplayName { get; set; } = string.Empty;
    public string SiteVariableAccountName { get; set; } = string.Empty;
    /// <summary>
    /// These text fields also start as null.
    /// </summary>
    public string ChatIsActiveLable { get; set; }
    public string ChatIsActiveToolTip { get; set; }
    public string ChatSiteEnvironmentTitle { get; set; }
    public string ChatSiteEnvironmentTooltip { get; set; }
    public string DefaultUsernameTitle { get; set; }
    public string DefaultEmailTitle { get; set; }
    public string DefaultFullNameTitle { get; set; }
    public string DefaultPhoneTitle { get; set; }
}
