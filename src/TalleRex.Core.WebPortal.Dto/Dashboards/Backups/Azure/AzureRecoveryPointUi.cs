/*
 * One recovery point: a string id, an optional date and a Consistency flag.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class AzureRecoveryPointUi
    {
        public string Id { get; set; }

        public DateTime? Date { get; set; }
    
        public bool Consistency { get; set; }
    }
}
