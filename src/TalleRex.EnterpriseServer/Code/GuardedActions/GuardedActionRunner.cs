using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.GuardedActions;

/// <summary>
/// Runs one guarded action on a target of an organization: an action of the higher tier first uses up the approved
/// request for that very action and target, and every run leaves a GuardedActionExecution row (status 1 done,
/// 2 failed) and an audit record.
/// </summary>
internal sealed class GuardedActionRunner(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager)
{
    private const byte Done = 1, Failed = 2;

    public GuardedActionResult Run(int itemId, string action, string target, int? approvalId, int? ticketId, Func<object> act)
    {
        var now = DateTime.UtcNow;
        if (approvalId is int id)
        {
            var approval = db.EmailActionApprovalRequest.FirstOrDefault(r => r.Id == id && r.ItemId == itemId);
            if (approval == null || approval.Action != action || approval.Target != target || approval.Status != (byte)EmailActionApprovalStatus.Approved)
                throw new UnauthorizedAccessException($"{action} on {target} needs an approved request; approval {id} is not one.");
            approval.Status = (byte)EmailActionApprovalStatus.Used;
            approval.ConsumedAtUtc = approval.UpdatedDateUtc = now;
        }

        var run = new GuardedActionExecutionEntity
        {
            ItemId = itemId, Action = action, Target = target, TargetHash = EmailActionApprovalController.HashTarget(target),
            Channel = "EnterpriseServer", CallerUserId = security.UserId, CallerName = security.UserName ?? "", CallerClientId = "",
            Tier = (byte)(approvalId == null ? 1 : 2), ApprovalId = approvalId, CwTicketId = ticketId, BeforeState = "", CreatedDateUtc = now
        };
        db.GuardedActionExecution.Add(run);
        try
        {
            run.Result = Newtonsoft.Json.JsonConvert.SerializeObject(act());
            run.Status = Done;
        }
        catch (Exception ex)
        {
            run.Result = ex.Message;
            run.Status = Failed;
            throw;
        }
        finally
        {
            run.CompletedDateUtc = DateTime.UtcNow;
            db.SaveChanges();
            taskManager.WriteInfo(nameof(AuditLogSource.EnterpriseServer), action, target, $"ItemId={itemId};Status={run.Status};ApprovalId={approvalId};TicketId={ticketId}");
        }
        return new GuardedActionResult();
    }
}
