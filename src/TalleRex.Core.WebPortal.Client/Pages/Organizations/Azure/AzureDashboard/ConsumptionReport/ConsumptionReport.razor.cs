/*
 * Lets the user pick a range of months to generate a consumption report, and download an existing
 * report. On initialization it loads the current user and then fills the year and month dropdowns,
 * which also sets the default selections. Generating checks that the range is in order and then
 * sends it to the dashboard controller. Downloading asks the controller for the report matching
 * the component's parameters and hands the file to the browser through a JS call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.ConsumptionReport;

public partial class ConsumptionReport : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public string Date { get; set; }
    [Parameter]
    public DateTime WorkDate { get; set; }
    [Parameter]
    public bool ReserveEmptySpace { get; set; }

    [CascadingParameter]
    private ViewMode ViewMode { get; set; }

    [Inject]
    private CommonJS CommonJS { get; set; }
    [Inject]
    private AuthStateProvider Auth { get; set; }
    [Inject]
    private IJSRuntime Js { get; set; }
    [Inject]
    private IStringLocalizer<ConsumptionReport> Loc { get; set; }
    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    private AuthUser? _loggedUser { get; set; }
    /// <summary>
    /// Each key is the number stored as the selection and each value is the text shown in the
    /// dropdown.
    /// </summary>
    private List<KeyValuePair<int, string>> _dropdownYearOptions;
    private List<KeyValuePair<int, string>> _dropdownMonthOptions;
    private int _selectedYearFromOption;
    private int _selectedYearToOption;
    private int _selectedMonthFromOption;
    private int _selectedMonthToOption;
    /// <summary>
    /// Both loading flags are set while a call runs and cleared in finally, so a failed call still
    /// leaves its button usable.
    /// </summary>
    private bool _isDownloadButtonLoading;
    private bool _isGenerateButtonLoading;

    protected override async Task OnInitializedAsync()
    {
        // The dropdown builders must run during initialization because they also set the default
        // from/to selections.
        await GetLoggedUser();
        GetDropdownYearOptions();
        GetDropdownMonthOptions();

        await base.OnInitializedAsync();
    }

    private async Task GetLoggedUser() => _loggedUser = await this.Auth.GetCurrentUser();

    private async Task GenerateReportForPeriod()
    {
        // Only year and month matter because both sides use day 1; for example, a range from
        // 2024-05 to 2024-03 shows a warning and sends no request.
        if (new DateTime(_selectedYearFromOption, _selectedMonthFromOption, 1) > new DateTime(_selectedYearToOption, _selectedMonthToOption, 1))
        {
            await JsHelper.ToastWarning(Js, Loc["DateWarning"]);
            return;
        }

        // The flag is raised only after validation, so an invalid range never shows a loading
        // button.
        _isGenerateButtonLoading = true;

        try
        {
            await AzureDashboardController.GenerateConsumptionReport(OrgItemId, _selectedYearFromOption, _selectedMonthFromOption, _selectedYearToOption, _selectedMonthToOption);
            await JsHelper.ToastInfo(Js, Loc["GenerateConsumptionReportInfo"]);
        }
        catch (Exception ex)
        {
            // Failures are shown as a toast and not rethrown, so the page stays usable.
            await ErrorHelper.ToastError(Js, ex, Loc["GenerateConsumptionReportError"]);
        }
        finally
        {
            _isGenerateButtonLoading = false;
        }
    }

    private async Task DownloadReportForPeriod()
    {
        try
        {
            _isDownloadButtonLoading = true;
            // The download uses PackageId, OrgItemId and WorkDate, not the dropdown selections.
            var response = await AzureDashboardController.GetConsumptionReportForDownload(PackageId, OrgItemId, WorkDate);
            // Nothing is saved and no message is shown when the response has no name or no data.
            if (response.Name != null && response.Data != null && response.Data.Length > 0)
            {
                await CommonJS.SaveAs(response.Name, response.Data);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["DownloadConsumptionReportError"]);
        }
        finally
        {
            _isDownloadButtonLoading = false;
        }
    }

    private string GetConsumptionReportUrl()
    {
        // The Date parameter is passed through as the month query value of the link.
        var queryParams = new QueryParams
        {
            { QueryParam.AzureDashboard_ConsumptionReport_Month, Date }
        };

        return UrlInfo.BuildUrl(Control.AzureDashboard_ConsumptionReport, null, PackageId, OrgItemId, queryParams);
    }

    private void GetDropdownYearOptions()
    {
        _dropdownYearOptions = new List<KeyValuePair<int, string>>();

        // Years run in descending order down to 2016 inclusive; in 2025 this gives ten entries,
        // 2025 through 2016.
        for (int i = DateTime.Now.Year; i > 2015; i--)
        {
            _dropdownYearOptions.Add(new KeyValuePair<int, string>(i, i.ToString()));
        }

        // The current year is the first entry, so both the From and To years default to it.
        _selectedYearFromOption = _selectedYearToOption = _dropdownYearOptions.Select(year => year.Key).FirstOrDefault(year => year == DateTime.Now.Year);
    }

    private void GetDropdownMonthOptions()
    {
        _dropdownMonthOptions = new List<KeyValuePair<int, string>>();

        var date = DateTime.Now.ToUniversalTime();
        // Builds twelve months counting back from the current UTC month; in March the keys run 3,
        // 2, 1, 12, and so on down to 4, with month names formatted by the current culture.
        for (int i = 0; i < 12; i++)
        {
            var temp = date.AddMonths(-i);
            var key = temp.Month;
            var value = temp.ToString("MMMM");
            _dropdownMonthOptions.Add(new KeyValuePair<int, string>(key, value));
        }

        // The first entry is the current month, so both the From and To months default to it.
        _selectedMonthFromOption =
            _selectedMonthToOption = _dropdownMonthOptions.FirstOrDefault().Key;
    }
}
