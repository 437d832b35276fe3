/*
 * Manages Exchange Online distribution groups by building PowerShell script text, or
 * EoRunspaceCommand objects, and running them through an executor that each public method gets
 * from GetExchangeOnlineCredentials and disposes through its using block. Script text goes through
 * _eoRunspaceCache.ExecuteShellCommandsWithException, and the returned PSObjects are mapped onto
 * model types with ConvertTo or ConvertToList. Caller values are escaped with the PowerShellQuote
 * helper that matches the quoting they sit in. Member and settings lookups try a preferred query
 * first and fall back to other queries when it throws. The settings read chains several commands,
 * and the later ones are keyed on the EmailAddress found by the first.
 */
using System.Collections.ObjectModel;
using TalleRex.Base;
using TalleRex.Base.Extensions;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.Exceptions;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using ExchangeOnlineCredentials = TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// Every one of the four lists is always sent, so a null or empty list in the policy becomes an
    /// empty array and replaces what the anti-phish policy held. The enable switches are sent only
    /// when their list has entries. For example, users ["a"] with null domains sends
    /// EnableTargetedUserProtection true, TargetedUsersToProtect ["a"] and TargetedDomainsToProtect
    /// [], but no EnableTargetedDomainsProtection parameter.
    /// </summary>
    private void UpdateStandardPresetAntiPhishImpersonation(EoRunspaceExecutor executor, string antiPhishPolicyIdentity, ExchangeOnlineStandardProtectionPolicy policy)
    {
        var cmd = new EoRunspaceCommand("Set-AntiPhishPolicy");
        cmd.AddParameter(IdentityParameter, antiPhishPolicyIdentity);
        
        // The switch is only ever sent as true, so an empty list clears the users without sending
        // any enable setting for them.
        var enablePeople = policy.TargetedUsersToProtect != null && policy.TargetedUsersToProtect.Length > 0;
        if (enablePeople)
        {
            cmd.AddParameter("EnableTargetedUserProtection", enablePeople);
            cmd.AddParameter("TargetedUsersToProtect", policy.TargetedUsersToProtect.Select(x => x).ToArray());
        }
        else
        {
            cmd.AddParameter("TargetedUsersToProtect", Array.Empty<string>());
        }
        
        var enableDomains = policy.TargetedDomainsToProtect != null && policy.TargetedDomainsToProtect.Length > 0;
        if (enableDomains)
        {
            cmd.AddParameter("EnableTargetedDomainsProtection", enableDomains);
            cmd.AddParameter("TargetedDomainsToProtect", policy.TargetedDomainsToProtect.Select(x => x).ToArray());
        }
        else
        {
            cmd.AddParameter("TargetedDomainsToProtect", Array.Empty<string>());
        }
        
        if (policy.ExcludedSenders != null && policy.ExcludedSenders.Length > 0)
            cmd.AddParameter("ExcludedSenders", policy.ExcludedSenders.Select(x => x).ToArray());
        else
            cmd.AddParameter("ExcludedSenders", Array.Empty<string>());
        
        if (policy.ExcludedDomains != null && policy.ExcludedDomains.Length > 0)
            cmd.AddParameter("ExcludedDomains", policy.ExcludedDomains.Select(x => x).ToArray());
        else
            cmd.AddParameter("ExcludedDomains", Array.Empty<string>());
        
        // Confirm false keeps the cmdlet from asking for confirmation in the non-interactive
        // runspace.
        cmd.AddParameter("Confirm", false);
        executor.Execute(cmd);
    }
    
    /// <summary>
    /// For each of the six recipient conditions, a non-empty array is copied onto the command. A
    /// null or empty array is left out when creating a rule. When isUpdate is true it is sent as an
    /// explicit null, so the update carries an emptied condition instead of omitting the parameter.
    /// </summary>
    private void AddRecipientParametersToCommand(EoRunspaceCommand cmd,
        string[]? sentTo, string[]? sentToMemberOf, string[]? recipientDomainIs,
        string[]? exceptIfSentTo, string[]? exceptIfSentToMemberOf, string[]? exceptIfRecipientDomainIs,
        bool isUpdate)
    {
        var hasIncludeDomains = recipientDomainIs != null && recipientDomainIs.Length > 0;
        if (hasIncludeDomains)
            cmd.AddParameter("RecipientDomainIs", recipientDomainIs.Select(x => x).ToArray());
        else if (isUpdate)
            cmd.AddParameter("RecipientDomainIs", null);

        var hasIncludeUsers = sentTo != null && sentTo.Length > 0;
        if (hasIncludeUsers)
            cmd.AddParameter("SentTo", sentTo.Select(x => x).ToArray());
        else if (isUpdate)
            cmd.AddParameter("SentTo", null);

        var hasIncludeGroups = sentToMemberOf != null && sentToMemberOf.Length > 0;
        if (hasIncludeGroups)
            cmd.AddParameter("SentToMemberOf", sentToMemberOf.Select(x => x).ToArray());
        else if (isUpdate)
            cmd.AddParameter("SentToMemberOf", null);
        
        var hasExcludeDomains = exceptIfRecipientDomainIs != null && exceptIfRecipientDomainIs.Length > 0;
        if (hasExcludeDomains)
            cmd.AddParameter("ExceptIfRecipientDomainIs", exceptIfRecipientDomainIs.Select(x => x).ToArray());
        else if (isUpdate)
            cmd.AddParameter("ExceptIfRecipientDomainIs", null);

        var hasExcludeUsers = exceptIfSentTo != null && exceptIfSentTo.Length > 0;
        if (hasExcludeUsers)
            cmd.AddParameter("ExceptIfSentTo", exceptIfSentTo.Select(x => x).ToArray());
        else if (isUpdate)
            cmd.AddParameter("ExceptIfSentTo", null);

        var hasExcludeGroups = exceptIfSentToMemberOf != null && exceptIfSentToMemberOf.Length > 0;
        if (hasExcludeGroups)
            cmd.AddParameter("ExceptIfSentToMemberOf", exceptIfSentToMemberOf.Select(x => x).ToArray());
        else if (isUpdate)
            cmd.AddParameter("ExceptIfSentToMemberOf", null);
    }
    
    /// <summary>
    /// The identity is escaped for a single-quoted literal. First throws if the command returns no
    /// objects, so a lookup that finds nothing surfaces as an exception to the caller.
    /// </summary>
    public ExchangeOnlineDistributionGroup GetExchangeOnlineDistributionGroup(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            var psCommand = $"Get-DistributionGroup -Identity '{PowerShellQuote.InSingleQuotes(identity)}'";
            var psResult = _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommand);
            return psResult.First().ConvertTo<ExchangeOnlineDistributionGroup>();
        }
    }

    /// <summary>
    /// The enum value's name becomes the RecipientTypeDetails filter, and -ResultSize unlimited
    /// lifts the cmdlet's default result cap so every matching group is returned.
    /// </summary>
    public List<ExchangeOnlineDistributionGroupTableItem> GetExchangeOnlineDistributionGroups(
        ExchangeOnlineCredentials credentials, DistributionGroupType distributionGroupType)
    {
        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            var psCommands = new List<string>()
            {
                $"Get-DistributionGroup -ResultSize unlimited -RecipientTypeDetails '{distributionGroupType}'"
            };
            var psResult = _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommands);
            return psResult.ConvertToList<ExchangeOnlineDistributionGroupTableItem>();
        }
    }
    
    public Collection<ExchangeOnlineDistributionGroupTableItem> GetExchangeOnlineDistributionGroupsByMember(
        ExchangeOnlineCredentials credentials, string memberPrimaryEmailAddress)
    {
        
        // A null address is turned into an empty string before it is handed to the quoting
        // helpers.
        if (memberPrimaryEmailAddress == null) memberPrimaryEmailAddress = string.Empty;
        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            try
            {
                // The script resolves the recipient and filters groups server-side on its
                // distinguished name. Single quotes in the DN are doubled because the DN sits
                // inside a single-quoted value within the double-quoted filter. -ErrorAction Stop
                // makes an unknown recipient raise an error that reaches the catch below.
                var psCommands = new List<string>()
                {
                    // filtered read, so mailboxes with many groups are not walked one by one
                    $@"$recipient = Get-Recipient -Identity '{PowerShellQuote.InSingleQuotes(memberPrimaryEmailAddress)}' -ErrorAction Stop
$memberDn = $recipient.DistinguishedName.Replace(""'"", ""''"")
Get-DistributionGroup -ResultSize unlimited -Filter ""Members -eq '$memberDn'"" | Where-Object {{ $null -ne $_ }} | select Name, DisplayName, PrimarySMTPAddress"
                };
                return new Collection<ExchangeOnlineDistributionGroupTableItem>(_eoRunspaceCache
                    .ExecuteShellCommandsWithException(executor, psCommands)
                    .ConvertToList<ExchangeOnlineDistributionGroupTableItem>());
            }
            catch (Exception ex)
            {
                // no mailbox with that address - no groups; anything else falls through to the scan below
                if (ex.Message.Contains("couldn't be found", StringComparison.OrdinalIgnoreCase)
                    || ex.Message.Contains("ManagementObjectNotFoundException", StringComparison.OrdinalIgnoreCase))
                    return new Collection<ExchangeOnlineDistributionGroupTableItem>();

                // Any other error from the filtered read is logged as a warning, and the method
                // continues to the full scan instead of failing. For example, a message containing
                // "couldn't be found" returns an empty collection and skips the scan.
                ExchangeOnlineLog.LogWarning("GetExchangeOnlineDistributionGroupsByMember: the filtered read failed, scanning every group: {0}", ex.Message);
            }
            
            // fallback: scan the members of every group
            var psCommands2 = new List<string>()
            {
                $@"Get-DistributionGroup -ResultSize unlimited | " +
                $@"Where-Object {{ $null -ne $_ -and $null -ne $_.ExchangeObjectId }} | " +
                $@"where {{ (Get-DistributionGroupMember -Identity $_.ExchangeObjectId -ResultSize unlimited | foreach {{$_.PrimarySmtpAddress}}) " +
                $@"-contains ""{PowerShellQuote.InDoubleQuotes(memberPrimaryEmailAddress)}""}} | select  Name, DisplayName, PrimarySMTPAddress"
            };
            // The fallback runs Get-DistributionGroupMember once for each group that has an
            // ExchangeObjectId, so its cost grows with the number of groups. PowerShell's
            // -contains compares strings case-insensitively, so the address matches a member's
            // PrimarySmtpAddress regardless of case.
            return new Collection<ExchangeOnlineDistributionGroupTableItem>(_eoRunspaceCache
                .ExecuteShellCommandsWithException(executor, psCommands2)
                .ConvertToList<ExchangeOnlineDistributionGroupTableItem>());
        }
    }

    /// <summary>
    /// The filter compares against the EmailAddresses collection with an smtp: prefix, and
    /// -ResultSize 1 stops after the first hit. The result is true when any non-null object comes
    /// back.
    /// </summary>
    public bool DistributionGroupWithEmailAddressExists(ExchangeOnlineCredentials credentials, string emailAddress)
    {
        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            string psCommand = $@"Get-DistributionGroup -ResultSize 1 -Filter ""EmailAddresses -eq 'smtp:{PowerShellQuote.InSingleQuotesInDoubleQuotes(emailAddress)}'""";
            IEnumerable<PSObject> psResult = _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommand);
            return psResult.Any(group => group != null);
        }
    }
    
    /// <summary>
    /// Name gets a timestamp suffix from GetDistributionGroupName, while DisplayName keeps the
    /// plain model name. Values are appended through AddParameterIfNotNull. Any GroupType other
    /// than Distribution is created as a Security group.
    /// </summary>
    public void CreateDistributionGroup(ExchangeOnlineCredentials credentials, ExchangeOnlineCreateDistributionGroup model)
    {
        // Docs      
        // https://technet.microsoft.com/en-us/library/aa997627(v=exchg.160).aspx

        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            // Docs - parameters
            // https://technet.microsoft.com/pl-pl/library/bb497194(v=exchg.160).aspx
            string psCommand = "New-DistributionGroup";
            
            AddParameterIfNotNull(ref psCommand, "Name", GetDistributionGroupName(model.Name));
            AddParameterIfNotNull(ref psCommand, "DisplayName", model.Name);
            AddParameterIfNotNull(ref psCommand, "PrimarySmtpAddress", model.Email);
            
            AddParameterIfNotNull(ref psCommand, "ManagedBy", model.ManagedBy);
            AddParameterIfNotNull(ref psCommand, "Type", model.GroupType == DistributionGroupType.Distribution ? "Distribution" : "Security");
            
            _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommand);
        }
    }

    /// <summary>
    /// The local time is appended as 14 digits and the result is cut to 64 characters. For example,
    /// a 60-character name becomes 74 characters and is cut to 64, so only the first four digits,
    /// the year, survive. Names of 50 characters or fewer keep the full stamp. Two creations with
    /// the same name in the same second produce the same Name.
    /// </summary>
    static string GetDistributionGroupName(string name)
    {
        name = $"{name}{DateTimeOffset.Now:yyyyMMddHHmmss}";
        if (name.Length <= 64)
            return name;
        return name.Substring(0, 64);
    }

    public void DeleteDistributionGroup(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            // BypassSecurityGroupManagerCheck lets the removal go ahead even when the executing
            // account is not listed among the group's managers, and -Confirm:$false suppresses the
            // prompt.
            var psCommand = $"Remove-DistributionGroup -Identity '{PowerShellQuote.InSingleQuotes(identity)}' -BypassSecurityGroupManagerCheck -Confirm:$false";
            _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommand);
        }
        
    }

    /// <summary>
    /// The group is found in up to three ways, each tried only if the previous one throws. The
    /// result is then enriched with manager accounts, Notes and members. The outer catch turns
    /// not-found style messages into a BusinessErrorException with code
    /// ManagementObjectNotFoundException and rethrows anything else unchanged.
    /// </summary>
    public ExchangeOnlineDistributionGroupGeneralSettings GetDistributionGroupGeneralSettings(ExchangeOnlineCredentials credentials, string identity)
    {
        try
        {
            using (var executor = GetExchangeOnlineCredentials(credentials))
            {
                ExchangeOnlineDistributionGroupGeneralSettings dgSettings;
                try
                {
                    string psCommand1 = $"Get-DistributionGroup";
                    // Anr does ambiguous name resolution and can return several groups. The First
                    // predicate keeps only a case-insensitive exact match on Name or EmailAddress,
                    // and throws when none matches, which moves on to the Identity lookup.
                    AddParameterIfNotNull(ref psCommand1, "Anr", identity);
                    
                    // https://docs.microsoft.com/en-us/powershell/module/exchange/users-and-groups/get-distributiongroup?view=exchange-ps
                    dgSettings = _eoRunspaceCache
                        .ExecuteShellCommandsWithException(executor, psCommand1)
                        .Select(d => d.ConvertTo<ExchangeOnlineDistributionGroupGeneralSettings>())
                        .First(d => d.Name.EqualsCI(identity) || d.EmailAddress.EqualsCI(identity));
                }
                catch
                {
                    try
                    {
                        string psCommand2 = $"Get-DistributionGroup";
                        AddParameterIfNotNull(ref psCommand2, IdentityParameter, identity);
                        dgSettings = _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommand2)
                            .First().ConvertTo<ExchangeOnlineDistributionGroupGeneralSettings>();
                    }
                    catch
                    {
                        // The filter is chosen by whether identity contains '@'. It is escaped
                        // twice: once for the single-quoted value inside the filter, and again
                        // because the whole filter sits in double quotes.
                        var filter = identity.Contains('@') ? $@"PrimarySmtpAddress -eq '{PowerShellQuote.InSingleQuotes(identity)}'" : $@"Name -eq '{PowerShellQuote.InSingleQuotes(identity)}'";
                        string psCommand3 = $@"Get-DistributionGroup -Filter ""{PowerShellQuote.InDoubleQuotes(filter)}""";
                        dgSettings = _eoRunspaceCache
                            .ExecuteShellCommandsWithException(executor, psCommand3)
                            .First().ConvertTo<ExchangeOnlineDistributionGroupGeneralSettings>();
                    }
                }
                
                // Each ManagedByIdentity entry is resolved with its own GetExchangeOnlineMailbox
                // call. Any failure yields null and is filtered out, so managers that can't be
                // read as mailboxes are left out of ManagedBy without error.
                dgSettings.ManagedBy = dgSettings.ManagedByIdentity
                    .Select(id => {
                        ExchangeOnlineAccount? account = null; 
                        try
                        {
                            account = GetExchangeOnlineMailbox(credentials, id);
                        }
                        catch (Exception)
                        {}
                        return account;
                    })
                    .Where(m => m != null).ToList();

                // Notes is read with a separate Get-Group call keyed on the EmailAddress found
                // above, instead of from the Get-DistributionGroup result.
                string psCommand4 = "Get-Group";
                AddParameterIfNotNull(ref psCommand4, IdentityParameter, dgSettings.EmailAddress);
                
                dgSettings.Notes = _eoRunspaceCache.ExecuteShellCommandsWithException(executor, psCommand4).First()
                    .GetPropertyValue<ExchangeOnlineDistributionGroupGeneralSettings, string>(x=> x.Notes);

                string psCommand5 = "Get-DistributionGroupMember";
                AddParameterIfNotNull(ref psCommand5, IdentityParameter, dgSettings.EmailAddress);
                // Without -ResultSize unlimited, the member list would be limited to the cmdlet's
                // default page size.
                psCommand5+=" -ResultSize unlimited";
                
                dgSettings.Members = _eoRunspaceCache
                    .ExecuteShellCommandsWithException(executor, psCommand5)
                    .ConvertToList<ExchangeOnlineAccount>();
                
                // Members that come back without a primary address get their Alias in its place,
                // so every listed member still carries an identifying value.
                foreach (var member in dgSettings.Members.Where(member => string.IsNullOrEmpty(member.PrimaryEmailAddress)))
                {
                    member.PrimaryEmailAddress = member.Alias;
                }
                
                return dgSettings;
            }
        }
        catch (Exception ex)
        {
            // Classification relies on substrings of the exception message. Group mailboxes
            // reported as unsupported are treated like a missing group.
            if (ex.Message.Contains("ManagementObjectNotFoundException") || ex.Message.Contains("couldn't be found")
                || ex.Message.Contains("not supported on GroupMailbox")) 
                throw new BusinessErrorException(new[] { new BusinessError { Code = "ManagementObjectNotFoundException", Message = ex.Message } });
            // A bare throw rethrows the original exception with its stack trace intact.
            throw;
        }
    }
}
