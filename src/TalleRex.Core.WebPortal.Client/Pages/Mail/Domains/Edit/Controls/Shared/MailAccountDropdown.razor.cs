/*
 * Renders labelled dropdowns for choosing a mail domain's catch-all account and, when enabled, its
 * postmaster and abuse accounts, all sharing one item list. On initialization the list gets a
 * not-selected placeholder, then the domain's mailboxes and forwardings, loaded through the mail
 * controller by package. Each selection is written straight into the bound MailDomain, and
 * SaveDomain copies the selections onto another domain object.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Mail;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains.Edit.Controls.Shared
{
    public class MailAccountDropdown : ComponentBase
    {
        [Inject]
        private IMailController MailController { get; set; } = default!;

        [Parameter]
        [EditorRequired]
        public MailDomainUi MailDomain { get; set; } = default!;

        [Parameter]
        public bool IncludeMailboxes { get; set; } = true;

        [Parameter]
        public bool IncludeMailForwardings { get; set; } = true;

        [Parameter]
        public string CatchAllNotSelectedText { get; set; } = string.Empty;

        [Parameter]
        public bool IncludePostmaster { get; set; } = false;

        [Parameter]
        public bool IncludeAbuse { get; set; } = false;

        /// <summary>
        /// Shared by every rendered selector and filled during initialization, so its first entry
        /// is the placeholder with an empty value.
        /// </summary>
        readonly List<DropdownSelectorItem<string?>> _mailAccountDropdown = [];

        /// <summary>
        /// Falls back to the localized "NotSelected" text when the parameter is null or empty.
        /// </summary>
        private string NotSelectedText => !string.IsNullOrEmpty(CatchAllNotSelectedText) ? CatchAllNotSelectedText : this.Localize("NotSelected");

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence bases 0, 10 and 20 leave room for the ten sequence numbers each selector
            // uses (base through base+9), so the three selectors never collide.
            RenderAccountSelector(builder, 0, "CatchAllAccount", MailDomain.CatchAllAccount, value => MailDomain.CatchAllAccount = value);

            if (IncludePostmaster)
            {
                RenderAccountSelector(builder, 10, "PostmasterAccount", MailDomain.PostmasterAccount, value => MailDomain.PostmasterAccount = value);
            }

            if (IncludeAbuse)
            {
                RenderAccountSelector(builder, 20, "AbuseAccount", MailDomain.AbuseAccount, value => MailDomain.AbuseAccount = value);
            }
        }

        /// <summary>
        /// Wraps a DropdownSelector in a labelled editor. The setter callback writes the choice
        /// back to the matching MailDomain property, so choosing the placeholder stores an empty
        /// string.
        /// </summary>
        private void RenderAccountSelector(RenderTreeBuilder builder, int sequence, string labelKey, string? selectedValue, Action<string?> setValue)
        {
            builder.OpenComponent<EditorWithLabel>(sequence);
            builder.AddComponentParameter(sequence + 1, "Label", this.Localize(labelKey));
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<string?>>(sequence + 3);
                content.AddComponentParameter(sequence + 4, "Class", "styled-as-input");
                content.AddComponentParameter(sequence + 5, "Items", (IReadOnlyList<DropdownSelectorItem<string?>>)_mailAccountDropdown);
                // Search appears only past ten items, the placeholder included. For example, nine
                // accounts plus the placeholder make ten items and no search box.
                content.AddComponentParameter(sequence + 6, "ShowSearch", _mailAccountDropdown.Count > 10);
                content.AddComponentParameter(sequence + 7, "DefaultLabel", NotSelectedText);
                content.AddComponentParameter(sequence + 8, "SelectedValue", selectedValue);
                content.AddComponentParameter(sequence + 9, "SelectedValueChanged", EventCallback.Factory.Create<string?>(this, setValue));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            await BindMailboxes(MailDomain ?? new MailDomainUi());
            await base.OnInitializedAsync();
        }

        private async Task BindMailboxes(MailDomainUi mailDomain)
        {
            // Adds the placeholder first, so it stays at the top and is present even when both
            // account sources are turned off.
            EnsurePlaceholder();

            if (IncludeMailboxes)
            {
                var mboxes = await MailController.GetMailAccounts(mailDomain.PackageId, false);
                BindAccounts(mailDomain, [.. mboxes.Select(m => m.PrincipalName.NameWithDomain)]);
            }

            if (IncludeMailForwardings)
            {
                var fwds = await MailController.GetMailForwardings(mailDomain.PackageId, false);
                BindAccounts(mailDomain, [.. fwds.Select(m => m.PrincipalName.NameWithDomain)]);
            }
        }

        /// <summary>
        /// Adds the placeholder only to an empty list, so the repeated calls from BindMailboxes and
        /// BindAccounts add it once.
        /// </summary>
        private void EnsurePlaceholder()
        {
            if (_mailAccountDropdown.Count == 0)
            {
                _mailAccountDropdown.Add(new DropdownSelectorItem<string?>(string.Empty, NotSelectedText));
            }
        }

        void BindAccounts(MailDomainUi item, string[] accountNames)
        {
            EnsurePlaceholder();

            foreach (var a in accountNames)
            {
                if (string.IsNullOrEmpty(a)) { continue; }

                var x = a.IndexOf("@", StringComparison.OrdinalIgnoreCase);
                var account = a[..x];
                var domain = a[(x + 1)..];

                if (string.Compare(domain, item.Name, true, CultureInfo.InvariantCulture) == 0)
                {
                    _mailAccountDropdown.Add(new DropdownSelectorItem<string?>(account, a));
                }
            }
        }

        /// <summary>
        /// Copies the selections from the bound MailDomain onto the given object. It does nothing
        /// for null, and it leaves postmaster and abuse untouched unless their selectors are shown.
        /// </summary>
        public void SaveDomain(MailDomainUi? mailDomain)
        {
            if (mailDomain is null) { return; }
            mailDomain.CatchAllAccount = MailDomain.CatchAllAccount;
            if (IncludePostmaster) { mailDomain.PostmasterAccount = MailDomain.PostmasterAccount; }
            if (IncludeAbuse) { mailDomain.AbuseAccount = MailDomain.AbuseAccount; }
        }
    }
}
