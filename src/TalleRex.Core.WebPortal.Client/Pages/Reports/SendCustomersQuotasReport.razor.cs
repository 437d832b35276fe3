/*
 * Authorized page where a user enters an email address and sends the customers quotas report for
 * the package named in the packageId query parameter. OnInitializedAsync loads the form model once
 * from IReportsController, and the panel shows a spinner until it arrives. Submitting the form
 * runs HandleSubmit, which sends the report to the entered address and reports the result as a
 * toast. _isLoading is true while the send is in progress and drives the button's loading state.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Reports;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/reports/send-customers-quotas-report")]
public class SendCustomersQuotasReport : ComponentBase
{
    [Inject] private IReportsController ReportsController { get; set; } = null!;

    [Inject] private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Null until OnInitializedAsync finishes; the render fragment checks it before building the
    /// form.
    /// </summary>
    private SendCustomersQuotasReportUi _model = null!;
    /// <summary>
    /// True only while HandleSubmit is running; it is passed to the button's IsLoading parameter.
    /// </summary>
    private bool _isLoading;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Panel>(0);
        __builder.AddComponentParameter(1, "Title",
            LocalizationHelper.Localize<SendCustomersQuotasReport>(this, "SendCustomersQuotasReportTitle"));
        __builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(IconUi.Email));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder =>
        {
            // This return leaves only the inner fragment, so the panel with its title and icon
            // still renders around the spinner.
            if (_model == null)
            {
                panelBuilder.OpenComponent<Spinner>(4);
                panelBuilder.CloseComponent();
                return;
            }

            panelBuilder.OpenComponent<EditForm>(5);
            panelBuilder.AddComponentParameter(6, "Model", _model);
            // The callback is created with this component as its receiver, so ComponentBase
            // re-renders the page while the awaited handler is pending and again when it finishes.
            panelBuilder.AddComponentParameter(7, "OnValidSubmit",
                EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
            panelBuilder.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<EditorWithLabelFor<string>>(9);
                formBuilder.AddComponentParameter(10, "For", (Expression<Func<string>>)(() => _model.Email));
                formBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenComponent<TextInput<string>>(12);
                    editorBuilder.AddComponentParameter(13, "Value", _model.Email);
                    // Together with the Value parameter, this callback makes a manual two-way
                    // binding: every edit is written straight into _model.Email.
                    editorBuilder.AddComponentParameter(14, "ValueChanged",
                        EventCallback.Factory.Create<string>(this, new Action<string>(value => _model.Email = value)));
                    editorBuilder.CloseComponent();
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(15, "\r\n            ");

                formBuilder.OpenComponent<Button>(16);
                formBuilder.AddComponentParameter(17, "Type", ButtonType.Primary);
                formBuilder.AddComponentParameter(18, "Style", ButtonStyle.Solid);
                formBuilder.AddComponentParameter(19, "IconClass", "fas fa-check");
                // Read on every render, so the re-render that happens during HandleSubmit's await
                // shows the button as loading.
                formBuilder.AddComponentParameter(20, "IsLoading", _isLoading);
                formBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(22,
                        LocalizationHelper.Localize<SendCustomersQuotasReport>(this, "btnSendNow"));
                }));
                formBuilder.CloseComponent();
            }));
            panelBuilder.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Filled from the "packageId" query string; if the parameter is missing, it stays 0 and that
    /// value is passed to both controller calls.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Runs once for each component instance, so a later change of packageId on the same page
        // does not load a new model.
        _model = await ReportsController.GetSendCustomersQuotasReportModel(PackageId);
        await base.OnInitializedAsync();
    }

    public async Task HandleSubmit()
    {
        // Set before the first await, so the render that happens while the send is pending already
        // shows the loading state.
        _isLoading = true;
        try
        {
            // If the email is null, nothing is sent and no toast appears; the finally block still
            // clears the loading flag.
            if (_model?.Email != null)
            {
                await ReportsController.SendCustomersQuotasReport(PackageId, _model.Email);
                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.Localize<SendCustomersQuotasReport>(this, "SendCustomersQuotasResportSuccess"), null,
                    5000);
            }
        }
        catch
        {
            // Any exception, whether from sending the report or from showing the success toast,
            // ends up here and shows the localized failure toast for five seconds.
            await JsHelper.ToastError(Js,
                LocalizationHelper.Localize<SendCustomersQuotasReport>(this, "SendCustomersQuotasResportFailed"), null,
                5000);
        }
        finally
        {
            // Runs on every path, so the button leaves its loading state after success, failure or
            // a skipped send.
            _isLoading = false;
        }
    }
}
