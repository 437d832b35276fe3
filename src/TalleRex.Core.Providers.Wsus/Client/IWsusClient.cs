/*
 * Declares the operations on WSUS computer target groups, computer targets, update approvals and
 * package updates. WsusConsoleClient implements each one by handing it to a separate console
 * process.
 */
using TalleRex.Core.Providers.Wsus.Console.Dto;

namespace TalleRex.Core.Providers.Wsus.Client;

public interface IWsusClient
{
    bool IsInstalled();

    ComputerTargetGroup[] GetComputerTargetGroups();

    Guid CreateComputerTargetGroup(string name, Guid? parentId);

    void DeleteComputerTargetGroup(Guid id);

    UpdateTalleRexPackagesResult UpdateTalleRexPackages();

    void ApproveUpdateForInstall(Guid updateId, Guid targetGroupId, bool isApproved);

    ComputerTarget[] GetComputerTargets();

    void AddComputerTargetToGroup(Guid targetGroupId, string computerTargetId);

    void RemoveComputerTargetFromGroup(Guid targetGroupId, string computerTargetId);
}
