/*
 * Blazor component that shows a package's plan name, purchase date and server name, plus
 * checkboxes for the package's ecommerce-managed and default-space flags. On initialization it
 * first checks whether the selected user is an ecommerce owner and then loads the package details,
 * copying their flags into local fields. A spinner is rendered until the package has loaded.
 * Toggling the default-space checkbox sends the new choice to the package controller; if no user
 * is selected or the call throws, the local flag is flipped back so the checkbox matches the
 * stored state again.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageDetails
{
    public class PackageDetails : ComponentBase
    {
        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] private IStringLocalizer<PackageDetails> loc { get; set; } = null!;
        
        [Inject] private IEcommerceController EcommerceController { get; set; } = null!;
        [Inject] private IPackageStatisticsController PackageStatisticsController { get; set; } = null!;
        [Inject] private IPackageController PackageController { get; set; } = null!;

        /// <summary>
        /// Used both to load the details and as the package id sent when this package is made the
        /// default.
        /// </summary>
        [Parameter] public int PackageId { get; set; }
        [Parameter] public AuthUser? LoggedUser { get; set; }
        [Parameter] public UserUi? SelectedUser { get; set; }
        [Parameter] public bool HasQuota { get; set; }
        
        /// <summary>
        /// Stays null until GetPackageDetails returns; BuildRenderTree uses null to decide between
        /// the spinner and the detail rows.
        /// </summary>
        protected PackageDetailsUi? Package { get; set; }
        /// <summary>
        /// Defaults to false, and is only set when SelectedUser is present, so the ecommerce
        /// checkbox stays hidden without a user.
        /// </summary>
        protected bool IsEcommerceOwner { get; set; }
        protected bool IsEcommerceManaged { get; set; }
        /// <summary>
        /// Local copy of the package flag that the checkbox binds to, so toggling it never writes
        /// into Package itself.
        /// </summary>
        protected bool DefaultTopPackage { get; set; }

        /// <summary>
        /// The sequence numbers are fixed literals, one per builder call site, so Blazor's diffing
        /// can match frames between renders; branches that are not taken simply skip their numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "package-details");

            if (Package == null)
            {
                builder.OpenComponent<Spinner>(2);
                builder.AddComponentParameter(3, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "package-details-row");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "package-details-label");
                builder.AddContent(8, loc["PlanName"].Value);
                builder.CloseElement();
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "package-details-value");
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "hosting-plan-card");
                builder.AddContent(13, Package.PlanName);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "package-details-row");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "package-details-label");
                builder.AddContent(18, loc["PurchaseDate"].Value);
                builder.CloseElement();
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "package-details-value");
                builder.AddContent(21, Package.PurchaseDate);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "package-details-row");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "package-details-label");
                builder.AddContent(26, loc["ServerName"].Value);
                builder.CloseElement();
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "package-details-value");
                builder.AddContent(29, Package.ServerName);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "package-details-checkboxes");

                // This checkbox is passed Disabled, and it is only added for ecommerce owners.
                if (IsEcommerceOwner)
                {
                    builder.OpenComponent<CheckBox>(32);
                    builder.AddComponentParameter(33, "Disabled", true);
                    builder.AddComponentParameter(34, "Label", loc["IsEcommerceManaged"].Value);
                    builder.AddComponentParameter(35, "Checked", IsEcommerceManaged);
                    builder.AddComponentParameter(36, "CheckedChanged",
                        EventCallback.Factory.Create<bool>(this, value => IsEcommerceManaged = value));
                    builder.CloseComponent();
                }

                builder.OpenComponent<CheckBox>(37);
                // The lambda ignores the bool argument; SetDefaultTopPackageAsync reads
                // DefaultTopPackage as the value the user just chose, which relies on
                // CheckedChanged having already updated it.
                builder.AddComponentParameter(38, "OnChanged",
                    EventCallback.Factory.Create<bool>(this, () => SetDefaultTopPackageAsync()));
                builder.AddComponentParameter(39, "Label", loc["DefaultSpace"].Value);
                builder.AddComponentParameter(40, "Checked", DefaultTopPackage);
                // Two-way binding that keeps DefaultTopPackage in step with the checkbox.
                builder.AddComponentParameter(41, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, value => DefaultTopPackage = value));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Ownership is awaited before the package loads, so both pieces of state are set by
            // the time the first render after initialization shows the details.
            await IsEcommerceOwnerAsync();
            await GetPackageAsync();

            await base.OnInitializedAsync();
        }

        protected async Task IsEcommerceOwnerAsync()
        {
            if (SelectedUser != null)
            {
                IsEcommerceOwner = await EcommerceController.IsEcommerceOwner(SelectedUser.UserId);
            }
        }
                
        protected async Task GetPackageAsync()
        {
            Package = await PackageController.GetPackageDetails(PackageId);
            
            // A null or empty server name is replaced with the literal "Unknown" before it is
            // rendered in the server row.
            if (string.IsNullOrEmpty(Package.ServerName))
            {
                Package.ServerName = "Unknown";
            }

            // Initial checkbox states come from the loaded package; later user changes only touch
            // these fields.
            IsEcommerceManaged = Package.IsEcommerceManaged;
            DefaultTopPackage = Package.DefaultTopPackage;
        }

        protected async Task SetDefaultTopPackageAsync()
        {
            if (SelectedUser == null)
            {
                // The checkbox has already flipped the field, so inverting it again restores the
                // state shown before the click.
                DefaultTopPackage = !DefaultTopPackage;
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<PackageDetails>(this, "User not selected"));
                return;
            }

            // Because of await using, the spinner is disposed when the method exits, both on the
            // error return and after the success toast.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            try
            {
                // Checked sends this PackageId for the selected user; unchecked sends 0 in place
                // of a package id.
                if (DefaultTopPackage)
                {
                    await PackageController.SetDefaultTopPackage(SelectedUser.UserId, PackageId);
                }
                else
                {
                    await PackageController.SetDefaultTopPackage(SelectedUser.UserId, 0);
                }
            }
            catch (Exception ex)
            {
                // Reverting on any exception keeps the checkbox consistent with the last value the
                // controller accepted, and the early return skips the success toast.
                DefaultTopPackage = !DefaultTopPackage;
                await ErrorHelper.ToastError(Js, ex);
                return;
            }

            // Only reached when SetDefaultTopPackage completed without throwing.
            await JsHelper.ToastSuccess(Js);
        }
    }
}
