using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;

/// <summary>
/// A user reports a problem from the device's agent: the report becomes a triage bundle of the device (its complaint
/// the user's words, its requester the user's sign-in name) that the agent is asked to collect, to be diagnosed.
/// </summary>
public class DeviceProblemReportService : IDeviceProblemReportService
{
    /// <summary>One report a device at a time: a new one waits while a reported bundle is still pending for this long.</summary>
    internal static readonly TimeSpan RepeatWindow = TimeSpan.FromMinutes(15);

    private readonly EnterpriseServerContext _db;

    public DeviceProblemReportService(EnterpriseServerContext db) => _db = db;

    public async Task<DeviceProblemReportResult> ReportDeviceProblem(Guid guid, int orgItemId, string reporterEmail, string description)
    {
        var device = await _db.Device.FirstOrDefaultAsync(d => d.Guid == guid && d.ItemID == orgItemId && !d.Deleted);
        if (device == null)
            return new DeviceProblemReportResult { Message = "This computer is not registered with your organization, so the report could not be sent. Please use Get Help." };

        var since = DateTime.UtcNow - RepeatWindow;
        if (await _db.DeviceDiagnosticBundles.AnyAsync(b => b.DeviceId == device.ID && b.Status == (byte)DiagnosticBundleStatus.Pending && b.RequestedAtUtc >= since
                                                            && b.TriggerReason == ReportReason))
            return new DeviceProblemReportResult { Message = "Your earlier report is still being collected. Thank you, there is no need to send it again." };

        var text = string.IsNullOrWhiteSpace(description) ? "" : description.Trim();
        var bundle = WindowsAgentController.NewBundle(_db, device, DiagnosticCollectionProfile.Triage, true, text, null, ReportReason, null, reporterEmail);
        WindowsAgentController.Queue(_db, device, "CollectDiagnosticsCommand", new { bundle.BundleGuid, Profile = DiagnosticCollectionProfile.Triage });
        return new DeviceProblemReportResult { Message = "Thank you. Your report was sent and this computer's diagnostics are being collected for your support team." };
    }

    private const string ReportReason = "Reported by the user";
}
