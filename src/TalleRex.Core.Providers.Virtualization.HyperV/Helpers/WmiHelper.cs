using System.Collections;
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

/// <summary>
/// The Hyper-V WMI provider (root\virtualization\v2) through the CIM cmdlets: instances, method calls
/// and the jobs that the methods start.
/// </summary>
public static class WmiHelper
{
    public const string Namespace = @"root\virtualization\v2";

    /// <summary>WMI's "job started" return value: the method goes on in an Msvm_ConcreteJob.</summary>
    public const int JobStarted = 4096;

    /// <summary>A value as a WQL string literal: quotes and backslashes escaped, in single quotes.</summary>
    public static string WqlLiteral(string? value)
        => "'" + (value ?? string.Empty).Replace(@"\", @"\\").Replace("'", @"\'") + "'";

    /// <summary>Get-CimInstance of the class on the session's host, narrowed by the WQL filter when given.</summary>
    public static System.Collections.ObjectModel.Collection<PSObject> GetInstances(PowerShellManager powerShellManager,
        string className, string? filter = null)
    {
        var command = new Command("Get-CimInstance");
        command.Parameters.Add("Namespace", Namespace);
        command.Parameters.Add("ClassName", className);
        if (!string.IsNullOrEmpty(filter))
            command.Parameters.Add("Filter", filter);
        return powerShellManager.Execute(command, true);
    }

    /// <summary>The VM's Msvm_ComputerSystem (its Name is the VM ID).</summary>
    public static PSObject GetComputerSystem(PowerShellManager powerShellManager, string virtualMachineId)
        => GetInstances(powerShellManager, "Msvm_ComputerSystem", "Name=" + WqlLiteral(virtualMachineId)).FirstOrDefault()
           ?? throw new InvalidOperationException("Virtual machine " + virtualMachineId + " not found");

    /// <summary>Calls a method of the host's Msvm_VirtualSystemManagementService.</summary>
    public static PSObject InvokeManagementService(PowerShellManager powerShellManager, string methodName,
        Hashtable arguments)
    {
        var service = GetInstances(powerShellManager, "Msvm_VirtualSystemManagementService").FirstOrDefault()
                      ?? throw new InvalidOperationException("The host has no Hyper-V management service");
        return InvokeMethod(powerShellManager, service, methodName, arguments);
    }

    /// <summary>Invoke-CimMethod on the instance (it keeps the session it came from).</summary>
    public static PSObject InvokeMethod(PowerShellManager powerShellManager, PSObject instance, string methodName,
        Hashtable arguments)
    {
        var command = new Command("Invoke-CimMethod");
        command.Parameters.Add("InputObject", instance.BaseObject);
        command.Parameters.Add("MethodName", methodName);
        command.Parameters.Add("Arguments", arguments);
        return powerShellManager.Execute(command).FirstOrDefault()
               ?? throw new InvalidOperationException(methodName + " returned nothing");
    }

    /// <summary>
    /// The outcome of a management method: 0 is done, 4096 a started job (handed back to be polled
    /// with GetJob), any other value an error.
    /// </summary>
    public static JobResult ToJobResult(PSObject result, string methodName)
    {
        var returnValue = (int)result.GetInt("ReturnValue");
        if (returnValue == 0)
            return JobHelper.CreateSuccessResult();
        if (returnValue == JobStarted)
        {
            return new JobResult
            {
                // The reference to the job (a CimInstance), read as PowerShell wraps it.
                Job = result.Properties["Job"]?.Value is { } job ? ToJob(job as PSObject ?? new PSObject(job)) : null!,
                ReturnValue = ReturnCode.JobStarted
            };
        }
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
            "{0} failed with return value {1}", methodName, returnValue));
    }

    /// <summary>An Msvm_ConcreteJob as the model: its InstanceID and its JobState (the CIM values).</summary>
    public static ConcreteJob ToJob(PSObject job) => new()
    {
        Id = job.GetString("InstanceID"),
        JobState = (ConcreteJobState)job.GetInt("JobState")
    };
}
