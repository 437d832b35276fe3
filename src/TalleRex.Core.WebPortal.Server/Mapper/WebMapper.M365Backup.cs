/*
 * Converts backend Microsoft 365 backup, Microsoft 365 group and bot MCP server policy objects
 * into UI DTOs, and for a few types back again. It uses Mapperly, which generates the bodies of
 * the partial methods at build time by matching property names. Three conversions (app info, app
 * status and takeover result) are hand-written wrappers. Each returns null for null input, lets a
 * private generated Core method copy the other members, then sets the enum-valued Status or Stage
 * as a string through Safe.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using Riok.Mapperly.Abstractions;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
  public static partial class WebMapper
  {
    // Bot options
    public static partial McpServerPolicyUi? ToMcpServerPolicyUi(this McpServerPolicyOptions? source);

    /// <summary>
    /// Only MCP server policies and Microsoft 365 groups map in both directions; every backup type
    /// maps one way, to its UI form.
    /// </summary>
    public static partial McpServerPolicyOptions? ToMcpServerPolicyOptions(this McpServerPolicyUi? source);

    /// <summary>
    /// Unlike the policy-level mappers this is not an extension method, but Mapperly can still use
    /// it for nested items whose types match.
    /// </summary>
    public static partial McpServerItemUi? ToMcpServerItemUi(McpServerPolicyItem? source);

    public static partial McpServerPolicyItem? ToMcpServerPolicyItem(McpServerItemUi? source);

    // Organization Microsoft365
    public static partial Microsoft365GroupUi? ToMicrosoft365GroupUi(this Microsoft365Group? source);

    public static partial Microsoft365Group? ToMicrosoft365Group(this Microsoft365GroupUi? source);

    // Organization Microsoft365 Backup

    private static partial M365BackupServiceAppInfoUi? ToM365BackupServiceAppInfoUiCore(M365BackupServiceAppInfo? source);

    [MapProperty(nameof(M365BackupServiceAppInfo.Status), nameof(M365BackupServiceAppInfoUi.Status))]
    public static M365BackupServiceAppInfoUi? ToM365BackupServiceAppInfoUi(M365BackupServiceAppInfo? source)
    {
      // Returning early means the generated Core mapper and the lambda below only ever see a
      // non-null source.
      if (source is null) return null;
      // The Core method is private, so callers must go through this wrapper and always get the
      // Status value written afterwards.
      var result = ToM365BackupServiceAppInfoUiCore(source);
      // Status becomes the enum member's name text, so a member named Active becomes "Active"; the
      // conversion runs inside Safe rather than directly.
      result.Status = Safe(() => source.Status.ToString());
      return result;
    }

    private static partial M365BackupServiceAppStatusUi? ToM365BackupServiceAppStatusUiCore(M365BackupServiceAppStatus? source);

    [MapProperty(nameof(M365BackupServiceAppStatus.Status), nameof(M365BackupServiceAppStatusUi.Status))]
    public static M365BackupServiceAppStatusUi? ToM365BackupServiceAppStatusUi(M365BackupServiceAppStatus? source)
    {
      if (source is null) return null;
      var result = ToM365BackupServiceAppStatusUiCore(source);
      // Uses the same pattern as the app info wrapper: a generated copy first, then the enum
      // Status as name text through Safe.
      result.Status = Safe(() => source.Status.ToString());
      return result;
    }

    public static partial M365BackupInclusionRuleUi? ToM365BackupInclusionRuleUi(M365BackupInclusionRule? source);

    public static partial M365BackupProtectionPolicyUi? ToM365BackupProtectionPolicyUi(M365BackupProtectionPolicy? source);

    public static partial M365BackupProtectionOverviewUi? ToM365BackupProtectionOverviewUi(M365BackupProtectionOverview? source);

    private static partial M365BackupTakeoverResultUi? ToM365BackupTakeoverResultUiCore(M365BackupTakeoverResult? source);

    [MapProperty(nameof(M365BackupTakeoverResult.Stage), nameof(M365BackupTakeoverResultUi.Stage))]
    public static M365BackupTakeoverResultUi? ToM365BackupTakeoverResultUi(M365BackupTakeoverResult? source)
    {
      if (source is null) return null;
      var result = ToM365BackupTakeoverResultUiCore(source);
      // Stage is rewritten the same way, as the enum member's name via Safe, after the generated
      // copy.
      result.Stage = Safe(() => source.Stage.ToString());
      return result;
    }

    public static partial M365BackupProtectionUnitUi? ToM365BackupProtectionUnitUi(M365BackupProtectionUnit? source);

    public static partial M365BackupProtectionUnitListUi? ToM365BackupProtectionUnitListUi(M365BackupProtectionUnitList? source);

    public static partial M365BackupRestorePointUi? ToM365BackupRestorePointUi(M365BackupRestorePoint? source);

    public static partial M365BackupRestorePointSearchUi? ToM365BackupRestorePointSearchUi(M365BackupRestorePointSearch? source);

    public static partial M365BackupRestoreArtifactUi? ToM365BackupRestoreArtifactUi(M365BackupRestoreArtifact? source);

    public static partial M365BackupRestoreSessionUi? ToM365BackupRestoreSessionUi(M365BackupRestoreSession? source);

    public static partial M365BackupRestoreSessionListUi? ToM365BackupRestoreSessionListUi(M365BackupRestoreSessionList? source);

    public static partial M365BackupUnitChangeUi? ToM365BackupUnitChangeUi(M365BackupUnitChange? source);

    /// <summary>
    /// Like every bodiless partial declaration here, this one-way mapping gets its body from
    /// Mapperly.
    /// </summary>
    public static partial M365BackupPolicyChangeResultUi? ToM365BackupPolicyChangeResultUi(M365BackupPolicyChangeResult? source);
  }
}
