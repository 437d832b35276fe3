/*
 * Reads and updates Exchange Online mailbox settings (email addresses, mail flow, organization
 * fields, usage, distribution group membership) and manages mail contacts and mail users. Each
 * public method turns the caller's credentials into a disposable connection object, either a
 * credentials core or a runspace executor, and disposes it when the method returns. It then sends
 * PowerShell work through one of two paths: command strings run by _eoRunspaceCache, or typed
 * command and script builders run by the executor. Values placed inside script text pass through
 * PowerShellQuote first. Several methods hand their work to recipient-level helpers of the class,
 * passing UserMailbox as the recipient type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Includers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    #region Get

    /// <summary>
    /// One executor is shared by every identity, so all lookups reuse a single connection. Each
    /// returned address is stamped with the identity it was read for, so the flat result can still
    /// be grouped per mailbox. An empty identities array returns an empty list.
    /// </summary>
    public List<ExchangeOnlineEmailAddress> GetMailboxesEmailAddress(ExchangeOnlineCredentials credentials,
        string[] identities)
    {
        using EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials);
        var result = new List<ExchangeOnlineEmailAddress>();

        foreach (string identity in identities)
        {
            // detectPrimaryEmail is false here, so this bulk read asks the helper not to detect
            // the primary address.
            List<ExchangeOnlineEmailAddress> addresses =
                GetMailboxEmailAddresses(identity, runspaceExecutor, detectPrimaryEmail: false);

            foreach (ExchangeOnlineEmailAddress address in addresses)
            {
                address.Identity = identity;
            }

            result.AddRange(addresses);
        }

        return result;
    }

    #endregion

    #region Set

    /// <summary>
    /// The current addresses are read first, so the update helper receives both the existing and
    /// the desired lists.
    /// </summary>
    public void SetMailBoxAddresses(ExchangeOnlineCredentials credentials, string identity,
        List<ExchangeOnlineEmailAddress> addresses)
    {
        // This read opens its own connection from the raw credentials, separate from the one the
        // update uses.
        List<ExchangeOnlineEmailAddress> prevAddresses = GetMailboxEmailAddress(credentials, identity);
        UpdateRecipientEmailAddresses(credentials, ExchangeOnlineRecipientType.UserMailbox, identity, prevAddresses,
            addresses);
    }

    /// <summary>
    /// Unlike the other setters in this file, the recipient type comes from the caller instead of
    /// being fixed to UserMailbox.
    /// </summary>
    public void AddMailBoxAddress(ExchangeOnlineCredentials credentials, string identity, string address,
        ExchangeOnlineRecipientType recipientType)
    {
        using ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
            GetExchangeOnlineCredentials(credentials);
        AddRecipientEmailAddress(exchangeOnlineCredentialsCore, recipientType, identity, address);
    }

    #endregion

    #region Get

    /// <summary>
    /// Gets Mailbox MailFlow from Exchange Online and map them to model.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <returns>Result of get mailbox mail flow</returns>
    public ExchangeOnlineMailboxMailFlow? GetMailboxMailFlow(ExchangeOnlineCredentials credentials, string identity)
    {
        // The model type chosen here tells the shared helper how to map the results, and
        // UserMailbox selects the mailbox variant.
        return GetRecipientMailFlow<ExchangeOnlineMailboxMailFlow>(credentials, identity,
            ExchangeOnlineRecipientType.UserMailbox);
    }

    #endregion

    #region Set

    /// <summary>
    /// Sets Mailbox MailFlow in Exchange Online.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    /// <param name="mailFlow">instance of object for mafilFlow setting</param>
    public void SetMailboxMailFlow(ExchangeOnlineCredentials credentials, string identity,
        ExchangeOnlineMailboxMailFlow mailFlow)
    {
        SetRecipientMailFlow(credentials, identity, ExchangeOnlineRecipientType.UserMailbox,
            mailFlow);
    }

    #endregion

    #region Get

    /// <summary>
    /// Gets Mailbox Organization values from Exchange Online.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="mailboxName">Identity of mailbox</param>
    /// <returns>Result of get mailbox organization values</returns>
    public ExchangeOnlineMailboxOrganization? GetMailboxOrganization(ExchangeOnlineCredentials credentials,
        string mailboxName)
    {
        using ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
            GetExchangeOnlineCredentials(credentials);

        var powerShellCommands = new List<string>
        {
            $"Get-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}'"
        };

        // The first batch returns the full mailbox objects. They are used only for their Name
        // values, which key the pairing dictionary below.
        var mailboxResult = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentialsCore, powerShellCommands)
            .ToList();

        // The list is reused for the second batch. Without Clear, the Get-Mailbox command would
        // run again ahead of the user query.
        powerShellCommands.Clear();

        // Piping into Get-User and select limits the second result to the organization properties
        // read below, plus Name for pairing.
        powerShellCommands.Add(
            $"Get-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' | Get-User | " +
            $"select Manager, Name, Company, Department, Title, DirectReports");

        var mailboxUserResult = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentialsCore, powerShellCommands)
            .ToList();

        // Each mailbox is paired with its user object by Name. A duplicate Name makes
        // Dictionary.Add throw ArgumentException.
        var mailboxShellResults = new Dictionary<string, MailboxShellResult>();

        mailboxResult.ForEach(mailbox =>
            mailboxShellResults.Add(GetFieldStringValue(mailbox, "Name"), new MailboxShellResult { Mailbox = mailbox })
        );

        // The lambda assigns this captured variable, so the catch block can report which user name
        // failed to match.
        var currentUser = "";

        try
        {
            mailboxUserResult.ForEach(user =>
            {
                currentUser = GetFieldStringValue(user, "Name");
                // A user whose Name matches no mailbox raises KeyNotFoundException, which is
                // rethrown as a general Exception naming that user.
                mailboxShellResults[currentUser].User = user;
            });
        }
        catch (KeyNotFoundException)
        {
            throw new Exception($"Can't find user with name: {currentUser}.");
        }

        // Only the first paired entry is turned into a result. When Get-Mailbox returned nothing,
        // the dictionary is empty and organization is null.
        ExchangeOnlineMailboxOrganization? organization = mailboxShellResults.Values.Select(item =>
                new ExchangeOnlineMailboxOrganization
                {
                    Company = GetFieldStringValue(item.User, "Company"),
                    Department = GetFieldStringValue(item.User, "Department"),
                    DirectReports = GetFieldStringValue(item.User, "DirectReports"),
                    Manager = GetFieldStringValue(item.User, "Manager"),
                    Title = GetFieldStringValue(item.User, "Title"),
                })
            .FirstOrDefault();

        if (organization != null)
        {
            // Manager candidates are loaded only when an organization was built, through a further
            // call that uses the original credentials.
            organization.ManagerCandidates = GetExchangeOnlineMailBoxes(credentials, null);
        }

        return organization;
    }

    #endregion

    #region Set

    /// <summary>
    /// Set Mailbox organization Manager, Company, Department and Title.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="mailboxName">Mailbox name</param>
    /// <param name="organization">Organization</param>
    public void SetMailboxOrganization(ExchangeOnlineCredentials credentials, string mailboxName,
        ExchangeOnlineMailboxOrganizationUpdate organization)
    {
        using ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
            GetExchangeOnlineCredentials(credentials);

        var powerShellCommands = new List<string>();

        // The mailbox and manager identities are formatted by PowerShellQuote.Literal and placed
        // in the script without surrounding quotes. Company, department and title are escaped with
        // InSingleQuotes and wrapped in single quotes.
        var mailboxName_ = PowerShellQuote.Literal(mailboxName);
        var managerName_ = PowerShellQuote.Literal(organization.Manager);
        // One pipeline sets all four fields at once, so each call sends every value in the update
        // object, whether or not it changed.
        var scriptManager =
            $"Get-Mailbox -Identity {mailboxName_} | Get-User | Set-User -Manager {managerName_} " +
            $"-Company '{PowerShellQuote.InSingleQuotes(organization.Company)}' -Department '{PowerShellQuote.InSingleQuotes(organization.Department)}' -Title '{PowerShellQuote.InSingleQuotes(organization.Title)}'";

        powerShellCommands.Add(scriptManager);

        _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentialsCore, powerShellCommands);
    }

    #endregion

    #region Get

    /// <summary>
    /// Gets Mailbox usage information from Exchange Online.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="mailboxName">Mailbox name</param>
    /// <returns>Result object of mailbox information</returns>
    public ExchangeOnlineMailboxUsage? GetMailboxUsage(ExchangeOnlineCredentials credentials, string mailboxName)
    {
        // The using block disposes the credentials core only after the usage result has been
        // computed and returned.
        using (ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
               GetExchangeOnlineCredentials(credentials))
        {
            return GetExchangeOnlineMailboxUsage(exchangeOnlineCredentialsCore, mailboxName);
        }
    }

    #endregion

    #region Set

    /// <summary>
    /// Checks a email addresses availability.
    /// </summary>
    /// <returns>Returns true when SMTP address is available</returns>
    public bool CheckEmailAdressesAvailability(ExchangeOnlineCredentials credentials,
        ExchangeOnlineEmailAddress address)
    {
        using ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
            GetExchangeOnlineCredentials(credentials);

        string script =
            $"Get-Recipient -Identity '{PowerShellQuote.InSingleQuotes(address.EmailAddress)}'";

        // Only a missing recipient counts as "available"; other failures propagate. A call that
        // succeeds means some recipient already resolves to the address.
        try
        {
            // The call only needs to succeed: a successful Get-Recipient means the address already
            // belongs to a recipient, so it is reported as unavailable.
            _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentialsCore, script);
            return false;
        }
        catch (BusinessErrorException ex) when (IsManagementObjectNotFoundException(ex, address.EmailAddress))
        {
            return true;
        }
    }

    #endregion

    #region Get

    /// <summary>
    /// Gets Mailbox memberOf groups information from Exchange Online.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="mailboxName">Mailbox name</param>
    /// <returns>Result object of mailbox information</returns>
    public ExchangeOnlineMailboxMemberOf? GetMailboxMemberOf(ExchangeOnlineCredentials credentials, string mailboxName)
    {
        using ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
            GetExchangeOnlineCredentials(credentials);

        // Both commands go in the same batch because the second one reads $MailboxUser, which the
        // first one assigns. The filter matches groups whose Members include that user's
        // DistinguishedName.
        var powerShellCommands = new List<string>
        {
            $"$MailboxUser = Get-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' | Get-User",
            "Get-DistributionGroup -Filter \"Members -like '$($MailboxUser.DistinguishedName)'\""
        };

        var administrativeRolesResult =
            _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentialsCore, powerShellCommands)
                .ToList();

        var distributionGroups = new List<string>();
        foreach (PSObject distributionGroup in administrativeRolesResult)
        {
            // A null entry also produces null here, because the helper reads members through ?.,
            // so null entries are skipped along with results that lack the property.
            string? primarySmtpAddress = GetFieldStringValueOrDefault(distributionGroup, "PrimarySmtpAddress");
            if (string.IsNullOrEmpty(primarySmtpAddress))
            {
                // A skipped entry is logged with its PowerShell type names, or with a placeholder
                // for a null entry, so the odd result can be traced without failing the whole
                // read.
                ExchangeOnlineLog.LogWarning(
                    "GetMailboxMemberOf('{0}'): skipped an unusable result with no PrimarySmtpAddress. TypeNames: {1}",
                    mailboxName, distributionGroup == null ? "<null entry>" : string.Join(",", distributionGroup.TypeNames));
                continue;
            }

            distributionGroups.Add(primarySmtpAddress);
        }
        

        return new ExchangeOnlineMailboxMemberOf
        {
            DistributionGroups = distributionGroups
        };
    }

    /// <summary>
    /// Returns null when the object is null or has no member with that name. Otherwise it returns
    /// the member's value converted by ObjToString.
    /// </summary>
    private string? GetFieldStringValueOrDefault(PSObject? item, string fieldName)
    {
        PSMemberInfo? member = item?.Members[fieldName];
        return member != null ? ObjToString(member.Value) : null;
    }
    #endregion

    #region Set

    /// <summary>
    /// Sets Mailbox memberOf groups in Exchange Online.
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="mailboxName">Mailbox name</param>
    /// <param name="memberOfList">List of memberOf groups</param>
    public void SetMailboxMemberOf(ExchangeOnlineCredentials credentials, string mailboxName,
        ExchangeOnlineMailboxMemberOfUpdate memberOfList)
    {
        using ExchangeOnlineCredentialsCore exchangeOnlineCredentialsCore =
            GetExchangeOnlineCredentials(credentials);

        // Removals are groups in the current list but not in the new list, and additions are the
        // reverse. For example, current {A, B} and new {B, C} remove A, add C and leave B
        // untouched. Both sequences are lazy and are evaluated by the loops below, using exact
        // string matches.
        IEnumerable<string> removeDistributionGroups = memberOfList.DistributionGroups.Where(value =>
            !memberOfList.NewDistributionGroups.Contains(value));

        IEnumerable<string> newDistributionGroups = memberOfList.NewDistributionGroups.Where(value =>
            !memberOfList.DistributionGroups.Contains(value));

        var powerShellCommands = new List<string>();

        // All removal commands are queued before any addition. The whole set then runs as one
        // batch.
        foreach (string distributionGroup in removeDistributionGroups)
        {
            string addScript = $"Remove-DistributionGroupMember -Identity '{PowerShellQuote.InSingleQuotes(distributionGroup)}' " +
                               $"-Member '{PowerShellQuote.InSingleQuotes(mailboxName)}' -BypassSecurityGroupManagerCheck " +
                               "-Confirm:$false";
            powerShellCommands.Add(addScript);
        }

        foreach (string distributionGroup in newDistributionGroups)
        {
            string removeScript = $"Add-DistributionGroupMember -Identity '{PowerShellQuote.InSingleQuotes(distributionGroup)}' " +
                                  $"-Member '{PowerShellQuote.InSingleQuotes(mailboxName)}' " +
                                  "-BypassSecurityGroupManagerCheck";
            powerShellCommands.Add(removeScript);
        }

        // When the two lists hold the same groups, nothing is sent to Exchange Online.
        if (!powerShellCommands.Any())
        {
            return;
        }

        _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeOnlineCredentialsCore, powerShellCommands);
    }

    #endregion

    /// <summary>
    /// Returns true without contacting Exchange Online.
    /// </summary>
    public bool TestConnection()
    {
        return true;
    }

    #region Get

    /// <summary>
    /// Get mailbox account by idenity(alias, name, full name (has to contain '/' and '\') - for whole path) or email address
    /// </summary>
    public ExchangeOnlineAccount? GetAccount(ExchangeOnlineCredentials credentials, string identity)
    {
        // A null or empty identity returns null before any connection is opened.
        if (string.IsNullOrEmpty(identity)) return null;

        using EoRunspaceExecutor runspaceExecutor = GetRunspaceExecutor(credentials);

        return GetAccount(runspaceExecutor, identity);
    }

    #endregion

    #region Get

    /// <summary>
    /// Gets a list of mailcontact and mailusers from Exchange Online
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="filter">All contacts, only is not a (Hub Unified Mailbox: International Journaling Mailbox or Pipe Journal Mailbox), Only Hub Unified Mailbox</param>
    /// <returns>A list of ExchangeOnlineContactsTableItem</returns>
    public List<ExchangeOnlineContactsTableItem> GetMailContacts(ExchangeOnlineCredentials credentials, long filter)
    {
        using EoRunspaceExecutor exchangeOnlineRunspaceExecutor = GetRunspaceExecutor(credentials);

        IRunspaceScriptBuilder<object> commandBuilder = new EoRunspaceScript("Get-Recipient");

        // The search is limited to the three contact-like recipient types listed in the array.
        commandBuilder = commandBuilder
            .AddParameter("RecipientTypeDetails", "@('MailContact','MailUser','GuestMailUser')");

        // Filter values other than the two handled cases add no filter, so all three recipient
        // types come back. The journaling filters match primary addresses that begin with
        // journaling.
        switch ((ExchangeOnlineContactsFilter)filter)
        {
            case ExchangeOnlineContactsFilter.WithoutJournalBoxes:
                commandBuilder = commandBuilder.AddParameter(FilterParameter, "{-not(PrimarySmtpAddress -like 'journaling*')}");
                break;

            case ExchangeOnlineContactsFilter.OnlyJournalBoxes:
                commandBuilder = commandBuilder.AddParameter(FilterParameter, "{PrimarySmtpAddress -like 'journaling*'}");
                break;
        }

        return exchangeOnlineRunspaceExecutor.Execute<ExchangeOnlineContactsTableItem>(commandBuilder).ToList();
    }

    public ExchangeOnlineContact GetContact(ExchangeOnlineCredentials credentials, string identity)
    {
        using EoRunspaceExecutor exchangeOnlineRunspaceExecutor =
            GetRunspaceExecutor(credentials);

        // The account type picks the cmdlet pair. A MailUser uses Get-User and Get-MailUser, while
        // any other type, including a missing account, uses Get-Contact and Get-MailContact.
        ExchangeOnlineAccount? account = GetAccount(exchangeOnlineRunspaceExecutor, identity);
        bool isAlreadyMailUser = account?.Type == ExchangeOnlineRecipientType.MailUser;

        var contactCommand = new EoRunspaceCommand<ExchangeOnlineContact>(isAlreadyMailUser ? "Get-User" : "Get-Contact")
            .AddIdentity(identity)
            .IncludeProperty(x => x.Manager, new ExchangeOnlineAccountIncluder(exchangeOnlineRunspaceExecutor));

        // First throws InvalidOperationException when the cmdlet returns no object.
        ExchangeOnlineContact contact = exchangeOnlineRunspaceExecutor.Execute(contactCommand).First();

        IRunspaceCommandBuilder<object> mailContactCommand = new
            EoRunspaceCommand(isAlreadyMailUser ? "Get-MailUser" : "Get-MailContact")
            .AddIdentity(identity);

        // The mail-level object from the second command fills its properties into the contact from
        // the first command, and the combined object is returned.
        contact = exchangeOnlineRunspaceExecutor.Execute(mailContactCommand).First().FillProperties(contact);

        return contact;
    }

    /// <summary>
    /// Gets any mail contact with an external email address
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="email">email of the external contact</param>
    /// <returns>A boolean, false = no contact was found</returns>
    public bool ContactExistWithEmail(ExchangeOnlineCredentials credentials, string email)
    {
        // Any failure is logged under this method's name and rethrown with throw, which keeps the
        // original stack trace.
        try
        {
            using EoRunspaceExecutor exchangeOnlineRunspaceExecutor = GetRunspaceExecutor(credentials);

            // The email is escaped and placed inside a single-quoted filter on
            // ExternalEmailAddress.
            IRunspaceScriptBuilder<ExchangeOnlineContact> commandBuilder = new EoRunspaceScript<ExchangeOnlineContact>("Get-MailContact")
                .AddParameter(FilterParameter, "{ExternalEmailAddress -eq '" + PowerShellQuote.InSingleQuotes(email) + "'}")
                .IncludeProperty(x => x.Manager, new ExchangeOnlineAccountIncluder(exchangeOnlineRunspaceExecutor));

            // Any() returns true as soon as one matching contact comes back.
            return exchangeOnlineRunspaceExecutor.Execute(commandBuilder).Any();
        }
        catch (Exception e)
        {
            Log.WriteError(nameof(ContactExistWithEmail), e);
            throw;
        }

    }

    #endregion

    #region Set

    /// <summary>
    /// Removes a contact/mailcontact from Exchange Online
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="identity"></param>
    public void RemoveContact(ExchangeOnlineCredentials credentials, string identity)
    {
        try
        {
            using EoRunspaceExecutor exchangeOnlineRunspaceExecutor = GetRunspaceExecutor(credentials);
            // An identity that resolves to no account returns silently, so removing a contact that
            // does not exist is not an error.
            ExchangeOnlineAccount? account = GetAccount(exchangeOnlineRunspaceExecutor, identity);
            if (account == null)
            {
                return;
            }
            // The remove cmdlet is chosen from the account's recipient type, so one method serves
            // both contacts and mail users.
            string commandToExecute = RemoveCommandByType(account.Type);
            IRunspaceCommandBuilder<object> command = new EoRunspaceCommand(commandToExecute)
                .AddIdentity(identity).AddConfirm();

            exchangeOnlineRunspaceExecutor.Execute(command);
        }
        catch (Exception e)
        {
            Log.WriteError(nameof(RemoveContact), e);
            throw;
        }

    }

    /// <summary>
    /// Creates a mail contact in Exchange Online
    /// </summary>
    /// <param name="credentials"></param>
    /// <param name="newContact"></param>
    public void CreateContact(ExchangeOnlineCredentials credentials, ExchangeOnlineCreateContact newContact)
    {
        using EoRunspaceExecutor exchangeOnlineRunspaceExecutor = GetRunspaceExecutor(credentials);

        // The parameters for New-MailContact are built from the properties of newContact.
        var commandBuilder = new EoRunspaceCommand("New-MailContact")
            .AddParametersFromObject(newContact);

        exchangeOnlineRunspaceExecutor.Execute(commandBuilder);
    }

    #endregion
}
