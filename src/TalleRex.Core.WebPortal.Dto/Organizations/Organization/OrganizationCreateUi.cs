using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    /// <summary>
    /// Input for creating an organization. OrganizationServiceLevelId is nullable, so an unset
    /// choice stays null and is never read as level id 0.
    /// </summary>
    public class OrganizationCreateUi
    {
        /// <summary>
        /// Organization Name Display
        /// </summary>
        [LocRequired]
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Organization ID
        /// </summary>
        [LocRequired]
        [LocRegex("[a-zA-Z0-9.-]{1,128}")]
        public string OrganizationId { get; set; } = string.Empty;
        /// <summary>
        /// Domain Name
        /// </summary>
        [LocRequired]
        public string DomainName { get; set; } = string.Empty;
        /// <summary>
        /// Service Level
        /// </summary>
        [LocRequired]
        public int? OrganizationServiceLevelId { get; set; }
    }
}
