/*
 * Manages Exchange Online journal rules, inbound and outbound connectors, mailbox statistics,
 * signatures and mailbox type by building PowerShell cmdlet commands and running them through a
 * runspace executor. Most methods open a fresh executor from the credentials inside a using block,
 * so the executor is disposed when the method returns. Cmdlet parameter names come from
 * GetPropertyName over the model's property expressions, which ties those names to the model's
 * property names. The Set methods for connectors first look up the connector by identity, then
 * call the class's create or update method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService
{
    #region Implementation of IExchangeOnlineServer
        
    /// <summary>
    /// Recipient is reduced to its PrimaryEmailAddress, and a null Recipient sends a null value.
    /// Enabled is sent here but not by UpdateJournalingRule.
    /// </summary>
    public void CreateJournalingRule(ExchangeOnlineCredentials credentials, ExchangeOnlineJournalingRule rule)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand<ExchangeOnlineJournalingRule>("New-JournalRule")
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Name), rule.Name)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.JournalEmailAddress), rule.JournalEmailAddress)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Recipient), rule.Recipient?.PrimaryEmailAddress)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Scope), rule.Scope)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Enabled), rule.Enabled);

            executor.Execute(command);
        }
    }

    public void UpdateJournalingRule(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineJournalingRule rule)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            // AddIdentity selects the existing rule, and the remaining parameters carry the new
            // values. Enabled is absent, so this method cannot change it.
            var command = new EoRunspaceCommand<ExchangeOnlineJournalingRule>("Set-JournalRule")
                .AddIdentity(identity)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Name), rule.Name)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.JournalEmailAddress), rule.JournalEmailAddress)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Recipient), rule.Recipient?.PrimaryEmailAddress)
                .AddParameter(GetPropertyName<ExchangeOnlineJournalingRule>(p => p.Scope), rule.Scope);

            executor.Execute(command);
        }
    }

    public void RemoveJournalingRule(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            // No model properties are mapped, so the non-generic command type is enough.
            var command = new EoRunspaceCommand("Remove-JournalRule")
                .AddIdentity(identity)
                .AddConfirm();

            executor.Execute(command);
        }
    }

    public ExchangeOnlineInboundConnector[] GetInboundConnectorList(ExchangeOnlineCredentials credentials)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Get-InboundConnector");
            var result = new ResultObject();

            // Every object the cmdlet returns is converted to the model, so an empty cmdlet result
            // gives an empty array.
            return executor.Execute(command, result)
                .ConvertToList<ExchangeOnlineInboundConnector>()
                .ToArray();
        }
    }

    public ExchangeOnlineInboundConnector GetInboundConnector(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Get-InboundConnector")
                .AddIdentity(identity);

            var result = new ResultObject();
            // Only the first returned object is used. When nothing comes back, value is null and
            // the method returns null without converting.
            var value = executor.Execute(command, result).FirstOrDefault();

            return value is not null ? value.ConvertTo<ExchangeOnlineInboundConnector>() : null;
        }
    }

    public void SetInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector)
    {
        // A null connector is ignored without error.
        if (connector is null ) return;

        // A blank identity cannot be looked up, so creation is chosen without a round trip to the
        // service.
        if (string.IsNullOrWhiteSpace(connector.Identity))
        {
            CreateInboundConnector(credentials, connector);
        }
        else if (GetInboundConnector(credentials, connector.Identity) is null)
        {
            // An identity was given but the lookup found nothing, so the connector is created.
            // This path costs a second executor, opened by GetInboundConnector.
            CreateInboundConnector(credentials, connector);
        }
        else
        {
            // Update happens only when the lookup found an existing connector.
            UpdateInboundConnector(credentials, connector);
        }
    }
        
    public void UpdateEnhancedFiltersInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector)
    {
        // A null connector, or one with a blank Identity, makes the whole method a no-op. No
        // executor is opened in either case.
        if (connector is null) return;

        if (!string.IsNullOrWhiteSpace(connector.Identity))
        {
            // Identity is passed as a named parameter rather than through AddIdentity.
            // EFSkipLastIP is always sent as false, whatever the model holds.
            var command = new EoRunspaceCommand<ExchangeOnlineInboundConnector>("Set-InboundConnector")
                .AddParameter(GetPropertyName<ExchangeOnlineInboundConnector>(c => c.Identity), connector.Identity)
                .AddParameter(GetPropertyName<ExchangeOnlineInboundConnector>(c => c.EFSkipIPs), connector.EFSkipIPs)
                .AddParameter(GetPropertyName<ExchangeOnlineInboundConnector>(c => c.EFSkipLastIP), false);

            // Blank entries are dropped, so EFUsers of ["a", " ", null] becomes ["a"].
            var tenants = connector.EFUsers?.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();

            // If filtering leaves nothing, the EFUsers parameter is left out entirely instead of
            // being sent as an empty list.
            if (tenants is not null && tenants.Any())
            {
                command.AddParameter(
                    GetPropertyName<ExchangeOnlineInboundConnector>(c => c.EFUsers),
                    tenants
                );
            }

            // The executor is opened only after the command is fully built.
            using (var executor = GetRunspaceExecutor(credentials))
            {
                executor.Execute(command);
            }
        }
    }
        
    public void SetEnabledInboundConnector(ExchangeOnlineCredentials credentials, string identity, bool enabled)
    {
        // The identity is not checked here and goes straight into the Identity parameter. Only
        // Enabled is changed alongside it.
        var command = new EoRunspaceCommand<ExchangeOnlineInboundConnector>("Set-InboundConnector")
            .AddParameter(GetPropertyName<ExchangeOnlineInboundConnector>(c => c.Identity), identity)
            .AddParameter(GetPropertyName<ExchangeOnlineInboundConnector>(c => c.Enabled), enabled);

        using (var executor = GetRunspaceExecutor(credentials))
        {
            executor.Execute(command);
        }
    }
        
    public void RemoveInboundConnector(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Remove-InboundConnector")
                .AddIdentity(identity)
                .AddConfirm();

            executor.Execute(command);
        }
    }

    public List<ExchangeOnlineOutboundConnector> GetOutboundConnectorList(ExchangeOnlineCredentials credentials)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Get-OutboundConnector");
            var result = new ResultObject();

            // Unlike the inbound list method, this returns the converted List itself instead of an
            // array.
            return executor.Execute(command, result)
                .ConvertToList<ExchangeOnlineOutboundConnector>();
        }
    }

    public ExchangeOnlineOutboundConnector GetOutboundConnector(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Get-OutboundConnector")
                .AddIdentity(identity);
                
            var result = new ResultObject();
            var value = executor.Execute(command, result).FirstOrDefault();

            return value is not null ? value.ConvertTo<ExchangeOnlineOutboundConnector>() : null;                
        }
    }
        
    public void SetOutboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineOutboundConnector connector)
    {
        // The lookup opens its own executor, and a null result triggers creation.
        if (GetOutboundConnector(credentials, connector.Identity) is null)
        {
            CreateOutboundConnector(credentials, connector);
        }

        // Update runs on every call, including right after a creation. A new connector therefore
        // gets both the create and the update commands.
        UpdateOutboundConnector(credentials, connector);
    }
        
    public void RemoveOutboundConnector(ExchangeOnlineCredentials credentials, string identity)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Remove-OutboundConnector")
                .AddIdentity(identity)
                .AddConfirm();

            executor.Execute(command);
        }
    }
    
    public ExchangeOnlineMailboxStatistics GetMailboxStatistics(ExchangeOnlineCredentials credentials, string identity)
    {
        // Only null or empty identities return early. A whitespace-only identity still reaches the
        // cmdlet.
        if (string.IsNullOrEmpty(identity))
        {
            return null;
        }
            
        using (var executor = GetRunspaceExecutor(credentials))
        {
            var command = new EoRunspaceCommand("Get-MailboxStatistics")
                .AddIdentity(identity);

            try
            {
                // The typed Execute overload returns model objects directly, and the first one is
                // returned, or null if there are none.
                return executor.Execute<ExchangeOnlineMailboxStatistics>(command).FirstOrDefault();
            }
            catch
            {
                // Any exception from the cmdlet becomes null, so callers see the same result for a
                // missing mailbox and for a failed call.
                return null;
            }
        }
    }

    public void SetMailboxSignature(string identity, string signatureHtml, string signatureText, ExchangeOnlineCredentials credentials)
    {
        using (var executor = GetRunspaceExecutor(credentials))
        {
            // Automatic signature insertion is switched on for new messages, replies and mobile,
            // whatever the signature values are. Both the HTML and text signatures are set
            // together.
            var command = new EoRunspaceCommand("Set-MailboxMessageConfiguration")
                .AddIdentity(identity)
                .AddParameter("AutoAddSignature", true)
                .AddParameter("AutoAddSignatureOnReply", true)
                .AddParameter("AutoAddSignatureOnMobile", true)
                .AddParameter("SignatureHtml", signatureHtml)
                .AddParameter("SignatureText", signatureText);
                    
            executor.Execute(command);
        }
    }
        
    public void SetMailboxType(string identity, string accountType, ExchangeOnlineCredentials credentials)
    {
        // The disposable comes from GetExchangeOnlineCredentials rather than GetRunspaceExecutor,
        // because it is handed to the runspace cache below.
        using (var executor = GetExchangeOnlineCredentials(credentials))
        {
            // The command is assembled as raw script text. The identity goes through
            // PowerShellQuote.Literal, and accountType is escaped with InSingleQuotes, then
            // wrapped in the single quotes written here.
            var cmd = $"Set-Mailbox -Identity {TalleRex.Base.Shell.PowerShellQuote.Literal(identity)} -Type '{TalleRex.Base.Shell.PowerShellQuote.InSingleQuotes(accountType)}'";

            var commands = new List<string> {cmd};
            // The one script line is wrapped in a list and run through the runspace cache together
            // with the executor opened above.
            _eoRunspaceCache.ExecuteShellCommandsWithException(executor, commands);
        }
    }
    #endregion
}
