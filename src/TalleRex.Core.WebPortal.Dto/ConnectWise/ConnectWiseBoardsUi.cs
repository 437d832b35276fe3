/*
 * Plain data holder pairing an integer Identifier and a Name with a project-board flag.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public class ConnectWiseBoardsUi
    {
        public int Identifier { get; set; }

        public string Name { get; set; }

        public bool IsProjectBoard { get; set; }
    }
}
