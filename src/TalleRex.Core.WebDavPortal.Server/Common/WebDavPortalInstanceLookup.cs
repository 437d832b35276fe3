/*
 * Identifies the running machine and looks up its WebDavPortalInstances rows. GetMachineIdentity
 * supplies the name, GUID and SID. FindCandidateRowsAsync loads the rows matching any of these,
 * newest RegisteredUtc first, and PickThisMachine then chooses one by priority: name, then GUID,
 * then SID.
 */
using TalleRex.Base.OS;
using TalleRex.Base.OS.Contracts;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.Core.WebDavPortal.Server.Common;

internal static class WebDavPortalInstanceLookup
{
    /// <summary>
    /// If the GUID read throws, including on a failed cast, it becomes null. Matching then relies
    /// on name and SID, and the SID is null when the OS object is not the local Windows type.
    /// </summary>
    public static (string MachineName, Guid? MachineGuid, string MachineSid) GetMachineIdentity()
    {
        Guid? machineGuid;

        try
        {
            machineGuid = ((ILocalWindowsOperatingSystem)Runtime.OS).GetMachineGuid();
        }
        catch
        {
            machineGuid = null;
        }

        return (
            Environment.MachineName,
            machineGuid,
            (Runtime.OS as ILocalWindowsOperatingSystem)?.GetMachineSid()
        );
    }

    /// <summary>
    /// When machineGuid or machineSid is null, that clause is false for every row, so rows with a
    /// null column never match through it.
    /// </summary>
    public static async Task<List<WebDavPortalInstancesEntity>> FindCandidateRowsAsync(
        EnterpriseServerContext db,
        string machineName,
        Guid? machineGuid,
        string? machineSid,
        CancellationToken cancellationToken) =>
        await db.WebDavPortalInstances
            .Where(x =>
                x.MachineName == machineName ||
                (machineGuid != null && x.MachineGuid == machineGuid) ||
                (machineSid != null && x.MachineSid == machineSid))
            .OrderByDescending(x => x.RegisteredUtc)
            .ToListAsync(cancellationToken);

    /// <summary>
    /// A name match wins even over a newer row that matches only by GUID. Within a tier the first
    /// row wins, which is the newest when the rows come from FindCandidateRowsAsync. An empty
    /// collection gives null.
    /// </summary>
    public static WebDavPortalInstancesEntity? PickThisMachine(
        IReadOnlyCollection<WebDavPortalInstancesEntity> rows,
        string machineName,
        Guid? machineGuid,
        string? machineSid) =>
        rows.FirstOrDefault(x => x.MachineName == machineName) ??
        rows.FirstOrDefault(x => machineGuid.HasValue && x.MachineGuid == machineGuid) ??
        rows.FirstOrDefault(x => machineSid != null && x.MachineSid == machineSid);
}
