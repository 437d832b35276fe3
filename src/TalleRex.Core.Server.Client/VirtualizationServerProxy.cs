/*
 * Wraps a set of remote "VirtualizationServer/..." endpoints in typed C# methods, turning each
 * call's arguments into one POST request and each reply into a return value or an exception. Every
 * operation comes as a pair: a blocking method that hands the request to
 * Helpers.AsyncHelpers.RunSync, and an async method that awaits the same SendPostRequestAsync call
 * directly. Both halves read IsSuccess on the response, throw whatever GetException returns when
 * it is false, and otherwise return Data, or return nothing for the void pairs. The class declares
 * no fields and no method calls another, so any required order of calls is set by the server, not
 * by this code.
 */
using System;
using TalleRex.Base.BaseProxy.Base;
using Helpers = TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;
using TalleRex.Providers.Base.Virtualization.Config;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Derives from ServiceProxy, whose SendPostRequestAsync every method calls unqualified. The
    /// generic form takes the reply type first and the request type second, and the non-generic
    /// form is used wherever no Data is read. Helpers is a namespace alias from the using
    /// directives, so Helpers.AsyncHelpers names a type in TalleRex.Base.BaseProxy.Helpers. To add
    /// an operation, copy a pair and keep the endpoint path, the request shape and both generic
    /// arguments the same in both halves, because nothing but matching text ties the sync and async
    /// versions together.
    /// </summary>
    public class VirtualizationServerProxy : ServiceProxy
    {
        /// <summary>
        /// Sends the bare vmId string as the request value, with request type string, and reads a
        /// string reply. For example, GetVmServer("abc") passes "abc" along with the Uri that
        /// EnviromentHelper.GetUri builds from "VirtualizationServer/GetVmServer". It returns
        /// result.Data unchanged, so a reply that carries no string reaches the caller as null.
        /// </summary>
        public string GetVmServer(string vmId)
        {
            // The request is started inside a lambda rather than passed in as a ready task, so
            // RunSync decides where it runs. RunSync gives back the finished response object, not
            // a task, so the check below runs only after the reply has arrived.
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string, string>(EnviromentHelper.GetUri("VirtualizationServer/GetVmServer"), vmId));
            // A failed response becomes a throw of the exception object the response supplies. The
            // blocking method therefore either returns Data or throws, and never hands a failure
            // flag to its caller.
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The async twin of GetVmServer uses the same path, request and reply types, but awaits
        /// the call, so no thread is held while it waits. Because this is an async method, any
        /// exception thrown in its body, including the one from GetException, is stored in the
        /// returned task. It reaches the caller when the task is awaited, not when the method is
        /// called.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetVmServerAsync(string vmId)
        {
            var result = await SendPostRequestAsync<string, string>(EnviromentHelper.GetUri("VirtualizationServer/GetVmServer"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Takes no input, so it sends a fresh empty anonymous object with request type object, and
        /// reads the reply as a string array. An empty array and a null array both pass through as
        /// Data with no check.
        /// </summary>
        public string[] GetServers()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetServers"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The non-blocking form of GetServers builds its own empty object on each call, so the two
        /// halves share no request instance.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetServersAsync()
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetServers"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts the server name as a bare string and reads an int reply. Because the reply type is
        /// a value type, a successful call always yields a number, never null.
        /// </summary>
        public int GetProcessorCoresNumber(string server)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<int, string>(EnviromentHelper.GetUri("VirtualizationServer/GetProcessorCoresNumber"), server));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Keeps the same int reply type as GetProcessorCoresNumber, so the task result is a plain
        /// number once awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<int> GetProcessorCoresNumberAsync(string server)
        {
            var result = await SendPostRequestAsync<int, string>(EnviromentHelper.GetUri("VirtualizationServer/GetProcessorCoresNumber"), server);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Wraps vmId and counter in one anonymous object. C# takes the member names from the
        /// variable names, so the request carries members named vmId and counter, and renaming
        /// either parameter renames the member too. The reply is read as a PerformanceMetric array.
        /// </summary>
        public PerformanceMetric[] GetPerformanceMetrics(string vmId, PerformanceMetricCounter counter)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<PerformanceMetric[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetPerformanceMetrics"), new { vmId, counter }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same two-member object as GetPerformanceMetrics. Keep the parameter names in
        /// step with the sync method, since they become the member names.
        /// </summary>
        public async System.Threading.Tasks.Task<PerformanceMetric[]> GetPerformanceMetricsAsync(string vmId, PerformanceMetricCounter counter)
        {
            var result = await SendPostRequestAsync<PerformanceMetric[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetPerformanceMetrics"), new { vmId, counter });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void operation that uses the non-generic SendPostRequestAsync, so the response is only
        /// checked for success and no Data is read. The three strings travel together as members
        /// vmId, adapter and mac, and a normal return means only that IsSuccess was true.
        /// </summary>
        public void UpdateMacAddress(string vmId, string adapter, string mac)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/UpdateMacAddress"), new { vmId, adapter, mac }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Returns a plain Task. Awaiting it either completes or rethrows the exception from
        /// GetException, and there is no value to read.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateMacAddressAsync(string vmId, string adapter, string mac)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/UpdateMacAddress"), new { vmId, adapter, mac });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Sends vmId bare, the same request shape as GetVmServer, but reads the reply as a
        /// VirtualMachine.
        /// </summary>
        public VirtualMachine GetVirtualMachine(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachine, string>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachine"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same GetVirtualMachine endpoint, and the VirtualMachine from the reply is the
        /// task's result.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachine> GetVirtualMachineAsync(string vmId)
        {
            var result = await SendPostRequestAsync<VirtualMachine, string>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachine"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Unlike GetVirtualMachine, this method packs three strings into one object with members
        /// vmId, dispatchedServerName and dispatchedClusterName, and declares the request type as
        /// object. The reply type is still VirtualMachine.
        /// </summary>
        public VirtualMachine GetVirtualMachineWithServerAndClusterName(string vmId, string dispatchedServerName, string dispatchedClusterName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineWithServerAndClusterName"), new { vmId, dispatchedServerName, dispatchedClusterName }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same three-member object as the blocking form. None of the three strings is
        /// checked for null or empty here.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachine> GetVirtualMachineWithServerAndClusterNameAsync(string vmId, string dispatchedServerName, string dispatchedClusterName)
        {
            var result = await SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineWithServerAndClusterName"), new { vmId, dispatchedServerName, dispatchedClusterName });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId together with a VMInfoMode value under the member name mode. The mode is
        /// passed exactly as given, with no check in this method, and the reply is a single
        /// VirtualMachine.
        /// </summary>
        public VirtualMachine GetVirtualMachineEx(string vmId, VMInfoMode mode)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineEx"), new { vmId, mode }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Mirrors GetVirtualMachineEx. The mode argument goes into the request object unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachine> GetVirtualMachineExAsync(string vmId, VMInfoMode mode)
        {
            var result = await SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineEx"), new { vmId, mode });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A parameterless list call: an empty anonymous object goes in and a VirtualMachine array
        /// comes out. Nothing here filters, sorts or copies the array, so the caller gets the one
        /// the response holds.
        /// </summary>
        public VirtualMachine[] GetVirtualMachines()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachine[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachines"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same GetVirtualMachines endpoint with a new empty request object.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachine[]> GetVirtualMachinesAsync()
        {
            var result = await SendPostRequestAsync<VirtualMachine[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachines"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId with a ThumbnailSize under the member name size and returns the reply as a
        /// raw byte array. This method does no decoding and no length check on the bytes.
        /// </summary>
        public byte[] GetVirtualMachineThumbnailImage(string vmId, ThumbnailSize size)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineThumbnailImage"), new { vmId, size }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Returns the thumbnail bytes as the task result, with the same vmId and size members as
        /// the blocking form.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetVirtualMachineThumbnailImageAsync(string vmId, ThumbnailSize size)
        {
            var result = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineThumbnailImage"), new { vmId, size });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the target server name and the whole VirtualMachine as members server and vm, and
        /// returns the VirtualMachine read from the reply. This method writes nothing back into the
        /// vm argument, so callers who need the server's version of the machine must use the return
        /// value.
        /// </summary>
        public VirtualMachine CreateVirtualMachine(string server, VirtualMachine vm)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/CreateVirtualMachine"), new { server, vm }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of CreateVirtualMachine. The vm argument is placed in the request object by
        /// reference, like any class instance in an anonymous object.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachine> CreateVirtualMachineAsync(string server, VirtualMachine vm)
        {
            var result = await SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/CreateVirtualMachine"), new { server, vm });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Passes vm itself as the request instead of wrapping it in an anonymous object, even
        /// though the request type argument is object. Its members therefore reach the request
        /// directly, with no vm member name around them.
        /// </summary>
        public VirtualMachine UpdateVirtualMachine(VirtualMachine vm)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/UpdateVirtualMachine"), vm));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same unwrapped vm as UpdateVirtualMachine and yields the reply VirtualMachine
        /// as the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachine> UpdateVirtualMachineAsync(VirtualMachine vm)
        {
            var result = await SendPostRequestAsync<VirtualMachine, object>(EnviromentHelper.GetUri("VirtualizationServer/UpdateVirtualMachine"), vm);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and newState as two members and returns the JobResult from the reply. The
        /// JobResult is passed on without being inspected, so whatever it says about the state
        /// change is left for the caller to read.
        /// </summary>
        public JobResult ChangeVirtualMachineState(string vmId, VirtualMachineRequestedState newState)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ChangeVirtualMachineState"), new { vmId, newState }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same ChangeVirtualMachineState endpoint. Only IsSuccess on the response
        /// decides whether the task faults.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ChangeVirtualMachineStateAsync(string vmId, VirtualMachineRequestedState newState)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ChangeVirtualMachineState"), new { vmId, newState });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Works like ChangeVirtualMachineState but adds vmName to the request object alongside
        /// vmId and newState. Both identifiers are sent as given, and this method does not check
        /// that either one is set.
        /// </summary>
        public JobResult ChangeVirtualMachineStateByName(string vmId, string vmName, VirtualMachineRequestedState newState)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ChangeVirtualMachineStateByName"), new { vmId, vmName, newState }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same three members as the blocking form, in an anonymous object built from the
        /// parameters.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ChangeVirtualMachineStateByNameAsync(string vmId, string vmName, VirtualMachineRequestedState newState)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ChangeVirtualMachineStateByName"), new { vmId, vmName, newState });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId, the force flag and a reason string as three members and reads a ReturnCode.
        /// The ReturnCode is not examined here: only IsSuccess decides whether the method throws,
        /// so callers must read the returned code themselves.
        /// </summary>
        public ReturnCode ShutDownVirtualMachine(string vmId, bool force, string reason)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/ShutDownVirtualMachine"), new { vmId, force, reason }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Mirrors ShutDownVirtualMachine. A null reason is placed in the request as null, since
        /// nothing here replaces it.
        /// </summary>
        public async System.Threading.Tasks.Task<ReturnCode> ShutDownVirtualMachineAsync(string vmId, bool force, string reason)
        {
            var result = await SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/ShutDownVirtualMachine"), new { vmId, force, reason });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Adds vmName to the ShutDownVirtualMachine request, giving four members, vmId, vmName,
        /// force and reason, sent to ShutDownVirtualMachineByName.
        /// </summary>
        public ReturnCode ShutDownVirtualMachineByName(string vmId, string vmName, bool force, string reason)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/ShutDownVirtualMachineByName"), new { vmId, vmName, force, reason }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same four-member request, and the ReturnCode from the reply becomes the task
        /// result unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<ReturnCode> ShutDownVirtualMachineByNameAsync(string vmId, string vmName, bool force, string reason)
        {
            var result = await SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/ShutDownVirtualMachineByName"), new { vmId, vmName, force, reason });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts vmId bare and reads an array of ConcreteJob, the same element type that GetJob and
        /// GetAllJobs return, so their results can be handled by the same code.
        /// </summary>
        public ConcreteJob[] GetVirtualMachineJobs(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ConcreteJob[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineJobs"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetVirtualMachineJobs. An empty job array comes back as it is, not as an
        /// exception.
        /// </summary>
        public async System.Threading.Tasks.Task<ConcreteJob[]> GetVirtualMachineJobsAsync(string vmId)
        {
            var result = await SendPostRequestAsync<ConcreteJob[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineJobs"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and the new name as members vmId and name. The name is passed without
        /// trimming or validation, and the JobResult reply is returned as read.
        /// </summary>
        public JobResult RenameVirtualMachine(string vmId, string name)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/RenameVirtualMachine"), new { vmId, name }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same vmId and name object as RenameVirtualMachine before awaiting the call.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> RenameVirtualMachineAsync(string vmId, string name)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/RenameVirtualMachine"), new { vmId, name });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts vmId bare with request type string and reads a JobResult from the
        /// DeleteVirtualMachine endpoint.
        /// </summary>
        public JobResult DeleteVirtualMachine(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, string>(EnviromentHelper.GetUri("VirtualizationServer/DeleteVirtualMachine"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits DeleteVirtualMachine with the bare vmId. Because the method is async, a failure
        /// surfaces only when the returned task is awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> DeleteVirtualMachineAsync(string vmId)
        {
            var result = await SendPostRequestAsync<JobResult, string>(EnviromentHelper.GetUri("VirtualizationServer/DeleteVirtualMachine"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Has the same signature, request shape and reply type as DeleteVirtualMachine. In this
        /// code the only difference is the endpoint path, DeleteVirtualMachineEx, so any difference
        /// in effect comes from that endpoint.
        /// </summary>
        public JobResult DeleteVirtualMachineEx(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, string>(EnviromentHelper.GetUri("VirtualizationServer/DeleteVirtualMachineEx"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Keep the path here as DeleteVirtualMachineEx. Changing it to the other delete path would
        /// compile and run without error, because both paths share the same types.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> DeleteVirtualMachineExAsync(string vmId)
        {
            var result = await SendPostRequestAsync<JobResult, string>(EnviromentHelper.GetUri("VirtualizationServer/DeleteVirtualMachineEx"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and exportPath as two members and reads a JobResult. The path is neither
        /// checked nor normalized in this method.
        /// </summary>
        public JobResult ExportVirtualMachine(string vmId, string exportPath)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ExportVirtualMachine"), new { vmId, exportPath }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of ExportVirtualMachine, with the same two-member request.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ExportVirtualMachineAsync(string vmId, string exportPath)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ExportVirtualMachine"), new { vmId, exportPath });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts vmId bare and reads the reply as an array of VirtualMachineSnapshot, returned in
        /// the order the response holds.
        /// </summary>
        public VirtualMachineSnapshot[] GetVirtualMachineSnapshots(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachineSnapshot[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineSnapshots"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same snapshot list endpoint, and the array is the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachineSnapshot[]> GetVirtualMachineSnapshotsAsync(string vmId)
        {
            var result = await SendPostRequestAsync<VirtualMachineSnapshot[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualMachineSnapshots"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Identifies one snapshot by vmId and snapshotId, sent together in one object, and returns
        /// the single VirtualMachineSnapshot from the reply.
        /// </summary>
        public VirtualMachineSnapshot GetSnapshot(string vmId, string snapshotId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualMachineSnapshot, object>(EnviromentHelper.GetUri("VirtualizationServer/GetSnapshot"), new { vmId, snapshotId }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same vmId and snapshotId pair as GetSnapshot.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualMachineSnapshot> GetSnapshotAsync(string vmId, string snapshotId)
        {
            var result = await SendPostRequestAsync<VirtualMachineSnapshot, object>(EnviromentHelper.GetUri("VirtualizationServer/GetSnapshot"), new { vmId, snapshotId });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Takes only vmId, sent bare, and returns a JobResult. No snapshot name or id is passed in
        /// by this method.
        /// </summary>
        public JobResult CreateSnapshot(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, string>(EnviromentHelper.GetUri("VirtualizationServer/CreateSnapshot"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of CreateSnapshot, with the bare vmId as its request.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> CreateSnapshotAsync(string vmId)
        {
            var result = await SendPostRequestAsync<JobResult, string>(EnviromentHelper.GetUri("VirtualizationServer/CreateSnapshot"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId, snapshotId and name as three members to RenameSnapshot and returns the
        /// JobResult as read.
        /// </summary>
        public JobResult RenameSnapshot(string vmId, string snapshotId, string name)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/RenameSnapshot"), new { vmId, snapshotId, name }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same three-member object before awaiting. The member names come from these
        /// parameter names.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> RenameSnapshotAsync(string vmId, string snapshotId, string name)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/RenameSnapshot"), new { vmId, snapshotId, name });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and snapshotId, the same two-member request and JobResult reply as
        /// DeleteSnapshot and DeleteSnapshotSubtree. Only the path ApplySnapshot tells these three
        /// apart, so that string is what must stay correct when editing.
        /// </summary>
        public JobResult ApplySnapshot(string vmId, string snapshotId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ApplySnapshot"), new { vmId, snapshotId }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the ApplySnapshot path with the vmId and snapshotId members.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ApplySnapshotAsync(string vmId, string snapshotId)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ApplySnapshot"), new { vmId, snapshotId });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Shares its request and reply shape with ApplySnapshot but targets the DeleteSnapshot
        /// path.
        /// </summary>
        public JobResult DeleteSnapshot(string vmId, string snapshotId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/DeleteSnapshot"), new { vmId, snapshotId }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The async form of DeleteSnapshot, sending the same pair of ids.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> DeleteSnapshotAsync(string vmId, string snapshotId)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/DeleteSnapshot"), new { vmId, snapshotId });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the same vmId and snapshotId request as DeleteSnapshot but a separate endpoint
        /// path, DeleteSnapshotSubtree.
        /// </summary>
        public JobResult DeleteSnapshotSubtree(string vmId, string snapshotId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/DeleteSnapshotSubtree"), new { vmId, snapshotId }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits DeleteSnapshotSubtree. The JobResult from the reply is returned without being
        /// looked at.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> DeleteSnapshotSubtreeAsync(string vmId, string snapshotId)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/DeleteSnapshotSubtree"), new { vmId, snapshotId });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Extends the GetVirtualMachineThumbnailImage request with snapshotId, giving members
        /// vmId, snapshotId and size, and returns the raw bytes of the reply.
        /// </summary>
        public byte[] GetSnapshotThumbnailImage(string vmId, string snapshotId, ThumbnailSize size)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetSnapshotThumbnailImage"), new { vmId, snapshotId, size }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetSnapshotThumbnailImage. The byte array is the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<byte[]> GetSnapshotThumbnailImageAsync(string vmId, string snapshotId, ThumbnailSize size)
        {
            var result = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetSnapshotThumbnailImage"), new { vmId, snapshotId, size });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends computerName bare with request type string and reads a VirtualSwitch array. Since
        /// the value is not wrapped, the parameter name plays no part in the request; only members
        /// of anonymous objects take their names from parameters.
        /// </summary>
        public VirtualSwitch[] GetExternalSwitches(string computerName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualSwitch[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetExternalSwitches"), computerName));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same GetExternalSwitches endpoint with the bare computer name.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualSwitch[]> GetExternalSwitchesAsync(string computerName)
        {
            var result = await SendPostRequestAsync<VirtualSwitch[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetExternalSwitches"), computerName);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the same bare-string request and VirtualSwitch array reply as GetExternalSwitches,
        /// but sends the server argument to the GetSwitches path.
        /// </summary>
        public VirtualSwitch[] GetSwitches(string server)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualSwitch[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetSwitches"), server));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetSwitches.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualSwitch[]> GetSwitchesAsync(string server)
        {
            var result = await SendPostRequestAsync<VirtualSwitch[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetSwitches"), server);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends server and switchId as two members and reads a bool. A failed call throws rather
        /// than returning false, so false here always comes from the reply and never stands for an
        /// error.
        /// </summary>
        public bool SwitchExists(string server, string switchId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("VirtualizationServer/SwitchExists"), new { server, switchId }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of SwitchExists. The task result is the bool from the reply.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SwitchExistsAsync(string server, string switchId)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("VirtualizationServer/SwitchExists"), new { server, switchId });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends server and name as two members and returns the VirtualSwitch read from the reply.
        /// </summary>
        public VirtualSwitch CreateSwitch(string server, string name)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualSwitch, object>(EnviromentHelper.GetUri("VirtualizationServer/CreateSwitch"), new { server, name }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same server and name object as CreateSwitch before awaiting.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualSwitch> CreateSwitchAsync(string server, string name)
        {
            var result = await SendPostRequestAsync<VirtualSwitch, object>(EnviromentHelper.GetUri("VirtualizationServer/CreateSwitch"), new { server, name });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends server and switchId and reads a ReturnCode. As with ShutDownVirtualMachine, the
        /// code is returned without being examined, so only IsSuccess leads to a throw.
        /// </summary>
        public ReturnCode DeleteSwitch(string server, string switchId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/DeleteSwitch"), new { server, switchId }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of DeleteSwitch, with the same two-member request.
        /// </summary>
        public async System.Threading.Tasks.Task<ReturnCode> DeleteSwitchAsync(string server, string switchId)
        {
            var result = await SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/DeleteSwitch"), new { server, switchId });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Takes no input, so it sends an empty object and reads a bool. As with SwitchExists,
        /// failure appears only as an exception, never as false.
        /// </summary>
        public bool IsExtendedDvdOperationsSupported()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("VirtualizationServer/IsExtendedDvdOperationsSupported"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits the same parameterless check with a new empty request object.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> IsExtendedDvdOperationsSupportedAsync()
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("VirtualizationServer/IsExtendedDvdOperationsSupported"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends an empty object and reads a LibraryItem array, passed through without filtering.
        /// </summary>
        public LibraryItem[] GetLibraryIsoImages()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<LibraryItem[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetLibraryIsoImages"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetLibraryIsoImages.
        /// </summary>
        public async System.Threading.Tasks.Task<LibraryItem[]> GetLibraryIsoImagesAsync()
        {
            var result = await SendPostRequestAsync<LibraryItem[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetLibraryIsoImages"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and vmName as two members and reads the reply as a plain string.
        /// </summary>
        public string GetInsertedDvd(string vmId, string vmName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("VirtualizationServer/GetInsertedDvd"), new { vmId, vmName }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Mirrors GetInsertedDvd. The string reply may be null, and it is returned without a
        /// check.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetInsertedDvdAsync(string vmId, string vmName)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("VirtualizationServer/GetInsertedDvd"), new { vmId, vmName });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Takes only vmName, sent bare with request type string, and reads a LibraryItem rather
        /// than the string that GetInsertedDvd returns.
        /// </summary>
        public LibraryItem GetInsertedDvdEx(string vmName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<LibraryItem, string>(EnviromentHelper.GetUri("VirtualizationServer/GetInsertedDvdEx"), vmName));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetInsertedDvdEx, with the bare vmName.
        /// </summary>
        public async System.Threading.Tasks.Task<LibraryItem> GetInsertedDvdExAsync(string vmName)
        {
            var result = await SendPostRequestAsync<LibraryItem, string>(EnviromentHelper.GetUri("VirtualizationServer/GetInsertedDvdEx"), vmName);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId, vmName and isoPath as three members and returns a JobResult. The iso path is
        /// not checked here.
        /// </summary>
        public JobResult InsertDvd(string vmId, string vmName, string isoPath)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/InsertDvd"), new { vmId, vmName, isoPath }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same three-member InsertDvd request before awaiting.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> InsertDvdAsync(string vmId, string vmName, string isoPath)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/InsertDvd"), new { vmId, vmName, isoPath });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and vmName, the same identifiers InsertDvd uses but without a path, and
        /// returns a JobResult.
        /// </summary>
        public JobResult EjectDvd(string vmId, string vmName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/EjectDvd"), new { vmId, vmName }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of EjectDvd.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> EjectDvdAsync(string vmId, string vmName)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/EjectDvd"), new { vmId, vmName });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts vmId bare and reads a KvpExchangeDataItem array from the GetKVPItems path.
        /// </summary>
        public KvpExchangeDataItem[] GetKVPItems(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<KvpExchangeDataItem[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetKVPItems"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaits GetKVPItems with the bare vmId.
        /// </summary>
        public async System.Threading.Tasks.Task<KvpExchangeDataItem[]> GetKVPItemsAsync(string vmId)
        {
            var result = await SendPostRequestAsync<KvpExchangeDataItem[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetKVPItems"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Has the same request and reply shape as GetKVPItems. Only the path GetStandardKVPItems
        /// differs, so the two can be swapped by mistake without any compile error.
        /// </summary>
        public KvpExchangeDataItem[] GetStandardKVPItems(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<KvpExchangeDataItem[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetStandardKVPItems"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetStandardKVPItems.
        /// </summary>
        public async System.Threading.Tasks.Task<KvpExchangeDataItem[]> GetStandardKVPItemsAsync(string vmId)
        {
            var result = await SendPostRequestAsync<KvpExchangeDataItem[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetStandardKVPItems"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends vmId and the items array as members vmId and items. The array is held in the
        /// request object by reference, and an empty or null array is passed on without any check
        /// here.
        /// </summary>
        public JobResult AddKVPItems(string vmId, KvpExchangeDataItem[] items)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/AddKVPItems"), new { vmId, items }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same vmId and items object as AddKVPItems.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> AddKVPItemsAsync(string vmId, KvpExchangeDataItem[] items)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/AddKVPItems"), new { vmId, items });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Differs from AddKVPItems by sending only item names, as a string array under the member
        /// itemNames, rather than whole items.
        /// </summary>
        public JobResult RemoveKVPItems(string vmId, string[] itemNames)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/RemoveKVPItems"), new { vmId, itemNames }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of RemoveKVPItems, with the same itemNames member.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> RemoveKVPItemsAsync(string vmId, string[] itemNames)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/RemoveKVPItems"), new { vmId, itemNames });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Has the same request shape as AddKVPItems, vmId plus a KvpExchangeDataItem array named
        /// items, but is sent to the ModifyKVPItems path.
        /// </summary>
        public JobResult ModifyKVPItems(string vmId, KvpExchangeDataItem[] items)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ModifyKVPItems"), new { vmId, items }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of ModifyKVPItems.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ModifyKVPItemsAsync(string vmId, KvpExchangeDataItem[] items)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ModifyKVPItems"), new { vmId, items });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends server and vhdPath as two members and returns the VirtualHardDiskInfo from the
        /// reply.
        /// </summary>
        public VirtualHardDiskInfo GetVirtualHardDiskInfo(string server, string vhdPath)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualHardDiskInfo, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualHardDiskInfo"), new { server, vhdPath }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetVirtualHardDiskInfo.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualHardDiskInfo> GetVirtualHardDiskInfoAsync(string server, string vhdPath)
        {
            var result = await SendPostRequestAsync<VirtualHardDiskInfo, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualHardDiskInfo"), new { server, vhdPath });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the same server and vhdPath request as GetVirtualHardDiskInfo but reads a
        /// MountedDiskInfo reply.
        /// </summary>
        public MountedDiskInfo MountVirtualHardDisk(string server, string vhdPath)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<MountedDiskInfo, object>(EnviromentHelper.GetUri("VirtualizationServer/MountVirtualHardDisk"), new { server, vhdPath }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of MountVirtualHardDisk.
        /// </summary>
        public async System.Threading.Tasks.Task<MountedDiskInfo> MountVirtualHardDiskAsync(string server, string vhdPath)
        {
            var result = await SendPostRequestAsync<MountedDiskInfo, object>(EnviromentHelper.GetUri("VirtualizationServer/MountVirtualHardDisk"), new { server, vhdPath });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same server and vhdPath pair as MountVirtualHardDisk and reads a ReturnCode,
        /// which is returned without being examined.
        /// </summary>
        public ReturnCode UnmountVirtualHardDisk(string server, string vhdPath)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/UnmountVirtualHardDisk"), new { server, vhdPath }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of UnmountVirtualHardDisk.
        /// </summary>
        public async System.Threading.Tasks.Task<ReturnCode> UnmountVirtualHardDiskAsync(string server, string vhdPath)
        {
            var result = await SendPostRequestAsync<ReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/UnmountVirtualHardDisk"), new { server, vhdPath });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends server, vhdPath and sizeGB as three members. sizeGB is an unsigned long, so no
        /// negative size can be passed, and it goes out as given; for example 40 stays 40, with no
        /// conversion to bytes in this method.
        /// </summary>
        public JobResult ExpandVirtualHardDisk(string server, string vhdPath, ulong sizeGB)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ExpandVirtualHardDisk"), new { server, vhdPath, sizeGB }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of ExpandVirtualHardDisk, with the same unsigned size member.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ExpandVirtualHardDiskAsync(string server, string vhdPath, ulong sizeGB)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ExpandVirtualHardDisk"), new { server, vhdPath, sizeGB });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends server, sourcePath, destinationPath and diskType as four members and returns a
        /// JobResult. The two paths are not compared or checked here.
        /// </summary>
        public JobResult ConvertVirtualHardDisk(string server, string sourcePath, string destinationPath, VirtualHardDiskType diskType)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ConvertVirtualHardDisk"), new { server, sourcePath, destinationPath, diskType }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Builds the same four-member ConvertVirtualHardDisk request before awaiting.
        /// </summary>
        public async System.Threading.Tasks.Task<JobResult> ConvertVirtualHardDiskAsync(string server, string sourcePath, string destinationPath, VirtualHardDiskType diskType)
        {
            var result = await SendPostRequestAsync<JobResult, object>(EnviromentHelper.GetUri("VirtualizationServer/ConvertVirtualHardDisk"), new { server, sourcePath, destinationPath, diskType });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call through the non-generic overload with members server and path. Success is
        /// shown only by returning without an exception.
        /// </summary>
        public void DeleteRemoteFile(string server, string path)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/DeleteRemoteFile"), new { server, path }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of DeleteRemoteFile, returning a plain Task.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteRemoteFileAsync(string server, string path)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/DeleteRemoteFile"), new { server, path });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// A void call with members server, diskAddress and volumeName. None of the three is
        /// checked before sending.
        /// </summary>
        public void ExpandDiskVolume(string server, string diskAddress, string volumeName)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/ExpandDiskVolume"), new { server, diskAddress, volumeName }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of ExpandDiskVolume.
        /// </summary>
        public async System.Threading.Tasks.Task ExpandDiskVolumeAsync(string server, string diskAddress, string volumeName)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/ExpandDiskVolume"), new { server, diskAddress, volumeName });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Sends server and path and reads the reply as a single string, which is returned
        /// unchanged.
        /// </summary>
        public string ReadRemoteFile(string server, string path)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("VirtualizationServer/ReadRemoteFile"), new { server, path }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of ReadRemoteFile. The whole string is the task result.
        /// </summary>
        public async System.Threading.Tasks.Task<string> ReadRemoteFileAsync(string server, string path)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("VirtualizationServer/ReadRemoteFile"), new { server, path });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call that places server, path and the whole content string in one request object.
        /// This method does not split or limit the content, so large content is sent in one call.
        /// </summary>
        public void WriteRemoteFile(string server, string path, string content)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/WriteRemoteFile"), new { server, path, content }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of WriteRemoteFile, with the same three members.
        /// </summary>
        public async System.Threading.Tasks.Task WriteRemoteFileAsync(string server, string path, string content)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/WriteRemoteFile"), new { server, path, content });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Posts jobId bare with request type string and reads a single ConcreteJob.
        /// </summary>
        public ConcreteJob GetJob(string jobId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ConcreteJob, string>(EnviromentHelper.GetUri("VirtualizationServer/GetJob"), jobId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetJob.
        /// </summary>
        public async System.Threading.Tasks.Task<ConcreteJob> GetJobAsync(string jobId)
        {
            var result = await SendPostRequestAsync<ConcreteJob, string>(EnviromentHelper.GetUri("VirtualizationServer/GetJob"), jobId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends an empty object and reads a ConcreteJob array covering whatever jobs the reply
        /// lists.
        /// </summary>
        public ConcreteJob[] GetAllJobs()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ConcreteJob[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetAllJobs"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetAllJobs, with a new empty request object.
        /// </summary>
        public async System.Threading.Tasks.Task<ConcreteJob[]> GetAllJobsAsync()
        {
            var result = await SendPostRequestAsync<ConcreteJob[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetAllJobs"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends jobId and newState as two members and reads a ChangeJobStateReturnCode, a separate
        /// reply type from the ReturnCode the other calls use.
        /// </summary>
        public ChangeJobStateReturnCode ChangeJobState(string jobId, ConcreteJobRequestedState newState)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ChangeJobStateReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/ChangeJobState"), new { jobId, newState }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of ChangeJobState.
        /// </summary>
        public async System.Threading.Tasks.Task<ChangeJobStateReturnCode> ChangeJobStateAsync(string jobId, ConcreteJobRequestedState newState)
        {
            var result = await SendPostRequestAsync<ChangeJobStateReturnCode, object>(EnviromentHelper.GetUri("VirtualizationServer/ChangeJobState"), new { jobId, newState });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts remoteServer bare and reads a CertificateInfo array.
        /// </summary>
        public CertificateInfo[] GetCertificates(string remoteServer)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<CertificateInfo[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetCertificates"), remoteServer));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetCertificates.
        /// </summary>
        public async System.Threading.Tasks.Task<CertificateInfo[]> GetCertificatesAsync(string remoteServer)
        {
            var result = await SendPostRequestAsync<CertificateInfo[], string>(EnviromentHelper.GetUri("VirtualizationServer/GetCertificates"), remoteServer);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call with members remoteServer, thumbprint and storagePath. The thumbprint string
        /// is sent exactly as given.
        /// </summary>
        public void SetReplicaServer(string remoteServer, string thumbprint, string storagePath)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetReplicaServer"), new { remoteServer, thumbprint, storagePath }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of SetReplicaServer.
        /// </summary>
        public async System.Threading.Tasks.Task SetReplicaServerAsync(string remoteServer, string thumbprint, string storagePath)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetReplicaServer"), new { remoteServer, thumbprint, storagePath });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Shows that the non-generic overload also takes a bare string: remoteServer is sent on
        /// its own rather than in an anonymous object.
        /// </summary>
        public void UnsetReplicaServer(string remoteServer)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/UnsetReplicaServer"), remoteServer));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of UnsetReplicaServer, with the bare server name.
        /// </summary>
        public async System.Threading.Tasks.Task UnsetReplicaServerAsync(string remoteServer)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/UnsetReplicaServer"), remoteServer);
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Posts remoteServer bare and returns the ReplicationServerInfo from the reply.
        /// </summary>
        public ReplicationServerInfo GetReplicaServer(string remoteServer)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ReplicationServerInfo, string>(EnviromentHelper.GetUri("VirtualizationServer/GetReplicaServer"), remoteServer));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetReplicaServer.
        /// </summary>
        public async System.Threading.Tasks.Task<ReplicationServerInfo> GetReplicaServerAsync(string remoteServer)
        {
            var result = await SendPostRequestAsync<ReplicationServerInfo, string>(EnviromentHelper.GetUri("VirtualizationServer/GetReplicaServer"), remoteServer);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call sending vmId, replicaServer and a VmReplication object as three members. The
        /// replication object is placed in the request by reference.
        /// </summary>
        public void EnableVmReplication(string vmId, string replicaServer, VmReplication replication)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/EnableVmReplication"), new { vmId, replicaServer, replication }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of EnableVmReplication.
        /// </summary>
        public async System.Threading.Tasks.Task EnableVmReplicationAsync(string vmId, string replicaServer, VmReplication replication)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/EnableVmReplication"), new { vmId, replicaServer, replication });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Has the same request shape as EnableVmReplication but uses the SetVmReplication path.
        /// Keep the two paths distinct, since the types do not tell them apart.
        /// </summary>
        public void SetVmReplication(string vmId, string replicaServer, VmReplication replication)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetVmReplication"), new { vmId, replicaServer, replication }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of SetVmReplication.
        /// </summary>
        public async System.Threading.Tasks.Task SetVmReplicationAsync(string vmId, string replicaServer, VmReplication replication)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetVmReplication"), new { vmId, replicaServer, replication });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// A void call with members vmId, replicaServer and localThumbprint. The only outcome a
        /// caller sees is a normal return or an exception from GetException.
        /// </summary>
        public void TestReplicationServer(string vmId, string replicaServer, string localThumbprint)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/TestReplicationServer"), new { vmId, replicaServer, localThumbprint }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of TestReplicationServer. A faulted task is the only sign of a failed test.
        /// </summary>
        public async System.Threading.Tasks.Task TestReplicationServerAsync(string vmId, string replicaServer, string localThumbprint)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/TestReplicationServer"), new { vmId, replicaServer, localThumbprint });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// A void call that sends vmId bare through the non-generic overload.
        /// </summary>
        public void StartInitialReplication(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/StartInitialReplication"), vmId));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of StartInitialReplication.
        /// </summary>
        public async System.Threading.Tasks.Task StartInitialReplicationAsync(string vmId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/StartInitialReplication"), vmId);
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Posts vmId bare and reads a VmReplication, the same type that EnableVmReplication and
        /// SetVmReplication take as their replication argument.
        /// </summary>
        public VmReplication GetReplication(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VmReplication, string>(EnviromentHelper.GetUri("VirtualizationServer/GetReplication"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetReplication.
        /// </summary>
        public async System.Threading.Tasks.Task<VmReplication> GetReplicationAsync(string vmId)
        {
            var result = await SendPostRequestAsync<VmReplication, string>(EnviromentHelper.GetUri("VirtualizationServer/GetReplication"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call with the bare vmId, the same request shape as StartInitialReplication,
        /// PauseReplication and ResumeReplication, told apart only by path.
        /// </summary>
        public void DisableVmReplication(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/DisableVmReplication"), vmId));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of DisableVmReplication.
        /// </summary>
        public async System.Threading.Tasks.Task DisableVmReplicationAsync(string vmId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/DisableVmReplication"), vmId);
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Posts vmId bare and reads a ReplicationDetailInfo, a separate type from the
        /// VmReplication that GetReplication returns.
        /// </summary>
        public ReplicationDetailInfo GetReplicationInfo(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ReplicationDetailInfo, string>(EnviromentHelper.GetUri("VirtualizationServer/GetReplicationInfo"), vmId));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetReplicationInfo.
        /// </summary>
        public async System.Threading.Tasks.Task<ReplicationDetailInfo> GetReplicationInfoAsync(string vmId)
        {
            var result = await SendPostRequestAsync<ReplicationDetailInfo, string>(EnviromentHelper.GetUri("VirtualizationServer/GetReplicationInfo"), vmId);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call with the bare vmId to the PauseReplication path.
        /// </summary>
        public void PauseReplication(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/PauseReplication"), vmId));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of PauseReplication.
        /// </summary>
        public async System.Threading.Tasks.Task PauseReplicationAsync(string vmId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/PauseReplication"), vmId);
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Matches PauseReplication in shape, but targets the ResumeReplication path.
        /// </summary>
        public void ResumeReplication(string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/ResumeReplication"), vmId));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of ResumeReplication.
        /// </summary>
        public async System.Threading.Tasks.Task ResumeReplicationAsync(string vmId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/ResumeReplication"), vmId);
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Sends the server string with its request type declared as object, not string as in the
        /// other bare-string calls, and reads a bool. Failure throws, so false comes only from the
        /// reply.
        /// </summary>
        public bool ConnectToScvmmServer(string server)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("VirtualizationServer/ConnectToScvmmServer"), server));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the same object request type argument as ConnectToScvmmServer.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ConnectToScvmmServerAsync(string server)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("VirtualizationServer/ConnectToScvmmServer"), server);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends an empty object and reads a string array from GetAvailabilitySets.
        /// </summary>
        public string[] GetAvailabilitySets()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetAvailabilitySets"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetAvailabilitySets.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetAvailabilitySetsAsync()
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetAvailabilitySets"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call with members vm and sets. The sets array is passed by reference and not
        /// checked for null or duplicates.
        /// </summary>
        public void SetAvailabilitySet(string vm, string[] sets)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetAvailabilitySet"), new { vm, sets }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of SetAvailabilitySet.
        /// </summary>
        public async System.Threading.Tasks.Task SetAvailabilitySetAsync(string vm, string[] sets)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetAvailabilitySet"), new { vm, sets });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Sends the vm string with request type object, like ConnectToScvmmServer, and reads a
        /// string array.
        /// </summary>
        public string[] GetVmAvailabilitySets(string vm)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVmAvailabilitySets"), vm));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetVmAvailabilitySets.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetVmAvailabilitySetsAsync(string vm)
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVmAvailabilitySets"), vm);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call with members customer and subnets, the latter a SubnetVlan array passed on
        /// unchanged.
        /// </summary>
        public void SetCustomerSubnets(string customer, SubnetVlan[] subnets)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetCustomerSubnets"), new { customer, subnets }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of SetCustomerSubnets.
        /// </summary>
        public async System.Threading.Tasks.Task SetCustomerSubnetsAsync(string customer, SubnetVlan[] subnets)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetCustomerSubnets"), new { customer, subnets });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Sends an empty object and reads a PortProfile array.
        /// </summary>
        public PortProfile[] GetPortProfiles()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<PortProfile[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetPortProfiles"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetPortProfiles.
        /// </summary>
        public async System.Threading.Tasks.Task<PortProfile[]> GetPortProfilesAsync()
        {
            var result = await SendPostRequestAsync<PortProfile[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetPortProfiles"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// A void call with members customer and vmId. Their order in the object follows the
        /// parameter order.
        /// </summary>
        public void SetVirtualNetwork(string customer, string vmId)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetVirtualNetwork"), new { customer, vmId }));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async form of SetVirtualNetwork.
        /// </summary>
        public async System.Threading.Tasks.Task SetVirtualNetworkAsync(string customer, string vmId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("VirtualizationServer/SetVirtualNetwork"), new { customer, vmId });
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Sends an empty object and reads a VirtualNetworkSubnets array.
        /// </summary>
        public VirtualNetworkSubnets[] GetVirtualNetworkSubnets()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualNetworkSubnets[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualNetworkSubnets"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetVirtualNetworkSubnets.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualNetworkSubnets[]> GetVirtualNetworkSubnetsAsync()
        {
            var result = await SendPostRequestAsync<VirtualNetworkSubnets[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualNetworkSubnets"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends name with request type object and reads a single VirtualNetworkSubnets rather than
        /// the array that GetVirtualNetworkSubnets returns.
        /// </summary>
        public VirtualNetworkSubnets GetVirtualNetworkSubnetsByName(string name)
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<VirtualNetworkSubnets, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualNetworkSubnetsByName"), name));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetVirtualNetworkSubnetsByName.
        /// </summary>
        public async System.Threading.Tasks.Task<VirtualNetworkSubnets> GetVirtualNetworkSubnetsByNameAsync(string name)
        {
            var result = await SendPostRequestAsync<VirtualNetworkSubnets, object>(EnviromentHelper.GetUri("VirtualizationServer/GetVirtualNetworkSubnetsByName"), name);
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends an empty object and reads a ScvmmVmTemplate array, returned as received.
        /// </summary>
        public ScvmmVmTemplate[] GetScvmmTemplates()
        {
            var result = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<ScvmmVmTemplate[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetScvmmTemplates"), new { }));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of GetScvmmTemplates, the last pair, built the same way as every other
        /// parameterless call.
        /// </summary>
        public async System.Threading.Tasks.Task<ScvmmVmTemplate[]> GetScvmmTemplatesAsync()
        {
            var result = await SendPostRequestAsync<ScvmmVmTemplate[], object>(EnviromentHelper.GetUri("VirtualizationServer/GetScvmmTemplates"), new { });
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
    }
}
