/*
 * Loads the package owner's user id and the active user's display name when the component
 * initializes, using ids read from the query string; the two service calls run one after the
 * other.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Packages;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs
{
    public partial class Documents
    {
        [Inject]
        private IActiveUserEditController ActiveUserProxy { get; set; }
        [Inject]
        private IPackageController PackageProxy { get; set; }

        /// <summary>
        /// If the query string lacks accountId, the value stays 0 and is still passed to the
        /// lookup.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Stays 0 until GetPackageOwner returns.
        /// </summary>
        private int _userId;
        /// <summary>
        /// Starts empty so a render before loading finishes shows no name instead of null.
        /// </summary>
        private string _activeUserName = string.Empty;

        protected override async Task OnInitializedAsync()
        {
            _userId = await PackageProxy.GetPackageOwner(PackageId);
            _activeUserName = await ActiveUserProxy.GetActiveUserDisplayName(OrgItemId, AccountId);
            
            await base.OnInitializedAsync();
        }
    }
}
