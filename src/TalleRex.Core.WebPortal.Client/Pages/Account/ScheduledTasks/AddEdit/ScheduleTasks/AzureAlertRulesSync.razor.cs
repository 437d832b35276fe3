/*
 * Edits the two parameters of an alert rules sync schedule: an organization item id chosen from
 * the hosted organizations, and an email address to notify. SetParametersAsync hands the saved
 * parameters to the base class, loads the organization list, fills both fields through the base
 * helpers and rerenders. GetParameters turns the same two fields back into parameter objects under
 * the same two keys. The organization list is fetched again on every SetParametersAsync call,
 * sorted by name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using CH = TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class AzureAlertRulesSync : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_ALERT_RULES_SYNC";

    #region Dependency

    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    #endregion

    public override bool AllowSetParrametersForNewSchedule => true;
        
    #region Task parameters

    private const string OrganizationItemIdParameter = "ORGANIZATION_ITEM_ID";
    private const string EmailAddressToNotifyParameter = "EMAIL_ADDRESS_TO_NOTIFY";

    private int _organizationItemId;
    private string _emailAddressToNotify;

    #endregion

    private Select2Item[] _organizations;

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await base.SetParametersAsync(parameters);

        // The list is loaded before the fields are set and rendered, so it is in place when the
        // saved id is shown. A failed load is caught inside BindDropdownsItems, so the fields are
        // still set afterwards.
        await BindDropdownsItems();

        _organizationItemId                   = SetIntegerParameter(OrganizationItemIdParameter);
        _emailAddressToNotify                 = SetStringParameter(EmailAddressToNotifyParameter);
            
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        ScheduleTaskParameterInfoUi organizationItemId = GetParameter(_organizationItemId, OrganizationItemIdParameter);
        ScheduleTaskParameterInfoUi emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotifyParameter);

        return new[]
        {
            organizationItemId,
            emailAddressToNotify
        };
    }

    private async Task BindDropdownsItems()
    {
        try
        {
            // A missing package id becomes 0 through GetValueOrDefault and is still passed to the
            // request.
            int packageId = (await Menu.Defaults.Value).PackageId.GetValueOrDefault();

            var organizations = (await AzureDashboardController.GetAllHostedOrganizations(packageId, true)).OrderBy(o => o.Name);
                
            // Values use the invariant culture, so an item id such as 42 becomes the text 42
            // whatever the browser culture. If the request throws, _organizations keeps its
            // previous value, which is null on the first call.
            _organizations = organizations
                .Select(item => new Select2Item
                {
                    Text  = item.Name,
                    Value = item.OrgItemId.ToString(CultureInfo.InvariantCulture)
                })
                .ToArray();
        }
        catch (Exception e)
        {
            await CH.ToastError(Js, e);
        }
    }
}
