/*
 * Pending Azure consent approvals are shown in a paged table for signed-in users, with each page
 * fetched from the injected controller using the table's current filter. Rows can link to a detail
 * page whose URL carries the approval id.
 */
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureConsentApprovals;

[Layout(typeof(MainLayout))]
[Authorize]
public partial class Index : ComponentBase
{
    [Inject] protected IAzureConsentApprovalsController Controller { get; set; } = null!;

    SimpleTable<AzureConsentApprovalUi> _table = null!;

    async Task<SimpleTablePagedData<AzureConsentApprovalUi>> LoadRequests(SimpleTablePagedFilter filter)
    {
        // The table filter is converted to the controller's DTO first, and ForSimpleTable then
        // adapts the controller's result into the table's paged shape.
        var data = Controller.GetPendingApprovalsPaged(filter.ToDto());

        return await data.ForSimpleTable();
    }

    static string BuildDetailUrl(int id)
    {
        return UrlInfo.BuildUrl(
            Control.AzureConsentApprovals_Detail,
            queryParams: new()
            {
                { QueryParam.Id, id.ToString(CultureInfo.InvariantCulture) },
            });
    }
}
