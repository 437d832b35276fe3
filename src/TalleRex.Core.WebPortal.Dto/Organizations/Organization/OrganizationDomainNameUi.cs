namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    /// <summary>
    /// One domain of an organization. DomainType and MosDomainType are nullable, so null means the
    /// type is not set; it is not the enum's first value.
    /// </summary>
    public class OrganizationDomainNameUi
    {
        public int DomainId { get; set; }
        public int OrgItemId { get; set; }
        public string DomainName { get; set; }
        public bool IsDefault { get; set; }
        public int RouteId { get; set; }
        public ExchangeAcceptedDomainTypeUi? DomainType { get; set; }
        public int ZoneItemId { get; set; }
        /// <summary>
        /// MOS domain type
        /// </summary>
        public MosDomainTypesUi? MosDomainType { get; set; }
        /// <summary>
        /// Indicates if the MOS domain is verified
        /// </summary>
        public bool MosIsVerified { get; set; }

        /// <summary>
        /// Indicates the domain is used by hostedorganization for pending request or request buffer
        /// </summary>
        public bool IsUsedByHostedOrganization { get; set; }
    }
}
