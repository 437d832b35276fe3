/*
 * Holds an account id with current and maximum indicator values for archiving.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser
{
    public class OrgUserArchivingOptions
    {
        public int AccountId { get; set; }
        public int IndicatorCurrent { get; set; }
        public int IndicatorMaximum { get; set; }
    }
}
