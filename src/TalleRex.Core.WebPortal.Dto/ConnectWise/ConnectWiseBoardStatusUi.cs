/*
 * Plain data holder for a board status: an id, a name, three independent flags and a sort
 * position, with no logic.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public class ConnectWiseBoardStatusUi
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public bool ClosedStatus { get; set; }
    
        public bool Inactive { get; set; }
    
        public bool CustomerPortalFlag { get; set; }
    
        public int SortOrder { get; set; }
    }
}
