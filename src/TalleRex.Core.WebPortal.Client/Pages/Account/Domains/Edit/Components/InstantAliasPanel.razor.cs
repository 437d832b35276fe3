/*
 * Shows a collapsible panel where the user attaches an instant alias to a domain or removes it. On
 * init, FetchInstantAliasesAsync loads the candidate domains for PackageId into the dropdown
 * items. If Domain already has an alias, it also loads the alias domain and its bound domains to
 * decide whether the website and mail rows appear. The create and delete buttons first check a
 * selection or ask for confirmation, then hand a private worker to
 * BackgroundActions.RunActionAsync. Each worker sets IsLoading around its server call, updates the
 * shared Domain object in place, and so switches BuildRenderTree between the selector view and the
 * alias-info view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

public class InstantAliasPanel : ComponentBase
{
    [Inject]
    protected IStringLocalizer<InstantAliasPanel> Loc { get; set; }

    [Inject]
    protected IDomainController DomainController { get; set; }

    [Inject] protected IJSRuntime JS { get; set; }

    /// <summary>
    /// Domain whose instant alias is managed.
    /// </summary>
    [Parameter, EditorRequired]
    public DomainUi Domain { get; set; }

    /// <summary>
    /// When null, FetchInstantAliasesAsync returns at once, so the dropdown stays empty and the
    /// visibility flags stay false.
    /// </summary>
    [Parameter, EditorRequired]
    public int? PackageId { get; set; }

    /// <summary>
    /// Supplied by an ancestor and used by both Run*ActionAsync methods to run the worker with
    /// localized start and success messages.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    /// <summary>
    /// Cleared and refilled in place on each fetch, so the same list instance stays bound to the
    /// DropdownSelector's Items.
    /// </summary>
    private readonly List<DropdownSelectorItem<int?>> _instantAliasItems = new();
    /// <summary>
    /// Kept beside the dropdown items so CreateInstantAliasAsync can map the selected id back to
    /// the full DomainUi and use its Name.
    /// </summary>
    private DomainUi[] _domainsForInstantAliasList = [];
    /// <summary>
    /// Written by the dropdown's SelectedValueChanged callback; null means nothing is chosen, and
    /// the create action then shows an error toast instead of running.
    /// </summary>
    private int? _selectedInstantAliasId;

    /// <summary>
    /// Set while loading; deleting the alias does not clear them.
    /// </summary>
    private bool mailDomainAliasPanelVisible;
    private bool websiteAliasPanelVisible;

    private bool _isLoading;

    /// <summary>
    /// The setter calls StateHasChanged only when the value actually changes, so the buttons'
    /// Disabled and IsLoading parameters re-render at the start and end of each worker.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value)
                return;

            _isLoading = value;
            StateHasChanged();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await FetchInstantAliasesAsync();
    }

    private async Task FetchInstantAliasesAsync()
    {
        if (!PackageId.HasValue)
            return;

        _domainsForInstantAliasList = await DomainController.GetDomainsForInstantAlias(PackageId.Value);

        _instantAliasItems.Clear();

        foreach (var item in _domainsForInstantAliasList)
        {
            _instantAliasItems.Add(new DropdownSelectorItem<int?>(
                item.Id,
                item.Name ?? "",
                false));
        }

        // Keeps the selection only if its id is still among the freshly loaded items; otherwise it
        // resets it to null, so Create cannot send an id that is no longer offered.
        if (_instantAliasItems.All(i => i.Key != _selectedInstantAliasId))
            _selectedInstantAliasId = null;

        // With no candidate domains the alias lookups are skipped, leaving both visibility flags
        // at their previous values.
        if (_domainsForInstantAliasList.Length == 0)
            return;

        if (!Domain.InstantAliasId.HasValue)
            return;

        // If the alias domain cannot be loaded, the method returns, and neither visibility flag is
        // recomputed.
        var instantAlias = await DomainController.GetDomain(Domain.InstantAliasId.Value);
        if (instantAlias == null)
            return;

        var bindedDomains = await DomainController.GetDomainsByDomainId(Domain.InstantAliasId.Value);

        // The website row appears when at least one domain bound to the alias has a positive
        // WebSiteId.
        websiteAliasPanelVisible = bindedDomains.Any(item => item.WebSiteId > 0);

        mailDomainAliasPanelVisible = instantAlias.MailDomainId > 0;
    }

    private async Task RunCreateInstantAliasActionAsync()
    {

        // Validation happens before the background action, so an empty selection never reaches the
        // server.
        if (!_selectedInstantAliasId.HasValue)
        {
            await JsHelper.ToastError(JS, Loc["SelectDomainError"]);
            return;
        }
        await BackgroundActions.RunActionAsync(
           CreateInstantAliasAsync,
           initMessage: Loc["CreateInstantAliasInfo"],
           successMessage: Loc["CreateInstantAliasSuccess"]
       );
    }

    private async Task RunDeleteInstantAliasActionAsync()
    {

        // A declined confirmation returns without starting any background action or server call.
        if (!await JsHelper.Confirm(JS, Loc["DeleteInstantAliasDialogDesc"], Icons.Class(IconUi.Trash)))
            return;

        await BackgroundActions.RunActionAsync(
           DeleteInstantAliasAsync,
           initMessage: Loc["DeleteInstantAliasInfo"],
           successMessage: Loc["DeleteInstantAliasSuccess"]
       );
    }

    private async Task CreateInstantAliasAsync()
    {
        try
        {
            IsLoading = true;

            // If the chosen id matches no loaded domain, the method returns before any server
            // call; the finally block still resets IsLoading.
            var selectedDomain = _domainsForInstantAliasList.FirstOrDefault(i => i.Id == _selectedInstantAliasId);
            if (selectedDomain is null) return;

            await DomainController.CreateDomainInstantAlias(selectedDomain.Id, Domain.Id);

            // Updating Domain locally makes the next render show the alias branch without
            // reloading it. For example, Domain.Name "shop" and selected "example.net" give
            // "shop.example.net".
            Domain.InstantAliasId = selectedDomain.Id;
            Domain.InstantAliasName = Domain.Name + "." + selectedDomain.Name;

            // The refetch recomputes the dropdown contents and the website and mail visibility
            // flags for the new alias.
            await FetchInstantAliasesAsync();
        }
        finally
        {
            IsLoading = false;
        }
    }

    private async Task DeleteInstantAliasAsync()
    {
        try
        {
            IsLoading = true;

            await DomainController.DeleteDomainInstantAlias(Domain.Id);

            // Nulling InstantAliasId switches the render back to the selector branch, and clearing
            // the selection makes the dropdown start at its default label.
            Domain.InstantAliasId = null;
            _selectedInstantAliasId = null;
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Renders a CollapsedPanel whose body branches on Domain.InstantAliasId: with no alias, a
    /// dropdown and a create button; otherwise, the alias name, optional website and mail rows, and
    /// a delete button.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CollapsedPanel>(0);
        __builder.AddComponentParameter(1, "ThinLayout", false);
        __builder.AddComponentParameter(2, "BodyClass", "de-section-body");
        __builder.AddAttribute(3, "Header", (RenderFragment)(header =>
        {
            header.AddContent(4, Loc["InstantAliasSection"].Value);
        }));
        __builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "de-panel-body");

            if (!Domain.InstantAliasId.HasValue)
            {
                body.OpenElement(8, "p");
                body.AddAttribute(9, "class", "de-panel-text");
                body.AddContent(10, Loc["InstantAliasDisabledDesc"].Value);
                body.AddMarkupContent(11, "<br>");
                body.AddContent(12, Loc["InstantAliasNotExistDesc"].Value);
                body.CloseElement();

                body.OpenElement(13, "div");
                body.AddAttribute(14, "class", "de-add-section");

                body.OpenComponent<DropdownSelector<int?>>(15);
                body.AddComponentParameter(16, "Class", "styled-as-input de-selector");
                body.AddComponentParameter(17, "Items", _instantAliasItems);
                body.AddComponentParameter(18, "DefaultLabel", Loc["SelectInstantAliasOption"].Value);
                body.AddComponentParameter(19, "HideCheckmarks", false);
                body.AddComponentParameter(20, "AllowClear", false);
                // SelectedValue and SelectedValueChanged together form a two-way binding to
                // _selectedInstantAliasId.
                body.AddComponentParameter(21, "SelectedValue", _selectedInstantAliasId);
                body.AddComponentParameter(22, "SelectedValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => _selectedInstantAliasId = value));
                body.CloseComponent();

                body.OpenComponent<Button>(24);
                body.AddComponentParameter(25, "Style", ButtonStyle.Filled);
                body.AddComponentParameter(26, "Class", "de-add-btn");
                body.AddComponentParameter(27, "IconClass", Icons.Class(IconUi.Plus));
                body.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, RunCreateInstantAliasActionAsync));
                // Both Disabled and IsLoading come from IsLoading, so the button is unclickable
                // and shows progress while a worker runs.
                body.AddComponentParameter(29, "Disabled", IsLoading);
                body.AddComponentParameter(30, "IsLoading", IsLoading);
                body.AddAttribute(31, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(32, Loc["CreateInstantAliasBtn"].Value);
                }));
                body.CloseComponent();

                body.CloseElement();
            }
            else
            {
                body.OpenElement(33, "p");
                body.AddAttribute(34, "class", "de-panel-text");
                body.AddContent(35, Loc["InstantAliasEnabledDesc"].Value);
                body.CloseElement();

                body.OpenElement(36, "div");
                body.AddAttribute(37, "class", "de-info-row");
                body.OpenElement(38, "span");
                body.AddAttribute(39, "class", "de-info-label");
                body.AddContent(40, Loc["InstantAliasNameDesc"].Value);
                body.CloseElement();
                body.OpenElement(42, "span");
                body.AddAttribute(43, "class", "de-info-value");
                body.AddContent(44, Domain.InstantAliasName);
                body.CloseElement();
                body.CloseElement();

                if (websiteAliasPanelVisible)
                {
                    var aliasUrl = "http://" + Domain.InstantAliasName;
                    body.OpenElement(45, "div");
                    body.AddAttribute(46, "class", "de-info-row");
                    body.OpenElement(47, "span");
                    body.AddAttribute(48, "class", "de-info-label");
                    body.AddContent(49, Loc["WebSiteAliasNameDesc"].Value);
                    body.CloseElement();
                    body.OpenComponent<LinkButton>(51);
                    body.AddComponentParameter(52, "Class", "de-info-link");
                    body.AddComponentParameter(53, "Target", "_blank");
                    body.AddComponentParameter(54, "Url", aliasUrl);
                    body.AddAttribute(55, "ChildContent", (RenderFragment)(content =>
                    {
                        content.AddContent(56, aliasUrl);
                    }));
                    body.CloseComponent();
                    body.CloseElement();
                }

                if (mailDomainAliasPanelVisible)
                {
                    body.OpenElement(57, "div");
                    body.AddAttribute(58, "class", "de-info-row");
                    body.OpenElement(59, "span");
                    body.AddAttribute(60, "class", "de-info-label");
                    body.AddContent(61, Loc["MailDomainAliasNameDesc"].Value);
                    body.CloseElement();
                    body.OpenElement(63, "span");
                    body.AddAttribute(64, "class", "de-info-value");
                    // The mail row shows the alias as an address suffix, e.g. "@shop.example.net".
                    body.AddContent(65, "@" + Domain.InstantAliasName);
                    body.CloseElement();
                    body.CloseElement();
                }

                body.OpenElement(66, "div");
                body.AddAttribute(67, "class", "de-panel-actions");
                body.OpenComponent<Button>(68);
                body.AddComponentParameter(69, "Style", ButtonStyle.MonochromeXDanger);
                body.AddComponentParameter(70, "IconClass", Icons.Class(IconUi.Trash));
                // The delete button wires to the confirming wrapper, not to
                // DeleteInstantAliasAsync directly, so every deletion passes through the
                // confirmation dialog.
                body.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create(this, RunDeleteInstantAliasActionAsync));
                body.AddComponentParameter(72, "Disabled", IsLoading);
                body.AddComponentParameter(73, "IsLoading", IsLoading);
                body.AddAttribute(74, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(75, Loc["DeleteInstantAliasBtn"].Value);
                }));
                body.CloseComponent();
                body.CloseElement();
            }

            body.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
