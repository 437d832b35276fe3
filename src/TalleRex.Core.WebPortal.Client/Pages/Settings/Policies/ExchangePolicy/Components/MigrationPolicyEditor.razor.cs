/*
 * Editor for a migration policy, taking its MigrationPolicyUi from the parent as Model, with no
 * logic of its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components
{
    public partial class MigrationPolicyEditor : ComponentBase
    {
        [Parameter]
        public MigrationPolicyUi Model { get; set; }
    }
}
