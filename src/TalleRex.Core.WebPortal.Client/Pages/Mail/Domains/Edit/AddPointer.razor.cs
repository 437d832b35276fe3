/*
 * Lets a user pick one of the package's domains and attach it as a pointer to the mail domain
 * given by the "id" query value. OnInitializedAsync calls GetDomains, which fills the dropdown
 * list, or sets _loadFailed if the load throws. BuildRenderTree hands both states to
 * MailEditShell, which also gets the retry and back callbacks. Pressing the save button runs
 * AddMailDomainPointer, which checks that a domain was picked, calls the mail controller and then
 * goes back to the domain edit page.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit;

/// <summary>
/// Both ids come from the query string, so the page only works when reached through a URL that
/// carries packageId and id.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/mail/domains/add-pointer")]
public class AddPointer : ComponentBase
{
    #region Properties

    [Inject] private IconsService Icons { get; set; }
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IMailController MailController { get; set; }
    [Inject] private IDomainController DomainController { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "id")] public int MailDomainId { get; set; }
    /// <summary>
    /// Null means the list is not loaded yet; BuildRenderTree passes this as the shell's Ready
    /// flag, and RenderForm draws nothing until it is set.
    /// </summary>
    private List<DropdownSelectorItem<int>>? _domains;
    /// <summary>
    /// Zero stands for the "NotSelected" placeholder entry, which GetDomains always puts first.
    /// </summary>
    private int _selectedDomainId;
    private bool _isSaveButtonLoading;
    private bool _loadFailed;
    /// <summary>
    /// Set only when save is pressed with no domain picked, and cleared as soon as the user picks a
    /// value.
    /// </summary>
    private bool _domainInvalid;

    #endregion

    #region Lifecycle

    /// <summary>
    /// While GetDomains is awaited the first render happens with _domains still null, so the shell
    /// shows its not-ready state instead of an empty form.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetDomains();
        await base.OnInitializedAsync();
    }

    private async Task ReloadAsync()
    {
        // Clearing the list first flips Ready back to false, so a retry after a failed load shows
        // the loading state again rather than old data.
        _domains = null;
        await GetDomains();
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MailEditShell>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceMailDomains_AddPoinder);
        builder.AddComponentParameter(2, "AccessControl", Control.SpaceMailDomains_Index);
        builder.AddComponentParameter(3, "FormLayout", true);
        builder.AddComponentParameter(4, "Ready", _domains != null);
        builder.AddComponentParameter(5, "Failed", _loadFailed);
        builder.AddComponentParameter(6, "ErrorTitle", LocalizationHelper.Localize(this, "LoadErrorTitle"));
        builder.AddComponentParameter(7, "BackText", LocalizationHelper.Localize(this, "BackToDomain"));
        builder.AddComponentParameter(8, "OnRetry", EventCallback.Factory.Create(this, ReloadAsync));
        builder.AddComponentParameter(9, "OnBack", EventCallback.Factory.Create(this, RedirectBack));
        // The form is passed as the shell's child content, so it sits inside the shell's layout
        // and access checks.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderForm);
        builder.CloseComponent();
    }

    private void RenderForm(RenderTreeBuilder builder)
    {
        // Guards the null-forgiving uses in RenderDomainSelector, which is only reached from here.
        if (_domains == null)
            return;

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "mail-form-content");

        builder.OpenElement(13, "section");
        builder.AddAttribute(14, "class", "mail-form-section");
        builder.AddAttribute(15, "aria-labelledby", "mail-domain-pointer");

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "mail-form-section-heading");
        builder.OpenElement(18, "h3");
        builder.AddAttribute(19, "id", "mail-domain-pointer");
        builder.AddContent(20, LocalizationHelper.Localize(this, "PointerSettings"));
        builder.CloseElement();
        builder.AddMarkupContent(21, "\r\n                    ");
        builder.OpenElement(22, "p");
        builder.AddContent(23, LocalizationHelper.Localize(this, "PointerSettingsDescription"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n\r\n                ");

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "mail-form-grid");
        builder.OpenComponent<EditorWithLabel>(27);
        builder.AddComponentParameter(28, "Class", "mail-form-field-wide");
        builder.AddComponentParameter(29, "Label", LocalizationHelper.Localize(this, "Domain"));
        builder.AddAttribute(30, "ChildContent", (RenderFragment)RenderDomainSelector);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "mail-form-actions");
        builder.OpenComponent<SubmitButtonsPanel>(46);
        builder.AddComponentParameter(47, "ClearContainerStyle", true);
        builder.AddComponentParameter(48, "SaveButtonText", LocalizationHelper.Localize(this, "Add"));
        builder.AddComponentParameter(49, "OnSaveClick", EventCallback.Factory.Create(this, AddMailDomainPointer));
        builder.AddComponentParameter(50, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(51, "IsSaveLoading", _isSaveButtonLoading);
        builder.AddComponentParameter(52, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(53, "CancelAndExitButtonText", LocalizationHelper.Localize(this, "Cancel"));
        builder.AddComponentParameter(54, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderDomainSelector(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<int>>(31);
        // The extra "invalid" class gives the dropdown its error look while the validation message
        // below is shown.
        builder.AddComponentParameter(32, "Class", "styled-as-input" + (_domainInvalid ? " invalid" : string.Empty));
        builder.AddComponentParameter(33, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_domains!);
        // The count includes the placeholder, so 10 real domains plus the placeholder make 11
        // items and turn search on, while 9 domains do not.
        builder.AddComponentParameter(34, "ShowSearch", _domains!.Count > 10);
        builder.AddComponentParameter(35, "DefaultLabel", LocalizationHelper.Localize(this, "NotSelected"));
        builder.AddComponentParameter(36, "SelectedValue", _selectedDomainId);
        builder.AddComponentParameter(37, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnDomainChanged));
        builder.CloseComponent();

        if (_domainInvalid)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "custom-validation-container");
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "validation-message");
            builder.AddAttribute(42, "role", "alert");
            builder.AddContent(43, LocalizationHelper.Localize(this, "DomainRequired"));
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    #endregion

    #region Event handlers

    private void OnDomainChanged(int domainId)
    {
        // Picking any value, even the placeholder 0, hides the error again; the next save runs the
        // check once more.
        _selectedDomainId = domainId;
        _domainInvalid = false;
    }

    private async Task AddMailDomainPointer()
    {
        // Blocks the call when the placeholder 0 is still selected, and shows the message instead
        // of reaching the server.
        if (_selectedDomainId <= 0)
        {
            _domainInvalid = true;
            return;
        }

        try
        {
            // Blazor re-renders when the handler first awaits, so the button shows its loading
            // state while the server call runs.
            _isSaveButtonLoading = true;
            await MailController.AddMailDomainPointer(MailDomainId, _selectedDomainId);

            // Reached only if the call did not throw; on failure the user stays on the page with a
            // toast and the chosen domain kept.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Always resets the spinner, so the button works again after an error.
            _isSaveButtonLoading = false;
        }
    }

    #endregion

    #region Data access

    private async Task GetDomains()
    {
        // Cleared at the start so a retry that succeeds removes the shell's error state.
        _loadFailed = false;

        try
        {
            var result = new List<DropdownSelectorItem<int>>
            {
                new(0, LocalizationHelper.Localize(this, "NotSelected"))
            };

            // Names for which MailHelper.IsIdnDomain is true are left out of the list. The rest
            // are sorted by name with the default string comparer.
            var serviceDomains = (await DomainController.GetMyDomains(PackageId))
                .Where(d => !MailHelper.IsIdnDomain(d.Name!))
                .OrderBy(x => x.Name);

            foreach (var domain in serviceDomains)
            {
                // `is > 0` is false for a null MailDomainId, so only domains already linked to a
                // mail domain, and existing pointers, are skipped.
                if (domain.MailDomainId is > 0 || domain.IsDomainPointer)
                    continue;

                result.Add(new DropdownSelectorItem<int>(domain.Id, domain.Name ?? string.Empty));
            }

            // The list is stored only once it is complete, so a load that throws halfway never
            // shows a partial dropdown.
            _domains = result;
        }
        catch (Exception ex)
        {
            // _domains stays null here, so the shell gets Failed true and Ready false and offers
            // the retry button.
            _loadFailed = true;
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    #endregion

    #region Actions

    private void RedirectBack()
    {
        // Goes back to the edit page of the same mail domain; the invariant culture keeps the id
        // as plain digits whatever the user's locale.
        Nav.NavigateTo(UrlInfo.BuildUrl(
            Control.SpaceMailDomains_Edit,
            packageId: PackageId,
            queryParams: new()
            {
                {
                    QueryParam.ItemId,
                    MailDomainId.ToString(CultureInfo.InvariantCulture)
                }
            }));
    }

    #endregion
}
