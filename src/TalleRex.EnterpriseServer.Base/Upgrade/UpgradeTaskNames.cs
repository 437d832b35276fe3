using System;

namespace TalleRex.EnterpriseServer.Base.Upgrade;

/// <summary>
/// The task name under which the Enterprise Server runs and logs an upgrade ("UPGRADE"), which the update dashboard
/// tells apart from the other running tasks.
/// </summary>
public static class UpgradeTaskNames
{
    public const string Upgrade = "UPGRADE";

    public static bool IsUpgradeTaskDisplayName(string taskName) => string.Equals(taskName, Upgrade, StringComparison.Ordinal);
}
