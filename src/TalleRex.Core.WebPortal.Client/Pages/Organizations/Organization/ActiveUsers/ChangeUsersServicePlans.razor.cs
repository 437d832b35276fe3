using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers
{
    /// <summary>
    /// The users list's "change service plans" action: the selected users' licences, each licence's service plans
    /// with a switch (on = in use); Apply sends the switched plans as "itemId|accountId|offerId|servicePlanId|enabled"
    /// and returns to the users list, as the change-licences page does.
    /// </summary>
    [Route("/organizations/organization/active-users/change-users-service-plans")]
    [Layout(typeof(MainLayout))]
    [Authorize]
    public partial class ChangeUsersServicePlans : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery]
        public string? AccountIds { get; set; } = null;

        [Inject]
        IJSRuntime JsRuntime { get; set; } = null!;

        [Inject]
        private IStringLocalizer<ChangeUsersServicePlans> Localize { get; set; } = null!;

        [Inject]
        NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        IChangeO365LicensesController ChangeO365LicensesProxy { get; set; } = null!;

        [Inject]
        IUserOffice365LicensesController UserOffice365LicensesProxy { get; set; } = null!;

        /// <summary>Null until loaded: each selected account with its licences (their plans as the tenant holds them).</summary>
        private List<(int AccountId, string? DisplayName, List<O365UserLicenseUi> Licenses)>? _usersLicenses;

        /// <summary>The plans' state as loaded, so that Apply sends only those switched since.</summary>
        private readonly Dictionary<O365LicenseServicePlanUi, bool> _loaded = new();

        override protected async Task OnInitializedAsync()
        {
            var usersLicenses = new List<(int, string?, List<O365UserLicenseUi>)>();
            foreach (var accountId in (AccountIds ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
            {
                var account = await ChangeO365LicensesProxy.GetExchangeAccount(OrgItemId, accountId);
                if (account == null)
                    continue;
                // The user's Office 365 tab's licences: read with their service plans from the tenant.
                var model = await UserOffice365LicensesProxy.GetAssignedLicenses(OrgItemId, PackageId, accountId, new OrgUserOffice365Model
                {
                    OrganizationUser = new OrganizationUserUi
                    {
                        ItemId = OrgItemId,
                        AccountId = accountId,
                        UserPrincipalName = account.UserPrincipalName,
                        IsO365Account = account.IsO365Account,
                        O365WrongAccount = account.O365WrongAccount
                    }
                });
                foreach (var plan in model.LicensesDataSource.SelectMany(l => l.ServicePlans))
                    _loaded[plan] = plan.IsInUse;
                usersLicenses.Add((accountId, account.DisplayName, model.LicensesDataSource));
            }

            _usersLicenses = usersLicenses;
        }

        /// <summary>One action per plan whose switch differs from its loaded state.</summary>
        private string[] GetActionsData() =>
            _usersLicenses!.SelectMany(u => u.Licenses.SelectMany(l => l.ServicePlans
                    .Where(p => p.IsInUse != _loaded[p])
                    .Select(p => $"{OrgItemId}|{u.AccountId}|{l.OfferId}|{p.ServicePlanId}|{p.IsInUse}")))
                .ToArray();

        private async Task ApplyChanges()
        {
            int result = await ChangeO365LicensesProxy.ApplyServicePlansChanges(OrgItemId, GetActionsData());

            if (result >= 0)
            {
                await JsHelper.ToastSuccess(JsRuntime, Localize["SuccessMessage"]);
                ExitToActiveUsers();
            }
            else
            {
                await JsHelper.ToastError(JsRuntime, Localize["ErrorMessage"]);
            }
        }

        private void ExitToActiveUsers()
        {
            var usersPageUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, null, PackageId, OrgItemId);
            NavigationManager.NavigateTo(usersPageUrl, forceLoad: false);
        }
    }
}
