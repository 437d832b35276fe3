/*
 * Backs the general settings tab for editing an Exchange Online contact. On initialization it
 * fills the rich-text format dropdown, loads the contact named by AccountName for the organization
 * item, and seeds the country and manager selections from it. The SelectedCountry and
 * SelectedManagers setters copy the user's choices into the loaded model, which keeps the bound
 * controls and _model in step. SaveAsync sends the model back through the contacts controller,
 * shows a toast, and returns to the contacts list when save-and-exit was used.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Contacts.Edit.Tabs;

public partial class GeneralSettingsTab
{
    private readonly List<DropdownItem<MapiRichTextFormat>> _richTextFormats = [];
    private readonly  EOAccountOptions                      _accountSelectorOptions = new() { Mailboxes = true };

    private EOAccountSelector _accountSelectorRef;
    
    /// <summary>
    /// Accounts that the manager setter searches. This is an empty array when the selector
    /// reference or its account list is null at initialization.
    /// </summary>
    private EOAccount[]                _accounts            = [];
    private EOContact                  _model;
    private SubmitButtonsPanel         _buttonsPanel;
    private EOAccount[]                _selectedManagers = [];
    private bool                       _isSaveLoading;
    private          CountryUi         _selectedCountry;
    
    [Inject]
    private IStringLocalizer<GeneralSettingsTab> Loc { get; set; }
    
    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IconsService Icon { get; set; }
    
    [Inject]
    private IExchangeOnlineContactsController ExchangeOnlineContactsController { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public string AccountName { get; set; }

    /// <summary>
    /// Only the country's Name reaches the model, and a null value clears Country. Writes are
    /// skipped while no contact is loaded.
    /// </summary>
    private CountryUi SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            _selectedCountry = value;
            
            if (_model is not null)
            {
                _model.Country = _selectedCountry?.Name;
            }
        }
    }

    private EOAccount[] SelectedManagers
    {
        get => _selectedManagers;
        set
        {
            _selectedManagers = value;
            
            if (_model != null)
            {
                // Picks the account whose PrimaryEmailAddress matches the first selected manager.
                // If no account matches, Array.Find returns null and the model's manager is
                // cleared.
                _model.Manager = Array.Find(_accounts, i => i.PrimaryEmailAddress == value?.FirstOrDefault()?.PrimaryEmailAddress);
            }
        }
    }
    
    /// <summary>
    /// Order matters: the account list is filled before the contact loads, because loading assigns
    /// SelectedManagers and its setter looks accounts up in _accounts.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        InitComponentValues();
        await FetchExchangeOnlineContactAsync();
    }

    private void InitComponentValues()
    {
        _richTextFormats.Add(CreateMapiRichTextFormatItem(MapiRichTextFormat.Always, Loc["Always"]));
        _richTextFormats.Add(CreateMapiRichTextFormatItem(MapiRichTextFormat.Never, Loc["Never"]));
        _richTextFormats.Add(CreateMapiRichTextFormatItem(MapiRichTextFormat.Default, Loc["Default"]));

        _accounts = _accountSelectorRef?.GetAllAccounts()?.ToArray() ?? [];

        return;
        
        static DropdownItem<MapiRichTextFormat> CreateMapiRichTextFormatItem(MapiRichTextFormat value, string displayName)
        {
            return new DropdownItem<MapiRichTextFormat>
            { 
                Key = value, 
                Label = displayName
            };
        }
    }

    private async Task FetchExchangeOnlineContactAsync()
    {
        // With no account name there is nothing to load, so _model stays null and SaveAsync later
        // returns early.
        if (string.IsNullOrEmpty(AccountName))
        {
            return;
        }

        _model = await ExchangeOnlineContactsController.GetContact(OrgItemId, AccountName);
        // Assigns through the property so the setter writes the wrapped name back into the model,
        // and the country control gets a CountryUi to display.
        SelectedCountry = new CountryUi { Name = _model?.Country };
        
        if (_model.Manager is not null)
        {
            // Wrapped in a one-element array because the manager selection is held as an array of
            // accounts.
            SelectedManagers = [_model.Manager];            
        }
    }

    private async Task SaveAsync()
    {
        if (string.IsNullOrEmpty(AccountName) || _model == null!)
        {
            return;
        }

        _isSaveLoading = true;
        
        try
        {
            // Takes the first selected account directly, replacing the setter's lookup. An empty
            // selection clears the manager.
            _model.Manager = SelectedManagers.FirstOrDefault();
            _model.PrimaryEmailAddress = _model.PrimaryEmailAddress?.Trim().Replace(" ", string.Empty, StringComparison.InvariantCulture) ?? string.Empty;
            
            await ExchangeOnlineContactsController.UpdateContact(OrgItemId, AccountName, _model);

            await JsHelper.ToastSuccess(JS);

            // A plain save keeps the user on the tab. Save-and-exit goes to the contacts list for
            // the same package and organization item.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoContacts, packageId: PackageId, orgItemId: OrgItemId);
                NavigationManager.NavigateTo(url);
            }
            
        }
        catch (Exception ex)
        {
            // A failure in the update or the success toast shows an error toast instead, and no
            // navigation happens.
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Cleared in finally so the loading state ends whether the save succeeds or fails.
            _isSaveLoading = false;
        }
    }
}
