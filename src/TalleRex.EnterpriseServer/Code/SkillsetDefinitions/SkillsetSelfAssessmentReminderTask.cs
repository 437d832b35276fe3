using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.CheckIn;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.SkillsetDefinitions;

/// <summary>
/// SCHEDULE_TASK_SKILLSET_SELF_ASSESSMENT_REMINDER: each peer of the schedule's owner that the self-assessment includes and
/// whose assessment is overdue (past the skillset policy's reassessment window, or never made) is reminded to assess
/// itself, and EMAIL_FOR_SEND (else the notification groups) gets the list of them.
/// </summary>
public class SkillsetSelfAssessmentReminderTask : CheckInLetterTask
{
    public const string TaskId = "SCHEDULE_TASK_SKILLSET_SELF_ASSESSMENT_REMINDER";

    private readonly ISkillsetDefinitionsController _skillsets;

    public SkillsetSelfAssessmentReminderTask(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, ISystemController system, IUserController users, ISkillsetDefinitionsController skillsets)
        : base(db, security, tasks, system, users) => _skillsets = skillsets;

    public override async Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var overdue = (await _skillsets.GetPeerSelfAssessmentStatuses(Security.UserId)).Where(s => s.IsOverdue).ToList();
        var items = new List<string>();
        foreach (var status in overdue)
        {
            cancellation.ThrowIfCancellationRequested();
            var peer = Db.Users.FirstOrDefault(u => u.UserID == status.PeerId);
            var line = $"{CheckInData.FullName(peer)} ({peer.Email}): " + (status.LastSelfAssessmentDateUtc is DateTime last
                ? $"last assessed {last:d}, {status.DaysOverdue} days overdue" : "never assessed");
            items.Add(line);
            Send(schedule, peer.Email ?? string.Empty,
                "SkillsetUpdateRequestInvitationLetter", "Your skillset self-assessment is due", [line]);
        }
        Tasks.Write($"{items.Count} peers are overdue with their skillset self-assessment.");
        if (items.Count > 0)
            Send(schedule, Recipients(schedule, schedule.Value("EMAIL_FOR_SEND")),
                "SkillsetSelfAssessmentOverdueReportLetter", "Skillset self-assessments overdue", items);
    }
}
