/*
 * Converts check-in, time-off, Chocolatey feed and cloud agreement records between server-side
 * types and portal DTOs, with one static method per direction. Each object mapping returns null
 * for null input; otherwise it builds a fresh target and copies members one at a time. Some
 * mappings are split in two: a private Core method copies the plain members, and a public wrapper
 * then adds one value computed from the source through Safe. Nested objects and status values go
 * through sibling methods in this class. A closing block of small private helpers converts arrays
 * element by element and turns nullable enums into plain ones.
 */
using System;
using System.Linq;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn.Pto;
using TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;
using TalleRex.Core.WebPortal.Dto.CloudAgreement;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement; // For CloudAgreementAcceptance and CloudAgreementModel


using System.ComponentModel;
using Microsoft.AspNetCore.Builder;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using Microsoft.AspNetCore.Http.Features;
using TalleRex.Core.WebPortal.Dto;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography;
using System.Security.Policy;

using TalleRex.Base;
using TalleRex.EnterpriseServer.Base;

using System.Text.Encodings.Web;
using TalleRex.Base.Access;
using System.Diagnostics.CodeAnalysis;


using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Copies the plain day-summary members one to one. Status is routed through StringAsIs and
        /// EntryPoints through AsAutoMapper473. DayOfWeekName is left unset here, because the
        /// public wrapper fills it after this returns.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        private static global::TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalDaySummaryUi? ToCheckInApprovalDaySummaryUiCore(global::TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalDaySummary? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalDaySummaryUi();
            target.Date = source.Date;
            target.DayOfWeek = source.DayOfWeek;
            target.TotalHours = source.TotalHours;
            target.HasPendingApproval = source.HasPendingApproval;
            target.Status = StringAsIs(source.Status);
            target.EntryCount = source.EntryCount;
            target.EntryPoints = AsAutoMapper473(source.EntryPoints);
            return target;
        }

        /// <summary>
        /// The null check is repeated here because the Core method returns null for null input, and
        /// the assignment below would then dereference a null target. For non-null input the result
        /// is the Core copy plus DayOfWeekName.
        /// </summary>
        public static global::TalleRex.Core.WebPortal.Dto.CheckIn.CheckInApprovalDaySummaryUi? ToCheckInApprovalDaySummaryUi(global::TalleRex.EnterpriseServer.Base.CheckIn.CheckInApprovalDaySummary? source)
        {
            if (source is null) return default;
            var target = ToCheckInApprovalDaySummaryUiCore(source);
            var src = source;
            // The source is captured by the lambda handed to Safe, so the DayOfWeek to string
            // conversion runs inside Safe rather than directly in this method.
            target.DayOfWeekName = Safe(() => src.DayOfWeek.ToString());
            return target;
        }

        /// <summary>
        /// Carries only who approved the week and when. Any other member of WeekApprovalInfoUi
        /// keeps the value a new instance starts with.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.CheckIn.WeekApprovalInfoUi? ToWeekApprovalInfoUi(global::TalleRex.EnterpriseServer.Base.CheckIn.WeekApprovalInfo? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.CheckIn.WeekApprovalInfoUi();
            target.ApprovedBy = source.ApprovedBy;
            target.ApprovedDate = source.ApprovedDate;
            return target;
        }

        /// <summary>
        /// Turns the server's lock-week validation into the portal result type under a different
        /// name. The acknowledgment flag, message and both utilization rates are copied unchanged,
        /// so a required rate and a current rate arrive exactly as computed on the server.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.CheckIn.LockWeekValidationResult? ToLockWeekValidationResult(global::TalleRex.EnterpriseServer.Base.CheckIn.LockWeekValidation? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.CheckIn.LockWeekValidationResult();
            target.RequiresUtilizationAcknowledgment = source.RequiresUtilizationAcknowledgment;
            target.Message = source.Message;
            target.MinUtilizationRate = source.MinUtilizationRate;
            target.CurrentUtilizationRate = source.CurrentUtilizationRate;
            return target;
        }

        /// <summary>
        /// An extension method that maps the portal's LockWeekRequest onto the server type of the
        /// same name in another namespace. Only the week date and the low-utilization
        /// acknowledgment flag are carried across.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.CheckIn.LockWeekRequest? ToLockWeekRequest(this global::TalleRex.Core.WebPortal.Dto.CheckIn.LockWeekRequest? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.EnterpriseServer.Base.CheckIn.LockWeekRequest();
            target.WeekDate = source.WeekDate;
            target.AcknowledgeLowUtilization = source.AcknowledgeLowUtilization;
            return target;
        }

        /// <summary>
        /// Copies every PTO request member except the user's full name, which the public wrapper
        /// below derives from the first and last names.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        private static global::TalleRex.Core.WebPortal.Dto.CheckIn.Pto.PtoRequestUi? ToPtoRequestUiCore(global::TalleRex.EnterpriseServer.Base.CheckIn.PtoRequest? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.CheckIn.Pto.PtoRequestUi();
            target.Id = source.Id;
            target.UserId = source.UserId;
            target.DateFrom = source.DateFrom;
            target.DateTo = source.DateTo;
            target.Reason = source.Reason;
            // The enum cast keeps the underlying number. A status with no matching member in
            // PtoRequestStatusUi still passes through as that number instead of failing. The
            // mapping is meaningful only while both enums give the same number to the same state.
            target.Status = (global::TalleRex.Core.WebPortal.Dto.CheckIn.Pto.PtoRequestStatusUi)(source.Status);
            target.CreatedDate = source.CreatedDate;
            target.UpdatedDate = source.UpdatedDate;
            target.ApprovedBy = source.ApprovedBy;
            target.ApprovedByFullName = source.ApprovedByFullName;
            target.ApprovedDate = source.ApprovedDate;
            target.Comment = source.Comment;
            target.OnCallSwapArrangement = source.OnCallSwapArrangement;
            return target;
        }

        /// <summary>
        /// An extension method that reuses the Core copy and then adds UserFullName. For null input
        /// it returns null before the wrapper touches the target.
        /// </summary>
        public static global::TalleRex.Core.WebPortal.Dto.CheckIn.Pto.PtoRequestUi? ToPtoRequestUi(this global::TalleRex.EnterpriseServer.Base.CheckIn.PtoRequest? source)
        {
            if (source is null) return default;
            var target = ToPtoRequestUiCore(source);
            var src = source;
            // C# string concatenation treats null as empty. With first name "A" and last name "B"
            // this yields "A B". With a null first name and last name "B" it yields " B", keeping
            // the leading space.
            target.UserFullName = Safe(() => src.UserFirstName + " " + src.UserLastName);
            return target;
        }

        /// <summary>
        /// Builds a new server PtoRequest from the create DTO using just four members: both dates,
        /// the reason and the on-call swap arrangement. Id, Status and the approval members remain
        /// whatever a newly constructed PtoRequest holds.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.CheckIn.PtoRequest? ToPtoRequest(this global::TalleRex.Core.WebPortal.Dto.CheckIn.Pto.PtoRequestCreateUi? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.EnterpriseServer.Base.CheckIn.PtoRequest();
            // Both dates pass through DateTimeOrDefault before they are stored, rather than being
            // assigned directly.
            target.DateFrom = DateTimeOrDefault(source.DateFrom);
            target.DateTo = DateTimeOrDefault(source.DateTo);
            target.Reason = source.Reason;
            target.OnCallSwapArrangement = source.OnCallSwapArrangement;
            return target;
        }

        #region Chocolatey Feeds
        /// <summary>
        /// Maps a feed source for the settings UI, copying id, name and URL as they are.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoSourceUi? ToChocoSourceUi(global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoSourceUi();
            target.Id = source.Id;
            target.Name = source.Name;
            target.Url = source.Url;
            // This is a numeric enum cast. The source's status number is reinterpreted as
            // ChocoSourceStatusUi without any range check.
            target.Status = (global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoSourceStatusUi)(source.Status);
            return target;
        }

        /// <summary>
        /// The reverse of ToChocoSourceUi, copying the same four members back onto a new
        /// ChocoSource.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource? ToChocoSource(global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoSourceUi? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoSource();
            target.Id = source.Id;
            target.Name = source.Name;
            target.Url = source.Url;
            // Also a numeric cast. The UI status number is stored as the ChocoPackageStatus type
            // that the Status member of ChocoSource takes.
            target.Status = (global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus)(source.Status);
            return target;
        }

        /// <summary>
        /// Maps a package together with its owning source. Both SourceId and the nested Source
        /// object are copied, so the UI gets the id even when the Source object is absent.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoPackageUi? ToChocoPackageUi(global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackage? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoPackageUi();
            target.Id = source.Id;
            target.Name = source.Name;
            target.Title = source.Title;
            target.Version = source.Version;
            target.PublishedDate = source.PublishedDate;
            target.Description = source.Description;
            // Goes through the shared converter below, so package status mapping stays in one
            // place for both directions.
            target.Status = ToChocoPackageStatusUi(source.Status);
            target.SourceId = source.SourceId;
            // ToChocoSourceUi returns null for a null Source, so a package without a loaded source
            // keeps Source null while SourceId is still set.
            target.Source = ToChocoSourceUi(source.Source);
            return target;
        }

        /// <summary>
        /// The reverse of ToChocoPackageUi. It copies the same members and converts the status and
        /// the nested source with the matching reverse methods.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackage? ToChocoPackage(global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoPackageUi? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackage();
            target.Id = source.Id;
            target.Name = source.Name;
            target.Title = source.Title;
            target.Version = source.Version;
            target.PublishedDate = source.PublishedDate;
            target.Description = source.Description;
            target.Status = ToChocoPackageStatus(source.Status);
            target.SourceId = source.SourceId;
            target.Source = ToChocoSource(source.Source);
            return target;
        }

        #region converter
        /// <summary>
        /// A plain numeric cast with no range check. For example, a status stored as 7 becomes
        /// ChocoPackageStatusUi 7 whether or not that enum names such a member.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoPackageStatusUi ToChocoPackageStatusUi(global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus source)
        {
            return (global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoPackageStatusUi)source;
        }

        /// <summary>
        /// The inverse numeric cast of ToChocoPackageStatusUi. Because both directions cast the
        /// same number, a value that goes out and back returns unchanged.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus ToChocoPackageStatus(global::TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds.ChocoPackageStatusUi source)
        {
            return (global::TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey.ChocoPackageStatus)source;
        }
        #endregion
        #endregion

        #region Cloud Agreement
        /// <summary>
        /// Copies all eight acceptance members, from id and flag through contact details, the IP
        /// and the UTC agreement date. The reverse method below copies the same list.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.CloudAgreement.CloudAgreementAcceptanceDto? ToCloudAgreementAcceptanceDto(global::TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement.CloudAgreementAcceptance? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.CloudAgreement.CloudAgreementAcceptanceDto();
            target.Id = source.Id;
            target.Accepted = source.Accepted;
            target.FirstName = source.FirstName;
            target.LastName = source.LastName;
            target.Email = source.Email;
            target.Phone = source.Phone;
            target.Ip = source.Ip;
            target.DateAgreedUtc = source.DateAgreedUtc;
            return target;
        }

        /// <summary>
        /// The mirror of ToCloudAgreementAcceptanceDto. Since both directions copy the same eight
        /// members, a round trip leaves them as they were.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement.CloudAgreementAcceptance? ToCloudAgreementAcceptance(global::TalleRex.Core.WebPortal.Dto.CloudAgreement.CloudAgreementAcceptanceDto? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement.CloudAgreementAcceptance();
            target.Id = source.Id;
            target.Accepted = source.Accepted;
            target.FirstName = source.FirstName;
            target.LastName = source.LastName;
            target.Email = source.Email;
            target.Phone = source.Phone;
            target.Ip = source.Ip;
            target.DateAgreedUtc = source.DateAgreedUtc;
            return target;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.CloudAgreement.CloudAgreementModelDto? ToCloudAgreementModelDto(global::TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement.CloudAgreementModel? source)
        {
            // Builds the agreement view model: the key and message are copied, the PDF location is
            // turned from a string into a Uri, and the acceptance record is mapped through its own
            // method.
            if (source is null) return default;
            var target = new global::TalleRex.Core.WebPortal.Dto.CloudAgreement.CloudAgreementModelDto();
            target.AntiForgeryKey = source.AntiForgeryKey;
            target.AgreementMessage = source.AgreementMessage;
            // A null string is kept as a null Uri. A non-null string goes to the Uri constructor,
            // which throws UriFormatException when the string is not an absolute URI, so a
            // malformed or relative stored value makes the whole mapping fail.
            if (source.AgreementPdfUrl != null)
            {
                target.AgreementPdfUrl = new global::System.Uri(source.AgreementPdfUrl);
            }
            else
            {
                target.AgreementPdfUrl = null;
            }
            // ToCloudAgreementAcceptanceDto returns null for null, so a model with no acceptance
            // yet keeps Acceptance null.
            target.Acceptance = ToCloudAgreementAcceptanceDto(source.Acceptance);
            return target;
        }

        /// <summary>
        /// The reverse of ToCloudAgreementModelDto: a Uri becomes a string again, and the nested
        /// acceptance is mapped back.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement.CloudAgreementModel? ToCloudAgreementModel(global::TalleRex.Core.WebPortal.Dto.CloudAgreement.CloudAgreementModelDto? source)
        {
            if (source is null) return default;
            var target = new global::TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement.CloudAgreementModel();
            target.AntiForgeryKey = source.AntiForgeryKey;
            target.AgreementMessage = source.AgreementMessage;
            if (source.AgreementPdfUrl != null)
            {
                // Uri.ToString gives the Uri's canonical, unescaped form, so the string stored
                // here can differ in letter case or escaping from the text the Uri was built from.
                target.AgreementPdfUrl = source.AgreementPdfUrl.ToString();
            }
            else
            {
                target.AgreementPdfUrl = null;
            }
            target.Acceptance = ToCloudAgreementAcceptance(source.Acceptance);
            return target;
        }
        #endregion

        #region AutoMapper 2.x compatibility methods

        /// <summary>
        /// A null input becomes default of the server enum, which is the member with numeric value
        /// zero, so null and that member can no longer be told apart after mapping. Non-null values
        /// are converted by MapEnum.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionSubStatus AsAutoMapper1(System.Nullable<TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionSubStatusUi> pSource)
        {
            if (pSource != null)
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.AssetManager.AssetDispositionSubStatus>(pSource.Value);
            }
            return default;
        }

        /// <summary>
        /// A null array becomes an empty array, never null, so null on input comes back empty.
        /// Otherwise each element goes through ToAzureRecoveryPoint, and the result keeps the
        /// input's length and order.
        /// </summary>
        private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint[] AsAutoMapper2(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointUi[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToAzureRecoveryPoint(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint>();
        }

        /// <summary>
        /// Performs the same conversion as AsAutoMapper2: recovery points element by element, with
        /// null mapped to an empty array.
        /// </summary>
        private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint[] AsAutoMapper3(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointUi[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToAzureRecoveryPoint(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint>();
        }

        /// <summary>
        /// Converts SQL backup entries one by one with ToSqlBackup, keeping their order. A null
        /// array yields an empty one.
        /// </summary>
        private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup[] AsAutoMapper4(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupUi[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToSqlBackup(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup>();
        }

        /// <summary>
        /// Performs the same conversion as AsAutoMapper4, with the same empty-array result for null
        /// input.
        /// </summary>
        private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup[] AsAutoMapper5(TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupUi[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToSqlBackup(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup>();
        }

        /// <summary>
        /// Turns documentation tags into archived asset tags through ToArchivedAssetTags, one
        /// element each, keeping their order. A null array yields an empty one.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetTags[] AsAutoMapper6(TalleRex.Core.WebPortal.Dto.Documentation.DocTag[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToArchivedAssetTags(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetTags>();
        }

        /// <summary>
        /// Performs the same tag conversion as AsAutoMapper6 under a separate name.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetTags[] AsAutoMapper7(TalleRex.Core.WebPortal.Dto.Documentation.DocTag[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToArchivedAssetTags(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.EnterpriseServer.Base.AssetManager.ArchivedAssetTags>();
        }

        /// <summary>
        /// Maps each documentation tag to a TaggedItem with ToTaggedItem, keeping count and order.
        /// A null array yields an empty one.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] AsAutoMapper8(TalleRex.Core.WebPortal.Dto.Documentation.DocTag[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToTaggedItem(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem>();
        }

        /// <summary>
        /// Performs the same conversion as AsAutoMapper8, with null mapped to an empty TaggedItem
        /// array.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem[] AsAutoMapper9(TalleRex.Core.WebPortal.Dto.Documentation.DocTag[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToTaggedItem(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem>();
        }

        /// <summary>
        /// A null bank account type becomes the server enum's zero-valued member. Any other value
        /// is converted by MapEnum.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfileBankAccountType AsAutoMapper10(System.Nullable<TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients.CustomerPaymentProfileBankAccountTypeUi> pSource)
        {
            if (pSource != null)
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfileBankAccountType>(pSource.Value);
            }
            return default;
        }

        /// <summary>
        /// Treats a nullable payment profile type like the other enum helpers: null gives the
        /// zero-valued member, and other values go through MapEnum.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfileType AsAutoMapper11(System.Nullable<TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients.CustomerPaymentProfileTypeUi> pSource)
        {
            if (pSource != null)
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfileType>(pSource.Value);
            }
            return default;
        }

        /// <summary>
        /// Converts payment profiles element by element with ToCustomerPaymentProfile, keeping
        /// their order. A null array yields an empty one.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile[] AsAutoMapper12(TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients.CustomerPaymentProfileUi[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToCustomerPaymentProfile(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile>();
        }

        /// <summary>
        /// Performs the same profile conversion as AsAutoMapper12 under a separate name.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile[] AsAutoMapper13(TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients.CustomerPaymentProfileUi[] pSource)
        {
            if (pSource != null)
            {
                return pSource.Select(x => ToCustomerPaymentProfile(x)).ToArray();
            }
            return global::System.Array.Empty<TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.CustomerPaymentProfile>();
        }

        /// <summary>
        /// A null month code becomes the zero-valued MonthCode member. Other values are converted
        /// by MapEnum.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.MonthCode AsAutoMapper14(System.Nullable<TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients.MonthCodeUi> pSource)
        {
            if (pSource != null)
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.MonthCode>(pSource.Value);
            }
            return default;
        }

        /// <summary>
        /// A null interval unit becomes the zero-valued PriceIntervalUnit member. Other values are
        /// converted by MapEnum.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.PriceIntervalUnit AsAutoMapper15(System.Nullable<TalleRex.Core.WebPortal.Dto.Ecommerce.PriceIntervalUnitUi> pSource)
        {
            if (pSource != null)
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.Ecommerce.PriceIntervalUnit>(pSource.Value);
            }
            return default;
        }

        /// <summary>
        /// A null pricing scheme becomes the zero-valued PricingScheme member, which is
        /// indistinguishable afterwards from an explicit zero. Other values are converted by
        /// MapEnum.
        /// </summary>
        private static TalleRex.EnterpriseServer.Base.Ecommerce.PricingScheme AsAutoMapper16(System.Nullable<TalleRex.Core.WebPortal.Dto.Ecommerce.PricingSchemeUi> pSource)
        {
            if (pSource != null)
            {
                return MapEnum<TalleRex.EnterpriseServer.Base.Ecommerce.PricingScheme>(pSource.Value);
            }
            return default;
        }
        #endregion
    }
}
