/*
 * Blazor page that loads the organization's software subscriptions for the org item and package
 * given in the query string, and lets the user activate unused quota, cancel or stop auto-renew,
 * or turn auto-renew back on. Each action follows the same path: an in-progress guard, a
 * JavaScript confirm, a spinner, the subscriptions controller call, a full reload of
 * _subscriptions, then success and delay toasts. Failures at any step become an error toast. The
 * guard sets are keyed by offer id for activation and by subscription id for the other actions,
 * and their entries are always released in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Dto.Common;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365;

[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/software-subscription-dashboard")]
[Authorize]
public partial class SoftwareSubscriptionDashboard : ComponentBase
{
    /// <summary>
    /// Add returns false while an activation for the same offer id is still running, so repeated
    /// clicks do nothing until the finally block removes the id.
    /// </summary>
    private readonly HashSet<string> _activatingOfferIds = new();
    /// <summary>
    /// Shared by cancel and enable auto-renew, so neither action can start on a subscription while
    /// the other is running on it.
    /// </summary>
    private readonly HashSet<Guid> _subscriptionActionInProgressIds = new();
    /// <summary>
    /// Replaced with a freshly fetched array after every successful action, so quota sums always
    /// come from server data.
    /// </summary>
    private MosSubscriptionUi[] _subscriptions;

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<SoftwareSubscriptionDashboard> L { get; set; }
    [Inject] private IOrganizationSharedController OrganizationSharedProxy { get; set; }
    [Inject] private ISubscriptionsController SubscriptionsController { get; set; }

    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter]
    public int OrgItemId { get; set; }

    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter]
    public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // If this call throws, _subscriptions keeps its previous value and only an error toast
            // is shown.
            _subscriptions = await SubscriptionsController.GetSoftwareSubscriptions(OrgItemId, PackageId);
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Returns a markup fragment shown under the row, or an empty string when there is no date or
    /// the date has passed. The deadline is converted to local time and printed with the "f"
    /// format, which gives the full date and a short time.
    /// </summary>
    protected string GetCancelTermWarning(DateTime? cancellationAllowedUntilDate)
    {
        if (cancellationAllowedUntilDate.HasValue)
        {
            if (cancellationAllowedUntilDate.Value.ToLocalTime() >= DateTime.Now)
                return
                    $"<br/><sup>Cancel until {cancellationAllowedUntilDate.Value.ToLocalTime():f}</sup>";
        }

        return "";
    }

    /// <summary>
    /// Any state other than Disabled or Other, including values not listed here, gets the success
    /// colour.
    /// </summary>
    private static string GetStatusClass(MosSubscriptionUi subscription)
    {
        return subscription.State switch
        {
            MosSubscriptionStateUi.Disabled => "color-danger-500",
            MosSubscriptionStateUi.Other => "color-warning-500",
            _ => "color-success-500"
        };
    }

    /// <summary>
    /// For an offer id "a/b/c/d", the first two segments are dropped, giving "/c/d". An id with two
    /// or fewer segments yields just "/".
    /// </summary>
    private static string GetDisplayNameExtraSuffix(MosSubscriptionUi subscription)
    {
        return "/" + string.Join("/", subscription.OfferId.Split('/').Skip(2));
    }

    /// <summary>
    /// The check runs only when auto-renew is on. It sums Quantity over every subscription with the
    /// same offer id, ignoring case, and compares that sum with this row's QuotaAllocated. For
    /// example, quota 10 against rows of 4 and 3 gives 7, which differs, so it returns true. A
    /// total above the quota also returns true.
    /// </summary>
    private bool QuotaExceeding(MosSubscriptionUi subscription)
    {
        if (!subscription.AutoRenewEnabled) return false;

        return _subscriptions.Where(s => s.OfferId.EqualsIgnoreCase(subscription.OfferId)).Sum(s => s.Quantity) !=
               subscription.QuotaAllocated;
    }

    private async Task OnActivateClick(MosSubscriptionUi subscription)
    {
        if (!_activatingOfferIds.Add(subscription.OfferId))
            return;

        try
        {
            var activatedQuantity = _subscriptions
                .Where(s => s.OfferId.EqualsIgnoreCase(subscription.OfferId))
                .Sum(s => s.Quantity);
            // For example, quota 10 with 7 already activated gives 3, which is passed to the
            // confirm text. At zero or below the method returns without prompting, and the finally
            // block still releases the offer id.
            var remainingQuantity = subscription.QuotaAllocated - activatedQuantity;
            if (remainingQuantity <= 0)
                return;

            var confirmed = await JsHelper.Confirm(Js, L["Confirm_Activate", remainingQuantity, subscription.FriendlyName]);
            if (!confirmed)
                return;

            // The spinner is disposed when the try block exits, including when an exception is
            // thrown, so it is gone before the catch block shows the error toast.
            await using var spinner = await JsHelper.ShowSpinner(Js);

            await SubscriptionsController.ActivateSoftwareSubscription(OrgItemId, subscription.OfferId);
            _subscriptions = await SubscriptionsController.GetSoftwareSubscriptions(OrgItemId, PackageId);

            await JsHelper.ToastSuccess(Js, L["Success_Activated"]);
            await ShowChangeMayBeDelayedInfo();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, L["Error_ActivateFailed"]);
        }
        finally
        {
            _activatingOfferIds.Remove(subscription.OfferId);
        }
    }

    private async Task ShowChangeMayBeDelayedInfo()
    {
        await JsHelper.ToastInfo(Js, L["Info_ChangeMayBeDelayed"]);
    }

    private static bool IsWithinCancellationWindow(MosSubscriptionUi subscription)
    {
        // Cancellation is allowed through the end of the deadline moment, compared in local time.
        // No date means there is no window.
        if (subscription.CancellationAllowedUntilDate.HasValue)
            return subscription.CancellationAllowedUntilDate.Value.ToLocalTime() >= DateTime.Now;

        return false;
    }

    private async Task OnCancelClick(MosSubscriptionUi subscription)
    {
        if (!_subscriptionActionInProgressIds.Add(subscription.Id))
            return;

        try
        {
            // Only the confirm wording depends on the cancellation window. The same cancel call is
            // sent in both cases.
            var confirmMessage = IsWithinCancellationWindow(subscription)
                ? L["Confirm_CancelSubscription", subscription.FriendlyName]
                : L["Confirm_DisableAutoRenew", subscription.FriendlyName];

            var confirmed = await JsHelper.Confirm(Js, confirmMessage);
            if (!confirmed)
                return;

            await using var spinner = await JsHelper.ShowSpinner(Js);

            await SubscriptionsController.CancelSoftwareSubscription(OrgItemId, subscription.OfferId,
                subscription.Id);
            _subscriptions = await SubscriptionsController.GetSoftwareSubscriptions(OrgItemId, PackageId);

            await JsHelper.ToastSuccess(Js, L["Success_Cancelled"]);
            await ShowChangeMayBeDelayedInfo();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, L["Error_CancelFailed"]);
        }
        finally
        {
            _subscriptionActionInProgressIds.Remove(subscription.Id);
        }
    }

    private async Task OnEnableAutoRenewClick(MosSubscriptionUi subscription)
    {
        if (!_subscriptionActionInProgressIds.Add(subscription.Id))
            return;

        try
        {
            var confirmed =
                await JsHelper.Confirm(Js, L["Confirm_EnableAutoRenew", subscription.FriendlyName]);
            if (!confirmed)
                return;

            await using var spinner = await JsHelper.ShowSpinner(Js);

            await SubscriptionsController.EnableAutoRenewSoftwareSubscription(OrgItemId, subscription.OfferId,
                subscription.Id);
            _subscriptions = await SubscriptionsController.GetSoftwareSubscriptions(OrgItemId, PackageId);

            await JsHelper.ToastSuccess(Js, L["Success_EnableAutoRenew"]);
            await ShowChangeMayBeDelayedInfo();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, L["Error_EnableAutoRenewFailed"]);
        }
        finally
        {
            _subscriptionActionInProgressIds.Remove(subscription.Id);
        }
    }
}
