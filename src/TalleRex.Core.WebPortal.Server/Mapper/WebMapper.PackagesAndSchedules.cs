/*
 * Converts between enterprise-server objects and web-portal UI models for packages, resource
 * groups, IP addresses, services, package settings, users, public links, quotas, security reports
 * and scheduled tasks. Each partial method gets its body from the Mapperly source generator, which
 * matches properties by name; the ignore attributes list the members left out of that match.
 * Several public wrappers first call a private "Core" generated mapping and then set the ignored
 * target members by hand, passing each computed value through Safe. Each wrapper here returns null
 * for null input before any mapping runs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.PublicLinks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Passwords;
using TalleRex.Core.WebPortal.Dto.Organizations;
using System.Data;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Servers;
using Riok.Mapperly.Abstractions;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using SecureScoreInfo = TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport.SecureScoreInfo;
using SecureScoreInfoUi = TalleRex.Core.WebPortal.Dto.Reports.SecureScoreInfoUi;


namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region Package

    /// <summary>
    /// Result is renamed to Code. StatusId, ErrorCodes and BlockedResources are dropped, so the UI
    /// result carries none of them.
    /// </summary>
    [MapperIgnoreSource(nameof(PackageResult.StatusId))]
    [MapperIgnoreSource(nameof(PackageResult.ErrorCodes))]
    [MapperIgnoreSource(nameof(PackageResult.BlockedResources))]
    [MapProperty(nameof(PackageResult.Result), nameof(PackageResultUi.Code))]
    public static partial PackageResultUi? ToPackageResultUi(PackageResult? source);

    #endregion

    #region Common

    /// <summary>
    /// Nullable overload: null gives null, and any other value goes to the non-nullable overload
    /// below.
    /// </summary>
    public static string? ToStringValue(this ResourceGroupsUi? source)
        =>
            source == null
            ? null
            : ToStringValue(source.Value);

    /// <summary>
    /// Returns the value of the ResourceGroups field that has the same name as the UI member, not
    /// the member name itself. This pairs with ToResourceGroupsUi, which searches in the other
    /// direction.
    /// </summary>
    public static string? ToStringValue(this ResourceGroupsUi source)
    {
        return Construct(source);

        // Every ResourceGroupsUi member needs a same-named public static field on ResourceGroups
        // holding a non-null value. If GetField returns null or the field holds null, the call
        // throws instead of returning null.
        static string? Construct(ResourceGroupsUi src) => typeof(ResourceGroups).GetField(src.ToString())!.GetValue(null)!.ToString();
    }

    /// <summary>
    /// Inverse of ToStringValue: it turns a stored group value back into the UI member whose name
    /// matches the constant holding that value. Unknown values give null rather than throwing.
    /// </summary>
    public static ResourceGroupsUi? ToResourceGroupsUi(string? source)
    {
        return
            source == null
            ? null
            : Construct(source);

        static ResourceGroupsUi? Construct(string src)
        {
            // Both null and empty input give null, so an empty string never takes part in the
            // field search.
            if (string.IsNullOrEmpty(src)) return null;

            // IsLiteral keeps only const fields, so static readonly fields are never matched. The
            // == comparison is ordinal and case-sensitive. If two constants share a value, the
            // first one GetFields returns wins.
            var field = typeof(ResourceGroups)
                .GetFields(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(field => field.IsLiteral && field.GetValue(null)?.ToString() == src);

            // The value matches no constant on ResourceGroups.
            if (field == null) return null;

            // Without the ignoreCase argument, TryParse is case-sensitive. A constant whose name
            // has no ResourceGroupsUi member gives null.
            return Enum.TryParse<ResourceGroupsUi>(field.Name, out var e) ? e : null;
        }
    }
    
    #endregion

    #region PackageIPAddress
    
    /// <summary>
    /// Overused is left at its default for callers to compute. Default, NumberOfUsed and ItemTypeId
    /// do not reach the UI model.
    /// </summary>
    [MapperIgnoreSource(nameof(PackageIPAddress.Default))]
    [MapperIgnoreSource(nameof(PackageIPAddress.NumberOfUsed))]
    [MapperIgnoreSource(nameof(PackageIPAddress.ItemTypeId))]
    [MapperIgnoreTarget(nameof(PackageIPAddressUi.Overused))]
    public static partial PackageIPAddressUi? ToPackageIPAddressUi(PackageIPAddress? source);

    #endregion

    #region ServiceInfo

    /// <summary>
    /// ProviderLogo, RemoteDesktopAddress and GroupLocalizedName stay unset here, so callers must
    /// fill them in after mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(ServiceInfoUi.ProviderLogo))]
    [MapperIgnoreTarget(nameof(ServiceInfoUi.RemoteDesktopAddress))]
    [MapperIgnoreTarget(nameof(ServiceInfoUi.GroupLocalizedName))]
    public static partial ServiceInfoUi? ToServiceInfoUi(ServiceInfo? source);

    #endregion

    #region QuotaInfo

    /// <summary>
    /// Only properties whose names match on both types are copied.
    /// </summary>
    public static partial LicenseFileQuotaUi? ToLicenseFileQuotaUi(QuotaInfo? source);

    #endregion

    #region PackageSettings

    /// <summary>
    /// The indexer ("Item"), KeyValuePairs, ContainsKey and ToCsv are kept out of the generated
    /// mapping. The four keyed settings are skipped as targets because ToPackageSettingModel reads
    /// them through the indexer itself.
    /// </summary>
    [MapperIgnoreSource("Item")]
    [MapperIgnoreSource(nameof(PackageSettings.KeyValuePairs))]
    [MapperIgnoreSource(nameof(PackageSettings.ContainsKey))]
    [MapperIgnoreSource("ToCsv")]
    [MapperIgnoreTarget(nameof(PackageSettingModel.ChildSpacesFolder))]
    [MapperIgnoreTarget(nameof(PackageSettingModel.NameServers))]
    [MapperIgnoreTarget(nameof(PackageSettingModel.ExchangeServer))]
    [MapperIgnoreTarget(nameof(PackageSettingModel.TempDomain))]
    private static partial PackageSettingModel? ToPackageSettingModelCore(PackageSettings? source);

    /// <summary>
    /// Maps the plain properties through the Core mapping, then pulls four named entries out of the
    /// settings indexer.
    /// </summary>
    public static PackageSettingModel? ToPackageSettingModel(this PackageSettings? source)
    {
        if (source is null) return null;

        var ui = ToPackageSettingModelCore(source);

        // Each keyed value is read separately, so each one goes through its own Safe call.
        ui.ChildSpacesFolder = Safe(() => source["ChildSpacesFolder"]);
        ui.NameServers = Safe(() => source["NameServers"]);
        ui.ExchangeServer = Safe(() => source["ExchangeServer"]);
        ui.TempDomain = Safe(() => source["TempDomain"]);

        return ui;
    }

    /// <summary>
    /// Copies the remaining model properties onto an existing PackageSettings. The four keyed
    /// values and the indexer members are excluded, so this step leaves the indexer entries written
    /// by Construct untouched.
    /// </summary>
    [MapperIgnoreSource(nameof(PackageSettingModel.ChildSpacesFolder))]
    [MapperIgnoreSource(nameof(PackageSettingModel.NameServers))]
    [MapperIgnoreSource(nameof(PackageSettingModel.ExchangeServer))]
    [MapperIgnoreSource(nameof(PackageSettingModel.TempDomain))]
    [MapperIgnoreTarget("Item")]
    [MapperIgnoreTarget(nameof(PackageSettings.KeyValuePairs))]
    [MapperIgnoreTarget(nameof(PackageSettings.ContainsKey))]
    [MapperIgnoreTarget("ToCsv")]
    private static partial void FillPackageSettingsCore(PackageSettingModel source, PackageSettings target);
    
    /// <summary>
    /// Builds the target in two steps. Construct creates the object with PackageId, SettingsName
    /// and the keyed entries, and FillPackageSettingsCore then copies the other properties onto it.
    /// Construct must come first because the fill method needs an existing target.
    /// </summary>
    public static PackageSettings? ToPackageSettings(this PackageSettingModel? source)
    {
        if (source == null) return null;

        var target = Construct(source);
        
        FillPackageSettingsCore(source, target);

        return target;

        static PackageSettings Construct(PackageSettingModel src)
        {
            var packageSettings = new PackageSettings
            {
                PackageId = src.PackageId,
                SettingsName = src.SettingsName
            };
            
            // Only non-empty values are written. A null or "" setting leaves its key unset instead
            // of storing an empty entry.
            if (!string.IsNullOrEmpty(src.ChildSpacesFolder)) packageSettings["ChildSpacesFolder"] = src.ChildSpacesFolder;
            
            if (!string.IsNullOrEmpty(src.NameServers)) packageSettings["NameServers"] = src.NameServers;
            
            if (!string.IsNullOrEmpty(src.ExchangeServer)) packageSettings["ExchangeServer"] = src.ExchangeServer;
            
            if (!string.IsNullOrEmpty(src.TempDomain)) packageSettings["TempDomain"] = src.TempDomain;
            
            return packageSettings;
        }
    }

    #endregion

    #region PeerRoleTiny

    /// <summary>
    /// Copies same-named properties only.
    /// </summary>
    public static partial PeerRoleTinyUi? ToPeerRoleTinyUi(PeerRoleTiny? source);

    #endregion

    #region UserInfo

    /// <summary>
    /// UserId becomes PeerId. Email, SecondaryPhone (as Mobile) and Country (as CountryCode) go
    /// through StringAsIs. The password, peer roles, scopes, organization and primary email are
    /// never copied. Every target listed below, including DisplayName and both password fields,
    /// stays at its default.
    /// </summary>
    [MapperIgnoreSource(nameof(UserInfo.Password))]
    [MapperIgnoreSource(nameof(UserInfo.PeerRoles))]
    [MapperIgnoreSource(nameof(UserInfo.PeerScopes))]
    [MapperIgnoreSource(nameof(UserInfo.Organization))]
    [MapperIgnoreSource(nameof(UserInfo.PrimaryEmailAddress))]
    [MapProperty(nameof(UserInfo.UserId), nameof(PeerResetPasswordRequestModel.PeerId))]
    [MapProperty(nameof(UserInfo.Email), nameof(PeerResetPasswordRequestModel.Email), Use = nameof(StringAsIs))]
    [MapProperty(nameof(UserInfo.SecondaryPhone), nameof(PeerResetPasswordRequestModel.Mobile), Use = nameof(StringAsIs))]
    [MapProperty(nameof(UserInfo.Country), nameof(PeerResetPasswordRequestModel.CountryCode), Use = nameof(StringAsIs))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.MasterOrg))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.ThumbnailPhotoLocalUrl))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.ThumbnailPhotoServerUrl))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.PeerPassword))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.PeerConfirmPassword))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.DisplayName))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.CultureInfo))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.BusinessPhone))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.FirstName))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.LastName))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.Connectedto))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.OrgName))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.PeerStatus))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.ExpirationDate))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.IsExpired))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.OwnerId))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.Phone))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.Activated))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.UseGroupMemberIpLockdown))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.ImpersonationPeerEnabled))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.ShowPassword))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.MustChangePassword))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.OwnerName))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.OwnerFullName))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.CreatedBy))]
    [MapperIgnoreTarget(nameof(PeerResetPasswordRequestModel.ImpersonationHash))]
    private static partial PeerResetPasswordRequestModel? ToPeerResetPasswordRequestModelCore(UserInfo? source);
    
    /// <summary>
    /// Adds DisplayName on top of the generated mapping, which leaves that property empty.
    /// </summary>
    public static PeerResetPasswordRequestModel? ToPeerResetPasswordRequestModel(UserInfo? source)
    {
        if (source == null) return null;

        var peerResetPasswordRequestModel = ToPeerResetPasswordRequestModelCore(source);

        // C# concatenation turns null into "". For example, FirstName "Ann" with LastName "Lee"
        // gives "Ann Lee", and with a null FirstName it gives " Lee".
        peerResetPasswordRequestModel.DisplayName = Safe(()=> source.FirstName + " " + source.LastName);

        return peerResetPasswordRequestModel;
    }
    #endregion

    #region PublicLinks

    /// <summary>
    /// Error is dropped in both directions, so a round trip through the UI model loses it.
    /// </summary>
    [MapperIgnoreSource(nameof(PublicLinkTypeResponse.Error))]
    [MapperIgnoreTarget(nameof(PublicLinkTypeResponseUi.Error))]
    public static partial PublicLinkTypeResponseUi? ToPublicLinkTypeResponseUi(this PublicLinkTypeResponse? source);
    
    /// <summary>
    /// Reverse of ToPublicLinkTypeResponseUi, with the same Error exclusion.
    /// </summary>
    [MapperIgnoreSource(nameof(PublicLinkTypeResponseUi.Error))]
    [MapperIgnoreTarget(nameof(PublicLinkTypeResponse.Error))]
    public static partial PublicLinkTypeResponse? ToPublicLinkTypeResponse(PublicLinkTypeResponseUi? source);
    
    #endregion

    #region QuotaValueInfo

    /// <summary>
    /// The prefix and suffix members and Quota are filled by ToQuotaValueInfoUi instead.
    /// QuotaMultiplier and IsCloudQuota keep their defaults here.
    /// </summary>
    [MapperIgnoreSource(nameof(QuotaValueInfo.MosQuotaNamePrefix))]
    [MapperIgnoreSource(nameof(QuotaValueInfo.DisplayNameExtraSuffix))]
    [MapperIgnoreSource(nameof(QuotaValueInfo.RenewingSuffix))]
    [MapperIgnoreSource(nameof(QuotaValueInfo.Quota))]
    
    [MapperIgnoreTarget(nameof(QuotaValueInfoUi.Quota))]
    [MapperIgnoreTarget(nameof(QuotaValueInfoUi.QuotaMultiplier))]
    [MapperIgnoreTarget(nameof(QuotaValueInfoUi.IsCloudQuota))]
    private static partial QuotaValueInfoUi? ToQuotaValueInfoUiCore(QuotaValueInfo? source);
    
    /// <summary>
    /// Adds the derived quota fields on top of the generated mapping.
    /// </summary>
    public static QuotaValueInfoUi? ToQuotaValueInfoUi(this QuotaValueInfo? source)
    {
        if (source is null) return null;

        var ui = ToQuotaValueInfoUiCore(source);
        
        // MosQuotaNamePrefix is read through the type name, so it is the same for every source
        // object.
        ui.MosQuotaNamePrefix = Safe(() => QuotaValueInfo.MosQuotaNamePrefix);

        // Replace removes every occurrence of the prefix, not only a leading one. If QuotaName is
        // the prefix followed by an offer name, only the offer name reaches O365Offer. A null
        // QuotaName makes Replace throw inside the lambda passed to Safe.
        ui.DisplayNameExtraSuffix = Safe(() => new O365Offer(source.QuotaName.Replace(QuotaValueInfo.MosQuotaNamePrefix, "")).DisplayNameExtraSuffix);
        // RenewingSuffix is a static member of O365Offer, so it does not depend on the source.
        ui.RenewingSuffix = Safe(() => O365Offer.RenewingSuffix);
        // The quota enum is looked up from the stored quota name through QuotaNameMap.
        ui.Quota = Safe(() => QuotaNameMap.ToQuotaUi(source.QuotaName));
        return ui;
    }

    /// <summary>
    /// Reverse direction: QuotaNameMap turns a UI quota into its stored name.
    /// </summary>
    public static string? ToStringValue(this QuotaUi source)
    {
        return Construct(source);

        string Construct(QuotaUi src) => QuotaNameMap.ToDbName(src);
    }

    #endregion
    
    #region Security report

    /// <summary>
    /// The security-report types copy by property name only, with no ignored or renamed members.
    /// </summary>
    public static partial SecureScoreInfoUi? ToSecureScoreInfoUi(SecureScoreInfo? source);

    public static partial CustomerSnapshotReportScoresModelUi? ToCustomerSnapshotReportScoresModelUi(CustomerSnapshotReportScoresModel? source);

    public static partial IncidentsCountModelUi? ToIncidentsCountModelUi(IncidentsCountModel? source);
    

    #endregion

    #region ScheduledTask

    /// <summary>
    /// Field&lt;T&gt; unboxes exactly. ScheduleID, PackageID, UserID, LastResult and StatusID must be
    /// non-null int columns. LastResultID must be a bigint column, because an int column read as long throws
    /// InvalidCastException. NextRun and LastRun must hold DateTimeOffset, not DateTime. A missing
    /// column throws ArgumentException.
    /// </summary>
    public static ScheduledTaskRow? ToScheduledTaskRow(DataRow? src)
    =>
        src == null
           ? null
           : new ScheduledTaskRow
           {
               ScheduleId =   src.Field<int>("ScheduleID"),
               ScheduleName = src.Field<string>("ScheduleName"),
               NextRun =      src.Field<DateTimeOffset?>("NextRun"),
               LastRun =      src.Field<DateTimeOffset?>("LastRun"),
               Enabled =      src.Field<bool>("Enabled"),
               PackageId =    src.Field<int>("PackageID"),
               PackageName =  src.Field<string>("PackageName"),
               UserId =       src.Field<int>("UserID"),
               Username =     src.Field<string>("Username"),
               LastResult =   (ScheduleResultUi)src.Field<int>("LastResult"),
               Status =       (ScheduleStatusUi)src.Field<int>("StatusID"),
               ScheduleTypeId = Enum.TryParse(src.Field<string>("ScheduleTypeID"), true, out ScheduleTypeUi type) ? type : ScheduleTypeUi.Unkown,
               LastResultId = src.Field<long>("LastResultID"),
               
               EmailForSend = src.Field<string>("EmailForSend"),
               NotificationGroups = src.Field<string>("NotificationGroups"),
               TaskType = src.Field<string>("TaskType"),
               TaskId =  src.Field<string>("TaskID"),
           };

    /// <summary>
    /// Run history, ownership, notification, report and timeout fields are dropped. The UI-only
    /// recurrence and cron members below keep their defaults for other code to compute.
    /// </summary>
    [MapperIgnoreSource(nameof(ScheduleInfo.PreviousState))]
    [MapperIgnoreSource(nameof(ScheduleInfo.NotificationGroups))]
    [MapperIgnoreSource(nameof(ScheduleInfo.HasChanges))]
    [MapperIgnoreSource(nameof(ScheduleInfo.PriorityName))]
    [MapperIgnoreSource(nameof(ScheduleInfo.HistoriesNumber))]
    [MapperIgnoreSource(nameof(ScheduleInfo.NextRun))]
    [MapperIgnoreSource(nameof(ScheduleInfo.LastRun))]
    [MapperIgnoreSource(nameof(ScheduleInfo.LastResultId))]
    [MapperIgnoreSource(nameof(ScheduleInfo.PackageReportParameterId))]
    [MapperIgnoreSource(nameof(ScheduleInfo.UserId))]
    [MapperIgnoreSource(nameof(ScheduleInfo.LastResult))]
    [MapperIgnoreSource(nameof(ScheduleInfo.Status))]
    [MapperIgnoreSource(nameof(ScheduleInfo.Username))]
    [MapperIgnoreSource(nameof(ScheduleInfo.PackageName))]
    [MapperIgnoreSource(nameof(ScheduleInfo.ScheduleTaskName))]
    [MapperIgnoreSource(nameof(ScheduleInfo.SetupMonthDays))]
    [MapperIgnoreSource(nameof(ScheduleInfo.NotifyOnlyOnErrors))]
    [MapperIgnoreSource(nameof(ScheduleInfo.NotifyNever))]
    [MapperIgnoreSource(nameof(ScheduleInfo.TaskType))]
    [MapperIgnoreSource(nameof(ScheduleInfo.ReportTemplate))]
    [MapperIgnoreSource(nameof(ScheduleInfo.ReportName))]
    [MapperIgnoreSource(nameof(ScheduleInfo.RoleId))]
    [MapperIgnoreSource(nameof(ScheduleInfo.ScheduleDescription))]
    [MapperIgnoreSource(nameof(ScheduleInfo.ScheduleTimeout))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.EndDateType))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.Day))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.Month))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.DayIncludeType))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.CronExpression))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.NearestCronExpressions))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.EndDate))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.Occurrences))]
    [MapperIgnoreTarget(nameof(ScheduleInfoUi.CronExpressionChangesWarning))]
    private static partial ScheduleInfoUi? ToScheduleInfoUiCore(ScheduleInfo? source);

    /// <summary>
    /// Runs the generated mapping, then sets StartDate, which depends on the schedule type.
    /// </summary>
    public static  ScheduleInfoUi? ToScheduleInfoUi(ScheduleInfo? source)
    {
        // Null is handled here, before the Safe call reads source.
        if (source is null)
            return null;

        var ui = ToScheduleInfoUiCore(source);
        // Every schedule type except Manual keeps its stored StartTime. Manual schedules get the
        // current local time. DateTimeOffset.DateTime keeps the clock time in its stored offset
        // and does not convert it to local time.
        ui.StartDate = Safe(() => source.ScheduleType == ScheduleType.Manual ? DateTime.Now : source.StartTime.DateTime);
        
        // Callers receive StartDate as set above, whatever the generated mapping wrote.
        return ui;
    }

    /// <summary>
    /// Mirrors the ignore lists of ToScheduleInfoUiCore with source and target swapped. A
    /// ScheduleInfo built from the UI model therefore keeps defaults for NextRun, LastRun, Status,
    /// UserId and the other members listed.
    /// </summary>
    [MapperIgnoreTarget(nameof(ScheduleInfo.PreviousState))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.HasChanges))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.PriorityName))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.HistoriesNumber))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.NextRun))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.LastRun))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.LastResultId))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.PackageReportParameterId))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.UserId))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.LastResult))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.Status))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.Username))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.PackageName))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.ScheduleTaskName))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.SetupMonthDays))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.NotifyOnlyOnErrors))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.NotifyNever))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.TaskType))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.ReportTemplate))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.ReportName))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.RoleId))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.ScheduleDescription))]
    [MapperIgnoreTarget(nameof(ScheduleInfo.ScheduleTimeout))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.EndDateType))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.Day))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.Month))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.DayIncludeType))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.CronExpression))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.NearestCronExpressions))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.EndDate))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.Occurrences))]
    [MapperIgnoreSource(nameof(ScheduleInfoUi.CronExpressionChangesWarning))]
    public static partial ScheduleInfo? ToScheduleInfo(ScheduleInfoUi? source);

    /// <summary>
    /// Copies same-named properties only.
    /// </summary>
    public static partial ScheduleTaskInfoUi? ToScheduleTaskInfoUi(ScheduleTaskInfo? source);

    /// <summary>
    /// EncriptionRequired does not reach the UI model, and IsWritable keeps its default.
    /// </summary>
    [MapperIgnoreSource(nameof(ScheduleTaskParameterInfo.EncriptionRequired))]
    [MapperIgnoreTarget(nameof(ScheduleTaskParameterInfoUi.IsWritable))]
    public static partial ScheduleTaskParameterInfoUi? ToScheduleTaskParameterInfoUi(ScheduleTaskParameterInfo? source);

    /// <summary>
    /// EncriptionRequired keeps its default on the rebuilt parameter, so it is not preserved across
    /// a round trip.
    /// </summary>
    [MapperIgnoreTarget(nameof(ScheduleTaskParameterInfo.EncriptionRequired))]
    public static partial ScheduleTaskParameterInfo? ToScheduleTaskParameterInfo(ScheduleTaskParameterInfoUi? source);
    
    /// <summary>
    /// Several source members map to one UI member: Int and Number both become Integer, and Text
    /// and DateTypeString both become String. Because of that, a UI value alone cannot tell which
    /// source member it came from.
    /// </summary>
    [MapEnumValue(ScheduleTaskParameterType.Bool, ScheduleTaskParameterTypeUi.Boolean)]
    [MapEnumValue(ScheduleTaskParameterType.Int, ScheduleTaskParameterTypeUi.Integer)]
    [MapEnumValue(ScheduleTaskParameterType.Number, ScheduleTaskParameterTypeUi.Integer)]
    [MapEnumValue(ScheduleTaskParameterType.Text, ScheduleTaskParameterTypeUi.String)]
    [MapEnumValue(ScheduleTaskParameterType.DateTypeString, ScheduleTaskParameterTypeUi.String)]
    public static partial ScheduleTaskParameterTypeUi ToScheduleTaskParameterTypeUi(ScheduleTaskParameterType source);

    /// <summary>
    /// ByValue converts by the underlying number, not the member name. A value such as 3 becomes
    /// the UI member numbered 3, even if the names differ.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial ScheduleWeekDaysUi ToScheduleWeekDaysUi(ScheduleWeekDays source);
    /// <summary>
    /// Reverse of ToScheduleWeekDaysUi, also by numeric value.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial ScheduleWeekDays ToScheduleWeekDays(ScheduleWeekDaysUi source);

    #endregion

   
}
