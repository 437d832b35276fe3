/*
 * Request to set a collection's administrators, given as account ids in a list that starts empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    public class EditCollectionAdministratorsUi 
    {
        public int CollectionId { get; set; }
        public int OrgItemId { get; set; }
        public List<int> CollectionAccountIds { get; set; } = new List<int>();
    }
}
