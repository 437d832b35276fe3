/*
 * Request to set a collection's users for an organization item and package, as account ids in a
 * list that starts empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    public class EditCollectionUsersUi 
    {
        public int CollectionId { get; set; }
        public int OrgItemId { get; set; }

        public int PackageId { get; set; }

        public List<int> CollectionAccountIds { get; set; } = new List<int>();
    }
}
