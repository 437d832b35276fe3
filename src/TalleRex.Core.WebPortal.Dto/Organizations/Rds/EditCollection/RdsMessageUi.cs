/*
 * One message stored for a collection, with its author name, date and an enabled flag.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection
{
    public class RdsMessageUi 
    {
        public int Id { get; set; }

        public int RdsCollectionId { get; set; }

        public string MessageText { get; set; }

        public string UserName { get; set; }

        public DateTime Date { get; set; }
        public bool IsEnabled { get; set; }
    }
}
