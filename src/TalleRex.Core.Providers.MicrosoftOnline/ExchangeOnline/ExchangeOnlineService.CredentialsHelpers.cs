/*
 * Turns caller credentials into per-call Exchange Online credentials and runspace executors, and
 * runs PowerShell cmdlets with them to read data classifications, find empty distribution groups,
 * enable organization customization, and add, remove or re-prime recipient email addresses.
 * NewExchangeOnlineCredentials builds the core credentials and also pushes
 * UseDedicatedProcessesForPowerShell into the shared _eoRunspaceCache. GetRunspaceExecutor pairs
 * those credentials with that cache. The three public methods hold their executor or credentials
 * in a using, so they are disposed when the call ends. The remaining helpers read PSObject
 * properties by name as strings or typed values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Cryptography.X509Certificates;
using TalleRex.Base.Extensions;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService
	: HostingServiceProviderBase, IExchangeOnlineServer
{
	public List<ExchangeOnlineDataClassification> GetDataClassification(
		ExchangeOnlineCredentials credentials)
	{
		// The using declaration disposes the executor when the method returns, including when
		// Execute throws.
		using var runspace = GetRunspaceExecutor(credentials);

		var command = new EoRunspaceCommand("Get-DataClassification");
		var result = new ResultObject();

		return runspace.Execute(command, result).ConvertToList<ExchangeOnlineDataClassification>();
	}

	public void EnableOrganizationCustomizationIfNotYet(ExchangeOnlineCredentials credentials)
	{
		ExchangeOnlineLog.LogStart("Start of EnableOrganizationCustomizationIfNotYet.");

		try
		{
			// One credentials object serves both the check and the enable call, and is disposed
			// after both.
			using (var credentialsCore = GetExchangeOnlineCredentials(credentials))
			{
				// Enabling runs only when the check reports it off, so repeated calls leave an
				// already customized organization untouched.
				if (!IsOrganizationCustomizationEnabled(credentialsCore))
				{
					EnableOrganizationCustomization(credentialsCore);
				}
			}
		}
		catch (Exception ex)
		{
			ExchangeOnlineLog.LogError(
				$"Error on EnableOrganizationCustomizationIfNotYet. Message:'{ex}'", ex);
			// The bare throw keeps the original stack trace, and the finally block logs the end on
			// both success and failure.
			throw;
		}
		finally
		{
			ExchangeOnlineLog.LogEnd("End of EnableOrganizationCustomizationIfNotYet.");
		}
	}

	public List<ExchangeOnlineEmptyDistributionListModel> GetEmptyDistributionLists(ExchangeOnlineCredentials credentials)
	{
		ExchangeOnlineLog.LogStart("Get Empty Distribution Lists Start.");
		try
		{
			using var cred = GetExchangeOnlineCredentials(credentials);
			// Groups that are null or lack a DistinguishedName are dropped first, because each
			// remaining group's members are looked up by DistinguishedName. Every such group costs
			// one Get-DistributionGroupMember call, so the run time grows with the group count.
			// The selected columns are the ones converted into the model.
			var emptyDistributionLists = _eoRunspaceCache.ExecuteShellCommandsWithException(cred,"Get-DistributionGroup -ResultSize unlimited | Where-Object { $null -ne $_ -and $null -ne $_.DistinguishedName } | where { (Get-DistributionGroupMember -Identity $_.DistinguishedName -ResultSize Unlimited).Count -eq 0 } | select  DistinguishedName, DisplayName, PrimarySMTPAddress, RequireSenderAuthenticationEnabled, ManagedBy").ConvertToList<ExchangeOnlineEmptyDistributionListModel>();
			return emptyDistributionLists;
		}
		catch (Exception exception)
		{
			ExchangeOnlineLog.LogError(exception);
			throw;
		}
		finally
		{
			ExchangeOnlineLog.LogEnd("Get Empty Distribution Lists End.");
		}
	}

	private ExchangeOnlineCredentialsCore NewExchangeOnlineCredentials(ExchangeOnlineCredentials credentials)
	{
		// The shared cache flag is refreshed on every credentials build, so it matches the current
		// setting before any runspace is used.
		_eoRunspaceCache.UseDedicatedProcessesForPowerShell = UseDedicatedProcessesForPowerShell;

		// When TenantOnmicrosoftDomain is null, the first label of TenantPrincipalName is used,
		// e.g. "example.co.uk" becomes "example.onmicrosoft.com". That case needs a non-null
		// TenantPrincipalName.
		var defaultDomain = credentials.TenantOnmicrosoftDomain
			?? credentials.TenantPrincipalName.Split('.').First() + ".onmicrosoft.com";

		// Only the base64 certificate is set, and TenantCertificate stays null.
		// TenantPrincipalName receives the derived domain, not the caller's principal name, and a
		// null KeySuffix becomes empty.
		return new ExchangeOnlineCredentialsCore
		{
			TenantCertificateBase64 = MsolTenantApplicationClientCertificate,
			UserName = GetCredentialsUserName(credentials),
			TenantPrincipalName = defaultDomain,
			AppId = TalleRexTenantApplicationClientId,
			TenantCertificate = null,
			TenantOnmicrosoftDomain = credentials.TenantOnmicrosoftDomain,
			PanelUserId = credentials.PanelUserId,
			TenantId = credentials.TenantId,
			KeySuffix = credentials.KeySuffix ?? string.Empty
		};
	}

	private string GetCredentialsUserName(ExchangeOnlineCredentials credentials)
	{
		// A null, empty or whitespace-only name falls back to MsolTenantAdminUserName, and to
		// PartnerUserName when that is null. A name that is kept is trimmed.
		return (credentials.UserName == null
			|| string.IsNullOrEmpty(credentials.UserName.Trim()))
				? MsolTenantAdminUserName ?? PartnerUserName
				: credentials.UserName.Trim();
	}

	private EoRunspaceExecutor GetRunspaceExecutor(ExchangeOnlineCredentials credentials)
	{
		return new EoRunspaceExecutor(NewExchangeOnlineCredentials(credentials), _eoRunspaceCache);
	}


	/// <summary>
	/// The parameter is skipped when the value is empty or equals oldValue, so unchanged settings
	/// are not resent. For example, "DisplayName" with value "Sales" appends " -DisplayName
	/// 'Sales'", with the value escaped for single quotes.
	/// </summary>
	private void AddParameterIfNotNull(ref string command, string parameter, string value,
		string oldValue = null)
	{
		if (!string.IsNullOrEmpty(value) && value != oldValue)
		{
			command += $" -{parameter} '{PowerShellQuote.InSingleQuotes(value)}'";
		}
	}

	private ExchangeOnlineCredentialsCore GetExchangeOnlineCredentials(ExchangeOnlineCredentials credentials)
	{
		return NewExchangeOnlineCredentials(credentials);
	}

	private string GetFieldStringValue(PSObject item, string fieldName)
	{
		return ObjToString(GetPSObjectProperty(item, fieldName));
	}

	private T GetFieldValue<T>(PSObject item, string fieldName)
	{
		// Convert.ChangeType turns a null property into null for reference types but throws for
		// value types.
		return (T)Convert.ChangeType(GetPSObjectProperty(item, fieldName), typeof(T));
	}

	private object GetPSObjectProperty(PSObject obj, string name)
	{
		// The name must be a member of obj, because the indexer gives no member to read Value from
		// otherwise.
		return obj.Members[name].Value;
	}

	private string ObjToString(object obj)
	{
		string str = null;

		if (obj != null)
		{
			str = obj.ToString();
		}

		return str;
	}

	/// <summary>
	/// Yields CustomAttribute1 through CustomAttribute15 in order, reading each one lazily as it is
	/// enumerated.
	/// </summary>
	private IEnumerable<string> GetAttributes(PSObject item)
	{
		var attributesCount = 15;

		for (var i = 0; i < attributesCount; i++)
		{
			yield return GetFieldStringValue(item, "CustomAttribute" + (i + 1));
		}
	}

	/// <summary>
	/// With detectPrimaryEmail set, the mailbox is fetched first to learn its primary address, and
	/// a missing mailbox or a failure returns an empty list. Addresses whose lowercased form starts
	/// with SmtpProtocol are kept, and any failure while listing them also yields an empty list.
	/// </summary>
	private static List<ExchangeOnlineEmailAddress> GetMailboxEmailAddresses(string identity,
		IRunspaceExecutor executor, bool detectPrimaryEmail)
	{
		var command = new EoRunspaceCommand("Get-Mailbox")
			.AddIdentity(identity);

		ExchangeOnlineMailbox mailbox = null;
		if (detectPrimaryEmail)
		{
			try
			{
				mailbox = executor.Execute<ExchangeOnlineMailbox>(command).FirstOrDefault();
				if (mailbox == null)
				{
					return new List<ExchangeOnlineEmailAddress>();
				}
			}
			catch (Exception)
			{
				return new List<ExchangeOnlineEmailAddress>();
			}
		}

		var script = new EoRunspaceScript<ExchangeOnlineMailbox>("Get-Mailbox")
			.AddIdentity(identity)
			.Select(x => x.EmailAddresses);
		try
		{
			// The primary address is found by comparing the lowercased address, with SmtpProtocol
			// removed, to the lowercased PrimaryEmailAddress.
			return executor.Execute(script).Where(x => x.ToString().ToLowerInvariant().StartsWith(SmtpProtocol)).Select(x => new ExchangeOnlineEmailAddress
			{
				EmailAddress = x.ToString(),
				IsPrimary = mailbox != null
				            && detectPrimaryEmail
				            && mailbox.PrimaryEmailAddress.ToLowerInvariant() == x.ToString().ToLowerInvariant()
					            .Replace(SmtpProtocol, string.Empty)
			}).ToList();
		}
		catch (Exception)
		{
			return new List<ExchangeOnlineEmailAddress>();
		}
	}

	private void UpdateRecipientEmailAddresses(ExchangeOnlineCredentials credentials,
		ExchangeOnlineRecipientType type,
			string identity,
			List<ExchangeOnlineEmailAddress> oldAddresses,
			List<ExchangeOnlineEmailAddress> addresses)
	{
		using var runspace = GetRunspaceExecutor(credentials);

		string command;
		switch (type)
		{
			case ExchangeOnlineRecipientType.Mailbox:
				command = "Set-Mailbox";
				break;
			case ExchangeOnlineRecipientType.DistributionGroup:
				command = "Set-DistributionGroup";
				break;
			default:
				throw new NotImplementedException("Unsupported recipient type");
		}

		// Differences are case-insensitive. With old {a, B} and new {b, c}, only c is added and
		// only a is removed, because B and b match.
		var addScript = addresses.Where(x => oldAddresses.All(z => z.EmailAddress.ToLowerInvariant() != x.EmailAddress.ToLowerInvariant()));
		var removeScript = oldAddresses.Where(x => addresses.All(z => z.EmailAddress.ToLowerInvariant() != x.EmailAddress.ToLowerInvariant()));
		// Additions run first and removals last, with the primary change between them. The new
		// primary is therefore already on the recipient when it is set, and the old primary is no
		// longer primary when it is removed.
		foreach (var emailAddress in addScript)
		{
			var addScriptResult = new EoRunspaceScript<ExchangeOnlineAccount>(command)
				.AddIdentity(identity)
				.AddParameter(x => x.EmailAddresses, "@{ADD='" + PowerShellQuote.InSingleQuotes(emailAddress.EmailAddress) + "'}");
			runspace.Execute(addScriptResult);
		}

		// First throws unless each list has an entry marked IsPrimary.
		var primaryOld = oldAddresses.First(x => x.IsPrimary);
		var primaryNew = addresses.First(x => x.IsPrimary);
		if (primaryOld.EmailAddress.ToLowerInvariant() != primaryNew.EmailAddress.ToLowerInvariant())
		{
			// WindowsEmailAddress is given the address lowercased and without the SmtpProtocol
			// prefix.
			var emailParam = primaryNew.EmailAddress.ToLowerInvariant().Replace(SmtpProtocol, "");

			var primaryScript = new EoRunspaceCommand<ExchangeOnlineAccount>(command)
				.AddIdentity(identity)
				.AddParameter(x => x.WindowsEmailAddress, emailParam);

			runspace.Execute(primaryScript);
		}

		foreach (var emailAddress in removeScript)
		{
			var removeScriptResult = new EoRunspaceScript<ExchangeOnlineAccount>(command)
				.AddIdentity(identity)
				.AddParameter(x => x.EmailAddresses, "@{Remove='" + PowerShellQuote.InSingleQuotes(emailAddress.EmailAddress) + "'}");
			runspace.Execute(removeScriptResult);
		}
	}

	/// <summary>
	/// Adds a single address through an ADD hashtable and leaves the primary address unchanged.
	/// </summary>
	private void AddRecipientEmailAddress(ExchangeOnlineCredentials credentials,
		ExchangeOnlineRecipientType type,
			string identity,
			string address)
	{
		using var runspace = GetRunspaceExecutor(credentials);

		string command;
		switch (type)
		{
			case ExchangeOnlineRecipientType.Mailbox:
				command = "Set-Mailbox";
				break;
			case ExchangeOnlineRecipientType.DistributionGroup:
				command = "Set-DistributionGroup";
				break;
			default:
				throw new NotImplementedException("Unsupported recipient type");
		}

		var script = new EoRunspaceScript<ExchangeOnlineAccount>(command)
			.AddIdentity(identity)
			.AddParameter("EmailAddresses", "@{ADD='" + PowerShellQuote.InSingleQuotes(address) + "'}");
		runspace.Execute(script);
	}

	/// <summary>
	/// The cmdlet comes from the recipient type. AcceptAccounts and RejectAccounts are resolved by
	/// an includer that shares this runspace. First throws if the identity returns nothing.
	/// </summary>
	private T GetRecipientMailFlow<T>(ExchangeOnlineCredentials credentials,
			string identity,
			ExchangeOnlineRecipientType type)
		where T : ExchangeOnlineMailFlow, new()
	{
		var command = GetCommandByType(type);

		using var runspace = GetRunspaceExecutor(credentials);

		var fieldIncluder = new ExchangeOnlineAccountIncluder(runspace);

		var scriptBuilder = new EoRunspaceCommand<ExchangeOnlineMailFlow>(command)
			.AddIdentity(identity)
			.IncludeProperty(x => x.AcceptAccounts, fieldIncluder)
			.IncludeProperty(x => x.RejectAccounts, fieldIncluder);

		return runspace.Execute<T>(scriptBuilder).First();
	}

	/// <summary>
	/// SecurityGroup maps to Get-DistributionGroup. Any type not listed here, including
	/// DistributionGroup, throws NotSupportedException.
	/// </summary>
	private string GetCommandByType(ExchangeOnlineRecipientType type)
	{
		switch (type)
		{
			case ExchangeOnlineRecipientType.Mailbox:
				return "Get-Mailbox";
			case ExchangeOnlineRecipientType.SecurityGroup:
				return "Get-DistributionGroup";
			case ExchangeOnlineRecipientType.MailContact:
				return "Get-MailContact";
			case ExchangeOnlineRecipientType.MailUser:
				return "Get-MailUser";
		}

		throw new NotSupportedException(type + " is not supported");
	}
}
