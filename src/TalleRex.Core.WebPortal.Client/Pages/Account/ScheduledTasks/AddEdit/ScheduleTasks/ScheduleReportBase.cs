/*
 * Base for scheduled report editors that carry one email parameter. SetParameters lets the base
 * class take in the stored array, then loads the EMAIL value into Email and requests a re-render.
 * GetParameters returns Email as a one-element array. Derived editors inherit both overrides and
 * reach the value through the protected Email property.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Components.FormGroups;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public abstract class ScheduleReportBase : ScheduleTaskBase
{
    private const string EmailParameter = "EMAIL";
    
    protected string Email { get; set; } = null!;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        
        // The key-only lookup reads from the array the base call above has just taken in, so the
        // order of these two calls matters.
        Email = SetStringParameter(EmailParameter);
        
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var parameterEmail = GetParameter(Email, EmailParameter);

        return [parameterEmail];
    }
}
