/*
 * Request to set a collection's servers, in a list that starts empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    public class EditCollectionServersUi 
    {
        public int CollectionId { get; set; }
        public int OrgItemId { get; set; }
        public List<RdsServerUi> CollectionServers { get; set; } = new List<RdsServerUi>();
    }
}
