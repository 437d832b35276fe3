/*
 * Lets a user choose external (public) IP addresses for a virtual machine in a package, or skip
 * that step. Each time parameters are set, it loads the package's network policies and, only when
 * the external network quota is enabled, the package's unallocated public addresses. It then
 * renders inside a CollapsedPanel. The user either asks for a count of randomly picked addresses
 * or picks specific ones from a multi-select list. Every choice is written straight into the
 * shared Model object, and IsSummaryMode keeps the same layout but disables the inputs.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public class AddExternalNetwork : ComponentBase
{
    [Parameter]
    public ExternalNetworkEditModel Model { get; set; } = new();

    [Parameter]
    public EventCallback<ExternalNetworkEditModel>? ModelChanged { get; set; }

    [Parameter]
    public bool IsSummaryMode { get; set; }

    /// <summary>
    /// Sent to both controllers each time parameters are set.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; } = null!;

    [Inject]
    public IPackageIpAddressesController PackageIpAddressesController { get; set; } = null!;


    /// <summary>
    /// Null before the first load, or when the controller returns nothing; only the quota flag is
    /// read from it.
    /// </summary>
    private NetworkPoliciesModel? _networkPolicies;

    /// <summary>
    /// Options for the address pickers: the value is the address id and the text is the external
    /// IP. It is left unassigned when the quota is disabled or a request throws. If it was never
    /// assigned it is null, which the render treats like an empty list by showing a warning.
    /// </summary>
    private Select2Item[] _ipAddresses  = null!;

    /// <summary>
    /// While true, the panel body shows only a spinner.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Runs each time parameters are set, not only the first time, so both requests repeat on every
    /// such update.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        try
        {
            _isLoading = true;

            _networkPolicies = await VirtualMachinesController.GetNetworkPolicies(PackageId);
            // `is true` treats a null policy result as disabled, so no addresses are fetched.
            if (_networkPolicies?.IsExternalNetworkQuotaEnabled is true)
            {
                // Only addresses from the public pool that are not yet allocated in the package
                // are offered.
                var ips = await PackageIpAddressesController.GetPackageUnallocatedIpAddresses(PackageId, 0, TalleRex.Core.WebPortal.Dto.Shared.IPAddressPoolUi.Public);
                _ipAddresses = ips.Select(x => new Select2Item()
                {
                    Value = x.AddressId,
                    Text = x.ExternalIp
                }).ToArray();

                if (_ipAddresses.Length > 0)
                {
                    // Defaults the random count to 1 only while it is still null, so a count
                    // already entered survives reloads; for example, null becomes 1 while 4 stays
                    // 4. No default is set when there are no addresses.
                    Model.RandomAddressesCount ??= 1;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are shown as a toast rather than rethrown, leaving the fields in whatever
            // state the loads reached.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in finally so the spinner is removed after a failure too.
            _isLoading = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CollapsedPanel>(0);
        __builder.AddAttribute(1, "Header", (RenderFragment)(__builder2 =>
        {
            __builder2.AddContent(2, LocalizationHelper.Localize(this, "ExternalNetwork"));
        }));
        __builder.AddAttribute(3, "Body", (RenderFragment)(__builder2 =>
        {
            // The early return also hides the Skip checkbox until loading ends.
            if (_isLoading)
            {
                __builder2.OpenComponent<Spinner>(4);
                __builder2.CloseComponent();
                return;
            }

            // When Skip is set, only the Skip checkbox below is rendered; the address inputs
            // disappear, but their values stay in Model.
            if (!Model.Skip)
            {
                if (_ipAddresses == null || _ipAddresses.Length == 0)
                {
                    __builder2.OpenComponent<Alert>(5);
                    __builder2.AddComponentParameter(6, "Style", AlertStyle.Warning);
                    __builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.AddContent(8, LocalizationHelper.Localize(this, "NotEnoughExternalAddresses"));
                    }));
                    __builder2.CloseComponent();
                }
                else
                {
                    __builder2.OpenComponent<CheckBoxFor<bool>>(9);
                    __builder2.AddComponentParameter(10, "For", (Expression<Func<bool>>)(() => Model.IsRandom));
                    __builder2.AddComponentParameter(11, "ShowLabel", true);
                    __builder2.AddComponentParameter(12, "LabelClass", "form-label");
                    // Locked when the quota is not enabled or the component is showing a summary.
                    __builder2.AddComponentParameter(13, "Disabled", _networkPolicies?.IsExternalNetworkQuotaEnabled != true || IsSummaryMode);
                    __builder2.AddComponentParameter(14, "Value", Model.IsRandom);
                    __builder2.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.IsRandom = value));
                    __builder2.CloseComponent();

                    // IsRandom picks between the two inputs: a count when true, an explicit
                    // address list when false.
                    if (Model.IsRandom)
                    {
                        __builder2.OpenComponent<EditorWithLabelFor<int?>>(16);
                        __builder2.AddComponentParameter(17, "For", (Expression<Func<int?>>)(() => Model.RandomAddressesCount));
                        __builder2.AddAttribute(18, "ChildContent", (RenderFragment)(__builder3 =>
                        {
                            __builder3.OpenComponent<NumberInput<int?>>(19);
                            // Zero is the only bound set on the input. The help text beside it
                            // reports how many addresses were loaded; for example, 3 loaded
                            // addresses put 3 into the localized format's placeholder.
                            __builder3.AddComponentParameter(20, "Min", (int?)0);
                            __builder3.AddComponentParameter(21, "Disabled", IsSummaryMode);
                            __builder3.AddComponentParameter(22, "Value", Model.RandomAddressesCount);
                            __builder3.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Model.RandomAddressesCount = value));
                            __builder3.CloseComponent();
                            __builder3.AddMarkupContent(24, "\r\n                            ");
                            __builder3.OpenElement(25, "span");
                            __builder3.AddAttribute(26, "class", "help-block");
                            __builder3.AddContent(27, string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "MaxExternalAddresses"), _ipAddresses.Length));
                            __builder3.CloseElement();
                        }));
                        __builder2.CloseComponent();
                    }
                    else
                    {
                        __builder2.OpenComponent<EditorWithLabelFor<int[]>>(28);
                        __builder2.AddComponentParameter(29, "For", (Expression<Func<int[]>>)(() => Model.IpAddresses));
                        __builder2.AddAttribute(30, "ChildContent", (RenderFragment)(__builder3 =>
                        {
                            // Multi-select keyed by address id; each change replaces
                            // Model.IpAddresses with the selected ids.
                            __builder3.OpenComponent<Select2<Select2Item, int>>(31);
                            __builder3.AddComponentParameter(32, "Items", _ipAddresses);
                            __builder3.AddComponentParameter(33, "PlaceHolder", LocalizationHelper.Localize(this, "SelectIpAddressesPlaceholder"));
                            __builder3.AddComponentParameter(34, "AllowClear", true);
                            __builder3.AddComponentParameter(35, "Multiple", true);
                            __builder3.AddComponentParameter(36, "Disabled", IsSummaryMode);
                            __builder3.AddComponentParameter(37, "SelectedValues", Model.IpAddresses);
                            __builder3.AddComponentParameter(38, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, value => Model.IpAddresses = value));
                            __builder3.CloseComponent();
                        }));
                        __builder2.CloseComponent();
                    }
                }
            }

            // Rendered once loading is done, whatever the Skip flag and the address list hold, so
            // the user can always switch skipping on or off.
            __builder2.OpenComponent<CheckBoxWithValidatorFor<bool>>(39);
            __builder2.AddComponentParameter(41, "LabelClass", "form-label");
            __builder2.AddComponentParameter(42, "Disabled", IsSummaryMode);
            __builder2.AddComponentParameter(43, "For", (Expression<Func<bool>>)(() => Model.Skip));
            __builder2.AddComponentParameter(44, "Checked", Model.Skip);
            __builder2.AddComponentParameter(45, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.Skip = value));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
