/*
 * Manages an organization's public folders and a transport agent on an Exchange server, mostly by
 * building PowerShell commands and running them in a runspace. Every public method opens its own
 * runspace and closes it in a finally block, so nothing is shared between calls except the folder
 * mailbox name derived from the organization id. Folder creation first makes sure the
 * organization's public folder mailbox and root folder exist, then adds the folder and can
 * mail-enable it, polling Exchange until each new object appears. The transport agent methods
 * share one agent name and target folder: the DLL and config are copied under the Exchange install
 * path, the config is edited in place, and only then can the agent be installed and enabled on the
 * Hub transport service.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.CompilerServices;
using System.Threading;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.SbrAgent;
using TalleRex.Providers.HostedSolution.Helpers;
using TalleRex.Providers.HostedSolution.SbrAgent;
using Microsoft.Extensions.Configuration;
using ActiveDirectoryUtils = TalleRex.Providers.Base.HostedSolution.ActiveDirectoryUtils;
using DirectoryEntry = System.DirectoryServices.DirectoryEntry;
using PropertyCollection = System.DirectoryServices.PropertyCollection;
using ResultPropertyCollection = System.DirectoryServices.ResultPropertyCollection;

namespace TalleRex.Providers.HostedSolution
{
	public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
	{
		#region Public Folders

		/// <summary>
		/// Creates a folder under the organization's public folder mailbox, first creating the
		/// mailbox and root folder if they are missing. If any step fails, the error is logged, the
		/// transaction is rolled back and the exception is rethrown.
		/// </summary>
		public void CreatePublicFolder(string organizationDistinguishedName, string organizationId, string securityGroup,
			string parentFolder, string folderName, bool mailEnabled, string accountName, string name, string domain)
		{
			ExchangeLog.LogStart("CreatePublicFolder");
			// The transaction is started before the runspace opens, so any step that registers
			// with it can be undone by the catch block.
			var transaction = this.StartTransaction();
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				// The organization is addressed by the canonical name of its distinguished name,
				// and the folder mailbox path is that name, a slash, then the mailbox name.
				var orgCanonicalName = ConvertADPathToCanonicalName(organizationDistinguishedName);

				// make sure organization public folder mailbox was created
				CheckOrganizationPublicFolderMailbox(runSpace, orgCanonicalName, organizationId, domain);
				CheckOrganizationRootFolder(runSpace, organizationId, securityGroup, orgCanonicalName, organizationId);

				// create public folder
				var folderPath = this.AddPublicFolder(runSpace, folderName, parentFolder,
					orgCanonicalName + "/" + ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId) );
				// Registered right after the folder is created, so a failure in the permission or
				// mail-enable steps also rolls back the new folder.
				transaction.RegisterNewPublicFolder(ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folderPath);
				// Permissions are set on the returned folder path, not on folderName, because
				// AddPublicFolder builds the full path under parentFolder.
				this.SetPublicFolderPermissions(runSpace, folderPath, securityGroup);

				// Mail-enabling opens a second runspace of its own while this one stays open, and
				// it can wait for up to two polling loops.
				if (mailEnabled)
					this.EnableMailPublicFolder(organizationId, folderPath, accountName, name, domain);
			}
			catch(Exception ex)
			{
				ExchangeLog.LogError("CreatePublicFolder", ex);
				// Runs for failures from any step, including the mail-enable call, before the
				// exception goes on to the caller.
				this.RollbackTransaction(transaction);
				throw;
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("CreatePublicFolder");
		}

		/// <summary>
		/// Mail features are removed from the folder and its subfolders before the folder is
		/// removed. There is no catch, so a failure in either step goes straight to the caller
		/// after the runspace is closed.
		/// </summary>
		public void DeletePublicFolder(string organizationId, string folder)
		{
			ExchangeLog.LogStart("DeletePublicFolder");
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				// disable mail features
				this.DisableMailPublicFolderRecursiveInternal(runSpace, organizationId, folder);

				// remove public folder
				RemovePublicFolder(runSpace, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folder);
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("DeletePublicFolder");
		}

		/// <summary>
		/// Mail-enables an existing folder in three stages: mail attributes are generated, the code
		/// waits for the mail folder object to appear and then applies the alias, address and
		/// custom attributes, and the organization's root folder and this folder get Anonymous
		/// CreateItems permission so outside senders can deliver into it.
		/// </summary>
		public void EnableMailPublicFolder(string organizationId, string folder,
			string accountName, string name, string domain)
		{
			ExchangeLog.LogStart("EnableMailPublicFolder");
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				// generate AD attributes
				this.EnableMailPublicFolderSimple(folder);

				// retrive object identity
				var maxRetries = 0;
				// The first loop fills folderId and ownerValue, and the second loop needs both.
				string folderId = null;
				string ownerValue = null;

				// loop until proper object will be created
				while (true)
				{
					// The counter is checked after each failed attempt and only raised after the
					// check, so it allows 11 attempts with 10 waits of 5 seconds, about 50 seconds
					// in all, before the exception.
					var cmd = new Command("Get-MailPublicFolder");
					cmd.Parameters.Add("Identity", folder);

					var objs = this.ExecuteShellCommand(runSpace, cmd);

					if (objs != null && objs.Count > 0)
					{
						folderId = this.GetResultObjectIdentity(objs);

						// The folder's WindowsEmailAddress is kept and written to CustomAttribute3
						// below.
						ownerValue = ObjToString(this.GetPSObjectProperty(objs[0], "WindowsEmailAddress"));
						break;
					}
					
					// is max retries value reached
					if (maxRetries > 9)
					{
						throw new Exception("AD proxy object for public folder '" + folder + "' not generated.");
					}

					// wait
					maxRetries++;
					Thread.Sleep(5000);
				}

				var primaryEmail = name + "@" + domain;

				// loop until mail-enabled public folder will be created
				maxRetries = 0;
				// The update can fail while Exchange is still building the object, so it is
				// retried with the same 11-attempt, 5-second pattern as the first loop.
				var created = false;
				while (true)
				{
					try
					{
						var setCmd = new Command("Set-MailPublicFolder");
						setCmd.Parameters.Add("Identity", folderId);
						setCmd.Parameters.Add("Alias", accountName);
						// The address policy is turned off so the PrimarySmtpAddress set here is
						// not replaced by the policy's generated address.
						setCmd.Parameters.Add("EmailAddressPolicyEnabled", false);
						setCmd.Parameters.Add("CustomAttribute1", organizationId);
						setCmd.Parameters.Add("CustomAttribute3", ownerValue);
						setCmd.Parameters.Add("PrimarySmtpAddress", primaryEmail);

						object[] errors;
						ExecuteShellCommand(runSpace, setCmd, out errors);

						// The command counts as successful only when it reports no errors. An
						// exception is logged and treated like a failed attempt.
						if (errors.Length == 0)
							created = true;
					}
					// ignore exceptions
					catch (Exception exc)
					{
						ExchangeLog.LogError(exc);
					}

					if (created)
						break;

					// is max retries value reached
					if (maxRetries > 9)
					{
						throw new Exception("Mail public folder '" + folderId + "' was not generated.");
					}

					// wait
					maxRetries++;
					Thread.Sleep(5000);
				}

				//assign anonymous mail sender client permission
				this.CheckOrganizationRootPublicFolderPermission(runSpace, organizationId);

				// The permission is added to the folder path passed in, not to the folderId found
				// by the lookup.
				this.AddPublicFolderClientPermission(runSpace, folder, "Anonymous", "CreateItems");
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("EnableMailPublicFolder");
		}

		/// <summary>
		/// Reads the folder's name, mail flag and permission accounts. The first result is used, so
		/// the folder must exist. The alias-based account name and address book flag are filled
		/// only for a mail-enabled folder with a mail object.
		/// </summary>
		public ExchangePublicFolder GetPublicFolderGeneralSettings(string organizationId, string folder)
		{
			ExchangeLog.LogStart("GetPublicFolderGeneralSettings");
			var pf = new ExchangePublicFolder();
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				var objs = this.GetPublicFolderObject(runSpace, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folder, false);

				var pfObj = objs[0];

				//get public folder properties
				pf.Name = (string)this.GetPSObjectProperty(pfObj, "Name");
				pf.MailEnabled = (bool)this.GetPSObjectProperty(pfObj, "MailEnabled");

				//get AD account identity
				pf.NETBIOS = this.AdController.Execute<string>(am => am.GetNETBIOSDomainName());

				//get assigned permissions
				pf.Accounts = this.GetPublicFolderAccounts(runSpace, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folder, false);

				if (pf.MailEnabled)
				{
					var cmd = new Command("Get-MailPublicFolder");
					cmd.Parameters.Add("Identity", folder);

					objs = this.ExecuteShellCommand(runSpace, cmd);

					if (objs.Count > 0)
					{
						pfObj = objs[0];

						// Joins the NETBIOS domain and the alias with a backslash, e.g. "CORP" and
						// "sales" give "CORP\sales".
						pf.SAMAccountName = pf.NETBIOS + "\\" + ((string)this.GetPSObjectProperty(pfObj, "Alias"));
						pf.HideFromAddressBook = (bool)this.GetPSObjectProperty(pfObj, "HiddenFromAddressListsEnabled");
					}
				}
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("GetPublicFolderGeneralSettings");
			return pf;
		}

		/// <summary>
		/// Replaces the folder's permissions as a whole: every current account is removed, and then
		/// each account passed in is added, so an empty accounts array leaves none of the listed
		/// permissions.
		/// </summary>
		public void SetPublicFolderGeneralSettings(string organizationId, string folder, string newFolderName,
			bool hideFromAddressBook, ExchangeAccount[] accounts)
		{
			ExchangeLog.LogStart("SetPublicFolderGeneralSettings");
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				var objs = this.GetPublicFolderObject(runSpace, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folder, false);
				var pfObj = objs[0];

				var oldFolderName = (string)this.GetPSObjectProperty(pfObj, "Name");

				//remove old permissions
				var oldAccounts = this.GetPublicFolderAccounts(runSpace, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folder, true);
				foreach (var acc in oldAccounts)
				{
					var username = string.IsNullOrEmpty(acc.AccountName)
						? acc.DisplayName
						: acc.AccountName.Contains("@")
							? acc.AccountName
							: "\\" + acc.AccountName;
					this.RemovePublicFolderClientPermission(runSpace, folder, username, acc.PublicFolderPermission);
				}

				//add new permissions
				foreach (var acc in accounts)
				{
					var username = string.IsNullOrEmpty(acc.AccountName)
						? acc.DisplayName
						: acc.AccountName.Contains("@")
							? acc.AccountName
							: "\\" + acc.AccountName;;
					this.AddPublicFolderClientPermission(runSpace, folder, username, acc.PublicFolderPermission);
				}

				// set mail-enabled parameters
				var cmd = new Command("Set-MailPublicFolder");
				// Always sent, whether or not the folder is mail-enabled.
				cmd.Parameters.Add("Identity", folder);
				cmd.Parameters.Add("HiddenFromAddressListsEnabled", hideFromAddressBook);
				ExecuteShellCommand(runSpace, cmd);

				//set folder name
				if (!oldFolderName.Equals(newFolderName, StringComparison.OrdinalIgnoreCase))
				{
					// The rename runs last, because every earlier command addresses the folder by
					// the path in folder. It is skipped when the names differ only in case.
					cmd = new Command("Set-PublicFolder");
					cmd.Parameters.Add("Identity", folder);
					cmd.Parameters.Add("Name", newFolderName);
					ExecuteShellCommand(runSpace, cmd);
				}
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("SetPublicFolderGeneralSettings");
		}

		/// <summary>
		/// Reads accepted and rejected senders and the sender authentication flag from the first
		/// Get-MailPublicFolder result, so the folder must be mail-enabled.
		/// </summary>
		public ExchangePublicFolder GetPublicFolderMailFlowSettings(string organizationId, string folder)
		{
			ExchangeLog.LogStart("GetPublicFolderMailFlowSettings");
			var pf = new ExchangePublicFolder();
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				//fill mail settings
				var cmd = new Command("Get-MailPublicFolder");
				cmd.Parameters.Add("Identity", folder);

				var pfObj = ExecuteShellCommand(runSpace, cmd)[0];

				pf.AcceptAccounts = GetAcceptedAccounts(runSpace, pfObj);
				pf.RejectAccounts = GetRejectedAccounts(runSpace, pfObj);
				pf.RequireSenderAuthentication = (bool)GetPSObjectProperty(pfObj, "RequireSenderAuthenticationEnabled");
			} 
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("GetPublicFolderMailFlowSettings");
			return pf;
		}

		/// <summary>
		/// Writes the accept and reject lists and the authentication flag in a single
		/// Set-MailPublicFolder call.
		/// </summary>
		public void SetPublicFolderMailFlowSettings(string organizationId, string folder, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
		{
			ExchangeLog.LogStart("SetPublicFolderMailFlowSettings");
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Set-MailPublicFolder");
				cmd.Parameters.Add("Identity", folder);

				string[] accounts, addLists;

				// Each input list is split by SetAccountIds into two arrays, which fill the plain
				// sender parameter and the matching distribution list member parameter.
				this.SetAccountIds(runSpace, acceptAccounts, out accounts, out addLists);
				cmd.Parameters.Add("AcceptMessagesOnlyFrom", accounts);
				cmd.Parameters.Add("AcceptMessagesOnlyFromDLMembers", addLists);

				this.SetAccountIds(runSpace, rejectAccounts, out accounts, out addLists);
				cmd.Parameters.Add("RejectMessagesFrom", accounts);
				cmd.Parameters.Add("RejectMessagesFromDLMembers", addLists);

				cmd.Parameters.Add("RequireSenderAuthenticationEnabled", requireSenderAuthentication);

				this.ExecuteShellCommand(runSpace, cmd);
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("SetPublicFolderMailFlowSettings");
		}

		/// <summary>
		/// Lists the folder's addresses without the one equal to its Windows address, ignoring
		/// case. The matching setter adds that address back, so callers never see or remove it.
		/// </summary>
		public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(string organizationId, string folder)
		{
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Get-MailPublicFolder");
				cmd.Parameters.Add("Identity", folder);

				var pfObj = this.ExecuteShellCommand(runSpace, cmd)[0];

				var windowsEmail = this.GetCynedexWindowsEmailAddress(pfObj);

				// Addresses are parsed from the EmailAddresses property and only the address and
				// primary flag are kept.
				return PsObjectHelper.ParseEmailAddresses(GetPSObjectProperty(pfObj, "EmailAddresses"))
					.Where(e => !string.Equals(e.Email, windowsEmail, StringComparison.OrdinalIgnoreCase))
					.Select(e => new ExchangeEmailAddress
					{
						Email = e.Email,
						Primary = e.Primary
					}).ToArray();
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
		}

		/// <summary>
		/// Replaces the folder's addresses with the list passed in and makes the first entry
		/// primary. The Windows address is kept even when the caller leaves it out.
		/// </summary>
		public void SetPublicFolderEmailAddresses(string organizationId, string folder, string[] emailAddresses)
		{
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Get-MailPublicFolder");
				cmd.Parameters.Add("Identity", folder);

				var pfObj = this.ExecuteShellCommand(runSpace, cmd)[0];

				var windowsEmail = this.GetCynedexWindowsEmailAddress(pfObj);

				var finalEmails = (emailAddresses ?? Array.Empty<string>()).Select(a => a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase) ? a.Substring(5) : a).ToArray();
				var finalEmailsList = finalEmails.ToList();

				if (!string.IsNullOrEmpty(windowsEmail) && !finalEmailsList.Any(a => string.Equals(a, windowsEmail, StringComparison.OrdinalIgnoreCase)))
					finalEmailsList.Add(windowsEmail);

				// Taken from the caller's list before the Windows address is appended, so that
				// address is never made primary here. An empty list gives an empty primary.
				var primaryEmail = finalEmails.FirstOrDefault() ?? string.Empty;

				var newEmails = PsObjectHelper.BuildEmailAddressHashtable(GetPSObjectProperty(pfObj, "EmailAddresses"), finalEmailsList.ToArray(), primaryEmail);

				// No command is sent when the built table is empty.
				if (newEmails.Count > 0)
				{
					var setCmd = new Command("Set-MailPublicFolder");
					setCmd.Parameters.Add("Identity", folder);
					setCmd.Parameters.Add("EmailAddresses", newEmails);
					this.ExecuteShellCommand(runSpace, setCmd);
				}
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
		}

		public void SetPublicFolderPrimaryEmailAddress(string organizationId, string folder, string emailAddress)
		{
			Runspace runSpace = null;
			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Set-MailPublicFolder");
				cmd.Parameters.Add("Identity", folder);
				cmd.Parameters.Add("PrimarySmtpAddress", emailAddress);

				this.ExecuteShellCommand(runSpace, cmd);
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
		}

		/// <summary>
		/// Looks up statistics for each folder in the organization's folder mailbox. A folder with
		/// no result is skipped, so the array can be shorter than the input and its entries need
		/// not line up with it by position.
		/// </summary>
		public ExchangeItemStatistics[] GetPublicFoldersStatistics(string organizationId, string[] folders)
		{
			var ret = new List<ExchangeItemStatistics>();
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				foreach (var folder in folders)
				{
					//build the command
					var cmd = new Command("Get-PublicFolderStatistics");
					cmd.Parameters.Add("Identity", folder);
					cmd.Parameters.Add("Mailbox", ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId));

					var objs = this.ExecuteShellCommand(runSpace, cmd);
					if (objs.Count > 0)
					{
						var pfObj = objs[0];

						var item = new ExchangeItemStatistics();

						//get public folder properties
						item.ItemName = (string)this.GetPSObjectProperty(pfObj, "FolderPath");
						// Item count, access time and modification time go through the nullable
						// converters because Exchange may leave them empty.
						item.TotalSizeMB = (int)this.ConvertUnlimitedToMB(this.GetPSObjectProperty(pfObj, "TotalItemSize"));
						item.TotalItems = ConvertNullableToInt32((uint?)GetPSObjectProperty(pfObj, "ItemCount"));
						item.LastAccessTime = ConvertNullableToDateTime((DateTime?)this.GetPSObjectProperty(pfObj, "LastAccessTime"));
						item.LastModificationTime = ConvertNullableToDateTime((DateTime?)this.GetPSObjectProperty(pfObj, "LastModificationTime"));

						ret.Add(item);
					}
				}
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}

			return ret.ToArray();
		}

		/// <summary>
		/// Returns the identity of each object from one recursive Get-PublicFolder call on the
		/// parent. A null result gives an empty array.
		/// </summary>
		public string[] GetPublicFoldersRecursive(string organizationId, string parent)
		{
			var subFolders = new List<string>();
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				//build the command
				var cmd = new Command("Get-PublicFolder");
				cmd.Parameters.Add("Identity", parent);
				cmd.Parameters.Add("Recurse", true);
				cmd.Parameters.Add("Mailbox", ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId));

				var objs = this.ExecuteShellCommand(runSpace, cmd);

				if (objs != null)
				{
					foreach (var pfObj in objs)
					{
						subFolders.Add(this.GetPSObjectIdentity(pfObj));
					}
				}
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}

			return subFolders.ToArray();
		}

		/// <summary>
		/// The size is whatever CalculatePublicFolderDiskSpace returns. The 0 start value is
		/// returned only if that call returns it, because failures are not caught.
		/// </summary>
		public long GetPublicFolderSize(string organizationId, string folder)
		{
			var folderSize = 0l;
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				folderSize = this.CalculatePublicFolderDiskSpace(runSpace, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), folder);
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			
			return folderSize;
		}

		/// <summary>
		/// Waits for the organization's OU to reach the domain controller Exchange uses, makes sure
		/// the folder mailbox, root folder and root permission exist, and returns the root folder
		/// path. Unlike CreatePublicFolder it does no rollback and only logs and rethrows.
		/// </summary>
		public string CreateOrganizationRootPublicFolder(string organizationId, string organizationDistinguishedName, string securityGroup, string organizationDomain)
		{
			ExchangeLog.LogStart("CreateOrganizationRootPublicFolder");
			
			string folderPath = null;

			Runspace runSpace = null;
			try
			{
				// One deadline is shared by the OU wait and the mailbox retry, so together they
				// cannot wait longer than it allows.
				var deadline = GetAdReplicationDeadline();
				WaitForAdObjectOnExchangeDc(AddADPrefix(organizationDistinguishedName), "Organization OU", deadline);

				runSpace = this.OpenRunspace();

				var orgCanonicalName = ConvertADPathToCanonicalName(organizationDistinguishedName);

				// Only the mailbox check is retried, because it is the step that needs Exchange to
				// resolve the new OU. The later steps run once.
				RetryWhileExchangeCannotResolveOu(() =>
						CheckOrganizationPublicFolderMailbox(runSpace, orgCanonicalName, organizationId, organizationDomain),
					"CreateOrganizationRootPublicFolder", deadline);
				CheckOrganizationRootFolder(runSpace, organizationId, securityGroup, orgCanonicalName, organizationId);

				// The same path form CreatePublicFolder passes as the parent root, canonical name
				// and mailbox name joined by a slash.
				folderPath = orgCanonicalName + "/" + ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId);
				CheckOrganizationRootPublicFolderPermission(runSpace, organizationId);
	}
			catch (Exception ex)
			{
				ExchangeLog.LogError("CreateOrganizationRootPublicFolder", ex);
				throw;
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("CreateOrganizationRootPublicFolder");
			return folderPath;
		}

		#endregion Public Folders

		#region SbrAgent

		/// <summary>
		/// Returns null without opening a runspace when no PowerShell URL is configured. Otherwise
		/// it returns the first agent whose identity exactly equals the agent name, with case
		/// counted, or null.
		/// </summary>
		public TransportAgent GetSbrTransportAgent()
		{
			if (string.IsNullOrWhiteSpace(this.PowerShellUrl))
			{
				return null;
			}

			var transportAgents = this.GetTransportAgents();

			return transportAgents?.FirstOrDefault(ta => ta.Identity == SbrAgentName);
		}

		/// <summary>
		/// Lists every transport agent with its identity, enabled flag and priority. Failures are
		/// logged and rethrown.
		/// </summary>
		public TransportAgent[] GetTransportAgents()
		{
			ExchangeLog.LogStart("GetTransportAgents");

			var transportAgents = new List<TransportAgent>();
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Get-TransportAgent");

				var transporAgentsObj = this.ExecuteShellCommand(runSpace, cmd);

				foreach (var transporAgentObj in transporAgentsObj)
				{
					transportAgents.Add(new TransportAgent
					{
						Identity = ObjToString(this.GetPSObjectProperty(transporAgentObj, "Identity")),
						Enabled = (bool)this.GetPSObjectProperty(transporAgentObj, "Enabled"),
						Priority = (int)this.GetPSObjectProperty(transporAgentObj, "Priority"),
					});
				}
				
			}
			catch(Exception ex)
			{
				ExchangeLog.LogError(ex);
				throw;
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			
			ExchangeLog.LogEnd("GetTransportAgents");
			return transportAgents.ToArray();
		}

		/// <summary>
		/// Copies the agent DLL and its .config from the Providers/SbrAgent folder under the
		/// application base directory into the agent folder under the Exchange install path,
		/// replacing any existing files. It must run before EditSbrConfig, which needs the copied
		/// config.
		/// </summary>
		public void  CopySbrDll()
		{
			ExchangeLog.LogStart("CopySbrDll");
			var targetPath = "";

			try
			{
				var sourcePath = Path.Combine(
					Path.Combine(AppContext.BaseDirectory, "Providers", "SbrAgent"), SbrAgentDllName);

				var configSourcePath = sourcePath + ".config";
				// Both source files are checked before anything is copied, so a missing config
				// never leaves only the DLL in place.
				if (!File.Exists(sourcePath))
				{
					throw new FileNotFoundException("Can't find the source of sbr dll: " + sourcePath);
				}

				if (!File.Exists(configSourcePath))
				{
					throw new FileNotFoundException("Can't find the source of sbr config: " + configSourcePath);
				}

				// The install path is read from the machine-level environment variable. targetPath
				// is set only after the source checks, so those failures carry no permission hint.
				var exchangePath = Environment.GetEnvironmentVariable("ExchangeInstallPath", EnvironmentVariableTarget.Machine);
				targetPath = Path.Combine(exchangePath, "TransportRoles", "agents", SbrAgentFolderName);

				var targetPathDll = Path.Combine(targetPath, SbrAgentDllName);
				var targetConfigPath = targetPathDll + ".config";

				if (!Directory.Exists(targetPath))
				{
					ExchangeLog.LogInfo("Create directory '" + targetPath + "'");
					Directory.CreateDirectory(targetPath);
				}

				File.Copy(sourcePath, targetPathDll, true);
				File.Copy(configSourcePath, targetConfigPath, true);
			}
			
			catch (Exception ex)
			{
				var msg = "";

				// The permission and locked-file hint is added only when the target path was
				// already worked out, which is when the failure came from the directory or copy
				// steps.
				if (!string.IsNullOrEmpty(targetPath))
				{
					msg = "Please give permissions to '" + targetPath + "' for Server App Pool user. If it is ok, the dll that inside this path could be locked, please run iisreset to release the access.";
				}

				ExchangeLog.LogError("CopySbrDll error. " + msg, ex);
				throw;
			}
			finally
			{
				ExchangeLog.LogEnd("CopySbrDll");
			}
		}

		/// <summary>
		/// Updates the copied agent config in place with the given settings and the ServerUrl from
		/// configuration, then saves it.
		/// </summary>
		public void EditSbrConfig(string esUrl, string apiKey, int logLevel, int refreshInterval)
		{
			ExchangeLog.LogStart("EditSbrConfig");
			var targetPath = "";

			try
			{
				var exchangePath = Environment.GetEnvironmentVariable("ExchangeInstallPath", EnvironmentVariableTarget.Machine);
				targetPath = Path.Combine(exchangePath, "TransportRoles", "agents", SbrAgentFolderName);

				var configPath = Path.Combine(targetPath, SbrAgentDllName) + ".config";

				if (!File.Exists(configPath))
				{
					// Cleared so the not-found error is logged without the permission hint, which
					// would not apply to a missing file.
					targetPath = "";
					throw new Exception("ConfigPath '" + configPath + "' was not found.");
				}

				var agentConfig = new AgentConfig(configPath);
				agentConfig.EsUrl = esUrl;
				agentConfig.ApiKey = apiKey;
				// The integer is cast to the enum with no range check, so any value is accepted.
				agentConfig.LogLevel = (TalleRex.Providers.HostedSolution.SbrAgent.LogLevel)logLevel;
				agentConfig.RefreshInterval = refreshInterval;
				// An empty string is written when ServerUrl is not configured.
				agentConfig.ServerUrl = this._configuration["ServerUrl"] ?? "";
				ExchangeLog.LogInfo("EditSbrConfig config.ServerUrl = " + agentConfig.ServerUrl);
				agentConfig.Save();
			}
			catch (Exception ex)
			{
				var msg = "";

				if (!string.IsNullOrEmpty(targetPath))
				{
					msg = "Please give permissions to '" + targetPath + "' for Server App Pool user. If it is ok, the dll that inside this path could be locked, please run iisreset to release the access.";
				}

				ExchangeLog.LogError("EditSbrConfig error. " + msg, ex);
				throw;
			}
			finally
			{
				ExchangeLog.LogEnd("EditSbrConfig");
			}
		}

		/// <summary>
		/// Registers the copied DLL as a transport agent on the Hub service under the agent name
		/// and factory class. The DLL must already be in the agent folder, and the agent still has
		/// to be enabled afterwards.
		/// </summary>
		public void InstallTransportAgent()
		{
			ExchangeLog.LogStart("InstallTransportAgent");
			
			Runspace runSpace = null;

			try
			{ 
				// this part is just to make sure the Log source is created
				ExchangeLog.LogWarning("Please skip. The message was added to make sure the log source is created.");

				runSpace = this.OpenRunspace();

				var exchangePath = Environment.GetEnvironmentVariable("ExchangeInstallPath", EnvironmentVariableTarget.Machine);

				// Despite the variable name, this is the full path of the DLL file, which is what
				// AssemblyPath expects.
				var assemblyFolderPath = Path.Combine(exchangePath, "TransportRoles", "agents", SbrAgentFolderName, 
					SbrAgentDllName);

				var cmd = new Command("Install-TransportAgent");
				cmd.Parameters.Add("Name", SbrAgentName);
				cmd.Parameters.Add("TransportAgentFactory", SbrAgentFactoryClass);
				cmd.Parameters.Add("AssemblyPath", assemblyFolderPath);
				cmd.Parameters.Add("TransportService", "Hub");

				this.ExecuteShellCommand(runSpace, cmd);
			}
			catch(Exception ex)
			{
				ExchangeLog.LogError(ex);
				throw;
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("InstallTransportAgent");
		}

		/// <summary>
		/// Removes the agent from the Hub service by name. Confirm is set to false so the cmdlet
		/// does not wait for an interactive answer.
		/// </summary>
		public void UninstallTransportAgent()
		{
			ExchangeLog.LogStart("UninstallTransportAgent");
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Uninstall-TransportAgent");
				cmd.Parameters.Add("Identity", SbrAgentName);
				cmd.Parameters.Add("TransportService", "Hub");
				cmd.Parameters.Add("Confirm", false);

				this.ExecuteShellCommand(runSpace, cmd);
			}
			catch (Exception ex)
			{
				ExchangeLog.LogError(ex);
				throw;
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			
			ExchangeLog.LogEnd("UninstallTransportAgent");
		}

		/// <summary>
		/// Enables the installed agent on the Hub service. Install-TransportAgent must have run
		/// first, since the agent is looked up by its name.
		/// </summary>
		public void EnableTransportAgent()
		{
			ExchangeLog.LogStart("EnableTransportAgent");
			Runspace runSpace = null;

			try
			{
				runSpace = this.OpenRunspace();

				var cmd = new Command("Enable-TransportAgent");
				cmd.Parameters.Add("Identity", SbrAgentName);
				cmd.Parameters.Add("TransportService", "Hub");

				this.ExecuteShellCommand(runSpace, cmd);
			}
			catch (Exception ex)
			{
				ExchangeLog.LogError(ex);
				throw;
			}
			finally
			{
				this.CloseRunspace(runSpace);
			}
			ExchangeLog.LogEnd("EnableTransportAgent");
		}

		#endregion SbrAgent
	}
}
