/*
 * Editor for an organization ID policy, taking its OrgIdPolicyUi from the parent as Model, with no
 * logic of its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components
{
    public partial class OrganizationIdPolicyEditor : ComponentBase
    {
        [Parameter]
        public OrgIdPolicyUi Model { get; set; }
    }
}
