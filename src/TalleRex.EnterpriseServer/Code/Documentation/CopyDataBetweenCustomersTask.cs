using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Documentation;

/// <summary>
/// The work of SCHEDULE_TASK_COPY_DATA_BETWEEN_CUSTOMERS (a one-time schedule): the documentation's passwords (value
/// and MFA key, COPY_PASSWORDS) and notes (COPY_NOTES) of SOURCE_CUSTOMER_ID are made anew for
/// DESTINATION_CUSTOMER_ID, without their tags, which name the source customer's items; with REMOVE_FROM_SOURCE each
/// copied one is then deleted from the source, so they move. An item that fails is a warning and stays.
/// </summary>
public class CopyDataBetweenCustomersTask(IPasswordsController passwords, INotesController notes, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_COPY_DATA_BETWEEN_CUSTOMERS";
    public static readonly string[] Parameters =
        ["SOURCE_CUSTOMER_ID:Integer", "DESTINATION_CUSTOMER_ID:Integer", "COPY_PASSWORDS:Boolean=true", "COPY_NOTES:Boolean=true", "REMOVE_FROM_SOURCE:Boolean=false"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var (source, destination, remove) = (schedule.Number("SOURCE_CUSTOMER_ID"), schedule.Number("DESTINATION_CUSTOMER_ID"), schedule.Flag("REMOVE_FROM_SOURCE"));
        if (source <= 0 || destination <= 0 || source == destination)
        {
            tasks.WriteWarning(Scheduler.Source, TaskId, schedule.ScheduleName, "Two different customers are needed: nothing was copied.", null);
            return Task.CompletedTask;
        }

        void Each<T>(string kind, T[] items, Func<T, int> id, Action<T> copy, Action<int> delete)
        {
            var done = 0;
            foreach (var item in items)
            {
                cancellation.ThrowIfCancellationRequested();
                try
                {
                    copy(item);
                    if (remove)
                        delete(id(item));
                    done++;
                }
                catch (Exception ex)
                {
                    tasks.WriteWarning(Scheduler.Source, TaskId, $"{kind} {id(item)}", $"The {kind} {id(item)} was not copied: {ex.Message}", null);
                }
            }
            tasks.Write($"{done} of {items.Length} {kind}(s) {(remove ? "moved" : "copied")} from customer {source} to customer {destination}.");
        }

        if (schedule.Flag("COPY_PASSWORDS"))
        {
            Each("password", passwords.GetPasswordsPaged(source, "", "", "", 0, 0, null!, false, false).Items, p => p.Id, p =>
            {
                var copy = passwords.AddPassword(p.Description, p.IsPrivate, destination, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 0, 0,
                    passwords.GetPasswordValueById(p.Id, PasswordRequestType.Copy), p.NotifyOnAccess);
                if (passwords.IsMfaSecretKeyExistsByPasswordId(p.Id, PasswordRequestType.Copy))
                    passwords.UpdateMfaSecretKey(copy, passwords.GetMfaSecretKeyByPasswordId(p.Id, PasswordRequestType.Copy));
            }, passwords.DeletePassword);
        }
        if (schedule.Flag("COPY_NOTES"))
        {
            var list = notes.GetNotesPaged(source, "", "", "", 0, 0, null!, false).Items;
            Each("note", list, n => n.Id, n => notes.AddNote(new AddNoteRequest
            {
                Note = n.NoteText, IsPrivate = n.IsPrivate, UserId = destination, Tags = [], CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow,
                UseInAIDecisionMaking = n.UseInAIDecisionMaking, AccessItems = [],
            }).GetAwaiter().GetResult(), notes.DeleteNote);
        }
        return Task.CompletedTask;
    }
}
