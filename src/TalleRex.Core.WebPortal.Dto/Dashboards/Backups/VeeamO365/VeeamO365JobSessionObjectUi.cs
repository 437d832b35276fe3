/*
 * One object processed in a job session: its id as text, a status, an object type and a name.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365
{
    public class VeeamO365JobSessionObjectUi
    {
        public string VeeamObjectId { get; set; }

        public VeeamO365JobSessionObjectStatusUi Status { get; set; }

        public VeeamO365ObjectTypeUi ObjectType { get; set; }

        public string ObjectName { get; set; }
    }
}
