/*
 * Loads the current user's AI reporting policy settings into the component's model when it
 * initializes, then saves them through the documentation policies controller on submit. Base
 * initialization runs only after the model has been fetched.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;

public partial class AiReportingPolicy : ControlBase<AiReportingPolicyUi>
{
    private FormBase<AiReportingPolicyUi> _form;

    [Inject]
    protected IDocumentationPoliciesController PoliciesController { get; set; }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        // A failed fetch escapes the method; the finally block still clears IsLoading.
        try
        {
            // Model is assigned before base initialization runs, and a failed fetch skips base
            // initialization entirely.
            Model = await PoliciesController.GetAiReportingPolicySettings(UserId);
            await base.OnInitializedAsync();
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        var newModel = await PoliciesController.SaveAiReportingPolicySettings(UserId, Model);
        // On save-and-exit the returned model is discarded, and the old Model stays in place.
        if (!_form.SaveAndExit)
            Model = newModel;
    }
}
