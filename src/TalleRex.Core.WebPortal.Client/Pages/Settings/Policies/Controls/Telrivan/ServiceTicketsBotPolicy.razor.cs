/*
 * Edits the service-ticket bot policy for the current user. Initialisation loads the policy
 * settings, then the completion agent models and the companies as dropdown options. Submitting
 * sends the model to the server and shows whatever the server returns. Three file actions move
 * Excel workbooks through the policies controller: downloading the company team report, uploading
 * it back, and exporting service templates. All three share the IsDownloading flag.
 */
#region Using Directives

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;
using TalleRex.Core.WebPortal.Client.Helpers;
using System.Globalization;
using System.Net;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;

#endregion

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;

public partial class ServiceTicketsBotPolicy : ControlBase<BotPolicyUi>
{
    #region Properties

    #region Injects

    [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;
    [Inject] protected IAgentModelsController AgentModelsController { get; set; } = null!;
    [Inject] protected IConnectWiseController ConnectWiseController { get; set; } = null!;
    [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private CommonJS CommonJS { get; set; } = null!;

    #endregion

    private Select2Item[] _agentModels = null!;
    private Select2Item[] _companies = null!;

    /// <summary>
    /// Workbook bytes that SetCompanyTeamReport sends to the server; null means nothing has been
    /// uploaded.
    /// </summary>
    private byte[]? _importedReport;

    #endregion

    #region Methods

    #region Protected Methods

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            // Each load runs only after the previous one finishes. If any of them throws, the
            // later loads and the base initialisation are skipped and only the toast appears.
            Model = await PoliciesController.GetBotPolicySettings(UserId);

            _agentModels = await GetCompletionAgentModels();
            _companies = await GetCompanies();

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, Loc["Message_SettingsLoadingFailed"], timeoutMs: 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // The saved result replaces the model, so the form shows the server's version. Exceptions
        // are not caught here.
        Model = await PoliciesController.SaveBotPolicySettings(UserId, Model);
    }

    #endregion

    #region Private Methods

    private async Task GetCompanyTeamReport()
    {
        try
        {
            // IsDownloading is cleared on both the success and the catch path, because there is no
            // finally block.
            IsDownloading = true;

            await Task.Delay(150);

            var file = await PoliciesController.GetCompanyTeamsExcelReport();

            // The timestamp is local time in the current culture's default format.
            var fileName = $"CompanyTeamReport-{DateTime.Now}.xlsx";
            await CommonJS.SaveAs(fileName, file);

            IsDownloading = false;
        }
        catch (Exception e)
        {
            IsDownloading = false;
            await ErrorHelper.ToastError(JS, e, e.Message, timeoutMs: 5000);
        }
    }

    private async Task SetCompanyTeamReport()
    {
        try
        {
            IsDownloading = true;

            // Returning here still runs the finally block, so the flag is cleared.
            if (_importedReport == null)
            {
                await JsHelper.ToastError(JS, WebPortal.Shared.Helpers.LocalizationHelper.Localize<ServiceTicketsBotPolicy>(this, "ExcelNotUploaded"), timeout: 5000);

                return;
            }

            await Task.Delay(150);

            var isSuccess = await PoliciesController.SetCompanyTeamsExcelReport(_importedReport);

            // A false result, as opposed to an exception, gets a warning toast instead of an
            // error.
            if (isSuccess)
                await JsHelper.ToastSuccess(JS, WebPortal.Shared.Helpers.LocalizationHelper.Localize<ServiceTicketsBotPolicy>(this, "ExcelSuccessfullyImported"), timeout: 5000);
            else
                await JsHelper.ToastWarning(JS, WebPortal.Shared.Helpers.LocalizationHelper.Localize<ServiceTicketsBotPolicy>(this, "ExcelWarningImport"), timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, ex.Message, timeoutMs: 5000);
        }
        finally
        {
            IsDownloading = false;
        }
    }

    private async Task ExportServiceTemplates()
    {
        try
        {
            IsDownloading = true;
            // Renders right away, so the busy state is visible while the export request is
            // awaited.
            StateHasChanged();

            var file = await PoliciesController.GetServiceTemplatesExcelData();

            // Unlike the team report, this name uses UTC time.
            var fileName = $"ServiceTemplates-{DateTime.UtcNow}.xlsx";
            await CommonJS.SaveAs(fileName, file);

            IsDownloading = false;
        }
        catch (Exception e)
        {
            IsDownloading = false;
            await ErrorHelper.ToastError(JS, e, e.Message, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Builds one item per dictionary entry, using the text as the label and the priority as the
    /// value, in the dictionary's enumeration order. An empty dictionary gives an empty array.
    /// </summary>
    private static CheckBoxListItem<TicketPriorityDto>[] GetCheckboxList(
        Dictionary<TicketPriorityDto, string> ticketPriorities)
    {
        var priorities = ticketPriorities
            .Select(p =>
            {
                return new CheckBoxListItem<TicketPriorityDto>
                {
                    Label = p.Value,
                    Value = p.Key
                };
            })
            .ToArray();

        return priorities;
    }

    private async Task<Select2Item[]> GetCompanies()
    {
        // The option text joins the name and identifier before HTML-decoding. For example,
        // "A&amp;B" with identifier "AB1" becomes "A&B (AB1)". The identifier alone is the
        // selected value.
        var companies = (await ConnectWiseController.GetCompanies()).Select(x => new Select2Item
        {
            Value = x.Identifier,
            Text = WebUtility.HtmlDecode(x.Name + " (" + x.Identifier + ")") ?? string.Empty
        }).ToArray();

        return companies;
    }

    private async Task<Select2Item[]> GetCompletionAgentModels()
    {
        // Ids are formatted with the invariant culture, so option values don't depend on the
        // user's locale. The ?? fallback turns a null decoded name into an empty string.
        var completionAgentModels = (await AgentModelsController.GetCompletionAgentModels(UserId))
            .Select(x => new Select2Item
            {
                Value = x.Id.ToString(CultureInfo.InvariantCulture),
                Text = WebUtility.HtmlDecode(x.Name) ?? string.Empty
            })
            .ToArray();

        return completionAgentModels;
    }

    #endregion

    /// <summary>
    /// A single busy flag shared by the report download, report upload and template export.
    /// </summary>
    public bool IsDownloading { get; set; }

    #endregion
}
