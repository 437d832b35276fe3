/*
 * Code-behind for a Blazor component that coordinates a signature list and a signature settings
 * component. It stays in a loading state until both report they have loaded, in either order.
 * Loaded settings are passed on to the list, and a default-signature change (an integer and a
 * flag) is passed on to the settings component.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public partial class Signatures
{
    private bool _isLoading;
    private bool _settingsLoaded;
    private bool _listLoaded;
    /// <summary>
    /// Both references may be null when a callback runs, so each use below checks for null first.
    /// </summary>
    private SignaturesList _signaturesList;
    private SignatureSettings _signaturesSettings;
    
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public Control Control { get; set; }
    [Parameter]
    public Control EditControl { get; set; }
    [Parameter]
    public Control AddControl { get; set; }

    [Parameter]
    public ListTabs SelectedTab { get; set; }

    protected override void OnInitialized()
    {
        // Start as loading so the state only clears after both load callbacks have arrived.
        _isLoading = true;
        base.OnInitialized();
    }

    private async Task OnSettingsLoaded(EmailSignatureSettingsUi signatureSettings)
    {
        _settingsLoaded = true;
        // Loading ends only once both flags are set, whichever callback fires first; the same
        // expression is repeated in OnListLoaded.
        _isLoading = !_settingsLoaded || !_listLoaded;
        
        _signaturesList?.SetSettings(signatureSettings);
        
        await Task.CompletedTask;
    }
    
    private async Task OnDefaultSignatureUpdated(Tuple<int, bool> data)
    {
        if (_signaturesSettings != null)
        {
            // Item1 and Item2 are passed through unchanged as the first and second arguments.
            await _signaturesSettings.SetDefaultClicked(data.Item1, data.Item2);
        }
    }

    private async Task OnListLoaded()
    {
        _listLoaded = true;
        _isLoading = !_settingsLoaded || !_listLoaded;
        
        await Task.CompletedTask;
    }
}
