using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TalleRex.EnterpriseServer.Code.Scheduling
{
    /// <summary>
    /// Runs the scheduled tasks at their times while a portal server runs: it wakes every <see cref="Tick"/> and has
    /// the <see cref="Scheduler"/> of a new scope start the due schedules. A portal start adds it with
    /// <c>builder.Services.AddHostedService&lt;SchedulerHostedService&gt;()</c>.
    /// </summary>
    public sealed class SchedulerHostedService : BackgroundService
    {
        public static readonly TimeSpan Tick = TimeSpan.FromSeconds(30);

        private readonly IServiceScopeFactory _scopes;
        private readonly ILogger<SchedulerHostedService> _logger;

        public SchedulerHostedService(IServiceScopeFactory scopes, ILogger<SchedulerHostedService> logger)
        {
            _scopes = scopes;
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            using var timer = new PeriodicTimer(Tick);
            do
            {
                try
                {
                    using var scope = _scopes.CreateScope();
                    var started = scope.ServiceProvider.GetRequiredService<Scheduler>().RunDueSchedules(DateTimeOffset.Now, Tick);
                    if (started > 0)
                        _logger.LogInformation("Started {Count} scheduled task(s).", started);
                }
                catch (Exception ex) when (ex is not OperationCanceledException)
                {
                    // A database that isn't there yet (first start) or is busy is tried again at the next tick.
                    _logger.LogWarning(ex, "The scheduler could not check the due schedules.");
                }
            }
            while (await timer.WaitForNextTickAsync(stoppingToken));
        }
    }
}
