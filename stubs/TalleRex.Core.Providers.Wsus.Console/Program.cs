// Plain stand-in of the WSUS console helper (see TalleRex.Core.Providers.Wsus.Console.csproj). WsusConsoleClient runs it
// as "<Method> <call id>" and it answers as the helper does: reads the call from <temp>/TalleRex.Core.Providers.Wsus.Console/
// <call id>/input and writes an Output (the result, or the exception met, as text) to "output" beside it. The server's
// computer groups, computers, updates and approvals are kept in a JSON file: WSUS_CONSOLE_DATA, else wsus.json beside
// the program; a new file holds WSUS's two built-in groups.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.Core.Providers.Wsus.Console.Dto;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.Providers.Wsus.Console;

internal static class Program
{
    public static int Main(string[] args)
    {
        var folder = Path.Combine(Path.GetTempPath(), "TalleRex.Core.Providers.Wsus.Console", args[1]);
        var arg = JObject.Parse(File.ReadAllText(Path.Combine(folder, "input")))["Arg"];
        object output;
        try
        {
            var server = WsusData.Load();
            output = new Output<object> { Result = server.Run(Enum.Parse<Method>(args[0]), arg) };
            server.Save();
        }
        catch (Exception e)
        {
            output = new Output<object>
            {
                Exception = new OutputException { Type = e.GetType().FullName!, Message = e.Message, StackTrace = e.StackTrace ?? "" }
            };
        }
        File.WriteAllText(Path.Combine(folder, "output"), JsonConvert.SerializeObject(output));
        return 0;
    }
}

/// <summary>What the administration API throws for an id that the server doesn't hold.</summary>
internal class WsusObjectNotFoundException(string message) : Exception(message);

/// <summary>What the administration API throws for a group name already taken under the same parent.</summary>
internal class WsusObjectAlreadyExistsException(string message) : Exception(message);

internal class Approval
{
    public Guid UpdateId { get; set; }
    public Guid TargetGroupId { get; set; }
    public bool IsApproved { get; set; }
}

internal class Update
{
    public Guid Id { get; set; }
    public string Title { get; set; } = "";
}

internal class WsusData
{
    private static readonly string FilePath = Environment.GetEnvironmentVariable("WSUS_CONSOLE_DATA")
                                              ?? Path.Combine(AppContext.BaseDirectory, "wsus.json");

    public List<ComputerTargetGroup> Groups { get; set; } = new();
    public List<ComputerTarget> Computers { get; set; } = new();
    public List<Update> Updates { get; set; } = new();
    public List<Approval> Approvals { get; set; } = new();
    public string? PurviewInfoProtectionUrl { get; set; }

    public static WsusData Load()
    {
        if (File.Exists(FilePath))
            return JsonConvert.DeserializeObject<WsusData>(File.ReadAllText(FilePath))!;
        var allComputers = new ComputerTargetGroup { Id = new("a0a08746-4dbe-4a37-9adf-9e7652c0b421"), Name = "All Computers" };
        return new WsusData
        {
            Groups = { allComputers, new() { Id = new("b73ca6ed-5727-47f3-84de-015e03f6a88a"), Name = "Unassigned Computers", ParentId = allComputers.Id } }
        };
    }

    public void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));

    public object? Run(Method method, JToken? arg)
    {
        switch (method)
        {
            case Method.IsInstalled:
                return true;
            case Method.GetComputerTargetGroups:
                return Groups;
            case Method.CreateComputerTargetGroup:
            {
                var a = arg!.ToObject<CreateComputerTargetGroupArg>()!;
                // A null parent puts the group under "All Computers", as the API's CreateComputerTargetGroup(name) does.
                var parentId = a.ParentId ?? Groups.First(g => g.ParentId == null).Id;
                Group(parentId);
                if (Groups.Any(g => g.ParentId == parentId && g.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                    throw new WsusObjectAlreadyExistsException($"A computer group named '{a.Name}' already exists.");
                var group = new ComputerTargetGroup { Id = Guid.NewGuid(), Name = a.Name, ParentId = parentId };
                Groups.Add(group);
                return group.Id;
            }
            case Method.DeleteComputerTargetGroup:
            {
                var group = Group(arg!.ToObject<Guid>());
                if (group.ParentId == null)
                    throw new InvalidOperationException("The built-in computer groups cannot be deleted.");
                var gone = new HashSet<Guid> { group.Id };
                // Child groups go with their parent.
                while (Groups.FirstOrDefault(g => g.ParentId is { } p && gone.Contains(p) && !gone.Contains(g.Id)) is { } child)
                    gone.Add(child.Id);
                Groups.RemoveAll(g => gone.Contains(g.Id));
                foreach (var computer in Computers)
                    computer.ComputerTargetGroupIds = computer.ComputerTargetGroupIds.Where(id => !gone.Contains(id)).ToArray();
                return null;
            }
            case Method.UpdateTalleRexPackages:
            {
                var log = new ExternalLog();
                foreach (var update in Updates)
                    log.Info($"Package '{update.Title}' ({update.Id}) is published.");
                return new UpdateTalleRexPackagesResult { Log = log, PurviewInfoProtectionUrl = PurviewInfoProtectionUrl };
            }
            case Method.ApproveUpdateForInstall:
            {
                var a = arg!.ToObject<ApproveUpdateForInstallArg>()!;
                if (Updates.All(u => u.Id != a.UpdateId))
                    throw new WsusObjectNotFoundException($"The update {a.UpdateId} was not found.");
                Group(a.TargetGroupId);
                Approvals.RemoveAll(x => x.UpdateId == a.UpdateId && x.TargetGroupId == a.TargetGroupId);
                Approvals.Add(new Approval { UpdateId = a.UpdateId, TargetGroupId = a.TargetGroupId, IsApproved = a.IsApproved });
                return null;
            }
            case Method.GetComputerTargets:
                return Computers;
            case Method.AddComputerTargetToGroup:
            case Method.RemoveComputerTargetFromGroup:
            {
                var a = arg!.ToObject<MoveComputerTargetArg>()!;
                Group(a.TargetGroupId);
                var computer = Computers.FirstOrDefault(c => c.Id == a.ComputerTargetId)
                               ?? throw new WsusObjectNotFoundException($"The computer {a.ComputerTargetId} was not found.");
                var ids = computer.ComputerTargetGroupIds.Where(id => id != a.TargetGroupId);
                computer.ComputerTargetGroupIds = (method == Method.AddComputerTargetToGroup ? ids.Append(a.TargetGroupId) : ids).ToArray();
                return null;
            }
            default:
                throw new NotSupportedException(method.ToString());
        }
    }

    private ComputerTargetGroup Group(Guid id) =>
        Groups.FirstOrDefault(g => g.Id == id) ?? throw new WsusObjectNotFoundException($"The computer group {id} was not found.");
}
