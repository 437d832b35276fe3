/*
 * Pairs one organization item, by id and name, with an int-keyed entity list that starts as an
 * empty array.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization
{
    public class OrgEntitiesUi
    {
        public int OrgItemId { get; set; }

        public string OrgItemName { get; set; } = "";

        public IntKeyValueUi[] Entities { get; set; } = new IntKeyValueUi[0];
    }
}
