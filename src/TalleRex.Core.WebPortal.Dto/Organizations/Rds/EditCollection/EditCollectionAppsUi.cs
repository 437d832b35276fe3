/*
 * Request to set the remote apps of a collection in an organization item, in a list that starts
 * empty.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    public class EditCollectionAppsUi 
    {
        public int CollectionId { get; set; }
        public int OrgItemId { get; set; }
        public List<RemoteApplicationUi> CollectionApps { get; set; } = new List<RemoteApplicationUi>();
    }
}
