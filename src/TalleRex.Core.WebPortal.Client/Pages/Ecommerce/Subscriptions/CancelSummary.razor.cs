/*
 * Drives the subscription cancellation summary page from its query parameters. On load it fetches
 * the subscription to work out the cancellation date and the plan and add-on names; unless the
 * mode is DoNotCancel, it also checks for active Azure entitlements and whether the user may
 * remove them. Confirm reads the flags that load set: with no active Azure it cancels directly;
 * otherwise it either removes Azure and cancels after a yes/no prompt, or only shows a blocking
 * message. After a successful cancel, the page navigates according to the mode and ParentId.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/subscriptions/cancel-summary")]
    public partial class CancelSummary : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RecordId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "parentId")]
        public int ParentId { get; set; }

        /// <summary>
        /// This raw query integer is cast by Mode without a range check, so every branch compares
        /// the cast value against SubscriptionCancellationModeUi members.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "cancellationMode")]
        public int CancellationMode { get; set; }

        private SubscriptionCancellationModeUi Mode => (SubscriptionCancellationModeUi)CancellationMode;

        private DateTime _cancelAt;
        private string _planName;
        private string _addonsName;
        private bool _isCancelling;
        /// <summary>
        /// Both Azure flags stay false in DoNotCancel mode, which sends Confirm straight to the
        /// plain cancel call.
        /// </summary>
        private bool _hasActiveAzure;
        private bool _canRemoveAzure;
        private bool _isLoaded;

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        [Inject]
        protected IPackageAddonsController PackageAddonsController { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        [Inject]
        public AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            try
            {
                if (Mode != SubscriptionCancellationModeUi.DoNotCancel)
                {
                    _hasActiveAzure = await EcommerceController.HasActiveAzureForSubscription(UserId, RecordId);
                    var user = await AuthStateProvider.GetCurrentUser();
                    // Removal is allowed only when both the Azure subscriptions permission and the
                    // cloud agreement entitlements permission include the UseAccess flag.
                    _canRemoveAzure = AuthHelper.GetPermission(user, PeerPerm.ViewAzureSubscriptions).HasFlag(RoleAccessTypeUi.UseAccess)
                        && AuthHelper.GetPermission(user, PeerPerm.ViewCloudAgreementEntitlements).HasFlag(RoleAccessTypeUi.UseAccess);
                }

                var subscription = await EcommerceController.GetEcSubscription(UserId, RecordId);
                // Immediate mode shows the current local time; every other mode shows the
                // subscription's next billing date.
                _cancelAt = Mode != SubscriptionCancellationModeUi.Immediate ? subscription.NextBillingAt : DateTime.UtcNow.ToLocalTime();
                // A positive ParentId treats the record as an add-on of a parent subscription, so
                // only its own caption and quantity are shown and _planName stays null.
                if (ParentId > 0)
                {
                    var localizedCaptionForSubscription = await EcommerceController.GetEcSubscriptionCaption(UserId, RecordId);
                    // With no PackageAddonId, addons is null and the quantity renders empty,
                    // giving for example "Caption: ".
                    var addons = subscription.PackageAddonId.HasValue
                        ? await PackageAddonsController.GetPackageAddon(subscription.PackageAddonId.Value)
                        : null;
                    _addonsName = $"{localizedCaptionForSubscription}: {addons?.Quantity}";
                }
                else
                {
                    _planName = await EcommerceController.GetEcSubscriptionCaption(UserId, RecordId);
                    var addonsFromDataSource = await EcommerceController.GetSubscriptionsDataSource(UserId, RecordId);
                    // Entries are joined by a comma with no space, for example "A: 2,B: 1".
                    _addonsName = string.Join(',', addonsFromDataSource.Select(x => $"{x.Product}: {x.Quantity}"));
                }
            }
            finally
            {
                // This runs even when a lookup throws, so _isLoaded becomes true and the exception
                // still propagates.
                _isLoaded = true;
            }
        }

        private async Task Confirm()
        {
            // Either Azure branch returns without reaching the plain cancel call.
            if (_hasActiveAzure)
            {
                if (_canRemoveAzure)
                {
                    await RemoveAzureAndCancel();
                }
                else
                {
                    await JsHelper.Confirm(Js, LocalizationHelper.Localize<CancelSummary>(this, "ActiveAzureBlocksCancel"));
                }
                return;
            }

            try
            {
                _isCancelling = true;
                await EcommerceController.CancelEcSubscription(UserId, RecordId, Mode);
                NavigateAfterCancel();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isCancelling = false;
            }
        }

        private async Task RemoveAzureAndCancel()
        {
            // The live entitlements are fetched before any prompt; a failure shows a toast and
            // aborts without cancelling.
            LiveAzureEntitlementUi[] live;
            try
            {
                _isCancelling = true;
                live = await EcommerceController.GetLiveAzureForSubscription(UserId, RecordId);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
                return;
            }
            finally
            {
                // The busy flag is cleared before the confirmation dialog, so it is false while
                // the user decides.
                _isCancelling = false;
            }

            // Each entitlement becomes one localized line, with null names or IDs replaced by
            // empty strings, and the lines are joined with newlines.
            var subscriptionLines = string.Join(
                "\n",
                live.Select(x =>
                    LocalizationHelper.LocalizeFormat<CancelSummary>(this, "RemoveAzureLine", x.OrganizationName ?? string.Empty, x.FriendlyName ?? string.Empty, x.EntitlementId ?? string.Empty)));
            
            // An empty entitlement list uses a message key that has no list in its wording.
            var confirmOrderKey = live.Length == 0 ? "RemoveAzureConfirmNoList" : "RemoveAzureConfirm";
            // The extra note is passed only in EndOfBillingPeriod mode; other modes pass an empty
            // string.
            var immediateNote = Mode == SubscriptionCancellationModeUi.EndOfBillingPeriod
                ? LocalizationHelper.Localize<CancelSummary>(this, "RemoveAzureNowNote")
                : string.Empty;
            var confirmMessage = LocalizationHelper.LocalizeFormat<CancelSummary>(this, confirmOrderKey, subscriptionLines, immediateNote);
            var confirmed = await JsHelper.ConfirmYesNo(Js, confirmMessage);
            // Declining leaves the subscription and Azure entitlements untouched.
            if (!confirmed)
            {
                return;
            }

            try
            {
                _isCancelling = true;
                await EcommerceController.CancelEcSubscriptionWithAzureRemoval(UserId, RecordId, Mode);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CancelSummary>(this, "RemoveAzureSuccess"));
                NavigateAfterCancel();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isCancelling = false;
            }
        }

        private void NavigateAfterCancel()
        {
            // Non-immediate cancellations use the same redirect as the Cancel button.
            if (Mode != SubscriptionCancellationModeUi.Immediate)
            {
                RedirectToSubscriptions();
                return;
            }

            // After an immediate cancel of an add-on, the user returns to the parent's edit page
            // on the AddOns tab; ToString("D") writes the enum's numeric value into the query.
            var parentUrl = ParentId > 0
                ? UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, queryParams: new QueryParams
                {
                    { QueryParam.Ecommerce_All_RecordId, ParentId.ToString(CultureInfo.InvariantCulture) },
                    { QueryParam.Tab, SubscriptionViewTab.AddOns.ToString("D") }
                })
                : UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId);
            NavigationManager.NavigateTo(parentUrl);
        }

        /// <summary>
        /// Leaves the page without cancelling anything.
        /// </summary>
        private void Cancel()
        {
            RedirectToSubscriptions();
        }

        private void RedirectToSubscriptions()
        {
            // A ParentId of zero leads to the subscriptions list; any other value leads to the
            // parent's edit page on the AddOns tab.
            var redirectUrl = ParentId == default(int)
                ? UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId)
                : UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, queryParams: new QueryParams
                {
                    { QueryParam.Ecommerce_All_RecordId, ParentId.ToString(CultureInfo.InvariantCulture) },
                    { QueryParam.Tab, SubscriptionViewTab.AddOns.ToString("D") }
                });
            NavigationManager.NavigateTo(redirectUrl);
        }
    }
}
