/*
 * Latest, oldest and total recovery point figures, each nullable so a missing value stays null.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class AzureRecoveryPointStatsUi
    {
        public DateTime? Latest { get; set; }

        public DateTime? Oldest { get; set; }

        public int? Total { get; set; }
    }
}
