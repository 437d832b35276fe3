/*
 * Lets the user pick existing user accounts for the mailbox form and keeps the picked rows for the
 * caller. The render tree places a single multi-select UserSelector limited to user accounts of
 * the given organization item. The selector's change callback writes the chosen rows into
 * _selectedUsers, and those rows are passed back in as its Users value on the next render. A
 * parent reads the result through GetSelectedUsers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components
{
    public class ExistingUserSection : ComponentBase
    {
        [Parameter] public int OrgItemId { get; set; }
        private ExchangeAccountRow[] _selectedUsers = [];
        private ExchangeAccountType[] _accountTypes = [ExchangeAccountType.User];

        public ExchangeAccountRow[] GetSelectedUsers()
        {
            // Falls back to an empty array if the selector reported null, so callers can enumerate
            // the result without a null check.
            return _selectedUsers ?? [];
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UserSelector>(0);
            builder.AddComponentParameter(1, "AccountTypes", _accountTypes);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "Multiple", true);
            builder.AddComponentParameter(4, "Class", "w-100 mb-1 selector");
            builder.AddComponentParameter(5, "Users", _selectedUsers);
            // The callback is bound to this component, so after it runs the component re-renders
            // and the new array flows back to the selector.
            builder.AddComponentParameter(6, "UsersChanged",
                EventCallback.Factory.Create<ExchangeAccountRow[]>(this, users => _selectedUsers = users));
            builder.CloseComponent();
        }
    }
}
