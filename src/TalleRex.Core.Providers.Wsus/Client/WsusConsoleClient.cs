/*
 * Implements IWsusClient by running each operation in a console executable that sits beside this
 * assembly. Every public method calls Execute, which writes the method, argument and a fresh id as
 * JSON to an input file in a per-call temp directory. It then starts the executable with the
 * method and id, waits for it to exit and reads a JSON output file from that directory. A reported
 * exception is rethrown as WsusConsoleClientException; otherwise the result is returned, and the
 * directory is always removed.
 */
using System.Diagnostics;
using System.Reflection;
using TalleRex.Core.Providers.Wsus.Console.Dto;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.Wsus.Client;

public class WsusConsoleClient : IWsusClient
{
    public void ApproveUpdateForInstall(Guid updateId, Guid targetGroupId, bool isApproved)
    {
        // VoidType as the output type marks calls whose result is discarded.
        Execute<ApproveUpdateForInstallArg, VoidType>(Method.ApproveUpdateForInstall,
            new ApproveUpdateForInstallArg
            {
                UpdateId = updateId, TargetGroupId = targetGroupId, IsApproved = isApproved
            });
    }

    public Guid CreateComputerTargetGroup(string name, Guid? parentId)
    {
        return Execute<CreateComputerTargetGroupArg, Guid>(Method.CreateComputerTargetGroup,
            new CreateComputerTargetGroupArg { Name = name, ParentId = parentId });
    }

    public void DeleteComputerTargetGroup(Guid id)
    {
        Execute<Guid, VoidType>(Method.DeleteComputerTargetGroup, id);
    }

    public ComputerTargetGroup[] GetComputerTargetGroups()
    {
        // Calls that take no input pass null as a VoidType argument, so the serialized input holds
        // a null Arg.
        return Execute<VoidType, ComputerTargetGroup[]>(Method.GetComputerTargetGroups, null);
    }

    public bool IsInstalled()
    {
        return Execute<VoidType, bool>(Method.IsInstalled, null);
    }

    public UpdateTalleRexPackagesResult UpdateTalleRexPackages()
    {
        return Execute<VoidType, UpdateTalleRexPackagesResult>(Method.UpdateTalleRexPackages, null);
    }

    public ComputerTarget[] GetComputerTargets()
    {
        return Execute<VoidType, ComputerTarget[]>(Method.GetComputerTargets, null);
    }

    public void AddComputerTargetToGroup(Guid targetGroupId, string computerTargetId)
    {
        Execute<MoveComputerTargetArg, VoidType>(Method.AddComputerTargetToGroup,
            new MoveComputerTargetArg { TargetGroupId = targetGroupId, ComputerTargetId = computerTargetId });
    }

    public void RemoveComputerTargetFromGroup(Guid targetGroupId, string computerTargetId)
    {
        Execute<MoveComputerTargetArg, VoidType>(Method.RemoveComputerTargetFromGroup,
            new MoveComputerTargetArg { TargetGroupId = targetGroupId, ComputerTargetId = computerTargetId });
    }

    private static TOutput Execute<TInput, TOutput>(Method method, TInput arg)
    {
        var input = new Input<TInput>
        {
            Arg = arg,
            Id = Guid.NewGuid(),
            Method = method
        };

        var inputId = input.Id.ToString();
        // The directory is named after the per-call Guid, so concurrent calls never share input or
        // output files. The console gets the same id as its second argument so it can find them.
        var workingDirectory = Path.Combine(Path.GetTempPath(), "TalleRex.Core.Providers.Wsus.Console", inputId);

        Directory.CreateDirectory(workingDirectory);

        try
        {
            var inputJsonFileName = Path.Combine(workingDirectory, "input");

            File.WriteAllText(inputJsonFileName, JsonConvert.SerializeObject(input));

            using var process = Process.Start(new ProcessStartInfo(Path.Combine(
                    Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!,
                    "TalleRex.Core.Providers.Wsus.Console.exe"))
                { Arguments = $"{method} {inputId}", CreateNoWindow = true });
            // The exit code is not checked: success or failure comes only from the output file. If
            // no output was written, the read below throws, and the finally block still deletes
            // the directory.
            process!.WaitForExit();

            var output = JsonConvert.DeserializeObject<Output<TOutput>>(
                File.ReadAllText(Path.Combine(workingDirectory, "output")));

            return output.Exception != null
                ? throw new WsusConsoleClientException(output.Exception.Type, output.Exception.Message,
                    output.Exception.StackTrace)
                : output.Result;
        }
        finally
        {
            Directory.Delete(workingDirectory, true);
        }
    }
}
