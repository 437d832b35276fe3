/*
 * Code-behind for a Blazor component that shows a paged, filterable table of privileged access
 * request history for the user given by UserId. OnInitialized builds the dropdown item lists. Each
 * change handler stores the chosen value in a private field and reloads the table. The table then
 * calls LoadData, which reads the current field values through Filter. Two helpers build the URLs
 * of the review pages, adding a return user id only when UserId is positive.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Components
{
    public partial class PamRequestHistoryGrid : ComponentBase
    {
        [Inject]
        private IPrivilegedAccessHistoryController PrivilegedAccessHistoryController { get; set; }

        [Inject]
        private IStringLocalizer<PamRequestHistoryGrid> Loc { get; set; }

        [Parameter]
        public int UserId { get; set; }

        /// <summary>
        /// The request status filter starts at Pending, so the first load shows pending requests.
        /// The other two filters start at 0, the value of the "All" entry the init methods put
        /// first in their lists.
        /// </summary>
        private int _requestStatus = (int)PamRequestStatus.Pending;
        private int _requestType = 0;
        private int _accessStatus = 0;

        private Select2Item[] RequestTypesForFilter { get; set; }
        private Select2Item[] RequestStatutesForFilter { get; set; }
        private Select2Item[] AccessStatutesForFilter { get; set; }

        private DateTime? _dateFrom;
        private DateTime? _dateTo;

        /// <summary>
        /// A new filter object is built on each read, so every load sees the field values as they
        /// are at that moment. The request status goes into AccessStatusId and the access status
        /// into CurrentAccessStatusId.
        /// </summary>
        private PamRequestsHistoryPagedFilter Filter =>
            new PamRequestsHistoryPagedFilter
            {
                AccessStatusId = _requestStatus,
                CurrentAccessStatusId = _accessStatus,
                DateFrom = _dateFrom,
                DateTo = _dateTo,
                CustomerId = UserId,
                RequestTypeId = _requestType
            };

        /// <summary>
        /// Every change handler calls Reload on this, so it must be assigned before any handler
        /// runs.
        /// </summary>
        private ISimpleTable _table;

        /// <summary>
        /// The paging and sorting state from the table is combined with the component's Filter into
        /// one request DTO by ToDto. The controller's result is then converted into the table's
        /// paged data shape.
        /// </summary>
        private async Task<SimpleTablePagedData<PamRequestHistoryRow>> LoadData(SimpleTablePagedFilter filter, CancellationToken cancellableTonken)
        {
            return await TableDataHelper.ForSimpleTable(PrivilegedAccessHistoryController.GetPamRequestsHistory(TableDataHelper.ToDto<PamRequestsHistoryPagedFilter>(filter, Filter)));
        }

        /// <summary>
        /// The return user id is added only when UserId is positive. For example, UserId 0 gives
        /// that key a null value.
        /// </summary>
        private string BuildReviewUrl(Guid accessToken, int customerId)
        {
            var queryParameters = new QueryParams
            {
                {QueryParam.PrivilegedAccessRequestReview_CustomerId, customerId.ToString()},
                {QueryParam.PrivilegedAccessRequestReview_AccessTokenId, accessToken.ToString()},
                {QueryParam.PrivilegedAccessRequestReview_IsReview, true.ToString()},
                {
                    QueryParam.PrivilegedAccessRequestReview_ReturnUserId,
                    UserId > 0 ? UserId.ToString() : null
                }
            };
            return UrlInfo.BuildUrl(Control.PrivilegedAccessRequestReview_Index, queryParams: queryParameters);
        }

        /// <summary>
        /// Every value comes from the row, except the return user id, which follows the same UserId
        /// &gt; 0 rule as BuildReviewUrl. The linked item type is sent as the numeric value of the
        /// row's RequestType.
        /// </summary>
        private string BuildDocumentationReviewUrl(PamRequestHistoryRow row)
        {
            var queryParameters = new QueryParams
            {
                {QueryParam.DocumentationConfirmation_AccessItemId, row.LinkedItemId.ToString()},
                {QueryParam.DocumentationConfirmation_LinkedItemType, ((int)row.RequestType).ToString()},
                {QueryParam.DocumentationConfirmation_RequestAccessUserId, row.AccessUserId.ToString()},
                {QueryParam.DocumentationConfirmation_SelectedUserId, row.CustomerId.ToString()},
                {QueryParam.DocumentationConfirmation_FromHistory, true.ToString()},
                {
                    QueryParam.DocumentationConfirmation_ReturnUserId,
                    UserId > 0 ? UserId.ToString() : null
                }
            };
            return UrlInfo.BuildUrl(Control.DocumentationConfirmation_ConfirmRequest, queryParams: queryParameters);
        }

        /// <summary>
        /// The dropdown lists are filled here, before the first render, so the markup has items to
        /// bind to.
        /// </summary>
        protected override void OnInitialized()
        {
            InitRequestTypeFilter();
            InitRequestStatusFilter();
            InitAccessStatusFilter();
        }

        /// <summary>
        /// The same pattern is used by every handler below: store the new value, then reload the
        /// table so LoadData reads it through Filter.
        /// </summary>
        private async Task OnRequestTypeChanged(int arg)
        {
            _requestType = arg;
            await _table.Reload(true);
        }

        private void InitRequestStatusFilter()
        {
            var statutesResult = new List<Select2Item>
            {
                new Select2Item(((int)PamRequestStatus.Pending).ToString(), LocalizationHelper.Localize(PamRequestStatus.Pending)),
                new Select2Item(((int)PamRequestStatus.Approved).ToString(), LocalizationHelper.Localize(PamRequestStatus.Approved)),
                new Select2Item(((int)PamRequestStatus.Declined).ToString(), LocalizationHelper.Localize(PamRequestStatus.Declined)),
                new Select2Item(((int)PamRequestStatus.Expired).ToString(), LocalizationHelper.Localize(PamRequestStatus.Expired)),
                new Select2Item(((int)PamRequestStatus.Canceled).ToString(), LocalizationHelper.Localize(PamRequestStatus.Canceled)),
            };

            // The "All" entry goes at index 0 with value "0", matching the 0 used for "no filter"
            // in the fields above.
            statutesResult.Insert(0, new Select2Item("0", Loc["AllItem_Label"]));
            RequestStatutesForFilter = statutesResult.ToArray();
        }

        private void InitAccessStatusFilter()
        {
            var statutesResult = new List<Select2Item>
            {
                new Select2Item(((int)PamAccessStatusUi.AccessGranted).ToString(), LocalizationHelper.Localize(PamAccessStatusUi.AccessGranted)),
                new Select2Item(((int)PamAccessStatusUi.Expired).ToString(), LocalizationHelper.Localize(PamAccessStatusUi.Expired)),
                new Select2Item(((int)PamAccessStatusUi.Revoked).ToString(), LocalizationHelper.Localize(PamAccessStatusUi.Revoked)),
                new Select2Item(((int)PamAccessStatusUi.Denied).ToString(), LocalizationHelper.Localize(PamAccessStatusUi.Denied)),
            };

            statutesResult.Insert(0, new Select2Item("0", Loc["AllItem_Label"]));
            AccessStatutesForFilter = statutesResult.ToArray();
        }

        private async Task OnRequestStatusChanged(int arg)
        {
            _requestStatus = arg;
            await _table.Reload(true);
        }

        private async Task OnAccessStatusChanged(int arg)
        {
            _accessStatus = arg;
            await _table.Reload(true);
        }

        /// <summary>
        /// A cleared date picker passes null, which is stored as is and sent as an empty DateFrom.
        /// </summary>
        private async Task OnDateFromChanged(DateTime? value)
        {
            _dateFrom = value;
            await _table.Reload(true);
        }

        private async Task OnDateToChanged(DateTime? value)
        {
            _dateTo = value;
            await _table.Reload(true);
        }

        /// <summary>
        /// The value is divided by 60 twice with integer division, so it is treated as seconds. For
        /// example, 7200 gives 2 followed by the Hour label. Any value from 0 to 3599 gives 0 hours
        /// and falls through to Unknown, while a negative value means Forever.
        /// </summary>
        private string GetTimeToLeave(int time)
        {
            if (time < 0)
            {
                return Loc["Forever"];
            }

            var hours = time / 60 / 60;
            if (hours > 0)
            {
                return hours + Loc["Hour"];
            }

            return Loc["Unknown"];
        }
    }
}
