/*
 * Loads the device auto deep-dive policy for UserId into Model and, only when UserId equals 1,
 * also loads the organization service levels whose ids can be toggled on the model. Both loads run
 * before base initialization while IsLoading is true, and submitting replaces Model with what the
 * save call returns.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

public partial class DeviceAutoDeepDivePolicy : ControlBase<DeviceAutoDeepDivePolicyUi>
{
    [Inject] protected IHostedOrganizationPoliciesController PoliciesController { get; set; } = default!;
    [Inject] protected IOrganizationServiceLevelsController ServiceLevelsController { get; set; } = default!;

    /// <summary>
    /// Starts empty, so nothing is listed when UserId is not 1.
    /// </summary>
    private List<OrganizationServiceLevelUi> _serviceLevels = new();

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        Model = await PoliciesController.GetDeviceAutoDeepDivePolicy(UserId);

        if (UserId == 1)
        {
            var levels = await ServiceLevelsController.GetOrganizationServiceLevels();
            // A null result becomes an empty list.
            _serviceLevels = levels ?? new List<OrganizationServiceLevelUi>();
        }

        await base.OnInitializedAsync();

        IsLoading = false;
    }

    private void ToggleServiceLevel(int id, bool on)
    {
        if (Model == null) return;

        // Removing before adding keeps the id from being added twice, e.g. switching 5 on twice
        // leaves one 5.
        Model.CoveredServiceLevelIds.Remove(id);
        if (on) Model.CoveredServiceLevelIds.Add(id);
    }

    protected override async Task HandleSubmit()
    {
        Model = await PoliciesController.SaveDeviceAutoDeepDivePolicy(UserId, Model);
    }
}
