/*
 * Reads, creates and updates a mailbox's inbox rules, lists message classifications, and manages
 * mail contacts by running Exchange PowerShell cmdlets. Every public operation follows the same
 * pattern: it opens a runspace, builds one or more Command objects, runs them through
 * ExecuteShellCommand, maps the returned PSObject properties onto result objects, and closes the
 * runspace in a finally block so a failing cmdlet never leaves it open. Contact creation also
 * records each new object in a transaction so a later failure can undo it. The constructor and
 * property accessors supply the configuration, HTTP context and provider settings that the rest of
 * the partial class reads.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Win32;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TalleRex.Providers.HostedSolution
{
	public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
	{
		/// <summary>
		/// Runs Get-InboxRule against the given mailbox and turns each returned rule into an
		/// ExchangeMailboxRuleInstance; organizationId is not used in the body, and an empty or
		/// null identity returns every rule instead of one.
		/// </summary>
		public ExchangeMailboxRuleInstance[] GetMailboxRules(string organizationId, string accountName, string identity)
		{
			// Filled inside the try and returned only after the runspace is closed, so a cmdlet
			// failure propagates to the caller instead of producing a partial array.
			List<ExchangeMailboxRuleInstance> instances = new List<ExchangeMailboxRuleInstance>();
			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				Command cmd = new Command("Get-InboxRule");
				cmd.Parameters.Add("Mailbox", accountName);
				if (!string.IsNullOrEmpty(identity))
				{
					cmd.Parameters.Add("Identity", identity);
				}

				Collection<PSObject> results = ExecuteShellCommand(runspace, cmd);
				foreach (PSObject result in results)
				{
					ExchangeMailboxRuleInstance rule = new ExchangeMailboxRuleInstance();
					// A null Identity becomes an empty string here so the Contains check below
					// cannot throw on it.
					rule.Identity = ObjToString(GetPSObjectProperty(result, "Identity")) ?? "";
					if (rule.Identity.Contains(@"\"))
					{
						// Keeps only the second backslash-separated segment, so "mbx\Move spam"
						// becomes "Move spam"; any text after a further backslash is dropped.
						rule.Identity = rule.Identity.Split('\\')[1];
					}
					// Priority and Enabled are unboxed directly without a fallback, so each
					// returned rule must carry them as an int and a bool, unlike the optional
					// properties below that go through GetPSObjectPropertySafe.
					rule.Priority = (int)GetPSObjectProperty(result, "Priority");
					rule.MailboxRuleName = ObjToString(GetPSObjectProperty(result, "Name"));
					rule.Enabled = (bool)GetPSObjectProperty(result, "Enabled");
					rule.ApplyCategory = GetMultiValuedPropertyString(result, "ApplyCategory");
					rule.ApplySystemCategory = GetMultiValuedPropertyString(result, "ApplySystemCategory");
					rule.CopyToFolder = ObjToString(GetPSObjectPropertySafe(result, "CopyToFolder"));
					// Boolean actions and conditions fall back to false when the safe getter
					// yields null, so an absent switch reads as off rather than failing the cast.
					rule.DeleteMessage = (bool)(GetPSObjectPropertySafe(result, "DeleteMessage") ?? false);
					rule.DeleteSystemCategory = GetMultiValuedPropertyString(result, "DeleteSystemCategory");
					// Enum, date and size properties are passed through the nullable parsers, so
					// an unset condition stays null instead of taking a default enum value or
					// zero.
					rule.FlaggedForAction = ParseNullableEnum<MailboxrRuleFlaggedForAction>(GetPSObjectPropertySafe(result, "FlaggedForAction"));
					rule.ForwardAsAttachmentTo = GetEmailAddressesPropertyString(result, "ForwardAsAttachmentTo");
					rule.ForwardTo = GetEmailAddressesPropertyString(result, "ForwardTo");
					rule.MarkAsRead = (bool)(GetPSObjectPropertySafe(result, "MarkAsRead") ?? false);
					rule.MarkImportance = ParseNullableEnum<MailboxrRuleImportance>(GetPSObjectPropertySafe(result, "MarkImportance"));
					rule.MoveToFolder = ObjToString(GetPSObjectPropertySafe(result, "MoveToFolder"));
					rule.PinMessage = (bool)(GetPSObjectPropertySafe(result, "PinMessage") ?? false);
					rule.RedirectTo = GetEmailAddressesPropertyString(result, "RedirectTo");
					rule.StopProcessingRules = (bool)(GetPSObjectPropertySafe(result, "StopProcessingRules") ?? false);
					rule.BodyContainsWords = GetMultiValuedPropertyString(result, "BodyContainsWords");
					rule.From = GetEmailAddressesPropertyString(result, "From");
					rule.FromAddressContainsWords = GetMultiValuedPropertyString(result, "FromAddressContainsWords");
					rule.HasAttachment = (bool)(GetPSObjectPropertySafe(result, "HasAttachment") ?? false);
					rule.HasClassification = GetMultiValuedPropertyString(result, "HasClassification");
					rule.HeaderContainsWords = GetMultiValuedPropertyString(result, "HeaderContainsWords");
					rule.MessageTypeMatches = ParseNullableEnum<MailboxrRuleMessageType>(GetPSObjectPropertySafe(result, "MessageTypeMatches"));
					rule.MyNameInCcBox = (bool)(GetPSObjectPropertySafe(result, "MyNameInCcBox") ?? false);
					rule.MyNameInToBox = (bool)(GetPSObjectPropertySafe(result, "MyNameInToBox") ?? false);
					rule.MyNameInToOrCcBox = (bool)(GetPSObjectPropertySafe(result, "MyNameInToOrCcBox") ?? false);
					rule.MyNameNotInToBox = (bool)(GetPSObjectPropertySafe(result, "MyNameNotInToBox") ?? false);
					rule.ReceivedAfterDate = ParseNullableDateTime(GetPSObjectPropertySafe(result, "ReceivedAfterDate"));
					rule.ReceivedBeforeDate = ParseNullableDateTime(GetPSObjectPropertySafe(result, "ReceivedBeforeDate"));
					rule.RecipientAddressContainsWords = GetMultiValuedPropertyString(result, "RecipientAddressContainsWords");
					rule.SentOnlyToMe = (bool)(GetPSObjectPropertySafe(result, "SentOnlyToMe") ?? false);
					rule.SentTo = GetEmailAddressesPropertyString(result, "SentTo");
					rule.SubjectContainsWords = GetMultiValuedPropertyString(result, "SubjectContainsWords");
					rule.SubjectOrBodyContainsWords = GetMultiValuedPropertyString(result, "SubjectOrBodyContainsWords");
					rule.WithImportance = ParseNullableEnum<MailboxrRuleImportance>(GetPSObjectPropertySafe(result, "WithImportance"));
					// Size limits are converted by ParseSizeToNullableInt rather than cast,
					// because the cmdlet reports them as size values, not plain integers.
					rule.WithinSizeRangeMinimum = ParseSizeToNullableInt(GetPSObjectPropertySafe(result, "WithinSizeRangeMinimum"));
					rule.WithinSizeRangeMaximum = ParseSizeToNullableInt(GetPSObjectPropertySafe(result, "WithinSizeRangeMaximum"));
					rule.WithSensitivity = ParseNullableEnum<MailboxrRuleSensitivity>(GetPSObjectPropertySafe(result, "WithSensitivity"));
					rule.ExceptIfBodyContainsWords = GetMultiValuedPropertyString(result, "ExceptIfBodyContainsWords");
					rule.ExceptIfFlaggedForAction = ParseNullableEnum<MailboxrRuleFlaggedForAction>(GetPSObjectPropertySafe(result, "ExceptIfFlaggedForAction"));
					rule.ExceptIfFrom = GetEmailAddressesPropertyString(result, "ExceptIfFrom");
					rule.ExceptIfFromAddressContainsWords = GetMultiValuedPropertyString(result, "ExceptIfFromAddressContainsWords");
					rule.ExceptIfHasAttachment = (bool)(GetPSObjectPropertySafe(result, "ExceptIfHasAttachment") ?? false);
					rule.ExceptIfHasClassification = GetMultiValuedPropertyString(result, "ExceptIfHasClassification");
					rule.ExceptIfHeaderContainsWords = GetMultiValuedPropertyString(result, "ExceptIfHeaderContainsWords");
					rule.ExceptIfMessageTypeMatches = ParseNullableEnum<MailboxrRuleMessageType>(GetPSObjectPropertySafe(result, "ExceptIfMessageTypeMatches"));
					rule.ExceptIfMyNameInCcBox = (bool)(GetPSObjectPropertySafe(result, "ExceptIfMyNameInCcBox") ?? false);
					rule.ExceptIfMyNameInToBox = (bool)(GetPSObjectPropertySafe(result, "ExceptIfMyNameInToBox") ?? false);
					rule.ExceptIfMyNameInToOrCcBox = (bool)(GetPSObjectPropertySafe(result, "ExceptIfMyNameInToOrCcBox") ?? false);
					rule.ExceptIfMyNameNotInToBox = (bool)(GetPSObjectPropertySafe(result, "ExceptIfMyNameNotInToBox") ?? false);
					rule.ExceptIfReceivedAfterDate = ParseNullableDateTime(GetPSObjectPropertySafe(result, "ExceptIfReceivedAfterDate"));
					rule.ExceptIfReceivedBeforeDate = ParseNullableDateTime(GetPSObjectPropertySafe(result, "ExceptIfReceivedBeforeDate"));
					rule.ExceptIfRecipientAddressContainsWords = GetMultiValuedPropertyString(result, "ExceptIfRecipientAddressContainsWords");
					rule.ExceptIfSentOnlyToMe = (bool)(GetPSObjectPropertySafe(result, "ExceptIfSentOnlyToMe") ?? false);
					rule.ExceptIfSentTo = GetEmailAddressesPropertyString(result, "ExceptIfSentTo");
					rule.ExceptIfSubjectContainsWords = GetMultiValuedPropertyString(result, "ExceptIfSubjectContainsWords");
					rule.ExceptIfSubjectOrBodyContainsWords = GetMultiValuedPropertyString(result, "ExceptIfSubjectOrBodyContainsWords");
					rule.ExceptIfWithImportance = ParseNullableEnum<MailboxrRuleImportance>(GetPSObjectPropertySafe(result, "ExceptIfWithImportance"));
					rule.ExceptIfWithinSizeRangeMaximum = ParseSizeToNullableInt(GetPSObjectPropertySafe(result, "ExceptIfWithinSizeRangeMaximum"));
					rule.ExceptIfWithinSizeRangeMinimum = ParseSizeToNullableInt(GetPSObjectPropertySafe(result, "ExceptIfWithinSizeRangeMinimum"));
					rule.ExceptIfWithSensitivity = ParseNullableEnum<MailboxrRuleSensitivity>(GetPSObjectPropertySafe(result, "ExceptIfWithSensitivity"));
					instances.Add(rule);
				}
			}
			finally
            {
				CloseRunspace(runspace);
			}
			return instances.ToArray();
		}

		/// <summary>
		/// Builds a New-InboxRule command through the shared BuildMailboxRuleCommand helper,
		/// passing null as the identity because the rule does not yet exist; exceptions propagate
		/// to the caller after the runspace is closed.
		/// </summary>
		public string CreateMailboxRule(string organizationId, string accountName, ExchangeMailboxRule rule)
		{
			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();
				Command cmd = BuildMailboxRuleCommand("New-InboxRule", accountName, rule, null);
				Collection<PSObject> results = ExecuteShellCommand(runspace, cmd);
				// Returns the identity of the first object the cmdlet emits, or an empty string
				// when it emits nothing.
				return results.Count > 0 ? GetPSObjectIdentity(results[0]) : "";
			}
			finally
            {
				CloseRunspace(runspace);
			}
		}

		/// <summary>
		/// Uses the same command builder as CreateMailboxRule but with Set-InboxRule and an
		/// existing identity; unlike creation, failures are caught and reported through the
		/// returned ResultObject instead of thrown.
		/// </summary>
		public ResultObject UpdateMailboxRule(string organizationId, string accountName, ExchangeMailboxRule rule, string identity)
		{
			// Starts as success and flips only in the catch, so a run that throws nothing is
			// reported as successful.
			ResultObject result = new ResultObject() { IsSuccess = true };

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();
				Command cmd = BuildMailboxRuleCommand("Set-InboxRule", accountName, rule, identity);
				ExecuteShellCommand(runspace, cmd);
			}
			catch (Exception ex)
			{
				result.IsSuccess = false;
				// Only the exception message is kept; the exception itself is not rethrown.
				result.ErrorCodes.Add(ex.Message);
			}
			finally
			{
				CloseRunspace(runspace);
			}
			return result;
		}

		/// <summary>
		/// Lists every message classification the cmdlet returns, pairing its Name as the display
		/// name with its Identity.
		/// </summary>
		public MailboxrRuleMessageClassification[] GetMessageClassification()
		{
			List<MailboxrRuleMessageClassification> items = new List<MailboxrRuleMessageClassification>();

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				Command cmd = new Command("Get-MessageClassification");
				Collection<PSObject> results = ExecuteShellCommand(runspace, cmd);
				foreach (PSObject result in results)
				{
					items.Add(new MailboxrRuleMessageClassification()
					{
						DisplayName = ObjToString(GetPSObjectProperty(result, "Name")),
						Identity = ObjToString(GetPSObjectProperty(result, "Identity"))
					});
				}
			}
			finally
			{
				CloseRunspace(runspace);
			}
			return items.ToArray();
		}

		/// <summary>
		/// Creates a mail contact in the organization's container and then sets its addresses and
		/// attributes in a second call, rolling back on any failure so a half-configured contact
		/// does not remain.
		/// </summary>
		public void CreateContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
		{
			ExchangeLog.LogStart("CreateContact");

			// The transaction is started before the runspace opens so the catch block always has
			// one to roll back, even when opening fails.
			ExchangeTransaction transaction = StartTransaction();
			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				// Convert distinguishedName to canonicalName
				string container = ConvertADPathToCanonicalName(organizationDistinguishedName);

				// Check whether email already exists
				string email = contactAccountName + "@" + defaultOrganizationDomain;
				if (CheckEmailExist(runspace, email))
				{
					throw new Exception("Email '" + email + "' already exists");
				}

				// create contact
				Command cmd = new Command("New-MailContact");
				cmd.Parameters.Add("Name", contactAccountName);
				cmd.Parameters.Add("DisplayName", contactDisplayName);
				cmd.Parameters.Add("OrganizationalUnit", container);
				cmd.Parameters.Add("Alias", contactAccountName);
				cmd.Parameters.Add("ExternalEmailAddress", contactEmail);

				Collection<PSObject> result = ExecuteShellCommand(runspace, cmd);
				// The distinguished name taken from the New-MailContact output is the handle used
				// both for rollback and for the Set-MailContact call below.
				string accountDistinguishedName = GetResultObjectDN(result);

				// Registered right after creation so that if the following Set-MailContact fails,
				// the rollback removes the new contact.
				transaction.RegisterNewContact(accountDistinguishedName);

				// Set contact properties

				cmd = new Command("Set-MailContact");
				cmd.Parameters.Add("Identity", accountDistinguishedName);
				// The address policy is turned off in the same call that sets PrimarySmtpAddress,
				// so the explicit alias-based address is applied rather than a policy-generated
				// one.
				cmd.Parameters.Add("EmailAddressPolicyEnabled", false);
				// CustomAttribute1 receives the organization id, tying the contact to its
				// organization.
				cmd.Parameters.Add("CustomAttribute1", organizationId);
				cmd.Parameters.Add("PrimarySmtpAddress", email);
				cmd.Parameters.Add("WindowsEmailAddress", email);
				cmd.Parameters.Add("HiddenFromAddressListsEnabled", false);

				ExecuteShellCommand(runspace, cmd);
			}
			catch (Exception ex)
			{
				// log error
				ExchangeLog.LogError("CreateContact", ex);

				// Rollback runs before the bare throw, and the bare throw keeps the original stack
				// trace for the caller.
				RollbackTransaction(transaction);

				// rethrow error
				throw;
			}
			finally
            {
				CloseRunspace(runspace);
			}
			// Reached only on success; a failure leaves through the rethrow above after LogError
			// and never logs the end.
			ExchangeLog.LogEnd("CreateContact");
		}

		/// <summary>
		/// Removes the contact through the shared RemoveContact helper; errors are not caught here
		/// and reach the caller after the runspace is closed.
		/// </summary>
		public void DeleteContact(string accountName)
		{
			ExchangeLog.LogStart("DeleteContact");

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();
				RemoveContact(runspace, accountName);
			}
			finally
            {
				CloseRunspace(runspace);
			}
			ExchangeLog.LogEnd("DeleteContact");
		}
		/// <summary>
		/// Combines two lookups: Get-MailContact supplies the mail-related fields and Get-Contact
		/// supplies the personal and address fields.
		/// </summary>
		public ExchangeContact GetContactGeneralSettings(string accountName)
		{
			ExchangeLog.LogStart("GetContactGeneralSettings");

			ExchangeContact contact = new ExchangeContact();
			contact.AccountName = accountName;

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				// get mailbox contact
				Command cmd = new Command("Get-MailContact");
				cmd.Parameters.Add("Identity", accountName);

				// Indexing [0] requires Get-MailContact to return at least one object for this
				// identity.
				PSObject obj = ExecuteShellCommand(runspace, cmd)[0];

				// Direct string and bool casts require these properties to be present with those
				// types; ExternalEmailAddress instead goes through ObjToString.
				contact.DisplayName = (string)GetPSObjectProperty(obj, "DisplayName");
				contact.HideFromAddressBook = (bool)GetPSObjectProperty(obj, "HiddenFromAddressListsEnabled");
				contact.EmailAddress = ObjToString(GetPSObjectProperty(obj, "ExternalEmailAddress"));
				// Remove prefix "SMTP:" if value begins with it
				if (contact.EmailAddress.StartsWith("SMTP:", StringComparison.OrdinalIgnoreCase))
				{
					contact.EmailAddress = contact.EmailAddress.Substring(5);
				}
				contact.UseMapiRichTextFormat = ConvertUseMapiRichTextFormatToInt(GetPSObjectProperty(obj, "UseMapiRichTextFormat"));

				// get contact
				cmd = new Command("Get-Contact");
				cmd.Parameters.Add("Identity", accountName);

				Collection<PSObject> objContacts = ExecuteShellCommand(runspace, cmd);
				// fill contact details if available
				if (objContacts.Count > 0)
				{
					PSObject objContact = objContacts[0];
					contact.SAMAccountName = ObjToString(GetPSObjectProperty(objContact, "Name"));
					contact.FirstName = (string)GetPSObjectProperty(objContact, "FirstName");
					contact.Initials = (string)GetPSObjectProperty(objContact, "Initials");
					contact.LastName = (string)GetPSObjectProperty(objContact, "LastName");
					contact.Address = (string)GetPSObjectProperty(objContact, "StreetAddress");
					contact.City = (string)GetPSObjectProperty(objContact, "City");
					contact.State = (string)GetPSObjectProperty(objContact, "StateOrProvince");
					contact.Zip = (string)GetPSObjectProperty(objContact, "PostalCode");
					contact.Country = CountryInfoToString(GetPSObjectProperty(objContact, "CountryOrRegion"));
					contact.JobTitle = (string)GetPSObjectProperty(objContact, "Title");
					contact.Company = (string)GetPSObjectProperty(objContact, "Company");
					contact.Department = (string)GetPSObjectProperty(objContact, "Department");
					contact.Office = (string)GetPSObjectProperty(objContact, "Office");
					// The manager is stored as a string and resolved into a full account through a
					// second lookup on the same open runspace.
					contact.ManagerAccount = GetExchangeAccount(runspace, ObjToString(GetPSObjectProperty(objContact, "Manager")));
					contact.BusinessPhone = (string)GetPSObjectProperty(objContact, "Phone");
					contact.Fax = (string)GetPSObjectProperty(objContact, "Fax");
					contact.HomePhone = (string)GetPSObjectProperty(objContact, "HomePhone");
					contact.MobilePhone = (string)GetPSObjectProperty(objContact, "MobilePhone");
					contact.Pager = (string)GetPSObjectProperty(objContact, "Pager");
					contact.WebPage = (string)GetPSObjectProperty(objContact, "WebPage");
					contact.Notes = (string)GetPSObjectProperty(objContact, "Notes");
				}
			}
			finally
            {
				CloseRunspace(runspace);
			}

			ExchangeLog.LogEnd("GetContactGeneralSettings");
			return contact;
		}

		/// <summary>
		/// Applies all general settings in one Set-MailContact call and then updates the e-mail
		/// address separately; defaultDomain is not used in the body.
		/// </summary>
		public void SetContactGeneralSettings(string accountName, string displayName, string email,
			bool hideFromAddressBook, string firstName, string initials,
			string lastName, string address, string city, string state,
			string zip, string country, string jobTitle, string company,
			string department, string office, string managerAccountName,
			string businessPhone, string fax, string homePhone,
			string mobilePhone, string pager, string webPage, string notes,
			int useMapiRichTextFormat, string defaultDomain)
		{
			ExchangeLog.LogStart("SetContactGeneralSettings");

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				// load contact
				Command cmd = new Command("Get-MailContact");
				cmd.Parameters.Add("Identity", accountName);
				Collection<PSObject> result = ExecuteShellCommand(runspace, cmd);
				// The identity read back from Get-MailContact is used for every later call instead
				// of the raw accountName; the [0] index requires the lookup to find the contact.
				string id = GetPSObjectIdentity(result[0]);

				// set properties
				cmd = new Command("Set-MailContact");
				cmd.Parameters.Add("Identity", id);
				// MailContact additional
				cmd.Parameters.Add("DisplayName", displayName);
				cmd.Parameters.Add("HiddenFromAddressListsEnabled", hideFromAddressBook);
				cmd.Parameters.Add("ExternalEmailAddress", email);
				cmd.Parameters.Add("WindowsEmailAddress", email);
				// The integer format code from the caller is converted back into the cmdlet's
				// value, the reverse of the conversion used when reading settings.
				cmd.Parameters.Add("UseMapiRichTextFormat", ConvertIntToUseMapiRichTextFormat(useMapiRichTextFormat));
				// Contact
				cmd.Parameters.Add("FirstName", firstName);
				cmd.Parameters.Add("Initials", initials);
				cmd.Parameters.Add("LastName", lastName);
				cmd.Parameters.Add("StreetAddress", address);
				cmd.Parameters.Add("City", city);
				cmd.Parameters.Add("StateOrProvince", state);
				cmd.Parameters.Add("PostalCode", zip);
				// Empty country and manager strings are sent as null so the cmdlet receives no
				// value rather than an empty string.
				cmd.Parameters.Add("CountryOrRegion", string.IsNullOrEmpty(country) ? null : country);
				cmd.Parameters.Add("Title", jobTitle);
				cmd.Parameters.Add("Company", company);
				cmd.Parameters.Add("Department", department);
				cmd.Parameters.Add("Office", office);
				cmd.Parameters.Add("Manager", string.IsNullOrEmpty(managerAccountName) ? null : managerAccountName);
				cmd.Parameters.Add("Phone", businessPhone);
				cmd.Parameters.Add("Fax", fax);
				cmd.Parameters.Add("HomePhone", homePhone);
				cmd.Parameters.Add("MobilePhone", mobilePhone);
				cmd.Parameters.Add("Pager", pager);
				cmd.Parameters.Add("WebPage", webPage);
				cmd.Parameters.Add("Notes", notes);

				ExecuteShellCommand(runspace, cmd);

				// Update the contact's e-mail address
				SetContactEmail(id, email);
			}
			finally
            {
				CloseRunspace(runspace);
			}
			ExchangeLog.LogEnd("SetContactGeneralSettings");
		}

		/// <summary>
		/// Reads who may send to the contact, who is refused, and whether senders must be
		/// authenticated; the [0] index requires the contact to exist.
		/// </summary>
		public ExchangeContact GetContactMailFlowSettings(string accountName)
		{
			ExchangeLog.LogStart("GetContactMailFlowSettings");

			ExchangeContact contact = new ExchangeContact();
			contact.AccountName = accountName;

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				// get mailbox contact
				Command cmd = new Command("Get-MailContact");
				cmd.Parameters.Add("Identity", accountName);

				PSObject obj = ExecuteShellCommand(runspace, cmd)[0];

				contact.AcceptAccounts = GetAcceptedAccounts(runspace, obj);
				contact.RejectAccounts = GetRejectedAccounts(runspace, obj);
				// Unboxed directly, so the property must be present as a bool.
				contact.RequireSenderAuthentication = (bool)GetPSObjectProperty(obj, "RequireSenderAuthenticationEnabled");
			}
			finally
            {
				CloseRunspace(runspace);
			}

			ExchangeLog.LogEnd("GetContactMailFlowSettings");
			return contact;
		}

		/// <summary>
		/// Writes accept lists, reject lists and the authentication flag in a single
		/// Set-MailContact call, so all three change together or the call fails.
		/// </summary>
		public void SetContactMailFlowSettings(string accountName, string[] acceptAccounts,
			string[] rejectAccounts, bool requireSenderAuthentication)
		{
			ExchangeLog.LogStart("SetContactMailFlowSettings");

			Runspace runspace = null;
			try
			{
				runspace = OpenRunspace();

				Command cmd = new Command("Set-MailContact");
				cmd.Parameters.Add("Identity", accountName);

				string[] accountIDs, distributionListIDs;

				// SetAccountIds splits the given names into individual accounts and distribution
				// lists, because each list has its own parameter for direct senders and for list
				// members.
				SetAccountIds(runspace, acceptAccounts, out accountIDs, out distributionListIDs);
				cmd.Parameters.Add("AcceptMessagesOnlyFrom", accountIDs);
				cmd.Parameters.Add("AcceptMessagesOnlyFromDLMembers", distributionListIDs);

				// The same two out variables are reused for the reject list; the accept values
				// were already copied into the command parameters above, so overwriting them here
				// is harmless.
				SetAccountIds(runspace, rejectAccounts, out accountIDs, out distributionListIDs);
				cmd.Parameters.Add("RejectMessagesFrom", accountIDs);
				cmd.Parameters.Add("RejectMessagesFromDLMembers", distributionListIDs);

				cmd.Parameters.Add("RequireSenderAuthenticationEnabled", requireSenderAuthentication);

				ExecuteShellCommand(runspace, cmd);
			}
			finally
            {
				CloseRunspace(runspace);
			}
			ExchangeLog.LogEnd("SetContactMailFlowSettings");
		}

		/// <summary>
		/// A thread-safe map from string keys to integer counts, shared by every call on this
		/// provider instance.
		/// </summary>
		private readonly ConcurrentDictionary<string, int> _dbLoadBalancer = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// The HTTP context is read from the accessor once, at construction, and kept for the life
        /// of the instance.
        /// </summary>
        public ExchangeSE(IConfiguration configuration, IHttpContextAccessor accessor)
        {
			_configuration = configuration;
			_context = accessor.HttpContext;
		}
        #region Properties
        /// <summary>
        /// Each of these settings is read from ProviderSettings on every access, so changes to the
        /// settings are seen without caching.
        /// </summary>
        protected string PowerShellUrl => ProviderSettings["PowerShellUrl"];
        protected string RootOU => ProviderSettings["RootOU"];
		protected string StorageGroup => ProviderSettings["StorageGroup"];
		protected string MailboxDatabase => ProviderSettings["MailboxDatabase"];
		protected string ArchiveMailboxDatabase => ProviderSettings["ArchivingDatabase"];
		protected bool PublicFolderDistributionEnabled => ProviderSettings.GetBool("PublicFolderDistributionEnabled");

		protected string RootDomain => ServerSettings.ADRootDomain;
		/// <summary>
		/// Looked up once and stored in the backing field; later reads reuse it, and a null result
		/// causes the lookup to be tried again on the next access.
		/// </summary>
		protected string PrimaryDomainController => _primaryDomainController = _primaryDomainController ?? AdController.GetActiveDomainController(RootOU, RootDomain);
		#endregion
		/// <summary>
		/// Reports whether Exchange is present by reading version values from the registry key at
		/// ExchangeRegistryPath under the local machine hive.
		/// </summary>
		public override bool IsInstalled()
		{
			// Load product version from registry
			using (RegistryKey registry = Registry.LocalMachine.OpenSubKey(ExchangeRegistryPath))
			{
				// A missing key means no installation is recorded, so the method stops before
				// reading any values.
				if (registry == null)
					return false;

				// Make sure Exchange is 15.2.2562 or later
				if ((int)(registry.GetValue("MsiProductMajor") ?? 0) < 15)
					return false;
				// Each version part is compared against its own floor, and a missing value counts
				// as 0 and fails; all three parts must pass, checked in order, to reach true.
				if ((int)(registry.GetValue("MsiProductMinor") ?? 0) < 2)
					return false;
				if ((int)(registry.GetValue("MsiBuildMajor") ?? 0) < 2562)
					return false;
			}
			// The using block has already disposed the registry key by the time this returns.
			return true;
		}
	}
}
