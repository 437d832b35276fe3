/*
 * Edits the trusted-site list held in the bound Settings parameter through one form that serves
 * both adding and editing. GetTrustedSites supplies the table's rows. EditTrustedSite copies a row
 * into the form fields and sets the update flag. AddTrustedSite or UpdateTrustedSite then writes
 * the fields back into Settings.TrustedSites.Value, clears the form and reloads the table.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public partial class TrustedSites
{
    private string _comments;
    private string _url;
    /// <summary>
    /// URL of the row chosen for editing, kept apart from _url so that UpdateTrustedSite can find
    /// the row even after the user changes the address.
    /// </summary>
    private string _editUrl;
    /// <summary>
    /// Nullable: when null, AddTrustedSite appends nothing and UpdateTrustedSite keeps the existing
    /// zone. ClearForm resets it to Intranet.
    /// </summary>
    private TrustedSiteZoneUi? _zone = TrustedSiteZoneUi.Intranet;
    private SimpleTable<TrustedSiteUi> _table;
    private bool _isUpdate;

    [Parameter]
    public WinAgentSettingsUi Settings { get; set; }

    [Parameter]
    public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }

    private async Task<TrustedSiteUi[]> GetTrustedSites()
    {
        if (Settings?.TrustedSites.Value != null)
        {
            return await Task.FromResult(Settings.TrustedSites.Value);
        }
        
        return await Task.FromResult(Array.Empty<TrustedSiteUi>());
    }

    private void EditTrustedSite(TrustedSiteUi trustedSite)
    {
        _isUpdate = true;
        _editUrl = trustedSite.Url;
        _url     = trustedSite.Url;
        _comments = trustedSite.Comment;
        _zone = trustedSite.Zone;
    }
    
    private async Task DeleteTrustedSite(string url)
    {
        if (Settings?.TrustedSites.Value == null)
            return;
        
        // Removes every entry with this URL, so duplicates go together, and replaces the array
        // instead of changing it in place.
        Settings.TrustedSites.Value = Settings.TrustedSites.Value
            .Where(x => x.Url != url)
            .ToArray();

        await _table?.Reload(true);
    }
    
    private async Task AddTrustedSite()
    {
        if (Settings?.TrustedSites == null)
            return;
        
        // Gives Append an empty array to start from when no list exists yet.
        Settings.TrustedSites.Value ??= [];

        // With no zone chosen, the form is still cleared but no entry is added.
        if (_zone.HasValue)
        {
            Settings.TrustedSites.Value = Settings.TrustedSites.Value
                .Append(new TrustedSiteUi()
                {
                    Url = _url,
                    Comment = _comments,
                    Zone = _zone.Value
                })
                .ToArray();
        }

        ClearForm();

        await _table?.Reload(true);
    }
    
    private async Task UpdateTrustedSite()
    {
        // Looks up by the URL captured in EditTrustedSite, not the edited _url, so changing the
        // address still finds the row. FirstOrDefault yields null if no entry matches, for example
        // after that entry was deleted while editing.
        var trustedSite =  Settings?.TrustedSites.Value?.FirstOrDefault(x => x.Url == _editUrl);
        if (trustedSite != null)
        {
            // Changes the existing object in place, so the array reference stays the same.
            trustedSite.Url = _url;
            trustedSite.Comment = _comments;
            
            if (_zone.HasValue)
            {
                trustedSite.Zone = _zone.Value;
            }
        }

        // Returns the form to add mode.
        _isUpdate = false;
        
        ClearForm();
        await _table?.Reload(true);
    }

    private void ClearForm()
    {
        _url     = null;
        _comments = null;
        _zone    = TrustedSiteZoneUi.Intranet;
    }
}
