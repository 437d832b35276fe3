/*
 * Holds one execution log parameter as a name and value pair.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class ExecutionLogParameterUi
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }
}
