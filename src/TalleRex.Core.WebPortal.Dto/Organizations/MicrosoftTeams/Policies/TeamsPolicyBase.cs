/*
 * Base for every Teams policy. It gives each policy an id, its owning user plan by id and by
 * object, a use-default flag, an origin name and an inside-org flag.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies
{
    public abstract class TeamsPolicyBase
    {
        public int Id { get; set; }

        public int TeamsUserPlanId { get; set; }

        public TeamsUserPlanUi TeamsUserPlan { get; set; }

        /// <summary>
        /// Kept on every policy, so each policy can mark itself as default on its own.
        /// </summary>
        public bool UseDefault { get; set; }

        public string OriginName { get; set; }

        public bool CanBeDefinedOnlyInsideOrg { get; set; }
    }
}
