/*
 * Setup instruction email: To carries LocRequired, and all three fields start empty rather than
 * null.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class SetupInstructionsUi
    {
        [LocRequired]
        public string To { get; set; } = string.Empty;

        public string Cc { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;
    }
}
