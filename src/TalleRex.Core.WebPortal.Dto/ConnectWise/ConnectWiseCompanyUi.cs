/*
 * Plain data holder with an integer Id, a string Identifier and a Name.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public class ConnectWiseCompanyUi
    {
        public int Id { get; set; }

        public string Identifier { get; set; }

        public string Name { get; set; }
    }
}
