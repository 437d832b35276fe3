using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.HostedSolution.Helpers;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// IExchangeServer members not kept in the other parts of ExchangeSE: mailbox creation, mobile devices,
/// exports, archiving and retention, photos, inbox rules, and the removal side of transport rules,
/// disclaimers, dynamic groups, send connectors and journaling.
/// </summary>
public partial class ExchangeSE
{
    #region Mailboxes

    /// <summary>
    /// Gives an existing AD user (by UPN) a mailbox of the account type in the organization, with its
    /// quotas, limits, protocols and address book, and adds it to the organization's security group.
    /// The steps are logged into the result; a failure rolls the mailbox back and is rethrown.
    /// </summary>
    public ExternalLogResult<string> CreateMailEnableUser(string upn, string organizationId, string organizationDistinguishedName,
        string securityGroup, string organizationDomain, ExchangeAccountType accountType, string mailboxDatabase,
        string offlineAddressBook, string addressBookPolicy, string accountName, bool enablePOP, bool enableIMAP,
        bool enableOWA, bool enableMAPI, bool enableActiveSync, long issueWarningKB, long prohibitSendKB,
        long prohibitSendReceiveKB, int keepDeletedItemsDays, int maxRecipients, int maxSendMessageSizeKB,
        int maxReceiveMessageSizeKB, bool hideFromAddressBook, bool isConsumer, bool enabledLitigationHold,
        long recoverabelItemsSpace, long recoverabelItemsWarning, int litigationHoldDuration, ImportInfo importInfo)
    {
        ExchangeLog.LogStart("CreateMailEnableUser");
        var result = new ExternalLogResult<string>();
        ExchangeTransaction transaction = StartTransaction();
        Runspace runSpace = null;

        try
        {
            runSpace = OpenRunspace();

            var cmd = new Command("Enable-Mailbox");
            cmd.Parameters.Add("Identity", upn);
            cmd.Parameters.Add("Alias", accountName);
            string database = string.IsNullOrEmpty(mailboxDatabase) ? MailboxDatabase : mailboxDatabase;
            if (!string.IsNullOrEmpty(database))
                cmd.Parameters.Add("Database", database);
            switch (accountType)
            {
                case ExchangeAccountType.Room:
                    cmd.Parameters.Add("Room");
                    break;
                case ExchangeAccountType.Equipment:
                    cmd.Parameters.Add("Equipment");
                    break;
                case ExchangeAccountType.SharedMailbox:
                    cmd.Parameters.Add("Shared");
                    break;
            }

            string id = GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
            transaction.RegisterEnableMailbox(id);
            result.Log.Info($"Mailbox enabled for '{upn}' in database '{database}'.");

            cmd = new Command("Set-Mailbox");
            cmd.Parameters.Add("Identity", id);
            cmd.Parameters.Add("CustomAttribute1", organizationId);
            cmd.Parameters.Add("EmailAddressPolicyEnabled", false);
            cmd.Parameters.Add("PrimarySmtpAddress", upn);
            cmd.Parameters.Add("HiddenFromAddressListsEnabled", hideFromAddressBook || isConsumer);
            if (!string.IsNullOrEmpty(offlineAddressBook))
                cmd.Parameters.Add("OfflineAddressBook", offlineAddressBook);
            if (!string.IsNullOrEmpty(addressBookPolicy))
                cmd.Parameters.Add("AddressBookPolicy", addressBookPolicy);
            cmd.Parameters.Add("UseDatabaseQuotaDefaults", false);
            cmd.Parameters.Add("UseDatabaseRetentionDefaults", false);
            cmd.Parameters.Add("IssueWarningQuota", ConvertKBToUnlimited(issueWarningKB));
            cmd.Parameters.Add("ProhibitSendQuota", ConvertKBToUnlimited(prohibitSendKB));
            cmd.Parameters.Add("ProhibitSendReceiveQuota", ConvertKBToUnlimited(prohibitSendReceiveKB));
            cmd.Parameters.Add("RetainDeletedItemsFor", ConvertDaysToEnhancedTimeSpan(keepDeletedItemsDays));
            cmd.Parameters.Add("RecipientLimits", ConvertInt32ToUnlimited(maxRecipients));
            cmd.Parameters.Add("MaxSendSize", ConvertKBToUnlimited(maxSendMessageSizeKB));
            cmd.Parameters.Add("MaxReceiveSize", ConvertKBToUnlimited(maxReceiveMessageSizeKB));
            cmd.Parameters.Add("LitigationHoldEnabled", enabledLitigationHold);
            cmd.Parameters.Add("RecoverableItemsQuota", ConvertKBToUnlimited(recoverabelItemsSpace));
            cmd.Parameters.Add("RecoverableItemsWarningQuota", ConvertKBToUnlimited(recoverabelItemsWarning));
            if (enabledLitigationHold)
                cmd.Parameters.Add("LitigationHoldDuration", ConvertDaysToUnlimited(litigationHoldDuration));
            ExecuteShellCommand(runSpace, cmd);
            result.Log.Info("Mailbox quotas, limits and address book set.");

            cmd = new Command("Set-CASMailbox");
            cmd.Parameters.Add("Identity", id);
            cmd.Parameters.Add("PopEnabled", enablePOP);
            cmd.Parameters.Add("ImapEnabled", enableIMAP);
            cmd.Parameters.Add("OWAEnabled", enableOWA);
            cmd.Parameters.Add("MAPIEnabled", enableMAPI);
            cmd.Parameters.Add("ActiveSyncEnabled", enableActiveSync);
            ExecuteShellCommand(runSpace, cmd);
            result.Log.Info("Mailbox protocols set.");

            if (!string.IsNullOrEmpty(securityGroup))
            {
                AddDistributionGroupMember(runSpace, securityGroup, id);
                result.Log.Info($"Mailbox added to the organization group '{securityGroup}'.");
            }

            result.Result = id;
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("CreateMailEnableUser", ex);
            result.Log.Error(ex.Message);
            RollbackTransaction(transaction);
            throw;
        }
        finally
        {
            CloseRunspace(runSpace);
        }

        ExchangeLog.LogEnd("CreateMailEnableUser");
        return result;
    }

    /// <summary>
    /// Sizes in KB: the mailbox's items (with deleted items) against its send/receive quota, its
    /// Recoverable Items folders against their quota (Purges apart), and its archive when it has one.
    /// </summary>
    public ExchangeMailboxStatistics GetMailboxStatistics(string accountName)
    {
        ExchangeLog.LogStart("GetMailboxStatistics");
        var stats = new ExchangeMailboxStatistics();
        Runspace runSpace = null;

        try
        {
            runSpace = OpenRunspace();

            var cmd = new Command("Get-Mailbox");
            cmd.Parameters.Add("Identity", accountName);
            PSObject mailbox = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
            if (mailbox == null)
                return null;

            stats.MaxSize = ConvertUnlimitedToKB(GetPSObjectProperty(mailbox, "ProhibitSendReceiveQuota"));
            stats.LitigationHoldMaxSize = ConvertUnlimitedToKB(GetPSObjectProperty(mailbox, "RecoverableItemsQuota"));

            cmd = new Command("Get-MailboxStatistics");
            cmd.Parameters.Add("Identity", accountName);
            PSObject mailboxStats = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
            if (mailboxStats != null)
            {
                stats.TotalSize = Math.Max(0, ConvertUnlimitedToKB(GetPSObjectProperty(mailboxStats, "TotalItemSize")))
                    + Math.Max(0, ConvertUnlimitedToKB(GetPSObjectProperty(mailboxStats, "TotalDeletedItemSize")));
            }

            cmd = new Command("Get-MailboxFolderStatistics");
            cmd.Parameters.Add("Identity", accountName);
            cmd.Parameters.Add("FolderScope", "RecoverableItems");
            foreach (PSObject folder in ExecuteShellCommand(runSpace, cmd))
            {
                long size = Math.Max(0, ConvertUnlimitedToKB(GetPSObjectProperty(folder, "FolderSize")));
                stats.LitigationHoldTotalSize += size;
                if (string.Equals(ObjToString(GetPSObjectProperty(folder, "Name")), "Purges", StringComparison.OrdinalIgnoreCase))
                    stats.PurgesTotalSize += size;
            }

            if (!string.IsNullOrEmpty(ObjToString(GetPSObjectPropertySafe(mailbox, "ArchiveDatabase"))))
            {
                cmd = new Command("Get-MailboxStatistics");
                cmd.Parameters.Add("Identity", accountName);
                cmd.Parameters.Add("Archive");
                PSObject archiveStats = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
                if (archiveStats != null)
                    stats.ArchivingTotalSize = Math.Max(0, ConvertUnlimitedToKB(GetPSObjectProperty(archiveStats, "TotalItemSize")));
            }
        }
        finally
        {
            CloseRunspace(runSpace);
        }

        ExchangeLog.LogEnd("GetMailboxStatistics");
        return stats;
    }

    /// <summary>
    /// Enables the archive (in the archiving database when one is set) with its quotas and the
    /// retention policy, or disables it.
    /// </summary>
    public ResultObject SetMailBoxArchiving(string organizationId, string accountName, bool archive, long archiveQuotaKB,
        long archiveWarningQuotaKB, string RetentionPolicy)
    {
        ExchangeLog.LogStart("SetMailBoxArchiving");
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;

        try
        {
            runSpace = OpenRunspace();

            var cmd = new Command("Get-Mailbox");
            cmd.Parameters.Add("Identity", accountName);
            PSObject mailbox = ExecuteShellCommand(runSpace, cmd).FirstOrDefault()
                ?? throw new Exception($"Mailbox '{accountName}' was not found");
            bool hasArchive = !string.IsNullOrEmpty(ObjToString(GetPSObjectPropertySafe(mailbox, "ArchiveDatabase")));

            if (archive)
            {
                if (!hasArchive)
                {
                    cmd = new Command("Enable-Mailbox");
                    cmd.Parameters.Add("Identity", accountName);
                    cmd.Parameters.Add("Archive");
                    if (!string.IsNullOrEmpty(ArchiveMailboxDatabase))
                        cmd.Parameters.Add("ArchiveDatabase", ArchiveMailboxDatabase);
                    ExecuteShellCommand(runSpace, cmd, result);
                }

                cmd = new Command("Set-Mailbox");
                cmd.Parameters.Add("Identity", accountName);
                cmd.Parameters.Add("ArchiveQuota", ConvertKBToUnlimited(archiveQuotaKB));
                cmd.Parameters.Add("ArchiveWarningQuota", ConvertKBToUnlimited(archiveWarningQuotaKB));
                cmd.Parameters.Add("RetentionPolicy", string.IsNullOrEmpty(RetentionPolicy) ? null : RetentionPolicy);
                ExecuteShellCommand(runSpace, cmd, result);
            }
            else if (hasArchive)
            {
                cmd = new Command("Disable-Mailbox");
                cmd.Parameters.Add("Identity", accountName);
                cmd.Parameters.Add("Archive");
                cmd.Parameters.Add("Confirm", false);
                ExecuteShellCommand(runSpace, cmd, result);
            }
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("SetMailBoxArchiving", ex);
            result.AddError("SetMailBoxArchiving", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }

        ExchangeLog.LogEnd("SetMailBoxArchiving");
        return result;
    }

    /// <summary>Sets the user's photo; an empty picture removes it.</summary>
    public ResultObject SetPicture(string accountName, byte[] picture)
    {
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            Command cmd;
            if (picture == null || picture.Length == 0)
            {
                cmd = new Command("Remove-UserPhoto");
                cmd.Parameters.Add("Identity", accountName);
            }
            else
            {
                cmd = new Command("Set-UserPhoto");
                cmd.Parameters.Add("Identity", accountName);
                cmd.Parameters.Add("PictureData", picture);
            }
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("SetPicture", ex);
            result.AddError("SetPicture", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    public BytesResult GetPicture(string accountName)
    {
        var result = new BytesResult { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-UserPhoto");
            cmd.Parameters.Add("Identity", accountName);
            PSObject photo = ExecuteShellCommand(runSpace, cmd, result).FirstOrDefault();
            if (photo != null)
                result.Value = ConvertBinaryFileDataToByte(GetPSObjectProperty(photo, "PictureData"));
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("GetPicture", ex);
            result.AddError("GetPicture", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    #endregion

    #region Mobile devices

    public void WipeDataFromDevice(string id)
    {
        RunDeviceCommand("Clear-MobileDevice", id, cancel: false);
    }

    public void CancelRemoteWipeRequest(string id)
    {
        RunDeviceCommand("Clear-MobileDevice", id, cancel: true);
    }

    public void RemoveDevice(string id)
    {
        RunDeviceCommand("Remove-MobileDevice", id, cancel: false);
    }

    private void RunDeviceCommand(string commandName, string id, bool cancel)
    {
        ExchangeLog.LogStart(commandName);
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command(commandName);
            cmd.Parameters.Add("Identity", id);
            if (cancel)
                cmd.Parameters.Add("Cancel", true);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd(commandName);
    }

    #endregion

    #region Mailbox export

    /// <summary>
    /// Starts exporting the mailbox (or its archive) to a .pst file at storagePath (a UNC path); more
    /// than 50 bad or large items can only be skipped when losing them is accepted.
    /// </summary>
    public ResultObject ExportMailBox(string organizationId, string batchName, string accountName, string storagePath,
        bool isArchive, int badItemLimit, int largeItemLimit)
    {
        ExchangeLog.LogStart("ExportMailBox");
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("New-MailboxExportRequest");
            cmd.Parameters.Add("Mailbox", accountName);
            cmd.Parameters.Add("FilePath", storagePath);
            cmd.Parameters.Add("BatchName", batchName);
            if (isArchive)
                cmd.Parameters.Add("IsArchive");
            cmd.Parameters.Add("BadItemLimit", badItemLimit);
            cmd.Parameters.Add("LargeItemLimit", largeItemLimit);
            if (badItemLimit > 50 || largeItemLimit > 50)
                cmd.Parameters.Add("AcceptLargeDataLoss");
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("ExportMailBox", ex);
            result.AddError("ExportMailBox", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("ExportMailBox");
        return result;
    }

    public ExchangeMailboxExportRequestStatistics GetMailBoxExportRequestStatistics(Guid requestId, string requestQueue)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-MailboxExportRequestStatistics");
            cmd.Parameters.Add("RequestGuid", requestId);
            cmd.Parameters.Add("RequestQueue", requestQueue);
            PSObject stats = ExecuteShellCommand(runSpace, cmd, false).FirstOrDefault();
            if (stats == null)
                return null;

            return new ExchangeMailboxExportRequestStatistics
            {
                Status = ObjToString(GetPSObjectProperty(stats, "Status")),
                PercentComplete = Convert.ToInt32(GetPSObjectPropertySafe(stats, "PercentComplete") ?? 0),
                FilePath = ObjToString(GetPSObjectPropertySafe(stats, "FilePath")),
                Message = ObjToString(GetPSObjectPropertySafe(stats, "Message"))
            };
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    /// <summary>The export request of the batch for the mailbox; null when there is none.</summary>
    public ExchangeMailboxExportRequest IsExportRequestCompleted(string batchName, string accountName)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-MailboxExportRequest");
            cmd.Parameters.Add("BatchName", batchName);
            cmd.Parameters.Add("Mailbox", accountName);
            PSObject request = ExecuteShellCommand(runSpace, cmd, false).FirstOrDefault();
            if (request == null)
                return null;

            string status = ObjToString(GetPSObjectProperty(request, "Status"));
            return new ExchangeMailboxExportRequest
            {
                Name = ObjToString(GetPSObjectPropertySafe(request, "Name")),
                RequestGuid = Guid.TryParse(ObjToString(GetPSObjectPropertySafe(request, "RequestGuid")), out var guid) ? guid : Guid.Empty,
                RequestQueue = ObjToString(GetPSObjectPropertySafe(request, "RequestQueue")),
                Status = status,
                IsCompleted = string.Equals(status, "Completed", StringComparison.OrdinalIgnoreCase)
                              || string.Equals(status, "CompletedWithWarning", StringComparison.OrdinalIgnoreCase)
            };
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    #endregion

    #region Retention

    /// <summary>Creates the tag (of the type) or changes the age limit and action of an existing one.</summary>
    public ResultObject SetRetentionPolicyTag(string Identity, ExchangeRetentionPolicyTagType Type, int AgeLimitForRetention,
        ExchangeRetentionPolicyTagAction RetentionAction)
    {
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-RetentionPolicyTag");
            cmd.Parameters.Add("Identity", Identity);
            bool exists = ExecuteShellCommand(runSpace, cmd, true, false).Count > 0;

            if (exists)
            {
                cmd = new Command("Set-RetentionPolicyTag");
                cmd.Parameters.Add("Identity", Identity);
            }
            else
            {
                cmd = new Command("New-RetentionPolicyTag");
                cmd.Parameters.Add("Name", Identity);
                cmd.Parameters.Add("Type", Type.ToString());
                cmd.Parameters.Add("RetentionEnabled", true);
            }
            cmd.Parameters.Add("AgeLimitForRetention", AgeLimitForRetention);
            cmd.Parameters.Add("RetentionAction", RetentionAction.ToString());
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("SetRetentionPolicyTag", ex);
            result.AddError("SetRetentionPolicyTag", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    public ResultObject RemoveRetentionPolicyTag(string Identity)
    {
        return RemoveWithResult("Remove-RetentionPolicyTag", Identity);
    }

    /// <summary>Creates the policy or replaces the tags it links.</summary>
    public ResultObject SetRetentionPolicy(string Identity, string[] RetentionPolicyTagLinks)
    {
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-RetentionPolicy");
            cmd.Parameters.Add("Identity", Identity);
            bool exists = ExecuteShellCommand(runSpace, cmd, true, false).Count > 0;

            if (exists)
            {
                cmd = new Command("Set-RetentionPolicy");
                cmd.Parameters.Add("Identity", Identity);
            }
            else
            {
                cmd = new Command("New-RetentionPolicy");
                cmd.Parameters.Add("Name", Identity);
            }
            cmd.Parameters.Add("RetentionPolicyTagLinks", RetentionPolicyTagLinks ?? Array.Empty<string>());
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("SetRetentionPolicy", ex);
            result.AddError("SetRetentionPolicy", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    public ResultObject RemoveRetentionPolicy(string Identity)
    {
        return RemoveWithResult("Remove-RetentionPolicy", Identity);
    }

    private ResultObject RemoveWithResult(string commandName, string identity)
    {
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command(commandName);
            cmd.Parameters.Add("Identity", identity);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError(commandName, ex);
            result.AddError(commandName, ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    #endregion

    #region Inbox rules

    public ResultObject RemoveMailboxRule(string organizationId, string accountName, string identity)
    {
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Remove-InboxRule");
            cmd.Parameters.Add("Mailbox", accountName);
            cmd.Parameters.Add("Identity", identity);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("RemoveMailboxRule", ex);
            result.AddError("RemoveMailboxRule", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    /// <summary>Moves the rule one place up (a lower priority number, run earlier) or down.</summary>
    public ResultObject MoveMailboxRule(string organizationId, string accountName, string ruleIdentity, bool moveUp)
    {
        var result = new ResultObject { IsSuccess = true };
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-InboxRule");
            cmd.Parameters.Add("Mailbox", accountName);
            cmd.Parameters.Add("Identity", ruleIdentity);
            PSObject rule = ExecuteShellCommand(runSpace, cmd).FirstOrDefault()
                ?? throw new Exception($"Inbox rule '{ruleIdentity}' was not found");

            int priority = Convert.ToInt32(GetPSObjectProperty(rule, "Priority"));
            int newPriority = moveUp ? priority - 1 : priority + 1;
            if (newPriority < 1)
                return result;

            cmd = new Command("Set-InboxRule");
            cmd.Parameters.Add("Mailbox", accountName);
            cmd.Parameters.Add("Identity", ruleIdentity);
            cmd.Parameters.Add("Priority", newPriority);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, result);
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("MoveMailboxRule", ex);
            result.AddError("MoveMailboxRule", ex);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        return result;
    }

    public bool EnableMailboxRule(string accountName, string identity)
    {
        return RunMailboxRuleCommand("Enable-InboxRule", accountName, identity);
    }

    public bool DisableMailboxRule(string accountName, string identity)
    {
        return RunMailboxRuleCommand("Disable-InboxRule", accountName, identity);
    }

    private bool RunMailboxRuleCommand(string commandName, string accountName, string identity)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command(commandName);
            cmd.Parameters.Add("Mailbox", accountName);
            cmd.Parameters.Add("Identity", identity);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, out var errors);
            return errors.Length == 0;
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    #endregion

    #region Transport rules, disclaimers, groups

    public bool RemoveTransportRule(string organizationId, string identity)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            RemoveTransportRule(runSpace, identity);
            return true;
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    public bool DisableTransportRule(string organizationId, string identity)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Disable-TransportRule");
            cmd.Parameters.Add("Identity", identity);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd);
            return true;
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    /// <summary>Removes the organization's rule and group of the disclaimer, and the plain rule if it is still there.</summary>
    public int RemoveDisclaimer(string name, string organizationId)
    {
        ExchangeLog.LogStart("RemoveDisclaimer");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            string objectName = GetDisclaimerObjectName(name, organizationId);

            RemoveTransportRuleIfExists(runSpace, objectName);
            RemoveTransportRuleIfExists(runSpace, name);
            if (FindDisclaimerGroup(runSpace, objectName) != null)
                RemoveDistributionGroup(runSpace, objectName);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("RemoveDisclaimer");
        return 0;
    }

    /// <summary>Takes the member out of the disclaimer's group; a member already out is no error.</summary>
    public int RemoveDisclamerMember(string name, string member, string organizationId)
    {
        ExchangeLog.LogStart("RemoveDisclamerMember");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Remove-DistributionGroupMember");
            cmd.Parameters.Add("Identity", GetDisclaimerObjectName(name, organizationId));
            cmd.Parameters.Add("Member", member);
            cmd.Parameters.Add("BypassSecurityGroupManagerCheck", true);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommandOrThrow(runSpace, cmd, "MemberNotFoundException");
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("RemoveDisclamerMember");
        return 0;
    }

    public bool RemoveDynamicDistributionGroup(string organizationId, string identity)
    {
        ExchangeLog.LogStart("RemoveDynamicDistributionGroup");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Remove-DynamicDistributionGroup");
            cmd.Parameters.Add("Identity", identity);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd, out var errors);
            return errors.Length == 0;
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("RemoveDynamicDistributionGroup", ex);
            return false;
        }
        finally
        {
            CloseRunspace(runSpace);
            ExchangeLog.LogEnd("RemoveDynamicDistributionGroup");
        }
    }

    public void RemoveDistributionListMembers(string accountName, string[] memberAccounts, string[] addressLists)
    {
        ExchangeLog.LogStart("RemoveDistributionListMembers");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);
            string identity = distributionGroup.Identity();

            foreach (string memberAccount in memberAccounts)
                RemoveDistributionGroupMember(runSpace, identity, memberAccount);

            if (addressLists.Length > 0)
                FixShowInAddressBook(runSpace, identity, addressLists, distributionGroup.GetBool("HiddenFromAddressListsEnabled"));
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("RemoveDistributionListMembers");
    }

    public void DisableMailPublicFolder(string organizationId, string folder)
    {
        ExchangeLog.LogStart("DisableMailPublicFolder");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Disable-MailPublicFolder");
            cmd.Parameters.Add("Identity", folder);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("DisableMailPublicFolder");
    }

    #endregion

    #region Send connectors and journaling

    /// <summary>Changes the send connector named DisplayName, or creates it; a user name sets the smart host credential.</summary>
    public void SetSendConnector(ExchangeSendConnector sendConnector)
    {
        ExchangeLog.LogStart("SetSendConnector");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-SendConnector");
            cmd.Parameters.Add("Identity", sendConnector.DisplayName);
            bool exists = ExecuteShellCommand(runSpace, cmd, true, false).Count > 0;

            if (exists)
            {
                cmd = new Command("Set-SendConnector");
                cmd.Parameters.Add("Identity", sendConnector.DisplayName);
            }
            else
            {
                cmd = new Command("New-SendConnector");
                cmd.Parameters.Add("Name", sendConnector.DisplayName);
                cmd.Parameters.Add("Usage", "Custom");
            }

            cmd.Parameters.Add("AddressSpaces", sendConnector.AddressSpaces);
            cmd.Parameters.Add("Enabled", sendConnector.Enabled);
            if (sendConnector.SmartHosts != null && sendConnector.SmartHosts.Length > 0)
            {
                cmd.Parameters.Add("SmartHosts", sendConnector.SmartHosts);
                cmd.Parameters.Add("DNSRoutingEnabled", false);
            }
            if (sendConnector.Port > 0)
                cmd.Parameters.Add("Port", (int)sendConnector.Port);
            cmd.Parameters.Add("RequireTLS", sendConnector.RequireTLS);
            if (sendConnector.MaxMessageSize > 0)
                cmd.Parameters.Add("MaxMessageSize", sendConnector.MaxMessageSize + "B");
            cmd.Parameters.Add("SmartHostAuthMechanism", sendConnector.SmartHostAuthMechanism.ToString());
            if (!string.IsNullOrEmpty(sendConnector.Username))
            {
                var password = new SecureString();
                foreach (var c in sendConnector.Password ?? "")
                    password.AppendChar(c);
                password.MakeReadOnly();
                cmd.Parameters.Add("AuthenticationCredential", new PSCredential(sendConnector.Username, password));
            }

            ExecuteShellCommand(runSpace, cmd, true, out var errors);
            ThrowIfShellErrors(true, errors);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("SetSendConnector");
    }

    public void RemoveSendConnector(string name)
    {
        ExchangeLog.LogStart("RemoveSendConnector");
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Remove-SendConnector");
            cmd.Parameters.Add("Identity", name);
            cmd.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, cmd);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
        ExchangeLog.LogEnd("RemoveSendConnector");
    }

    /// <summary>Removes the journal rules of the recipient (AddJournalingRule names them "Journal-" + recipient).</summary>
    public void RemoveJournalingRule(string recipientEmail)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();
            var cmd = new Command("Get-JournalRule");
            foreach (PSObject rule in ExecuteShellCommand(runSpace, cmd))
            {
                if (!string.Equals(ObjToString(GetPSObjectProperty(rule, "Recipient")), recipientEmail, StringComparison.OrdinalIgnoreCase))
                    continue;

                var remove = new Command("Remove-JournalRule");
                remove.Parameters.Add("Identity", GetPSObjectIdentity(rule));
                remove.Parameters.Add("Confirm", false);
                ExecuteShellCommand(runSpace, remove);
            }
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    #endregion
}
