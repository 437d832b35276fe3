/*
 * Lets the user pick one account to send an incident report to and tick which report content types
 * to include. OnInitialized seeds the selection from SelectedAccount and builds one checkbox entry
 * for every IncidentReportContent value, pre-checked when its name appears in ReportTypes. The
 * checkbox and selector callbacks update these entries and the selected array in place. The parent
 * reads the results by calling GetAccount and GetContentTypes. GetAccount depends on the
 * AccountsSelector reference that is captured during rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules
{
    public class IncidentReport: ComponentBase
    {
        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        public ExchangeAccountUi? SelectedAccount { get; set; }

        [Parameter]
        public string[]? ReportTypes { get; set; }


        private AccountsSelector? _accountsSelector;

        /// <summary>
        /// Holds selected account names. Only the first element is read, because the selector is
        /// rendered with Multiple set to false.
        /// </summary>
        private string[] _selectedAccounts = [];

        /// <summary>
        /// Turns on every account kind in the selector, so contacts, lists, mailboxes, shared
        /// mailboxes, rooms and equipment can all be chosen.
        /// </summary>
        private readonly ExchangeAccountOptions _options = new()
        {
            Contacts = true,
            DistributionLists = true,
            Mailboxes = true,
            SharedMailboxs = true,
            Rooms = true,
            Equipments = true
        };


        /// <summary>
        /// Stays unassigned until OnInitialized builds it, so it must not be read before the
        /// component is initialized.
        /// </summary>
        private IList<IncidentContentType> _contentTypes = default!;

        protected override void OnInitialized()
        {
            if (SelectedAccount != null)
            {
                _selectedAccounts = [SelectedAccount.AccountName];
            }


            _contentTypes = [];

            // Matching is exact and case-sensitive on the enum name. For example, with ReportTypes
            // ["A"], only the value named A starts checked, and "a" would not match. A null
            // ReportTypes leaves every entry unchecked.
            foreach (var enumValue in Enum.GetValues<IncidentReportContent>())
            {
                _contentTypes.Add(new IncidentContentType
                {
                    ContentType = enumValue,
                    Checked = ReportTypes != null && Array.Find(ReportTypes, c => c.Equals(enumValue.ToString(), StringComparison.InvariantCulture)) != null
                });
            }


            base.OnInitialized();
        }


        public ExchangeAccountUi? GetAccount()
        {
            // Looks up the full account whose AccountName equals the first selected name. It
            // returns null when nothing is selected or no loaded account matches. It throws if
            // called before the first render has captured _accountsSelector.
            if (_selectedAccounts.Any())
            {
                return Array.Find(_accountsSelector!.GetAllAccounts().ToArray(), a => a.AccountName != null && a.AccountName.Equals(_selectedAccounts[0], StringComparison.InvariantCulture));
            }

            return null;
        }


        public string[] GetContentTypes()
        {
            // Returns the enum names of the checked entries, in enum declaration order. It returns
            // an empty array if none are checked.
            return _contentTypes.Where(c => c.Checked).Select(c => c.ContentType.ToString()).ToArray();
        }


        /// <summary>
        /// Empties the content-type list instead of unchecking its entries. Afterwards no
        /// checkboxes render and GetContentTypes returns an empty array, because only OnInitialized
        /// rebuilds the list.
        /// </summary>
        public void Reset()
        {
            _contentTypes = [];
            _selectedAccounts = [];
        }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<IncidentReport>(this, "Label.SendTo", null));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<AccountsSelector>(3);
                content.AddComponentParameter(4, "Class", "mb-3");
                content.AddComponentParameter(5, "OrgItemId", OrgItemId);
                content.AddComponentParameter(6, "Options", _options);
                content.AddComponentParameter(7, "Multiple", false);
                content.AddComponentParameter(8, "SelectedValues", _selectedAccounts);
                // Replaces the whole selection array on each change rather than editing it.
                content.AddComponentParameter(9, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => _selectedAccounts = value));
                // This captured reference is what GetAccount uses to resolve a name to its
                // account.
                content.AddComponentReferenceCapture(10, value => _accountsSelector = (AccountsSelector)value);
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(11, "\r\n");
            builder.OpenComponent<EditorWithLabel>(12);
            builder.AddComponentParameter(13, "Label", LocalizationHelper.Localize<IncidentReport>(this, "Label.Properties", null));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                // The loop reuses sequence numbers 15 to 20 for every item. Each iteration's item
                // is its own variable, so each checkbox's callback updates only its own entry.
                foreach (var item in _contentTypes)
                {
                    content.OpenElement(15, "div");
                    content.AddAttribute(16, "class", "mb-2");
                    content.OpenComponent<CheckBox>(17);
                    content.AddComponentParameter(18, "Label", LocalizationHelper.Localize<IncidentReportContent>(item.ContentType, null));
                    content.AddComponentParameter(19, "Checked", item.Checked);
                    content.AddComponentParameter(20, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => item.Checked = value));
                    content.CloseComponent();
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Pairs a report content type with its checkbox state. The state is mutated directly by the
    /// checkbox callback in IncidentReport.
    /// </summary>
    public class IncidentContentType
    {
        public IncidentReportContent ContentType { get; set; }

        public bool Checked { get; set; }
    }
}
