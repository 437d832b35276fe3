/*
 * Creates, updates, removes, enables and disables Exchange Online transport rules and changes
 * their priority by running cmdlet commands through a runspace executor opened from the given
 * credentials for each call. Create and update build their command through a shared helper and
 * rethrow failures after logging. Remove, enable, disable and priority log any command failure and
 * report it as false. Each method brackets its work with start and end log entries.
 */
using System;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using System.Linq;
using System.Management.Automation;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService
    {
        /// <inheritdoc />
        public string CreateTransportRule(ExchangeOnlineCredentials credentials, ExchangeOnlineTransportRule rule)
        {
            ExchangeOnlineLog.LogStart($"Create Transport Rule");

            try
            {
                using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
                {
                    // First() throws InvalidOperationException if the cmdlet returns no objects.
                    // That exception, like any other, is logged and rethrown below. The new rule's
                    // Guid is returned as a string.
                    var result = rsExecutor.Execute(CreateUpdateTransportRuleCommand(credentials, rule, false))
                                        .First()
                                        .GetString("Guid");

                    return result;
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError(ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd($"Create Transport Rule");
            }
        }

        /// <inheritdoc />
        public bool UpdateTransportRule(ExchangeOnlineCredentials credentials, ExchangeOnlineTransportRule rule)
        {
            ExchangeOnlineLog.LogStart($"Update Transport Rule");

            try
            {
                using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
                {
                    // The flag is true here, selecting the update form of the shared builder.
                    // Cmdlet output is ignored.
                    rsExecutor.Execute(
                        CreateUpdateTransportRuleCommand(credentials, rule, true));
                    return true;
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError(ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd($"Update Transport Rule");
            }
        }

        /// <inheritdoc />
        public bool RemoveTransportRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart($"Remove Transport Rule");

            // The executor is opened outside the try, so a failure to open it propagates as an
            // exception instead of producing false.
            using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    var command = new EoRunspaceCommand("Remove-TransportRule");
                    command.AddParameter(IdentityParameter, identity);
                    command.AddParameter("Confirm", false);

                    rsExecutor.Execute(command);
                    return true;
                }
                catch (Exception ex)
                {
                    // The exception is swallowed, and control leaves the finally block to reach
                    // the false return below.
                    ExchangeOnlineLog.LogError(ex);
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Remove Transport Rule");
                }

                // This is reached only after a caught exception, because the success path has
                // already returned true.
                return false;
            }
        }


        /// <inheritdoc />
        public bool EnableTransportRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart($"Enable Transport Rule");

            using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // Same pattern as removal: the command runs without a confirmation prompt, and
                    // any failure of the command becomes false.
                    var command = new EoRunspaceCommand("Enable-TransportRule");
                    command.AddParameter(IdentityParameter, identity);
                    command.AddParameter("Confirm", false);

                    rsExecutor.Execute(command);
                    return true;
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError(ex);
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Enable Transport Rule");
                }
                return false;
            }
        }
        /// <inheritdoc />
        public bool DisableTransportRule(ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart($"Disable Transport Rule");

            using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // This mirrors the enable method with the Disable-TransportRule cmdlet, so
                    // failures also turn into false.
                    var command = new EoRunspaceCommand("Disable-TransportRule");
                    command.AddParameter(IdentityParameter, identity);
                    command.AddParameter("Confirm", false);

                    rsExecutor.Execute(command);
                    return true;
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError(ex);
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Disable Transport Rule");
                }
                return false;
            }
        }

        /// <inheritdoc />
        public bool UpdateTransportRulePriority(ExchangeOnlineCredentials credentials, string identity, int priority)
        {
            ExchangeOnlineLog.LogStart($"Update Transport Rule Priority");

            using (EoRunspaceExecutor rsExecutor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    var command = new EoRunspaceCommand("Set-TransportRule");
                    command.AddParameter(IdentityParameter, identity);
                    // The priority is passed through as given, with no range check here. An
                    // out-of-range value is left to the cmdlet, and its error becomes a false
                    // result.
                    command.AddParameter("Priority", priority);
                    command.AddParameter("Confirm", false);

                    rsExecutor.Execute(command);
                    return true;
                }
                catch (Exception ex)
                {
                    ExchangeOnlineLog.LogError(ex);
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd($"Update Transport Rule Priority");
                }
                return false;
            }
        }

    }
}
