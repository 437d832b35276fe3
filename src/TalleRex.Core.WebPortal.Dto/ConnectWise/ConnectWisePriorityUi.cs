/*
 * Plain data holder with an Id, a Name and an integer SortOrder.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public class ConnectWisePriorityUi
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int SortOrder { get; set; }
    }
}
