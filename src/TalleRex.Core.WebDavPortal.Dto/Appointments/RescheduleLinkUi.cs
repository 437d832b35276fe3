/*
 * Holds a single optional reschedule URL, null until set.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Appointments
{
    public class RescheduleLinkUi
	{
		public string? Url { get; set; }
	}
}
