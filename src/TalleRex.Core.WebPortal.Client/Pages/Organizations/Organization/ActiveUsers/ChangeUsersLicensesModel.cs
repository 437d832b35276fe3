/*
 * Backs a page for changing the licenses of selected users. A factory loads offer quotas,
 * subscriptions and each user's current licenses through the controller, then builds one change
 * line per held license and a trailing blank add line for each user, each line with its own offer
 * list. SetNewLicenseSelected then adjusts local quota usage, hides offers that are exhausted or
 * already chosen, and adds or trims blank add lines. GetActionsData flattens the final choices
 * into pipe-delimited action strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using Newtonsoft.Json;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers
{
    public class ChangeUsersLicensesModel
    {
        private readonly IChangeO365LicensesController _changeO365LicensesProxy;
        /// <summary>
        /// Loaded once by the factory and used only to flag offers whose subscription is renewing.
        /// </summary>
        List<MosSubscriptionUi> _subscriptions;
        /// <summary>
        /// Quotas whose QuotaName has its prefix stripped so it compares with offer ids. Used and
        /// exhausted values are changed locally as selections change.
        /// </summary>
        List<QuotaValueInfoUi> _o365OffersQuotas;


        /// <summary>
        /// Users may have or may not have licenses. But they must have added license raw for user in any case.
        /// </summary>
        public List<UserLicenses> UsersLicenses { get; }

        /// <summary>
        /// Builds new item objects on every read, so each line's Selected and Removed flags stay
        /// separate from other lines. Exhausted quotas are left out, so a line created after a
        /// quota runs out never lists that offer.
        /// </summary>
        private IEnumerable<OffersListItem> QuotedOffersListItems => _o365OffersQuotas?.Where(x => x != null && x.QuotaExhausted == false).Select(quotaValueInfo =>
            {
                bool IsRenewing()
                {
                    return _subscriptions.Any(s => s.OfferId.Equals(quotaValueInfo.QuotaName, StringComparison.InvariantCultureIgnoreCase) && s.IsRenewing);
                }


                // Example: description "E3, seats" with suffix " (M)" gives "E3 (M)".
                string displayName = quotaValueInfo.QuotaDescription.Replace(", seats", "") + quotaValueInfo.DisplayNameExtraSuffix;
                // An offer with a renewing subscription, matched case-insensitively, gets the
                // renewing suffix and is disabled.
                return new OffersListItem(quotaValueInfo.QuotaName, displayName + (IsRenewing() ? " " + quotaValueInfo.RenewingSuffix : ""))
                {
                    Disabled = IsRenewing()
                };
            })
            .ToList();

        /// <summary>
        /// The fill order matters: quotas and subscriptions must be loaded before
        /// FillUsersLicenses, because the lines it builds read them through QuotedOffersListItems.
        /// </summary>
        public static async Task<ChangeUsersLicensesModel> CreateChangeUsersLicensesModel(int itemId, string accountIds, IChangeO365LicensesController changeO365LicensesController)
        {
            var model = new ChangeUsersLicensesModel(changeO365LicensesController);
            await model.FillOffersQuotas(itemId);
            await model.FillSubscriptions(itemId);
            await model.FillUsersLicenses(itemId, accountIds);
            return model;
        }

        private async Task FillUsersLicenses(int itemId, string accountIds)
        {
            var usersO365Licenses = await _changeO365LicensesProxy.GetUsersLicenses(itemId, accountIds);
            if (usersO365Licenses != null)
            {
                // The service returns a flat license list. Grouping by account gives each user one
                // entry, and users are filled one after another.
                var licensesGroupedByUsers = usersO365Licenses.GroupBy(license => license.AccountId, license => license).ToArray();
                foreach (var userLicenses in licensesGroupedByUsers)
                {
                    var licenses = userLicenses.Select(license => license).ToArray();
                    await FillUserLicenses(itemId, userLicenses.Key, licenses);
                }
            }
        }

        private async Task FillOffersQuotas(int itemId)
        {
            _o365OffersQuotas = await _changeO365LicensesProxy.GetOffersQuotas(itemId);
            _o365OffersQuotas = _o365OffersQuotas?.Select(q =>
            {
                // Mutates the loaded objects in place so quota names match offer ids in the
                // lookups below.
                q.QuotaName = q.QuotaName.Replace(q.MosQuotaNamePrefix, "");
                return q;
            }).ToList();
        }

        private async Task FillSubscriptions(int itemId)
        {
            _subscriptions = await _changeO365LicensesProxy.GetOffersSubscriptions(itemId);
        }

        private ChangeUsersLicensesModel(IChangeO365LicensesController changeO365LicensesProxy)
        {
            _changeO365LicensesProxy = changeO365LicensesProxy;
            UsersLicenses = new List<UserLicenses>();
        }

        public void SetNewLicenseSelected(int licenseLineId, string newOfferId)
        {
            var changedLicenseLine = UsersLicenses.SelectMany(l => l.LicenseLines).FirstOrDefault(l => l.Id.Equals(licenseLineId));
            if (changedLicenseLine == null)
                return;

            // Picking a real offer cancels a pending removal, while picking the placeholder keeps
            // it.
            if (changedLicenseLine.RemoveLicense)
                changedLicenseLine.RemoveLicense = string.IsNullOrEmpty(newOfferId);

            string offerIdBefore = null;
            string offerIdAfter = null;
            // Releases the previously selected item (quota -1) and claims the matching one (+1),
            // so re-picking the same offer nets zero. offerIdBefore is empty when the placeholder
            // was selected and null if nothing was. offerIdAfter stays null when no item matches
            // newOfferId.
            foreach (var item in changedLicenseLine.NewLicenseOffers)
            {
                if (item.Selected)
                {
                    item.Selected = false;
                    offerIdBefore = item.OfferId;
                    ChangeQuotaUsedValue(item.OfferId, -1);
                }

                if (item.OfferId.Equals(newOfferId, StringComparison.InvariantCultureIgnoreCase))
                {
                    item.Selected = true;
                    offerIdAfter = item.OfferId;
                    ChangeQuotaUsedValue(item.OfferId, 1);
                }
            }

            // Line ids are unique across all users, so the owning user is found by id.
            var userLicenses = UsersLicenses.FirstOrDefault(ul => ul.LicenseLines.Any(l => l.Id == licenseLineId));
            AddOrRemoveSelectForAllLines(changedLicenseLine, offerIdBefore, offerIdAfter, userLicenses);
            ClearDuplicatedNewOffers(userLicenses);
        }


        /// <summary>
        /// Hides offers in one user's lines that the user already holds or has picked in another
        /// line. Flags are reset first, so items freed by the latest change reappear.
        /// </summary>
        static void ClearDuplicatedNewOffers(UserLicenses userLicenses)
        {
            if (userLicenses != null)
            {
                var newLicenseOffers = userLicenses.LicenseLines.SelectMany(l => l.NewLicenseOffers).ToArray();
                foreach (var item in newLicenseOffers)
                    item.RemovedBecauseSelectedAlready = false;

                // Ids picked in any line, plus the OfferId of every held license. The selected
                // item itself is never hidden.
                var ids = newLicenseOffers.Where(l => !l.IsOfferIdEmpty && l.Selected).Select(l => l.OfferId).Union(userLicenses.LicenseLines.Where(l => l.IsChangeLicenseLine).Select(l => l.OfferId)).ToList();
                foreach (var newOffer in newLicenseOffers)
                    newOffer.RemovedBecauseSelectedAlready = !newOffer.Selected && ids.Any(id => id.Equals(newOffer.OfferId));
            }
        }

        /// <summary>
        /// Ensures a user always has a blank add line to pick from, without piling up blank ones.
        /// </summary>
        private void AddOrRemoveSelectForAllLines(LicenseLine changedLicenseLine, string offerIdBefore, string offerIdAfter, UserLicenses userLicenses)
        {
            if (userLicenses != null)
            {
                if (changedLicenseLine.IsAddLicenseLine)
                {
                    // The placeholder was selected, so this line now holds a choice and a fresh
                    // add line is appended.
                    if (offerIdBefore == string.Empty)
                    {
                        userLicenses.LicenseLines.Add(CreateAddLicenseLine());
                    }
                    else
                    {
                        if (offerIdAfter == string.Empty)
                        {
                            if (userLicenses.LicenseLines.Count(l => l.IsAddLicenseLine) > 1)
                            {
                                var emptyAddLines = userLicenses.LicenseLines.Where(l => l.IsAddLicenseLine && l.SelectedNewOffer.IsOfferIdEmpty).ToArray();
                                emptyAddLines = emptyAddLines.Take(emptyAddLines.Length - 1).ToArray();
                                foreach (var emptyAddLine in emptyAddLines)
                                    userLicenses.LicenseLines.Remove(emptyAddLine);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces one string per action:
        /// "itemId|accountId|currentOfferId|newOfferId|RemoveLicense".
        /// </summary>
        public List<string> GetActionsData(int itemId)
        {
            List<string> outputData = new List<string>();
            foreach (var userLicenses in UsersLicenses)
            {
                var licensesIdsForProcessing = new HashSet<string>();
                foreach (var line in userLicenses.LicenseLines)
                {
                    var newLicenseOffer = line.NewLicenseOffers.FirstOrDefault(o => o.Selected)?.OfferId;
                    // Removals are always emitted. A new offer is emitted once per user, even if
                    // several lines picked it.
                    if (line.RemoveLicense || !string.IsNullOrEmpty(newLicenseOffer))
                        if (line.RemoveLicense || !licensesIdsForProcessing.Contains(newLicenseOffer))
                        {
                            if (!line.RemoveLicense)
                            {
                                licensesIdsForProcessing.Add(newLicenseOffer);
                            }

                            // Example: item 5, account 12, changing "A" to "B" gives
                            // "5|12|A|B|False". An add line gives "5|12||B|False".
                            string data = itemId.ToString() + "|" + userLicenses.AccountId + "|" + line.OfferId + "|" + newLicenseOffer + "|" + line.RemoveLicense;
                            outputData.Add(data);
                        }
                }
            }

            return outputData;
        }


        /// <summary>
        /// Keeps the local quota counts in step with the choices on the page, so other lines see
        /// the offer as available or not.
        /// </summary>
        private void ChangeQuotaUsedValue(string offerId, int usedDelta)
        {
            if (string.IsNullOrEmpty(offerId))
                return;
            if (usedDelta == 0)
                return;

            var quota = _o365OffersQuotas?.FirstOrDefault(q => q.QuotaName.Equals(offerId, StringComparison.InvariantCultureIgnoreCase));
            if (quota == null)
                return;

            // Quotas with a negative allocated value are not counted.
            if (quota.QuotaAllocatedValue < 0)
                return;

            quota.QuotaUsedValue += usedDelta;
            // Example: allocated 10, used 9, delta +1 gives used 10 and exhausted. A later -1
            // clears it again.
            quota.QuotaExhausted = quota.QuotaUsedValue >= quota.QuotaAllocatedValue;

            FixUsingOfferNewLicensesLists(offerId, quota);
        }

        /// <summary>
        /// Hides or shows the offer in every line of every user, following the quota's exhausted
        /// state.
        /// </summary>
        private void FixUsingOfferNewLicensesLists(string offerId, QuotaValueInfoUi quota)
        {
            var licenseLines = UsersLicenses.SelectMany(ul => ul.LicenseLines);
            foreach (var licenseLine in licenseLines)
            {
                var newLicense = licenseLine.NewLicenseOffers.FirstOrDefault(o => o.OfferId.Equals(offerId, StringComparison.InvariantCultureIgnoreCase));
                if (newLicense == null)
                    continue;

                // A selected item is left alone, so the line already holding that offer keeps its
                // choice.
                if (!newLicense.Selected)
                    newLicense.RemovedByQuota = quota.QuotaExhausted;
            }
        }

        /// <summary>
        /// A user whose account lookup returns null gets no entry and no lines.
        /// </summary>
        private async Task FillUserLicenses(int itemId, int accountId, O365UserLicenseUi[] userO365Licenses)
        {
            var account = await _changeO365LicensesProxy.GetExchangeAccount(itemId, accountId);
            if (account != null)
            {
                var userLicenses = new UserLicenses
                {
                    UserPrincipalName = account.UserPrincipalName,
                    UserDisplayName = account.DisplayName,
                    AccountId = accountId
                };

                // Added before its lines are built so each new line's id accounts for all earlier
                // lines, this user's included.
                UsersLicenses.Add(userLicenses);

                foreach (var userO365License in userO365Licenses)
                {
                    // Licenses with an empty OfferId produce no change line.
                    if (!string.IsNullOrEmpty(userO365License.OfferId))
                    {
                        var licenseLine = await CreateChangeLicenseLine(userO365License);
                        userLicenses.LicenseLines.Add(licenseLine);
                    }
                }

                userLicenses.LicenseLines.Add(CreateAddLicenseLine());

                // Applies the duplicate hiding to the initial lines, before any selection is made.
                ClearDuplicatedNewOffers(userLicenses);
            }
        }

        /// <summary>
        /// Builds a change line. Its placeholder has an empty id and starts selected.
        /// </summary>
        private async Task<LicenseLine> CreateChangeLicenseLine(O365UserLicenseUi o365UserLicenseUi)
        {
            var licenseLine = new LicenseLine(UsersLicenses.SelectMany(u => u.LicenseLines).ToArray())
            {
                OfferId = o365UserLicenseUi.OfferId ?? string.Empty,
                DisplayName = o365UserLicenseUi.Name ?? ""
            };

            var removeLicenseOffer = new OffersListItem(string.Empty, "Select for Change")
            {
                Selected = true
            };

            licenseLine.NewLicenseOffers.Add(removeLicenseOffer);

            var offersForChange = await _changeO365LicensesProxy.GetOffersForChange(o365UserLicenseUi.OfferId);
            if (offersForChange != null)
            {
                // Offers the user can change to are the available quoted offers that also appear
                // in the service's change list, matched case-insensitively.
                licenseLine.NewLicenseOffers.AddRange(QuotedOffersListItems.Where(qo => offersForChange.Any(o => o.OfferId.Equals(qo.OfferId, StringComparison.InvariantCultureIgnoreCase))));
            }

            return licenseLine;
        }

        /// <summary>
        /// Builds a blank add line: a selected placeholder followed by every available quoted
        /// offer.
        /// </summary>
        private LicenseLine CreateAddLicenseLine()
        {
            var addLicenseLine = new LicenseLine(UsersLicenses.SelectMany(u => u.LicenseLines).ToArray())
            {
                OfferId = string.Empty,
                DisplayName = string.Empty
            };

            var selectForAddItem = new OffersListItem(string.Empty, "Select for Add")
            {
                Selected = true
            };

            addLicenseLine.NewLicenseOffers.Add(selectForAddItem);
            addLicenseLine.NewLicenseOffers.AddRange(QuotedOffersListItems);

            return addLicenseLine;
        }

        /// <summary>
        /// Returns the user license lines as indented JSON.
        /// </summary>
        public override string ToString()
        {
            string output = JsonConvert.SerializeObject(UsersLicenses, Formatting.Indented);

            return output;
        }
    }

    /// <summary>
    /// One user's license lines: change lines for held licenses followed by one or more add lines.
    /// </summary>
    public class UserLicenses
    {
        public string UserPrincipalName { get; set; }
        public string UserDisplayName { get; set; }
        public int AccountId { get; set; }
        public List<LicenseLine> LicenseLines { get; set; }

        public UserLicenses()
        {
            LicenseLines = new List<LicenseLine>();
        }
    }

    public class LicenseLine
    {
        public int Id { get; set; }
        public string OfferId { get; set; }
        public string DisplayName { get; set; }
        public bool RemoveLicense { get; set; }
        public List<OffersListItem> NewLicenseOffers { get; set; }
        /// <summary>
        /// A line is an add line exactly when it has no current OfferId.
        /// </summary>
        public bool IsAddLicenseLine => string.IsNullOrEmpty(OfferId);
        public bool IsChangeLicenseLine => !IsAddLicenseLine;

        /// <summary>
        /// Null if no item is selected.
        /// </summary>
        public OffersListItem SelectedNewOffer => NewLicenseOffers.FirstOrDefault(o => o.Selected);

        public LicenseLine(LicenseLine[] otherLines)
        {
            NewLicenseOffers = new List<OffersListItem>();
            // The id is one above the highest existing id, e.g. existing ids 1, 2, 3 give 4. The
            // first line gets 1.
            Id = otherLines.Any() ? otherLines.Max(l => l.Id) + 1 : 1;
        }
    }

    /// <summary>
    /// One choice in a line's offer list. RemovedByQuota, RemovedBecauseSelectedAlready and
    /// Disabled are set separately by quota tracking, duplicate hiding and renewal checks.
    /// </summary>
    public class OffersListItem
    {
        public string OfferId { get; set; }
        public string DisplayName { get; set; }
        public bool Selected { get; set; }
        public bool RemovedByQuota { get; set; }
        public bool RemovedBecauseSelectedAlready { get; set; }
        public bool Disabled { get; set; }
        public bool IsOfferIdEmpty => string.IsNullOrEmpty(OfferId);

        public int QuotaAllocatedValue { get; set; }
        public int QuotaUsedValue { get; set; }
        public bool QuotaExhausted { get; set; }

        public OffersListItem(string offerId, string displayName)
        {
            OfferId = offerId;
            DisplayName = displayName;
        }
    }
}
