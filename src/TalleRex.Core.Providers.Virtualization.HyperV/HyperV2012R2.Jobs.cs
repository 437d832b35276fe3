using System.Collections;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV;

// The host's jobs: Msvm_ConcreteJob through WMI.
public partial class HyperV2012R2
{
    /// <summary>
    /// The job with the InstanceID. The host drops a job some time after it ends, so one it no
    /// longer knows has completed.
    /// </summary>
    public virtual ConcreteJob GetJob(string jobId)
    {
        using var powerShellManager = GetPsManagerByServer(ServerNameSettings);
        var job = FindJob(powerShellManager, jobId);
        return job == null
            ? new ConcreteJob { Id = jobId, JobState = ConcreteJobState.Completed }
            : WmiHelper.ToJob(job);
    }

    public virtual ConcreteJob[] GetAllJobs()
    {
        var jobs = new List<ConcreteJob>();
        foreach (var server in GetAllServers())
        {
            using var powerShellManager = GetPsManagerByServer(server);
            jobs.AddRange(WmiHelper.GetInstances(powerShellManager, "Msvm_ConcreteJob").Select(WmiHelper.ToJob));
        }
        return jobs.ToArray();
    }

    /// <summary>RequestStateChange on the job; a job the host doesn't know is an invalid parameter.</summary>
    public virtual ChangeJobStateReturnCode ChangeJobState(string jobId, ConcreteJobRequestedState newState)
    {
        using var powerShellManager = GetPsManagerByServer(ServerNameSettings);
        var job = FindJob(powerShellManager, jobId);
        if (job == null)
            return ChangeJobStateReturnCode.InvalidParameter;

        var result = WmiHelper.InvokeMethod(powerShellManager, job, "RequestStateChange",
            new Hashtable { ["RequestedState"] = (ushort)newState });
        return (ChangeJobStateReturnCode)result.GetInt("ReturnValue");
    }

    private static System.Management.Automation.PSObject? FindJob(PowerShellManager powerShellManager, string jobId)
        => WmiHelper.GetInstances(powerShellManager, "Msvm_ConcreteJob", "InstanceID=" + WmiHelper.WqlLiteral(jobId))
            .FirstOrDefault();
}
