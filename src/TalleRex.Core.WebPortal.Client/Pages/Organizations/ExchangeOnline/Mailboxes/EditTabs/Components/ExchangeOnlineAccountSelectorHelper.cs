/*
 * Turns Exchange Online accounts into grouped dropdown items: each gets a key (primary email, else
 * Id) and a label, accounts are grouped by selector group type and sorted by display name, and
 * groups are sorted by localized title.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components
{
    public static class ExchangeOnlineAccountSelectorHelper
    {
        public static string GetKey(ExchangeOnlineAccountUi account)
        {
            if (!string.IsNullOrEmpty(account.PrimaryEmailAddress))
                return account.PrimaryEmailAddress;
            // With no primary email, the Id is the key, and a null Id gives an empty key.
            return account.Id ?? string.Empty;
        }

        public static string GetLabel(ExchangeOnlineAccountUi account)
        {
            // A "-" email is left out of the label only, while GetKey still returns "-" as the
            // key.
            if (!string.IsNullOrEmpty(account.PrimaryEmailAddress) && account.PrimaryEmailAddress != "-")
                return account.DisplayName + " (" + account.PrimaryEmailAddress + ")";
            return account.DisplayName ?? string.Empty;
        }

        public static DropdownSelectorGroup<string>[] BuildGroups(IEnumerable<ExchangeOnlineAccountUi> accounts, System.Func<string, string> localizeGroup, ISet<string>? takenKeys = null)
        {
            return accounts
                .GroupBy(a => a.SelectorGroupType)
                .Select(g => new DropdownSelectorGroup<string>(
                    localizeGroup(g.Key.ToString()),
                    g.OrderBy(a => a.DisplayName)
                        .Select(a => new DropdownSelectorItem<string>(
                            GetKey(a),
                            GetLabel(a),
                            takenKeys?.Contains(GetKey(a)) ?? false,
                            null
                        ))
                        .ToArray()))
                .OrderBy(g => g.Text)
                .ToArray();
        }
    }
}
