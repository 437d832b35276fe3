/*
 * Groups an execution log's parameters and records, both empty arrays by default.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class ExecutionLogUi
    {
        public ExecutionLogParameterUi[] ExecutionLogParameters { get; set; } = [];
        public ExecutionLogRow[] ExecutionLogRecords { get; set; } = [];
    }
}
