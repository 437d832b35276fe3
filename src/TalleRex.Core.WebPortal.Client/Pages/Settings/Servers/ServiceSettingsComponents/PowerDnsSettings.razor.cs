/*
 * Shows and saves the PowerDNS service settings for one server, with Model as the shared state. On
 * initialization it builds a localized first-time note around the server's name, runs the base
 * initialization, then reads the primary zone type from Model into a nullable field. On save it
 * writes that selection and a checked database port back into Model, takes the base dictionary,
 * and lets the secondary DNS and domain-list parts add their own entries.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Setting.Servers.ServiceSettingsValues;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;
using System.Text.Encodings.Web;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent("PowerDNS")]
public partial class PowerDnsSettings : BaseServiceSettingsComponent<PowerDnsSettingsUi>
{
    /// <summary>
    /// Stays null when Model's value does not parse; only a parsed value is written back on save.
    /// </summary>
    private PrimaryZoneType? _primaryZoneType;
    private SecondaryDnsService _secondaryDnsService;
    private EditDomainList _editDomainList;

    [Inject]
    private IServerInfoController ServerInfoController { get; set; }

    /// <summary>
    /// Used in place of any database port that is not an integer.
    /// </summary>
    private const int DefaultPort = 3306;
    private MarkupString? _firstTimeNote;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var serverName = await ServerInfoController.GetServerName(ServerId);
            var encoder = HtmlEncoder.Default;
            // Encoded because the note is rendered as raw markup; a null name becomes an empty
            // string.
            var serverNameHtmlEncoded = encoder.Encode(serverName ?? string.Empty);
            var firstTimeNoteText = string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "FirstTimeUserNote"), serverNameHtmlEncoded);
            _firstTimeNote = new MarkupString(firstTimeNoteText);

            await base.OnInitializedAsync();

            // Runs after the base initialization, so it reads Model as that step leaves it.
            if (Enum.TryParse(Model.PrimaryZoneType, out PrimaryZoneType primaryZoneType))
            {
                _primaryZoneType = primaryZoneType;
            }
        }
        catch (Exception exception)
        {
            // Any failure, including one from the base initialization, is shown as a toast instead
            // of being thrown.
            await ErrorHelper.ToastError(JsRuntime, exception, null!);
        }
    }

    public override async Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        if (_primaryZoneType.HasValue)
        {
            Model.PrimaryZoneType = _primaryZoneType.ToString()!;
        }

        // For example, "5432" is kept, while "abc" or an empty value becomes "3306".
        Model.PdnsDbPort = int.TryParse(Model.PdnsDbPort, CultureInfo.InvariantCulture, out _) 
            ? Model.PdnsDbPort 
            : DefaultPort.ToString(CultureInfo.InvariantCulture);
        
        // Called after Model is updated, so the dictionary carries the zone type and port set
        // above.
        var settings = await base.GetSettingsDictionary();
        
        // Either part is skipped while its reference is null.
        _secondaryDnsService?.SaveSettings(settings);
        _editDomainList?.SaveSettings(settings);
        
        return settings;
    }
}
