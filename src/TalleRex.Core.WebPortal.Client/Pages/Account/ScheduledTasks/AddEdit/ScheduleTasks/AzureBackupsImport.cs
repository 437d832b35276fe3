/*
 * Blazor form for the Azure backups import scheduled task, with one text input for the
 * organization id. It keeps two values, ORG_ID and APP_SECRET. SetParameters copies both stored
 * values into fields and rerenders, the input writes edits back into _orgId, and GetParameters
 * returns both fields as parameter entries.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class AzureBackupsImport : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_BACKUPS_IMPORT";
    /// <summary>
    /// These constants are parameter keys, while nameof(OrgId) in the render tree gives the text
    /// "OrgId", which is the label's localization key rather than "ORG_ID".
    /// </summary>
    private const string OrgId = "ORG_ID";
    private const string AppSecret = "APP_SECRET";

    private string _orgId;
    private string _appSecret;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        // Component <EditorWithLabel>
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<AzureBackupsImport>(this, nameof(OrgId)));
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Component <TextInput>
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", _orgId);
            __builder2.AddComponentParameter(5, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _orgId = __value, _orgId)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Runs the base handling first, then reads each key. StateHasChanged is called explicitly
    /// because this overload takes task parameters and is not a Blazor lifecycle step.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _orgId = SetStringParameter(OrgId);
        _appSecret = SetStringParameter(AppSecret);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var orgIdParameter = GetParameter(_orgId, OrgId);
        var appSecretParameter = GetParameter(_appSecret, AppSecret);

        return [
            orgIdParameter,
            appSecretParameter
        ];
    }
}
