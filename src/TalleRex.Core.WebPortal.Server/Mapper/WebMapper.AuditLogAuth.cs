/*
 * Converts between the server and provider models and the web portal's UI objects for asset
 * manager data, audit and execution logs, authentication results, automation clients and Azure
 * backup enums. Most methods are partial, and Mapperly generates their bodies from the attributes
 * on each one. Those attributes rename properties, leave some source members out, leave some
 * target members unset, or pair particular enum values. NotNullIfNotNull marks that a null input
 * gives a null result and a non-null input gives a non-null one. A few methods are written by
 * hand: a severity cast, an audit-row wrapper that fills in Severity after the generated copy, and
 * a generic wrapper for auth results that takes a delegate.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Riok.Mapperly.Abstractions;
using System;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    // ==================== ASSET MANAGER MAPPING ====================
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetManagerTinyTypeUi? ToAssetManagerTinyTypeUi(AssetManagerTinyType? source);
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetManagerTinyType? ToAssetManagerTinyType(AssetManagerTinyTypeUi? source);
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetManagerTinySectionUi? ToAssetManagerTinySectionUi(AssetManagerTinySection? source);
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetManagerTinySection? ToAssetManagerTinySection(AssetManagerTinySectionUi? source);
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetFiltersUi? ToAssetFiltersUi(AssetFilter? source);
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetFilter? ToAssetFilter(AssetFiltersUi? source);
    
    /// <param name="source">The source object to convert</param>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AssetsLogRow? ToAssetsLogRow(AssetsLog? source);
    
    // ==================== AUDIT LOG MAPPING ====================
    
    public static partial TalleRex.EnterpriseServer.Base.Log.AuditLogViewColumns ToAuditLogViewColumnsEs(TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogViewColumns source);

    /// <summary>
    /// The listed properties of the server-side paged filter are never assigned here, so they keep
    /// whatever the constructed object starts with. Only the remaining matching properties carry
    /// over from the UI filter.
    /// </summary>
    [MapperIgnoreTarget("ReturnCustomers")]
    [MapperIgnoreTarget("Packages")]
    [MapperIgnoreTarget("AccountFilter")]
    [MapperIgnoreTarget("SearchText")]
    [MapperIgnoreTarget("ExceededAccountStatuses")]
    [MapperIgnoreTarget("RecursiveItemDistribution")]
    [MapperIgnoreTarget("Servers")]
    [MapperIgnoreTarget("IncludePackageVdcServices")]
    [MapperIgnoreTarget("ReturnOrg")]
    [MapperIgnoreTarget("OnlyOwnersOrCustomerOrganizationUsers")]
    [MapperIgnoreTarget("xml_paging")]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial TalleRex.EnterpriseServer.Base.Log.AuditLogTablePagedFilter? ToAuditLogTablePagedFilterEs(TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogTablePagedFilter? source);
    
    /// <summary>
    /// Sorting, paging, the execution-log options, the customer organization, the packages and the
    /// three severity flags are not set on the server clear filter. A UI-side value for any of them
    /// does not reach the server through this mapping.
    /// </summary>
    [MapperIgnoreTarget("ExecutionLogDestinationInclude")]
    [MapperIgnoreTarget("SortColumn")]
    [MapperIgnoreTarget("SortDirection")]
    [MapperIgnoreTarget("PageSize")]
    [MapperIgnoreTarget("PageIndex")]
    [MapperIgnoreTarget("WithExecutionLog")]
    [MapperIgnoreTarget("CustomerOrganizationId")]
    [MapperIgnoreTarget("Packages")]
    [MapperIgnoreTarget("IsInformation")]
    [MapperIgnoreTarget("IsWarning")]
    [MapperIgnoreTarget("IsError")]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial TalleRex.EnterpriseServer.Base.Log.AuditLogClearFilter? ToAuditLogClearFilterEs(TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogClearFilter? source);
    
    /// <summary>
    /// Only the sort and paging targets are left unset here. Every other matching property of the
    /// user clear filter is copied.
    /// </summary>
    [MapperIgnoreTarget("SortColumn")]
    [MapperIgnoreTarget("SortDirection")]
    [MapperIgnoreTarget("PageSize")]
    [MapperIgnoreTarget("PageIndex")]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial TalleRex.EnterpriseServer.Base.Log.AuditLogUserClearFilter? ToAuditLogUserClearFilterEs(TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogUserClearFilter? source);
    
    /// <summary>
    /// Written by hand rather than generated. The two enums must therefore share numeric values
    /// member for member.
    /// </summary>
    public static AuditLogSeverityUi ToAuditLogSeverityUi(AuditLogSeverity source)
    {
        // A C# enum cast converts by the underlying number and does no range check. A value with
        // no UI counterpart passes through as an undefined AuditLogSeverityUi value, without any
        // exception.
        return (AuditLogSeverityUi)source;
    }
    
    /// <summary>
    /// Level, FormattedValue and IsMisformatted are not carried to the UI parameter. Only the other
    /// matching members are copied.
    /// </summary>
    [MapperIgnoreSource(nameof(ExecutionLogParameter.Level))]
    [MapperIgnoreSource(nameof(ExecutionLogParameter.FormattedValue))]
    [MapperIgnoreSource(nameof(ExecutionLogParameter.IsMisformatted))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial ExecutionLogParameterUi? ToExecutionLogParameterUi(ExecutionLogParameter? source);
    
    /// <summary>
    /// StartedAtUtc is assigned to StartedAtLocal unchanged. This mapping does no time-zone
    /// conversion, so any shift to local time has to happen elsewhere. The formatted strings and
    /// severity flags of the record are not mapped.
    /// </summary>
    [MapperIgnoreSource(nameof(ExecutionLogRecord.TextParameterSourceField))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.TextParameterSourceRecordId))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.FormattedDate))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.FormattedStackTrace))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.FormattedInformation))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.IsInformation))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.IsWarning))]
    [MapperIgnoreSource(nameof(ExecutionLogRecord.IsError))]
    [MapProperty(nameof(ExecutionLogRecord.StartedAtUtc), nameof(ExecutionLogRow.StartedAtLocal))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial ExecutionLogRow? ToExecutionLogRow(ExecutionLogRecord? source);
    
    /// <summary>
    /// The formatted output, the per-severity counts, the Stopwatch and the append-tracking members
    /// of ExecutionLog stay on the server object. The UI log receives only the remaining matching
    /// members.
    /// </summary>
    [MapperIgnoreSource(nameof(ExecutionLog.FormattedRecords))]
    [MapperIgnoreSource(nameof(ExecutionLog.InformationCount))]
    [MapperIgnoreSource(nameof(ExecutionLog.WarningCount))]
    [MapperIgnoreSource(nameof(ExecutionLog.ErrorCount))]
    [MapperIgnoreSource(nameof(ExecutionLog.Stopwatch))]
    [MapperIgnoreSource(nameof(ExecutionLog.AppendNextChanges))]
    [MapperIgnoreSource(nameof(ExecutionLog.LastAddedExecutionLogRecord))]
    [MapperIgnoreSource(nameof(ExecutionLog.Informational))]
    [MapperIgnoreSource(nameof(ExecutionLog.FormattedExceptionStackTraces))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial ExecutionLogUi? ToExecutionLogUi(ExecutionLog? source);

    /// <summary>
    /// This method is private, so callers go through ToAuditLogRow. SeverityId is skipped here
    /// because the wrapper sets Severity itself. Username is renamed to UserName, because Mapperly
    /// would not otherwise pair names that differ in case.
    /// </summary>
    [MapperIgnoreSource(nameof(LogRecord.SeverityId))]
    [MapperIgnoreSource(nameof(LogRecord.CustomerOrganizationName))]
    [MapProperty(nameof(LogRecord.Username), nameof(AuditLogRow.UserName))]
    [MapperIgnoreSource(nameof(LogRecord.FormattedStartDate))]
    [MapperIgnoreSource(nameof(LogRecord.FormattedFinishDate))]
    [MapperIgnoreSource(nameof(LogRecord.FormattedExecutionLog))]
    [MapperIgnoreSource(nameof(LogRecord.SearchRequested))]
    [return: NotNullIfNotNull(nameof(source))]
    private static partial AuditLogRow? ToAuditLogRowCore(LogRecord? source);

    /// <summary>
    /// Extension wrapper around the generated core mapping. It adds the severity, which the core
    /// mapping skips.
    /// </summary>
    public static AuditLogRow? ToAuditLogRow(this LogRecord? source)
    {
        // Returning early keeps both the core call and the severity lambda from ever seeing a null
        // source.
        if (source is null) return null;
        // The source is non-null at this point. By the NotNullIfNotNull contract the returned row
        // is non-null as well, so the next line can assign to it directly.
        var row = ToAuditLogRowCore(source);
        // The raw SeverityId is cast by number to the UI enum, inside a lambda passed to Safe,
        // instead of being mapped by the generated code.
        row.Severity = Safe(() => (AuditLogSeverityUi)source.SeverityId);
        // The row now holds the generated copy plus the severity set above.
        return row;
    }
    
    // ==================== AUTH MAPPING ====================
    
    // A login on a password past its age is signed in like Success (AuthController.Login), and the page goes on only on Success.
    [MapEnumValue(AuthResultCode.OldPasswordExpired, AuthResultCodeUi.Success)]
    public static partial AuthResultCodeUi ToAuthResultCodeUi(AuthResultCode source);
    
    /// <summary>
    /// Generic wrapper for an auth result of any payload type. The caller supplies the payload
    /// mapping, for example ToAuthResultUi, so one method serves every result type. The wrapper
    /// itself only copies IsRecaptchaRequired.
    /// </summary>
    public static AuthResultBaseUi<TDest>? ToAuthResultBaseUi<TSource, TDest>(
        this AuthResultBase<TSource>? source,
        System.Func<TSource, TDest> map)
    {
        // A null wrapper yields null, and map is not called in that case.
        if (source is null) return null;
        // map receives source.Result as it is, even when it is null. How a null payload is handled
        // therefore depends on the delegate passed in.
        return new AuthResultBaseUi<TDest> { IsRecaptchaRequired = source.IsRecaptchaRequired, Result = map(source.Result) };
    }
    
    /// <summary>
    /// The password policy, the 2FA token, the customer organization, the e-mail confirmation, the
    /// peer, the name identifier and the phone details are not copied to AuthResultUi.
    /// </summary>
    [MapperIgnoreSource(nameof(AuthResult.PasswordPolicy))]
    [MapperIgnoreSource(nameof(AuthResult.AuthToken2FA))]
    [MapperIgnoreSource(nameof(AuthResult.CustomerOrganizationId))]
    [MapperIgnoreSource(nameof(AuthResult.ConfirmEmail))]
    [MapperIgnoreSource(nameof(AuthResult.Peer))]
    [MapperIgnoreSource(nameof(AuthResult.NameIdentifier))]
    [MapperIgnoreSource(nameof(AuthResult.PhoneNumberDetails))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AuthResultUi? ToAuthResultUi(AuthResult? source);
    
    /// <summary>
    /// No attribute here, so values are paired by the mapper's configured enum strategy.
    /// </summary>
    public static partial ExternalAuthResultCodeUi ToExternalAuthResultCodeUi(ExternalAuthResultCode source);
    
    /// <summary>
    /// Plain generated copy of the matching peer properties.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial ExternalAuthResultPeerUi? ToExternalAuthResultPeerUi(ExternalAuthResultPeer? source);
    
    /// <summary>
    /// PasswordPolicy, AuthToken, NameIdentifier and ClientSecretKey are not copied to
    /// ExternalAuthResultUi.
    /// </summary>
    [MapperIgnoreSource(nameof(ExternalAuthResult.PasswordPolicy))]
    [MapperIgnoreSource(nameof(ExternalAuthResult.AuthToken))]
    [MapperIgnoreSource(nameof(ExternalAuthResult.NameIdentifier))]
    [MapperIgnoreSource(nameof(ExternalAuthResult.ClientSecretKey))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial ExternalAuthResultUi? ToExternalAuthResultUi(ExternalAuthResult? source);
    
    /// <summary>
    /// The listed internal members, including LoginEncrypted, IsAdmin, the packages, the servers
    /// and Execution, are kept off UserUi. Username is renamed to UserName, as in the audit row
    /// mapping.
    /// </summary>
    [MapperIgnoreSource(nameof(UserInfoInternal.UserIdSpecified))]
    [MapperIgnoreSource(nameof(UserInfoInternal.IsCommunityUser))]
    [MapperIgnoreSource(nameof(UserInfoInternal.LoginEncrypted))]
    [MapperIgnoreSource(nameof(UserInfoInternal.RecursiveItemDistribution))]
    [MapperIgnoreSource(nameof(UserInfoInternal.Packages))]
    [MapperIgnoreSource(nameof(UserInfoInternal.Parent))]
    [MapperIgnoreSource(nameof(UserInfoInternal.IsAdmin))]
    [MapperIgnoreSource(nameof(UserInfoInternal.ActualUserId))]
    [MapperIgnoreSource(nameof(UserInfoInternal.GroupName))]
    [MapperIgnoreSource(nameof(UserInfoInternal.Servers))]
    [MapperIgnoreSource(nameof(UserInfoInternal.ServerId))]
    [MapperIgnoreSource(nameof(UserInfoInternal.CustomerItems))]
    [MapperIgnoreSource(nameof(UserInfoInternal.PackagesCustomers))]
    [MapperIgnoreSource(nameof(UserInfoInternal.Execution))]
    [MapProperty(nameof(UserInfoInternal.Username), nameof(UserUi.UserName))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial UserUi? ToUserUi(UserInfoInternal? source);
    
    /// <summary>
    /// Generated copy of the matching properties of the reissue result.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial ReissueRestoreCodeResultUi? ToReissueRestoreCodeResultUi(ReissueRestoreCodeResult? source);
    
    /// <summary>
    /// Enum mapping with no explicit pairs, so it follows the mapper's configured strategy.
    /// </summary>
    public static partial RestorePasswordResultCodeUi ToRestorePasswordResultCodeUi(RestorePasswordResultCode source);
    
    /// <summary>
    /// UI Critical becomes server Exception. Every other value is paired by the mapper's configured
    /// enum strategy.
    /// </summary>
    [MapEnumValue(AuditLogSeverityUi.Critical, AuditLogSeverity.Exception)]
    public static partial AuditLogSeverity ToAuditLogSeverity(AuditLogSeverityUi source);
    
    /// <summary>
    /// These AuthLogin properties are never assigned from the UI login, so they keep the values the
    /// new AuthLogin starts with. Code that needs them must set them after this call.
    /// </summary>
    [MapperIgnoreTarget("PasswordPolicy")]
    [MapperIgnoreTarget("AuthToken2FA")]
    [MapperIgnoreTarget("CustomerOrganizationId")]
    [MapperIgnoreTarget("ConfirmEmail")]
    [MapperIgnoreTarget("NameIdentifier")]
    [MapperIgnoreTarget("Peer")]
    [MapperIgnoreTarget("PhoneNumberDetails")]
    [MapperIgnoreTarget("SerializedPasswordPolicyResult")]
    [MapperIgnoreTarget("Parameters")]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AuthLogin? ToAuthLogin(AuthLoginUi? source);
    
    /// <summary>
    /// Extension method. The policy object itself is not copied, and only the other matching
    /// members reach the UI result.
    /// </summary>
    [MapperIgnoreSource(nameof(InviteUserPasswordPolicyResult.PasswordPolicy))]
    [return: NotNullIfNotNull(nameof(source))]
    public static partial InviteUserPasswordPolicyResultUi? ToInviteUserPasswordPolicyResultUi(this InviteUserPasswordPolicyResult? source);
    
    // ==================== AUTOMATION INTEGRATION MAPPING ====================
    
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AutomationClientUi? ToAutomationClientUi(AutomationClient? source);
    
    /// <summary>
    /// Reverse of ToAutomationClientUi. Each matching property goes back to the server model.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AutomationClient? ToAutomationClient(AutomationClientUi? source);
    
    /// <summary>
    /// Generated copy of a redirect URI into its UI form.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AutomationClientRedirectUriUi? ToAutomationClientRedirectUriUi(AutomationClientRedirectUri? source);
    
    /// <summary>
    /// Reverse direction of the mapping above.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    public static partial AutomationClientRedirectUri? ToAutomationClientRedirectUri(AutomationClientRedirectUriUi? source);
    
    // ==================== AZURE INTEGRATION MAPPING ====================
    
    public static partial AzureBackupReplicationHealthUi ToAzureBackupReplicationHealthUi(this AzureBackupReplicationHealth source);

    /// <summary>
    /// Reverse of ToAzureBackupReplicationHealthUi. Both are extension methods with no explicit
    /// strategy attribute.
    /// </summary>
    public static partial AzureBackupReplicationHealth ToAzureBackupReplicationHealth(this AzureBackupReplicationHealthUi source);

    /// <summary>
    /// ByValue pairs members by their numeric value, not by name. Renumbering either enum changes
    /// which member a value maps to.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial AzureBackupStatusUi ToAzureBackupStatusUi(this AzureBackupStatus source);

    /// <summary>
    /// Reverse of the mapping above, also by numeric value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial AzureBackupStatus ToAzureBackupStatus(this AzureBackupStatusUi source);

    /// <summary>
    /// Pairs protected item types by numeric value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial AzureProtectedItemTypeUi ToAzureProtectedItemTypeUi(this AzureProtectedItemType source);

    /// <summary>
    /// Reverse of ToAzureProtectedItemTypeUi, by numeric value. The two enums must keep the same
    /// numbers for the mappings to round-trip.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial AzureProtectedItemType ToAzureProtectedItemType(this AzureProtectedItemTypeUi source);
}
