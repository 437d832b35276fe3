/*
 * Routes the /settings/policies/edit page, which turns the settingsControl query value into one
 * policy editor component type through a fixed lookup table and shows that editor inside a Panel,
 * passing along the userId query value. OnParametersSet works out the component type and the panel
 * title on each parameter update, and BuildRenderTree only reads the values it stored. A missing
 * or unknown settingsControl value renders nothing at all, not even the panel.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Database;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.SystemPolicies;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.WebPolicies;
using Microsoft.AspNetCore.Authorization;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Users;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.UserAutomationIntegrationPolicy;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HyperV.SettingsRds;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/edit")]
public class Edit : ComponentBase
{
    private string _controlTitle = string.Empty;
    /// <summary>
    /// Keys must match the query value exactly, because the default comparer is ordinal and
    /// case-sensitive: for example, settingsControl=Bot/SettingsBotPolicy finds BotPolicy, but
    /// bot/settingsbotpolicy finds nothing. The collection initializer calls Add, so if a
    /// UserSettingsControl constant ever equals another key, constructing the page throws
    /// ArgumentException.
    /// </summary>
    private readonly IDictionary<string, Type> _controls = new Dictionary<string, Type>
    {
        {"SettingsTalleRexPolicy", typeof(TalleRexPolicy)},
        {"SettingsExternalLogin", typeof(ExternalLoginSettings)},
        {"SettingsBrandingPolicy", typeof(BrandingPolicy)},

        {"Bot/SettingsBotPolicy", typeof(BotPolicy)},
        {"Bot/SettingsServiceTicketsBotPolicy", typeof(ServiceTicketsBotPolicy)},
        {"Bot/SettingsMcpServerPolicy", typeof(McpServerPolicy)},

        {"SettingsCheckInPolicy", typeof(CheckInPolicy)},
        {"SettingsJwtAuthPolicy", typeof(JwtAuthPolicy)},
        {"Ecommerce/SettingsEcommercePolicy", typeof(SubscriptionsPolicy)},
        {"Mailchimp/SettingsMailchimpPolicy", typeof(MailchimpPolicy)},
        {"Customers/SettingsSelfCreatedCustomersPolicy", typeof(CustomerAutomaticSignupPolicy)},
        {"SettingsConnectWisePolicy", typeof(ConnectWisePolicy)},
        {"SettingsChatBeaconPolicy", typeof(ChatBeaconPolicy)},
        {"SettingsChatBeaconPolicyWebDavPortal", typeof(ChatBeaconWebDavPortalPolicy)},
        {"DomainRegistrar/SettingsDomainRegistrarPolicy", typeof(DomainRegistrarPolicy)},
        {"SettingsManageEngineSdpPolicy", typeof(ManageEngineSdpPolicy)},
        {"SettingsSmileBackPolicy", typeof(SmileBackPolicy)},
        {UserSettingsControl.TalleRex_CUSTOMER_ACCOUNT_PROFILE_POLICY, typeof(CustomerAccountProfilePolicy)},
        {UserSettingsControl.TalleRex_RESELLER_ACCOUNT_PROFILE_POLICY, typeof(ResellerPolicy)},
        {UserSettingsControl.TalleRex_PEER_ACCOUNT_PROFILE_POLICY, typeof(PeerAccountProfilePolicy)},
        {UserSettingsControl.TalleRex_SPACE_ADDONS_POLICY, typeof(SpaceAddonsPolicy)},
        {UserSettingsControl.TalleRex_IPADDRESSES_SYNC_POLICY, typeof(IpAddressesSyncPolicy)},
        {UserSettingsControl.SCHEDULED_TASKS_PARAMETERS_POLICY, typeof(ScheduledTasksParametersPolicy)},
        {"SettingsUserAutomationIntegrationPolicy", typeof(UserAutomationIntegrationPolicy)},
        {UserSettingsControl.TalleRex_PORTAL_LETS_ENCRYPT_POLICY, typeof(PortalLetsEncryptPolicy)},

        {"SettingsDomainPolicy", typeof(DomainPolicy)},
        {"SettingsFtpPolicy", typeof(FtpPolicy)},
        {"SettingsMailPolicy", typeof(MailPolicy)},
        {"SettingsWebPolicy", typeof(WebPolicy)},

        {"SettingsMsSqlPolicy", typeof(MsSqlPolicy)},
        {"SettingsMySqlPolicy", typeof(MySqlPolicy)},
        {"SettingsOperatingSystemPolicy", typeof(OsPolicy)},
        {"SettingsIPGeolocationPolicy", typeof(IpGeolocationPolicy)},

        {"SettingsNotesPolicy", typeof(NotesPolicy)},
        {"SettingsAzureKeyVaultPolicy", typeof(PasswordManagerPolicy)},
        {"SettingsAzureBlobConnectionPolicy", typeof(PhotosPolicy)},
        {"SettingsAuthorizerPolicy", typeof(AuthorizerPolicy)},
        {"SettingsDocumentsPolicy", typeof(DocumentsPolicy)},
        {"SettingsDocumentIndexingPolicy", typeof(DocumentIndexingPolicy)},
        {"SettingsAiReportingPolicy", typeof(AiReportingPolicy)},

        {"SettingsGdapPolicy", typeof(GdapPolicy)},
        {"SettingsRiskDetectionPolicy", typeof(RiskDetectionPolicy)},
        {"SettingsAzurePolicy", typeof(AzureCspPolicy)},
        {"Azure/SettingsCloudAgreementPolicy", typeof(AgreementPolicy)},

        {"Azure/Backups/AzureBackupReportPolicy", typeof(AzureBackupReportPolicy)},
        {"ExchangeServer/Devices/SettingsBackupReportPolicy", typeof(VeeamBackupReportPolicy)},
        {"ExchangeServer/Devices/SettingsAutoDeepDivePolicy", typeof(DeviceAutoDeepDivePolicy)},
        {"Azure/Security/AzureSecurityPolicy", typeof(AzureSecurityPolicy)},
        {"HostedOrganization/EDiscoveryPolicy", typeof(EDiscoveryPolicy)},
        {"SettingsGlobalExchangeOnlineSecurityPolicy", typeof(GlobalExchangeOnlineSecurityPolicy)},
        {"SettingsEMSCompliancePolicy", typeof(SecurityCompliancePolicy)},
        {"SettingsSharePointPolicy", typeof(SharePointPolicy)},

        {"SettingsDVDLibraryPolicy", typeof(DvdLibraryPolicy)},
        {"SettingsSCVMMDVDLibraryPolicy", typeof(ScvmmDvdLibraryPolicy)},
        {"SettingsVpsPolicy", typeof(VirtualPrivateServersPolicy)},
        {"SettingsRdsPolicy", typeof(RdsPolicy)},
        {"SettingsRdsDefaults", typeof(RdsDefaults)},
        {"SettingsRdsCustomDefaults", typeof(RdsCustomDefaults)},
        {"SettingsRdsProfileDisks", typeof(RdsProfileDisks)}
    };

    /// <summary>
    /// Null when SettingsControl is empty or not a key in the table, and BuildRenderTree uses that
    /// null to skip rendering.
    /// </summary>
    private Type _currentControl;

    /// <summary>
    /// A query without userId leaves this at 0, and that 0 is passed to the editor unchanged.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "settingsControl")]
    public string SettingsControl { get; set; }

    protected override void OnParametersSet()
    {
        // Both values are recomputed on every parameter update, so moving to another
        // settingsControl on the same page swaps the editor and its title.
        _currentControl = GetControl();
        // The title is looked up by the raw query key even when that key is not in the table, but
        // in that case it is never shown because the panel is skipped.
        _controlTitle = string.IsNullOrEmpty(SettingsControl)
            ? string.Empty
            : LocalizationHelper.Localize<Edit>(this, SettingsControl);
        base.OnParametersSet();
    }

    private Type GetControl()
    {
        if (string.IsNullOrEmpty(SettingsControl))
        {
            return null;
        }

        // TryGetValue sets control to null when the key is missing, so an unknown key gives null
        // instead of throwing.
        _controls.TryGetValue(SettingsControl, out var control);
        return control;
    }

    private IDictionary<string, object> GetParameters()
    {
        // DynamicComponent sets these entries by parameter name, so every mapped control must
        // accept an int parameter named UserId. A component without that parameter fails when
        // Blazor tries to set it.
        var result = new Dictionary<string, object>
        {
            { nameof(UserId), UserId }
        };
        return result;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Leaves the output empty, with no panel and no title.
        if (_currentControl == null)
        {
            return;
        }

        // The sequence numbers are fixed constants that Blazor uses to diff renders, so they must
        // stay stable and unique within this method.
        builder.OpenComponent<Panel>(0);
        builder.AddComponentParameter(1, "Title", _controlTitle);
        // Every editor shares the same icon, whatever SettingsControl selects.
        builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(UserAccountPolicySettings_EditSettings.Icon));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            // When _currentControl changes to a different type, DynamicComponent replaces the
            // child instance, so state held inside the previous editor is lost.
            contentBuilder.OpenComponent<DynamicComponent>(4);
            contentBuilder.AddComponentParameter(5, "Parameters", GetParameters());
            contentBuilder.AddComponentParameter(6, "Type", _currentControl);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
