/*
 * Pairs an organization item id with a name that starts as an empty string.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.DexDashboard
{
    public class DexOrgUi
    {
        public int OrgItemId { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
