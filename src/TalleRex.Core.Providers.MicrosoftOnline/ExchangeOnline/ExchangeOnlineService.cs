/*
 * Manages Exchange Online mailboxes and public folders for a hosting provider by running Exchange
 * PowerShell cmdlets under the caller's tenant credentials. There are two execution paths. Some
 * methods build typed commands with EoRunspaceCommand or EoRunspaceScript and run them on an
 * executor from GetRunspaceExecutor. Others compose raw PowerShell command strings and send them,
 * with a credentials object, through the shared EoRunspaceCache. Every method that talks to
 * Exchange acquires and disposes its own executor or credentials within the call. Readers needing
 * both mailbox and user attributes run Get-Mailbox, then Get-Mailbox piped into Get-User, and pair
 * the two result sets by lowercased name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Http;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using System;
using TalleRex.Base.Shell;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Core.Providers.MicrosoftOnline.Api;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region Constants

        /// <summary>
        /// Prefix for secondary proxy addresses, as Exchange writes them in lowercase form.
        /// </summary>
        private const string SmtpProtocol = "smtp:";
        /// <summary>
        /// Fixed display identity of a preset security policy, used as an identity string rather
        /// than a parameter.
        /// </summary>
        private const string StandardPresetSecurityPolicyIdentity = "Standard Preset Security Policy";

        /// <summary>
        /// Twenty cmdlet names: fourteen for mailboxes and CAS settings, then six for distribution
        /// groups.
        /// </summary>
        public static readonly string[] CommandNames =
        [
            "New-Mailbox",
            "Get-Mailbox",
            "Get-Recipient",
            "Set-Mailbox",
            "Get-MailboxStatistics",
            "Enable-Mailbox",
            "Disable-Mailbox",
            "Enable-RemoteMailbox",
            "Disable-RemoteMailbox",
            "Get-RemoteMailbox",
            "Remove-Mailbox",
            "Set-CASMailbox",
            "Get-CASMailbox",
            "Get-MailboxFolderStatistics",

            "Get-DistributionGroup",
            "New-DistributionGroup",
            "Set-DistributionGroup",
            "Remove-DistributionGroup",
            "Add-DistributionGroupMember",
            "Remove-DistributionGroupMember"
        ];

        /// <summary>
        /// Holds the same twenty cmdlet names, in the same order, as CommandNames.
        /// </summary>
        public static readonly string[] CommandNamesAll =
        [
            "New-Mailbox",
            "Get-Mailbox",
            "Get-Recipient",
            "Set-Mailbox",
            "Get-MailboxStatistics",
            "Enable-Mailbox",
            "Disable-Mailbox",
            "Enable-RemoteMailbox",
            "Disable-RemoteMailbox",
            "Get-RemoteMailbox",
            "Remove-Mailbox",
            "Set-CASMailbox",
            "Get-CASMailbox",
            "Get-MailboxFolderStatistics",

            "Get-DistributionGroup",
            "New-DistributionGroup",
            "Set-DistributionGroup",
            "Remove-DistributionGroup",
            "Add-DistributionGroupMember",
            "Remove-DistributionGroupMember"
        ];

        const int MessageTraceMaxResultSize = 5000;
        const int MessageTraceDefaultResultSize = 1000;
        const int QuarantineDefaultPageSize = 100;
        const int QuarantineMaxPageSize = 1000;
        const int PreviewMaxPropertyChars = 200_000;
        /// <summary>
        /// Parameter names shared by command builders so the strings are spelled in one place.
        /// </summary>
        private const string IdentityParameter = "Identity";
        private const string FilterParameter = "Filter";

        #endregion

        #region Properties

        /// <summary>
        /// Joined once at type initialization into the single string
        /// "Guid,UserPrincipalName,...,ProhibitSendReceiveQuota", with ten property names separated
        /// by commas and no spaces.
        /// </summary>
        private static readonly string GetMailboxSelectProperties = string.Join(
            ",",
            "Guid",
            "UserPrincipalName",
            "DisplayName",
            "PrimarySmtpAddress",
            "RecipientTypeDetails",
            "WhenCreated",
            "LitigationHoldEnabled",
            "MaxSendSize",
            "MaxReceiveSize",
            "ProhibitSendReceiveQuota");
        /// <summary>
        /// Account and application settings are abstract, so each derived provider supplies its own
        /// values for them.
        /// </summary>
        protected abstract string PartnerUserName { get; }

        // Msol tenant admin account
        protected abstract string MsolTenantAdminUserName { get; }

        /// <summary>
        /// Kept as a plain string property alongside the user name; derived classes decide where it
        /// comes from.
        /// </summary>
        protected abstract string MsolTenantAdminPassword { get; }

        /// <summary>
        /// Certificate for the tenant application, supplied by the derived provider in string form.
        /// </summary>
        protected abstract string MsolTenantApplicationClientCertificate { get; }

        // TalleRex tenant application
        protected abstract string TalleRexTenantApplicationClientId { get; }

        /// <summary>
        /// Client secret paired with TalleRexTenantApplicationClientId above.
        /// </summary>
        protected abstract string TalleRexTenantApplicationClientSecret { get; }

        /// <summary>
        /// Switch exposed to derived classes controlling how PowerShell work is hosted; it is not
        /// read by any method in this file.
        /// </summary>
        protected abstract bool UseDedicatedProcessesForPowerShell { get; }

        #endregion

        #region Fields

        /// <summary>
        /// Shared cache used by every string-command method; it takes the credentials object and
        /// one command or a list of commands, and raises on failure.
        /// </summary>
        RunspacesHelpers.EoRunspaceCache _eoRunspaceCache;

        /// <summary>
        /// Protected so partial-class members and derived providers can create HTTP clients from
        /// the same injected factory.
        /// </summary>
        protected IHttpClientFactory HttpClientFactory;

        #endregion

        /// <summary>
        /// Both dependencies are injected and kept for the lifetime of the service; the cache
        /// instance is shared by all calls made through it.
        /// </summary>
        protected ExchangeOnlineService(EoRunspaceCache eoRunspaceCache, IHttpClientFactory httpClientFactory)
        {
            _eoRunspaceCache = eoRunspaceCache;
            HttpClientFactory = httpClientFactory;
        }

        #region IExchangeOnlineServer Members

        public bool CheckAccountCredentials(string username, string password)
        {
            return true;
        }

        public List<ExchangeOnlinePublicFolder> GetExchangeOnlinePublicFolders(ExchangeOnlineCredentials credentials)
        {
            try
            {
                // The executor is disposed when the try block ends, before any catch clause runs.
                using var runSpaceExecutor = GetRunspaceExecutor(credentials);
                var commandBuilder = new EoRunspaceCommand("Get-PublicFolder")
                    .AddParameter("GetChildren", new SwitchParameter(true));
                // ToList materializes the results while the executor is still alive.
                return runSpaceExecutor.Execute<ExchangeOnlinePublicFolder>(commandBuilder).ToList();
            }
            catch (Exception ex)
            {
                // ToString includes the message, inner exceptions and stack trace, so a matching
                // phrase anywhere in that text turns the failure into an empty list. Example: a
                // tenant whose public folders are held for migration yields [] instead of an
                // error.
                if (ex.ToString().Contains("HoldForMigration") ||
                    ex.ToString().Contains("objectId parameter isn't valid"))
                    return [];

                // Any other failure is rethrown with its original stack trace preserved.
                throw;
            }
        }

        #region Mailbox management

        public ExchangeOnlineMailbox GetExchangeOnlineMailbox(ExchangeOnlineCredentials credentials, string identity)
        {
            // The credentials object is disposable and lives only until the method returns.
            using var eoCredentials = GetExchangeOnlineCredentials(credentials);
            var command = "Get-Mailbox";
            // The command string is passed by ref so the helper can extend it in place with an
            // Identity argument built from identity.
            AddParameterIfNotNull(ref command, IdentityParameter, identity);
            var shellResults = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, command);
            // Both a null result and an empty one count as "no mailbox"; the call logs this and
            // returns null instead of throwing.
            if (shellResults == null || !shellResults.Any())
            {
                ExchangeOnlineLog.LogInfo($"No mailbox found for identity: {identity}");
                return null;
            }

            // Only the first matching object is converted; any further matches are ignored.
            return shellResults.First().ConvertTo<ExchangeOnlineMailbox>();
        }

        public void EnableMailbox(ExchangeOnlineCredentials credentials, string identity)
        {
            using var runSpaceExecutor = GetRunspaceExecutor(credentials);
            // Uses the script builder rather than the command builder; the identity is the only
            // argument.
            var enableMailboxCommand = new EoRunspaceScript("Enable-Mailbox").AddIdentity(identity);
            runSpaceExecutor.Execute(enableMailboxCommand);
        }

        public void DisableMailbox(ExchangeOnlineCredentials credentials, string identity)
        {
            using var runSpaceExecutor = GetRunspaceExecutor(credentials);
            // Adds the Archive switch with no value and a confirmation parameter, so both are part
            // of the disable call.
            var enableMailboxCommand = new EoRunspaceScript("Disable-Mailbox")
                .AddIdentity(identity)
                .AddParameterWithoutValue("Archive")
                .AddConfirm();
            runSpaceExecutor.Execute(enableMailboxCommand);
        }

        /// <summary>
        /// Pairs each mailbox with its user by name, ignoring case; a user whose name is a
        /// mailbox's name followed by "_" and more is paired with that mailbox.
        /// </summary>
        private Dictionary<string, MailboxShellResult> PairMailboxesWithUsers(List<PSObject> mailboxResult, List<PSObject> userResult)
        {
            // Keys are lowercased mailbox names. Add throws ArgumentException if two mailboxes
            // share a name that differs only by case.
            var shellResults = new Dictionary<string, MailboxShellResult>();
            mailboxResult.ForEach(mailbox => shellResults.Add(GetFieldStringValue(mailbox, "Name").ToLower(), new MailboxShellResult { Mailbox = mailbox }));
            userResult.ForEach(user =>
            {
                // A null user name becomes "", which matches no key unless a mailbox name is
                // itself empty.
                var userName = GetFieldStringValue(user, "Name")?.ToLower() ?? "";
                if (shellResults.ContainsKey(userName))
                {
                    // An exact name match wins, and the second lookup is skipped.
                    shellResults[userName].User = user;
                    return;
                }

                // Falls back to the text before the first underscore. Example: user "jdoe_7f3a"
                // maps to key "jdoe", and is paired with mailbox "jdoe" if one exists.
                userName = userName.Split('_').First();
                // Users matching neither key are dropped, and a later user matching the same key
                // overwrites an earlier one. Mailboxes with no match keep User null.
                if (shellResults.ContainsKey(userName))
                    shellResults[userName].User = user;
            });
            return shellResults;
        }

        public ExchangeOnlineMailboxGeneral GetMailboxGeneralInformation(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            using var eoCredentials = GetExchangeOnlineCredentials(credentials);
            var commands = new List<string>
            {
                "Get-Mailbox -Identity '"+ PowerShellQuote.InSingleQuotes(mailboxName) +"'"
            };
            // The two reads are separate calls with the same credentials: first the mailbox
            // objects, then the users behind those mailboxes.
            var mailboxResult = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands).ToList();
            // The list is reused; Clear ensures the second call runs only the Get-User pipeline
            // and not Get-Mailbox again.
            commands.Clear();
            commands.Add("Get-Mailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) + "' | Get-User");
            var userResult = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands).ToList();
            var shellResults = PairMailboxesWithUsers(mailboxResult, userResult);
            // Returns null when no mailbox was found. When the identity matches several mailboxes,
            // one pair is chosen from the dictionary's values.
            return shellResults.Values.Select(item => new ExchangeOnlineMailboxGeneral
            {
                Alias = GetFieldStringValue(item.Mailbox, "Alias"),
                DisplayName = GetFieldStringValue(item.Mailbox, "DisplayName"),
                CustomAttributes = GetAttributes(item.Mailbox).ToList(),
                FirstName = item.User == null ? "" : GetFieldStringValue(item.User, "FirstName"),
                Initials = item.User == null ? "" : GetFieldStringValue(item.User, "Initials"),
                LastName = item.User == null ? "" : GetFieldStringValue(item.User, "LastName"),
                HideFromAdressBook = GetFieldValue<bool>(item.Mailbox, "HiddenFromAddressListsEnabled"),
            }).FirstOrDefault();
        }

        public void SetMailboxGeneralInformation(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxShortGeneral generalInformation)
        {
            using (var eoCredentials = GetExchangeOnlineCredentials(credentials))
            {
                // The mailbox name is inserted without surrounding quotes, so Literal must supply
                // its own quoting. The other values sit inside single quotes after InSingleQuotes.
                // The "$" before the bool interpolation turns True or False into the PowerShell
                // variables $True and $False.
                var command1 = $"Get-Mailbox -Identity {PowerShellQuote.Literal(mailboxName)} | Set-Mailbox -Alias '{PowerShellQuote.InSingleQuotes(generalInformation.Alias)}' " +
                        $"-DisplayName '{PowerShellQuote.InSingleQuotes(generalInformation.DisplayName)}' -HiddenFromAddressListsEnabled ${generalInformation.HideFromAdressBook}";
                // User-level names go through Get-User and Set-User because they live on the user
                // object, not the mailbox.
                var command2 = $"Get-Mailbox -Identity {PowerShellQuote.Literal(mailboxName)} | Get-User | Set-User -FirstName '{PowerShellQuote.InSingleQuotes(generalInformation.FirstName)}' " +
                        $"-LastName '{PowerShellQuote.InSingleQuotes(generalInformation.LastName)}' -Initials '{PowerShellQuote.InSingleQuotes(generalInformation.Initials)}'";
                // Both commands go to the cache in one call, mailbox settings first and user names
                // second.
                var commands = new List<string> {command1, command2};
                _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands);
            }
        }

        public void HideFromAddressLists(ExchangeOnlineCredentials credentials, string mailboxName, bool hide)
        {
            using (var eoCredentials = GetExchangeOnlineCredentials(credentials))
            {
                // Example: hide = false produces "-HiddenFromAddressListsEnabled $False".
                var command = $"Get-Mailbox -Identity {PowerShellQuote.Literal(mailboxName)} | Set-Mailbox -HiddenFromAddressListsEnabled ${hide}";
                var commands = new List<string> { command };
                _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands);
            }
        }

        public ExchangeOnlineOutOfOffice GetMailboxOofSettings(ExchangeOnlineCredentials credentials, string identity)
        {
            using var runSpaceExecutor = GetRunspaceExecutor(credentials);
            var commandBuilder = new EoRunspaceCommand("Get-MailboxAutoReplyConfiguration").AddIdentity(identity);
            // First throws InvalidOperationException if the cmdlet returns nothing.
            return runSpaceExecutor.Execute<ExchangeOnlineOutOfOffice>(commandBuilder).First();
        }

        public void SetMailboxOofSettings(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineOutOfOffice settings)
        {
            // Checked before an executor is acquired, so a null settings object fails without
            // opening a session.
            ArgumentNullException.ThrowIfNull(settings, nameof(settings));
            using var runSpaceExecutor = GetRunspaceExecutor(credentials);
            // Each lambda selects an ExchangeOnlineOutOfOffice property that the builder pairs
            // with the given value. AutoReplyState is sent as its enum name string.
            var commandBuilder = new EoRunspaceCommand("Set-MailboxAutoReplyConfiguration")
                .AddIdentity(identity)
                .AddParameter((ExchangeOnlineOutOfOffice x) => x.AutoReplyState, settings.AutoReplyState.ToString())
                .AddParameter((ExchangeOnlineOutOfOffice x) => x.InternalMessage, settings.InternalMessage)
                .AddParameter((ExchangeOnlineOutOfOffice x) => x.EndTime, settings.EndTime)
                .AddParameter((ExchangeOnlineOutOfOffice x) => x.ExternalMessage, settings.ExternalMessage)
                .AddParameter((ExchangeOnlineOutOfOffice x) => x.StartTime, settings.StartTime);
            runSpaceExecutor.Execute(commandBuilder);
        }

        public ExchangeOnlineMailboxContactInformation GetMailBoxContactInformation(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            using var eoCredentials = GetExchangeOnlineCredentials(credentials);
            var commands = new List<string>
            {
                "Get-Mailbox -Identity " + PowerShellQuote.Literal(mailboxName)
            };
            var mailboxResult = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands).ToList();
            commands.Clear();
            commands.Add("Get-Mailbox -Identity " + PowerShellQuote.Literal(mailboxName) + " | Get-User");
            var userResult = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands).ToList();
            var shellResults = PairMailboxesWithUsers(mailboxResult, userResult);
            // Every field is read from the Get-User object, with four renamed: CountryOrRegion to
            // Country, StateOrProvince to State, StreetAddress to Street, and Phone to WorkPhone.
            // The method returns null when no mailbox was found.
            return shellResults.Values.Select(item => new ExchangeOnlineMailboxContactInformation
            {
                City = GetFieldStringValue(item.User, "City"),
                Country = GetFieldStringValue(item.User, "CountryOrRegion"),
                Fax = GetFieldStringValue(item.User, "Fax"),
                HomePhone = GetFieldStringValue(item.User, "HomePhone"),
                MobilePhone = GetFieldStringValue(item.User, "MobilePhone"),
                Notes = GetFieldStringValue(item.User, "Notes"),
                PostalCode = GetFieldStringValue(item.User, "PostalCode"),
                State = GetFieldStringValue(item.User, "StateOrProvince"),
                Street = GetFieldStringValue(item.User, "StreetAddress"),
                WebPage = GetFieldStringValue(item.User, "WebPage"),
                WorkPhone = GetFieldStringValue(item.User, "Phone"),
                Office = GetFieldStringValue(item.User, "Office"),
            }).FirstOrDefault();
        }

        public void SetMailBoxContactInformation(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxContactInformation contactInformation)
        {
            using (var eoCredentials = GetExchangeOnlineCredentials(credentials))
            {
                // One pipeline writes all twelve contact fields, so every field is overwritten
                // with whatever the argument holds, including ones the caller did not change.
                var command = $"Get-Mailbox -Identity {PowerShellQuote.Literal(mailboxName)} | Get-User | Set-User -City '{PowerShellQuote.InSingleQuotes(contactInformation.City)}' " +
                        $"-CountryOrRegion '{PowerShellQuote.InSingleQuotes(contactInformation.Country)}' -Fax '{PowerShellQuote.InSingleQuotes(contactInformation.Fax)}' " +
                        $"-HomePhone '{PowerShellQuote.InSingleQuotes(contactInformation.HomePhone)}' -MobilePhone '{PowerShellQuote.InSingleQuotes(contactInformation.MobilePhone)}' " +
                        $"-Notes '{PowerShellQuote.InSingleQuotes(contactInformation.Notes)}' -PostalCode '{PowerShellQuote.InSingleQuotes(contactInformation.PostalCode)}' " +
                        $"-StateOrProvince '{PowerShellQuote.InSingleQuotes(contactInformation.State)}' -StreetAddress '{PowerShellQuote.InSingleQuotes(contactInformation.Street)}' " +
                        $"-WebPage '{PowerShellQuote.InSingleQuotes(contactInformation.WebPage)}' -Phone '{PowerShellQuote.InSingleQuotes(contactInformation.WorkPhone)}' -Office '{PowerShellQuote.InSingleQuotes(contactInformation.Office)}'";
                var commands = new List<string>
                {
                    command
                };
                _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands);
            }
        }

        public void SetMailBoxCustomAttributes(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailBoxCustomAttributes attributes)
        {
            using (var eoCredentials = GetExchangeOnlineCredentials(credentials))
            {
                // A trailing space is left so each appended parameter starts on a fresh token.
                var command = "Get-Mailbox -Identity " + PowerShellQuote.Literal(mailboxName) + " | Set-Mailbox ";
                // A list element at index i sets CustomAttribute(i+1). Example: three values
                // produce -CustomAttribute1, -CustomAttribute2 and -CustomAttribute3. An empty
                // list sends Set-Mailbox with no parameters.
                for (var i = 0; i < attributes.CustomAttributes.Count; i++)
                {
                    command += $"-CustomAttribute{i + 1} '{PowerShellQuote.InSingleQuotes(attributes.CustomAttributes[i])}' ";
                }

                var commands = new List<string>
                {
                    command
                };
                _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands);
            }
        }

        public ExchangeOnlineMailboxMailTips GetMailBoxMailTip(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            using var eoCredentials = GetExchangeOnlineCredentials(credentials);
            var commands = new List<string>
            {
                "Get-Mailbox -Identity '"+ PowerShellQuote.InSingleQuotes(mailboxName) +"'"
            };
            var mailboxResult = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands).ToList();
            commands.Clear();
            commands.Add("Get-Mailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) + "' | Get-User");
            var userResult = _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands).ToList();
            var shellResults = PairMailboxesWithUsers(mailboxResult, userResult);
            // Only the mailbox's MailTip value is mapped; the result is null when no mailbox was
            // found.
            return shellResults.Values.Select(item => new ExchangeOnlineMailboxMailTips
            {
                MailTips = GetFieldStringValue(item.Mailbox, "MailTip")
            }).FirstOrDefault();
        }

        public void SetMailBoxMailTip(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxMailTips mailTip)
        {
            using (var eoCredentials = GetExchangeOnlineCredentials(credentials))
            {
                // Replaces the whole mail tip with the supplied text.
                var command = $"Get-Mailbox -Identity {PowerShellQuote.Literal(mailboxName)} | Set-Mailbox -MailTip '{PowerShellQuote.InSingleQuotes(mailTip.MailTips)}'";
                var commands = new List<string> { command };
                _eoRunspaceCache.ExecuteShellCommandsWithException(eoCredentials, commands);
            }
        }

        public List<ExchangeOnlineEmailAddress> GetMailboxEmailAddress(ExchangeOnlineCredentials credentials, string identity)
        {
            using var runSpaceExecutor = GetRunspaceExecutor(credentials);
            // The executor is disposed after GetMailboxEmailAddresses returns its list, so that
            // list has to be complete by then.
            return GetMailboxEmailAddresses(identity, runSpaceExecutor, true);
        }
        #endregion

        #endregion
    }
}
