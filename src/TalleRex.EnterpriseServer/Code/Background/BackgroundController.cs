using System;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Background;

/// <summary>
/// Runs enterprise-server work in the background. Its interface has no member yet; the services whose work outlives
/// the request (zipping a space's files, counting its disk space) start it through <see cref="Start"/>.
/// </summary>
public class BackgroundController : IBackgroundController
{
    /// <summary>
    /// Opens a task of the task pages now, in a new scope signed in as the caller, and runs the work on a thread of
    /// its own in that scope; a failure is written to the task, which is finished (and audited) when the work ends.
    /// </summary>
    internal static void Start(IServiceScopeFactory scopes, SecurityContext caller, string source, string taskName, string itemName,
        Action<IServiceProvider> work)
    {
        var scope = scopes.CreateScope();
        IDisposable task;
        ITaskManager tasks;
        try
        {
            scope.ServiceProvider.GetRequiredService<SecurityContext>()
                .SetUser(caller.UserId, caller.EffectiveUserId, caller.Role, caller.IsPeer, caller.UserName);
            tasks = scope.ServiceProvider.GetRequiredService<ITaskManager>();
            task = tasks.StartTask(source, taskName, itemName);
        }
        catch
        {
            scope.Dispose();
            throw;
        }

        _ = global::System.Threading.Tasks.Task.Run(() =>
        {
            try
            {
                try
                {
                    work(scope.ServiceProvider);
                }
                catch (Exception ex)
                {
                    tasks.WriteError(ex, ex.Message);
                }
                finally
                {
                    task.Dispose();
                }
            }
            catch (Exception)
            {
                // The task's record could not be written (its database gone); nothing is left to report to.
            }
            finally
            {
                scope.Dispose();
            }
        });
    }
}
