/*
 * A task run's start time, with a PreText string and the execution log.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class TaskLogDetailsUi
{
    public DateTime StartDate { get; set; }
    public string PreText { get; set; }
    public string ExecutionLog { get; set; }
}
