/*
 * Manages the stored archives of a mailbox account and the scheduling of mailbox exports. Archives
 * are listed, deleted and downloaded through the organizations proxy. A download goes either
 * through a chunked stream from this controller or through a SAS URI when the organization's
 * settings point to Azure Blob storage. ExportMailbox first sets the account status, then has
 * CreateSchedule assemble a one-time export schedule and hands it to the scheduler. The two
 * visibility checks ask Exchange Online whether a mailbox or its online archive exists, and they
 * turn business errors into false.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// Server implementation of ExchangeAccountArchivesController.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class ExchangeAccountArchivesController : ControllerBaseExt, IExchangeAccountArchivesController
{
    #region Fields

    private readonly PeerRoleService _peerRoleService;

    /// <summary>
    /// These are the keys under which CreateSchedule stores each schedule parameter value, and each
    /// one pairs with one parameter entry built there.
    /// </summary>
    private readonly string _accountParameterId = "ACCOUNT_ID";
    private readonly string _archivesLinkParameterId = "ARCHIVES_LINK";
    private readonly string _deletedById = "DELETED_BY_ID";
    private readonly string _enableMailboxArchivingParameterId = "ARCHIVE_MAILBOX";
    private readonly string _enableOnlineMailboxArchivingParameterId = "ARCHIVE_ONLINE_MAILBOX";
    /// <summary>
    /// In this schedule-name format, {0} is the UPN and {1} is the account id, so UPN u1 with
    /// account 42 gives "Archiving Mailbox|42: u1".
    /// </summary>
    private readonly string _exportExchangeOnlineMailbox = "Archiving Mailbox|{1}: {0}";
    private readonly string _mailboxSmtpAddressParameterId = "MAILBOX_SMTP_ADDRESS";
    private readonly string _organizationItemIdParameterId = "ITEM_ID";
    private readonly string _mailboxTypeParameterId = "MAILBOX_TYPE";
    private readonly string _removeScheduleAfterExecutionParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION";
    private readonly string _storePathParameterId = "STORE_PATH";

    #endregion

    #region Enums

    /// <summary>
    /// Selects which archive flags CreateSchedule sets: Onpremise turns on ARCHIVE_MAILBOX, Online
    /// turns on ARCHIVE_ONLINE_MAILBOX, and Both turns on both. ExportMailbox only ever passes
    /// Onpremise or Online.
    /// </summary>
    private enum ArchivingType
    {
        Online,
        Onpremise,
        Both
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ExchangeAccountArchivesController"/> class.
    /// </summary>
    public ExchangeAccountArchivesController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        PeerRoleService peerRoleService)
        : base(proxies, authorizedUser)
    {
        _peerRoleService = peerRoleService;
    }

    #endregion

    #region Methods

    [HttpPost]
    public async Task DeleteMailboxArchive(int packageId, int orgItemId, int accountId, int archiveId)
    {
        await Proxies.Organizations.DeleteMailboxArchiveAsync(packageId, orgItemId, accountId, archiveId);
    }

    [HttpPost]
    public async Task<ExchangeAccountArchiveUi[]> GetExchangeAccountArchives(int orgItemId, int accountId)
    {
        var archives = await Proxies.Organizations.GetExchangeAccountArchivesAsync(orgItemId, accountId);
        return WebMapper.ToArray(archives, WebMapper.ToExchangeAccountArchiveUi);
    }

    [HttpGet]
    public async Task GetArchiveFile(int packageId, int orgItemId, int accountId, int id, string fileName)
    {
        // Clearing the response before the headers are written discards anything already buffered.
        // The attachment header makes browsers save the stream under fileName.
        HttpContext.Response.Clear();
        HttpContext.Response.Headers.Append("Content-Disposition", new Microsoft.Net.Http.Headers.ContentDispositionHeaderValue("attachment") { FileName = fileName }.ToString());
        HttpContext.Response.ContentType = "application/octet-stream";
      
        long offset = 0;
        byte[] chunk;
        // The archive is read in 5000000-byte chunks at offsets 0, 5000000, 10000000 and so on.
        // Each chunk is written before the next one is fetched, and the first chunk shorter than
        // 5000000 bytes ends the loop.
        do
        {
            chunk = await Proxies.Organizations
                .GetArchiveFileBinaryChunkByIdAsync(packageId, orgItemId, accountId, id, offset, 5000000);
            await HttpContext.Response.Body.WriteAsync(chunk, 0, chunk.Length);
            offset += 5000000;
        } while (chunk.Length == 5000000);
    }

    [HttpPost]
    public async Task<Uri> GetDownloadUri(int packageId, int orgItemId, int accountId, int id, string fileName, bool isAzureBlobLocation)
    {
        var settings = await Proxies.Organizations.GetOrganizationGeneralSettingsAsync(orgItemId);

        // Local storage is used unless the caller marks the file as an Azure blob and the
        // organization has settings that either reuse an existing storage account key or hold a
        // non-empty key. For example, isAzureBlobLocation true with
        // UseExistingAzureStorageAccountKey false and an empty AzureStorageAccountKey still falls
        // back to the local download link.
        if (!isAzureBlobLocation || settings is null || (!settings.UseExistingAzureStorageAccountKey && string.IsNullOrEmpty(settings.AzureStorageAccountKey))) // Local storage
        {
            // The local link points back to GetArchiveFile on this controller with the same ids,
            // so the download goes through the authorized chunked stream. A null fileName is sent
            // as an empty string.
            var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
            var result = $"{baseUrl}/api/Organizations/Organization/ExchangeAccountArchives/GetArchiveFile?orgItemId={orgItemId}&packageId={packageId}&accountId={accountId}&id={id}&fileName={Uri.EscapeDataString(fileName ?? string.Empty)}";
            return new Uri(result);
        }
        // Otherwise the URI returned by the proxy's SAS call is passed back unchanged.
        var uri = await Proxies.Organizations.GetArchiveFileSasUriAsync(orgItemId, accountId, id);
        return uri;
    }

    [HttpPost]
    public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId)
    {
        var exchangeAccount = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);
        return WebMapper.ToExchangeAccountUi(exchangeAccount);
    }

    [HttpPost]
    public async Task<bool> IsExportOnlineMailboxVisible(int orgItemId, string upn)
    {
        // Only BusinessErrorException is treated as "not visible"; any other exception still
        // propagates to the caller.
        try
        {
            var exchangeOnlineMailbox = await Proxies.ExchangeOnline.GetExchangeOnlineMailboxAsync(orgItemId, upn);
            // A null mailbox also counts as not visible.
            return exchangeOnlineMailbox is not null;
        }
        catch (BusinessErrorException)
        {
            return false;
        }
    }

    [HttpPost]
    public async Task<bool> IsExportOnlineArchiveMailboxVisible(int orgItemId, string upn)
    {
        try
        {
            var mailboxFeatures = await Proxies.ExchangeOnline.GetMailboxFeaturesAsync(orgItemId, upn);
            // Visibility follows the ArchiveEnabled flag in the mailbox features, and a business
            // error is treated like a disabled archive.
            return mailboxFeatures.ArchiveEnabled;
        }
        catch (BusinessErrorException)
        {
            return false;
        }
    }

    /// <summary>
    /// Builds the ScheduleInfo for the SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX task. Values
    /// are stored as strings formatted with the invariant culture, so the archive flags become
    /// "True" or "False", while removeScheduleAfterExecution is taken verbatim. The user id stored
    /// under DELETED_BY_ID is read from the signed-in user while the object is being built.
    /// </summary>
    private async Task<ScheduleInfo> CreateSchedule(
       string removeScheduleAfterExecution,
       string scheduleTypeId,
       ArchivingType archivingType,
       ExchangeOnlineMailboxType mailboxType,
       int orgItemId,
       int packageId,
       int accountId,
       string upn,
       string? archivesLink)
    {
        // The timing fields describe a window from 00:00:00 to 23:59:59 on a fixed date, an
        // interval of 86400, a start at the local current time and an execution limit of
        // int.MaxValue. HistoriesNumber 0, MonthDay 1 and Monday are set the same way whatever
        // scheduleTypeId is passed.
        return new ScheduleInfo
        {
            Parameters =
            [
                // SMTP address
                new()
                {
                    // Each of the ten parameters repeats this task id, which matches the
                    // schedule's own TaskId. The store path is always sent empty, and the archive
                    // link may be null.
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _mailboxSmtpAddressParameterId,
                    ParameterValue = upn
                },
                // Account
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _accountParameterId,
                    ParameterValue = accountId.ToString(CultureInfo.InvariantCulture)
                },
                // Org item id
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _organizationItemIdParameterId,
                    ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture)
                },
                // Remove schedule
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.Bool,
                    ParameterId = _removeScheduleAfterExecutionParameterId,
                    ParameterValue = removeScheduleAfterExecution
                },
                // Store path
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _storePathParameterId,
                    ParameterValue = ""
                },
                // Archive mailbox
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _enableMailboxArchivingParameterId,
                    ParameterValue = (archivingType == ArchivingType.Onpremise || archivingType == ArchivingType.Both).ToString(CultureInfo.InvariantCulture)
                },
                // Archive online mailbox
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _enableOnlineMailboxArchivingParameterId,
                    ParameterValue = (archivingType == ArchivingType.Online || archivingType == ArchivingType.Both).ToString(CultureInfo.InvariantCulture)
                },
                // Deleted by user id
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.Integer,
                    ParameterId = _deletedById,
                    ParameterValue = (await AuthorizedUser.GetUser()).UserId.ToString(CultureInfo.InvariantCulture)
                },
                // Archive link
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _archivesLinkParameterId,
                    ParameterValue = archivesLink
                },
                // Mailbox Type
                new()
                {
                    TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
                    DataType = ScheduleTaskParameterType.String,
                    ParameterId = _mailboxTypeParameterId,
                    ParameterValue = mailboxType.ToString()
                }
            ],
            PackageId = packageId,
            TaskId = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX",
            ScheduleName = string.Format(CultureInfo.InvariantCulture, _exportExchangeOnlineMailbox, upn, accountId),
            ScheduleTypeId = scheduleTypeId,
            FromTime = new DateTime(2000, 01, 01, 00, 00, 00),
            ToTime = new DateTime(2000, 01, 01, 23, 59, 59),
            Interval = 60 * 60 * 24,
            StartTime = DateTime.Now,
            MaxExecutionTime = int.MaxValue,
            PriorityId = "Normal",
            Enabled = true,
            MonthDay = 1,
            WeekDays = ScheduleWeekDays.Monday,
            HistoriesNumber = 0
        };
    }

    /// <summary>
    /// The status update runs first, and this method does not undo it if creating or adding the
    /// schedule throws. ResetAccountState is the call that returns an account to Active.
    /// </summary>
    [HttpPost]
    public async Task ExportMailbox(
        int orgItemId, 
        int packageId, 
        int accountId, 
        string upn, 
        string? archivesLink, 
        ExchangeAccountStatusUi status)
    {
        await Proxies.ExchangeServer.UpdateAccountStatusAsync(upn, WebMapper.MapEnum<ExchangeAccountStatus>(status));
        // The status picks both options. ArchivingMailboxOnPremise gives archivingType Onpremise
        // and mailboxType ArchivingMailbox, ArchivingMailboxOnline gives Online and Mailbox, and
        // any other status gives Online and ArchivingMailbox. The schedule is one-time and is
        // flagged for removal after execution.
        var schedule = await CreateSchedule(
            removeScheduleAfterExecution: "true",
            scheduleTypeId: "OneTime",
            archivingType: status == ExchangeAccountStatusUi.ArchivingMailboxOnPremise ? ArchivingType.Onpremise : ArchivingType.Online,
            mailboxType: status == ExchangeAccountStatusUi.ArchivingMailboxOnline ? ExchangeOnlineMailboxType.Mailbox : ExchangeOnlineMailboxType.ArchivingMailbox,
            orgItemId: orgItemId, 
            packageId: packageId, 
            accountId: accountId, 
            upn: upn, 
            archivesLink: archivesLink);
        // Nothing is exported within this request; the work is left to the schedule added here.
        await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(schedule);
    }

    [HttpPost]
    public async Task ResetAccountState(string upn)
    {
        // Sets the account back to Active regardless of its current status.
        await Proxies.ExchangeServer.UpdateAccountStatusAsync(upn, ExchangeAccountStatus.Active);
    }

    #endregion
}
