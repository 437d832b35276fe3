/*
 * Edits one service level; only the name is marked LocRequired, the color starts as FFFFFF and the
 * license offers start as an empty array.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class ServiceLevelUi
    {
        /// <summary>
        /// LevelId reads 0 when not set.
        /// </summary>
        public int LevelId { get; set; }

        [LocRequired]
        public string LevelName { get; set; }

        public string LevelDescription { get; set; }

        public string Color { get; set; } = "FFFFFF";
        public string[] LicenseOffers { get; set; } = [];
        public string ConnectWiseContactTypeName { get; set; }
        public bool ConnectWiseContactsSyncDisabled { get; set; }
        public bool EnforceLicenseAssignment { get; set; }
    }
}
