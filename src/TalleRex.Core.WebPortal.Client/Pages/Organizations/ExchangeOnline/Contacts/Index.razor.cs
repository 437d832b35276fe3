/*
 * Backs a Blazor page that lists an organization's Exchange Online contacts in a paged table. On
 * initialization, missing org and package query values are filled from menu defaults. The table
 * then calls the fetch method, which passes its filter to the contacts controller and records the
 * total. Removing a contact asks for confirmation, shows a modal spinner, calls the controller and
 * reloads the table, and edit links combine the package, org and account name.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Contacts
{
    partial class Index
    {
        /// <summary>
        /// Used to reload the table after a removal, so it must be set before any removal runs.
        /// </summary>
        private SimpleTable<EOAccount> _tableRef;
        private MenuDefaults _menuDefaults;
        /// <summary>
        /// Overwritten on every fetch with the server's total for the current filter.
        /// </summary>
        private int _totalContacts;
        
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int? OrgItemId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int? PackageId { get; set; }
        
        [Inject]
        private IStringLocalizer<Index> Loc { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Inject]
        private IExchangeOnlineContactsController ExchangeOnlineController { get; set; }

        [Inject]
        private MenuSingleton Menu { get; set; }

        [Inject]
        private IconsService Icons { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await InitDefaultsAsync();
        }

        private async Task InitDefaultsAsync()
        {
            _menuDefaults = await Menu.Defaults.Value;

            // Query values take priority and defaults only fill nulls, so ?orgItemId=5 stays 5
            // whatever the menu default is.
            OrgItemId ??= _menuDefaults.OrgId;
            PackageId ??= _menuDefaults.PackageId;
        }

        private async Task<SimpleTablePagedData<EOAccount>> FetchEoAccountsAsync(SimpleTablePagedFilter filter)
        {
            // Relies on OrgItemId being set by the query or the defaults; a null here makes .Value
            // throw InvalidOperationException.
            var data = await ExchangeOnlineController.GetContactsPagedList(OrgItemId!.Value, new TableSearchPagedFilter
            {
                FilterColumn = filter.FilterColumn,
                FilterValue = filter.FilterValue,
                OrderBy = filter.OrderBy,
                PageIndex = filter.PageIndex,
                PageSize = filter.PageSize
            });

            _totalContacts = data.Total;
            // The total lives on the page rather than in the table, so the page must be told to
            // re-render.
            StateHasChanged();

            return new SimpleTablePagedData<EOAccount>
            {
                Data = data.Data,
                Total = data.Total
            };
        }

        // ------------------------------------------
        // Event Methods
        // ------------------------------------------

        private async Task RemoveContactAsync(EOAccount account)
        {
            var isConfirmed = await JsHelper.Confirm(JS, Loc["RemoveAccountConfirm"]);
            // Cancelling returns before any spinner or server call.
            if (!isConfirmed) return;

            var spinner = await JsHelper.ShowSpinner(JS, Loc["RemovingAccountSpinner"], modal: true);
            try
            {
                await ExchangeOnlineController.RemoveContact(OrgItemId!.Value, account.Id);

                await JsHelper.ToastSuccess(JS, Loc["RemoveAccountSuccess"]);

                // Keeps the current page instead of jumping back to the first one.
                await _tableRef.Reload(gotoFirstPage: false);
            }
            catch (Exception ex)
            {
                // A failure in the removal or the reload is shown as a toast instead of
                // propagating.
                await ErrorHelper.ToastError(JS , ex);
            }
            finally
            {
                // Runs on success and on failure, so the modal spinner is always dismissed when
                // one was shown.
                if (spinner is not null) await spinner.DisposeAsync();
            }
        }

        // ------------------------------------------
        // Router
        // ------------------------------------------

        private string GetContactEditUrl(string accountName)
        {
            var queryParams = new QueryParams
            {
                { QueryParam.SpaceExchangeServer_AccountName, accountName }
            };

            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoContactGeneralSettings, 
                packageId: PackageId, 
                orgItemId: OrgItemId, 
                queryParams: queryParams);
        }
    }
}
