/*
 * One job session with an integer JobId, a Guid VeeamId, a string VeeamJobId and a JobName,
 * optional UTC times and status, plus its logs and objects.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365
{
    public class VeeamO365JobSessionUi
    {
        public int JobId { get; set; }

        public Guid VeeamId { get; set; }

        public DateTime? StartDateUtc { get; set; }

        public DateTime? EndDateUtc { get; set; }

        /// <summary>
        /// Status is a nullable enum, so it can be absent rather than taking the enum's zero value.
        /// </summary>
        public VeeamO365JobSessionStatusUi? Status { get; set; }

        /// <summary>
        /// Logs and Objects have no initializer, so both are null until assigned.
        /// </summary>
        public List<VeeamO365JobSessionLogUi> Logs { get; set; }

        public List<VeeamO365JobSessionObjectUi> Objects { get; set; }
        public string JobName { get; set; }
        public string VeeamJobId { get; set; }
    }
}
