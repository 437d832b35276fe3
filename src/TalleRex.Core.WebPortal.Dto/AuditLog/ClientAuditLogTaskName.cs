/*
 * Four client task names, numbered 0 to 3 in order.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog;

public enum ClientAuditLogTaskName
{
    Login,
    UnhandledError,
    SpinnerError,
    SubmitData
}
