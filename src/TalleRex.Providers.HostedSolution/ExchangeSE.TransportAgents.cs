/*
 * Manages an Exchange transport agent and collects routing addresses through PowerShell commands
 * and send connector data. The first two methods each open a runspace and run one shell command.
 * They log and rethrow any failure, and close the runspace in a finally block so it is released
 * even on error. GetSbrAddresses opens no runspace of its own; it walks the send connectors
 * returned by GetSendConnectors and gathers the matching address spaces.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.Mail;
using System.Security.AccessControl;
using System.Security.Principal;

using Microsoft.Web.Administration;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

using TalleRex.Providers.Base.HostedSolution.Journaling;


namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
    {
		public void DisableTransportAgent()
		{
			ExchangeLog.LogStart("DisableTransportAgent");

			// Declared outside the try so the finally block can hand it to CloseRunspace, which
			// receives null if OpenRunspace itself threw.
			Runspace runSpace = null;
			try
			{
				runSpace = OpenRunspace();
				Command cmd = new Command("Disable-TransportAgent");
				cmd.Parameters.Add("Identity", SbrAgentName);
				cmd.Parameters.Add("TransportService", "Hub");
				// Passing Confirm as false suppresses the confirmation prompt, which a
				// non-interactive runspace could not answer.
				cmd.Parameters.Add("Confirm", false);
				ExecuteShellCommand(runSpace, cmd);
			}
			catch (Exception ex)
			{
				ExchangeLog.LogError(ex);
				throw;
			}
			finally
			{
				CloseRunspace(runSpace);
			}

			// Reached only on success; on failure the exception is logged by LogError and
			// rethrown, so no end entry is written.
			ExchangeLog.LogEnd("DisableTransportAgent");
		}

		public void RestartExchangeTransport()
		{
			ExchangeLog.LogStart("RestartExchangeTransport");

			Runspace runSpace = null;
			try
			{
				runSpace = OpenRunspace();
				Command cmd = new Command("Restart-Service");
				cmd.Parameters.Add("Name", "MSExchangeTransport");
				ExecuteShellCommand(runSpace, cmd, false);
			}
			catch (Exception ex)
			{
				ExchangeLog.LogError(ex);
				throw;
			}
			finally
			{
				CloseRunspace(runSpace);
			}

			ExchangeLog.LogEnd("RestartExchangeTransport");
		}

		public string[] GetSbrAddresses()
        {
            ExchangeLog.LogStart("GetSbrAddresses");

            List<string> sbrAddresses = new List<string>();

            try
            {
                foreach (ExchangeSendConnector sc in GetSendConnectors())
                {
                    // Disabled connectors and connectors without address spaces are logged and
                    // skipped rather than treated as errors.
                    if (!sc.Enabled)
                    {
                        ExchangeLog.LogInfo("SendConnector " + sc.DisplayName + " is disabled");
                        continue;
                    }

                    if (sc.AddressSpaces == null || !sc.AddressSpaces.Any())
                    {
                        ExchangeLog.LogInfo("AddressSpaces is empty for SendConnector: " + sc.DisplayName + ".");
                        continue;
                    }

                    // Address spaces are lowercased and null entries dropped before the suffix
                    // test, while SbrDomainSuffix is compared as is, so a suffix containing
                    // capitals would never match.
                    string[] addrs = sc.AddressSpaces.Select(a => a?.ToLower())
                                                    .Where(a => a != null)
                                                    .ToArray()
                                                    .Where(a => a.EndsWith(SbrDomainSuffix))
                                                    .ToArray();
                    ExchangeLog.LogInfo($"SendConnector {sc.DisplayName} has {addrs.Length} sbr addresses.");
                    // Matches from all connectors are appended in connector order, and an address
                    // listed by two connectors appears twice.
                    sbrAddresses.AddRange(addrs);
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(ex);
                throw;
            }

            ExchangeLog.LogEnd("GetSbrAddresses");

            return sbrAddresses.ToArray();
        }
    }
}
