/*
 * Fills a dropdown with the license offers that can be assigned to a new user in one organization
 * item. LoadAsync fetches subscriptions and quotas through the injected controller, turns each
 * quota into an offer entry with a label and disabled state, then adds any already-selected offer
 * missing from that list when KnownOfferNames has a label for it. It raises OnLoadingLicenses
 * before fetching and OnLoadedLicenses with the final list afterwards. ShowUnavailableOffers
 * decides whether quotas with no seats left appear at all.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public class NewUserLicensesSelector : DropdownSelectorBase<string>
    {
        [Inject]
        protected IChangeO365LicensesController Controller { get; set; }

        [Parameter]
        public int OrgItemId { get; set; }

        [Parameter]
        public EventCallback<OffersListItem[]> OnLoadedLicenses { get; set; }

        [Parameter]
        public EventCallback OnLoadingLicenses { get; set; }

        [Parameter]
        public bool ShowUnavailableOffers { get; set; }
        
        [Parameter]
        public IReadOnlyDictionary<string, string> KnownOfferNames { get; set; }

        /// <summary>
        /// Both notifications are optional, and the loaded one receives the same entries that back
        /// Items.
        /// </summary>
        protected override async Task LoadAsync()
        {
            if (OnLoadingLicenses.HasDelegate)
            {
                await OnLoadingLicenses.InvokeAsync();
            }
            var subscriptions = await Controller.GetOffersSubscriptions(OrgItemId);
            var quotas = await GetOffersQuotas(OrgItemId);

            var listItems = GetQuotedOffersListItems(subscriptions, quotas).ToList();

            // Keeps current selections visible even when their offer no longer comes back from the
            // quotas. An entry is added only for a non-empty id that has no case-insensitive match
            // in the list and has a known name.
            if (KnownOfferNames is not null && KnownOfferNames.Count > 0)
            {
                foreach (var offerId in SelectedValues.Where(offerId => !string.IsNullOrEmpty(offerId) &&
                                                                        listItems.All(x => !x.OfferId.Equals(offerId, StringComparison.OrdinalIgnoreCase)) &&
                                                                        KnownOfferNames.ContainsKey(offerId)))
                {
                    listItems.Add(new OffersListItem(offerId, KnownOfferNames[offerId]));
                }
            }

            Items = listItems.Select(x => new DropdownSelectorItem<string>() { Key = x.OfferId, Label = x.DisplayName, Disabled = x.Disabled }).ToArray();

            if (OnLoadedLicenses.HasDelegate)
            {
                await OnLoadedLicenses.InvokeAsync(listItems.ToArray());
            }
        }

        /// <summary>
        /// Strips MosQuotaNamePrefix from each QuotaName by changing the returned objects in place.
        /// ToList runs that change once, so the later matching against subscription OfferId values
        /// sees the bare names.
        /// </summary>
        private async Task<IEnumerable<QuotaValueInfoUi>> GetOffersQuotas(int itemId)
        {
            return (await Controller.GetOffersQuotas(itemId))
                .Where(x => ShowUnavailableOffers || !x.QuotaExhausted)
                .Select(q =>
                {
                    q.QuotaName = q.QuotaName.Replace(q.MosQuotaNamePrefix, "");
                    return q;
                }).ToList();
        }

        /// <summary>
        /// An offer is disabled when its seats are exhausted, or when a subscription with the same
        /// id, ignoring case, is renewing.
        /// </summary>
        private IEnumerable<OffersListItem> GetQuotedOffersListItems(IEnumerable<MosSubscriptionUi> subscriptions, IEnumerable<QuotaValueInfoUi> quotas)
        {
            return quotas
                .Where(x => ShowUnavailableOffers || !x.QuotaExhausted)
                .Select(quotaValueInfo =>
                {
                    var mosOffereDisabled = quotaValueInfo.QuotaExhausted ||
                                            subscriptions.Any(s => s.OfferId.Equals(quotaValueInfo.QuotaName, StringComparison.InvariantCultureIgnoreCase)
                                                                   && s.IsRenewing);
                    // Builds the label. For example, description "Plan A, seats" with an empty
                    // extra suffix becomes "Plan A". If exhausted it becomes "Plan A (No seats
                    // available)". Otherwise, if renewing, a space and RenewingSuffix are
                    // appended.
                    var description = quotaValueInfo.QuotaDescription.Replace(", seats", "") +
                                      quotaValueInfo.DisplayNameExtraSuffix;
                    // Exhaustion takes priority, so an exhausted offer never also shows the
                    // renewing suffix.
                    if (quotaValueInfo.QuotaExhausted)
                    {
                        description += " (No seats available)";
                    }
                    else if (mosOffereDisabled)
                    {
                        description += $" {quotaValueInfo.RenewingSuffix}";
                    }

                    return new OffersListItem(quotaValueInfo.QuotaName, description)
                    {
                        Disabled = mosOffereDisabled,
                        QuotaAllocatedValue = quotaValueInfo.QuotaAllocatedValue,
                        QuotaUsedValue = quotaValueInfo.QuotaUsedValue,
                        QuotaExhausted = quotaValueInfo.QuotaExhausted,
                    };
                }).ToList();
        }
    }
}
