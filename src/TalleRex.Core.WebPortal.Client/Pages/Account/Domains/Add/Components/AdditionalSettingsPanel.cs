/*
 * Shows a collapsible panel of optional checkboxes on the add-domain form and decides once which
 * of them apply. OnInitializedAsync runs CheckControlsVisibilityAsync. That method asks
 * PackageQuotasController whether the package has the automatic-renewal quota, and it checks the
 * model's domain type and the user's role. BuildRenderTree reads only the resulting private flags
 * and the Model, so nothing can appear until those flags are set. Exceptions from that check are
 * caught and shown as a toast through the injected JS runtime.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Add.Components;

/// <summary>
/// Optional settings checkboxes for the add-domain form, rendered only when at least one option
/// group applies to this package and user.
/// </summary>
public class AdditionalSettingsPanel : ComponentBase
{
    /// <summary>
    /// True only when the quota lookup reports the automatic domain renewal quota; it gates the
    /// single checkbox bound to Model.IsDisableExpirationNotifications.
    /// </summary>
    private bool _autoRenewInputVisible;

    /// <summary>
    /// True only for a plain Domain added by a package owner; it gates the three hostname
    /// checkboxes and, through them, the all-customers one.
    /// </summary>
    private bool _allowSubDomainInputVisible;

    /// <summary>
    /// When false the render tree stays empty, so not even the panel header appears.
    /// </summary>
    private bool _optionsPanelVisible;

    [Inject]
    protected IStringLocalizer<AdditionalSettingsPanel> Loc { get; set; }

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; }

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Parameter, EditorRequired]
    public AddDomainModel Model { get; set; }

    [Parameter, EditorRequired]
    public AuthUser User { get; set; }

    [Parameter, EditorRequired]
    public PackageContextUi PackageContext { get; set; }

    /// <summary>
    /// A null id skips the quota call even when PackageContext is set.
    /// </summary>
    [Parameter, EditorRequired]
    public int? PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Blazor renders once while this await is pending, with every flag still false, so the
            // panel appears only on the re-render after the lookup finishes.
            await CheckControlsVisibilityAsync();
        }
        catch (Exception ex)
        {
            // Catching here stops a lookup failure from propagating out of the lifecycle method.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Sequence numbers must stay fixed per call site so the diff can match frames across renders;
    /// renumbering changes how checkboxes are reused.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (_optionsPanelVisible)
        {
            // Header and Body are passed as RenderFragments through AddAttribute, while the plain
            // settings use AddComponentParameter.
            __builder.OpenComponent<CollapsedPanel>(0);
            __builder.AddComponentParameter(1, "ThinLayout", false);
            __builder.AddComponentParameter(2, "BodyClass", "da-section-body");
            __builder.AddAttribute(3, "Header", (RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(4, Loc["OptionsPanelHeader"]);
            }));
            __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "da-checkbox-group");

                // The three hostname checkboxes appear together or not at all.
                if (_allowSubDomainInputVisible)
                {
                    // Each checkbox writes through to the shared Model, so the parent form sees
                    // changes without a separate callback.
                    __builder2.OpenComponent<CheckBoxFor<bool>>(8);
                    // For names the same property that Value and ValueChanged read and write, so
                    // all three must change together if the field is renamed.
                    __builder2.AddComponentParameter(9, "For", (Expression<Func<bool>>)(() => Model.AllowSubDomains));
                    __builder2.AddComponentParameter(10, "Hint", (string)Loc["AllowSubDomainDesc"]);
                    __builder2.AddComponentParameter(11, "Value", Model.AllowSubDomains);
                    // The final argument of CreateInferred only lets the compiler infer bool; the
                    // lambda does the actual write.
                    __builder2.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.CreateInferred<bool>(this, 
__value => Model.AllowSubDomains = __value, Model.AllowSubDomains));
                    __builder2.CloseComponent();
                    __builder2.OpenComponent<CheckBoxFor<bool>>(13);
                    __builder2.AddComponentParameter(14, "For", (Expression<Func<bool>>)(() => Model.AllowInstanceAliasHostnames));
                    __builder2.AddComponentParameter(15, "Hint", (string)Loc["AllowInstantAliasHostnameDesc"]);
                    __builder2.AddComponentParameter(16, "Value", Model.AllowInstanceAliasHostnames);
                    __builder2.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.CreateInferred<bool>(this, 
__value => Model.AllowInstanceAliasHostnames = __value, Model.AllowInstanceAliasHostnames));
                    __builder2.CloseComponent();
                    __builder2.OpenComponent<CheckBoxFor<bool>>(18);
                    __builder2.AddComponentParameter(19, "For", (Expression<Func<bool>>)(() => Model.AllowHypervHostnames));
                    __builder2.AddComponentParameter(20, "Hint", (string)Loc["AllowHypervHostnameDesc"]);
                    __builder2.AddComponentParameter(21, "Value", Model.AllowHypervHostnames);
                    __builder2.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.CreateInferred<bool>(this, 
__value => Model.AllowHypervHostnames = __value, Model.AllowHypervHostnames));
                    __builder2.CloseComponent();

                    // Read on every render, so checking Hyper-V hostnames shows the all-customers
                    // option immediately.
                    if (Model.AllowHypervHostnames)
                    {
                        // Sequence numbers 23 to 27 are reserved even when this block is skipped,
                        // so toggling Hyper-V inserts and removes frames without shifting the
                        // auto-renew checkbox.
                        __builder2.OpenComponent<CheckBoxFor<bool>>(23);
                        __builder2.AddComponentParameter(24, "For", (Expression<Func<bool>>)(() => Model.AllowHypervForAllCustomers));
                        __builder2.AddComponentParameter(25, "Hint", (string)Loc["AllowHypervHostnameForAllCustomersDesc"]);
                        __builder2.AddComponentParameter(26, "Value", Model.AllowHypervForAllCustomers);
                        __builder2.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.CreateInferred<bool>(this, 
__value => Model.AllowHypervForAllCustomers = __value, Model.AllowHypervForAllCustomers));
                        __builder2.CloseComponent();
                    }
                }

                // Independent of the hostname group, so a user who is not a package owner can
                // still see just this checkbox when the quota exists.
                if (_autoRenewInputVisible)
                {
                    __builder2.OpenComponent<CheckBoxFor<bool>>(28);
                    __builder2.AddComponentParameter(29, "For", (Expression<Func<bool>>)(() => Model.IsDisableExpirationNotifications));
                    __builder2.AddComponentParameter(30, "Hint", (string)Loc["AllowAutoRenewDesc"]);
                    __builder2.AddComponentParameter(31, "Value", Model.IsDisableExpirationNotifications);
                    __builder2.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.CreateInferred<bool>(this, 
__value => Model.IsDisableExpirationNotifications = __value, Model.IsDisableExpirationNotifications));
                    __builder2.CloseComponent();
                }

                // Closes the div opened for the checkbox group; every Open call here needs its
                // matching Close or the frames nest wrongly.
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }

    private async Task CheckControlsVisibilityAsync()
    {
        // Without both a package id and its context no quota lookup runs, and the auto-renew
        // option stays hidden.
        if (PackageId is not null && PackageContext is not null)
        {
            // PackageContext is required by the guard but not passed here; only the id reaches the
            // quota query.
            _autoRenewInputVisible = await PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.Domain_AutomaticDomainRenewal);
        }

        // Computed once at initialization, so a later change of Model.DomainType or User does not
        // show or hide these options.
        _allowSubDomainInputVisible =
            Model.DomainType == DomainType.Domain && User?.Role == AuthUserRoleUi.PackageOwner;

        // A failed quota call leaves every flag false, so the panel renders nothing and the error
        // is only toasted.
        _optionsPanelVisible = _allowSubDomainInputVisible || _autoRenewInputVisible;
    }
}
