/*
 * Requests the Entra state of a risky user by item id and Azure object id.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers
{
    public class RiskyUserEntraStateRequestUi
    {
        public int ItemId { get; set; }
        public string AzureObjectId { get; set; }
    }
}
