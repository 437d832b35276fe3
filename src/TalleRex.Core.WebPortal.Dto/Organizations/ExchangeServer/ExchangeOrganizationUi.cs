namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server organization details panel
    /// </summary>
    public class ExchangeOrganizationUi
    {
        public int ItemId { get; set; }
        /// <summary>
        /// Nullable plan ids stay null when no plan is set.
        /// </summary>
        public int? ExchangeMailboxPlanID { get; set; }
        public string OrganizationId { get; set; }
        public int? TeamsUserPlanId { get; set; }
        public string OrganizationName { get; set; }
    }
}
