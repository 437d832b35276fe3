/*
 * Names a Veeam O365 object by device id and Veeam id and carries its archived flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamO365ObjectEditModelUi
    {
        public int DeviceId { get; set; }
        public string VeeamId { get; set; }
        public bool IsArchived { get; set; }
    }
}
