/*
 * Runs the Exchange Online retention cmdlets for policy tags and retention policies through a
 * runspace executor. Each method opens its own executor from the caller's credentials and disposes
 * it when the method returns, so no session is shared between calls. Each method builds one
 * command object that names a cmdlet and adds an identity or parameters, then passes it to that
 * executor. Reads turn the returned objects into a list or the first match. Writes either report
 * through a ResultObject or return nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.ResultObjects;
using System.Data;
using System;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers.Includers;
using TalleRex.Providers.Base.HostedSolution;
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
  public abstract partial class ExchangeOnlineService
  {
    /// <summary>
    /// Starts as success, and the same result object is handed to the executor for this call.
    /// </summary>
    public ResultObject UpdateRetentionPolicyTag(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicyTag tag)
    {
      // Disposing the executor ends the session, so all work for this call, including filling the
      // result, happens inside this block.
      using (var executor = GetRunspaceExecutor(credentials))
      {
        var result = new ResultObject
        {
          IsSuccess = true
        };
        // -1 means no age limit. The tag is then sent with age 1 and RetentionEnabled false, so -1
        // gives 1/false and 30 gives 30/true.
        var ageLimit = tag.AgeLimitForRetention == -1 ? 1 : tag.AgeLimitForRetention;
        // The typed command takes its parameter names from the tag's property expressions. The
        // retention action is sent as the enum member's name rather than its number.
        var command = new EoRunspaceCommand<ExchangeOnlineRetentionPolicyTag>("Set-RetentionPolicyTag")
          .AddIdentity(tag.Id)
          .AddParameter(x => x.Name, tag.Name)
          .AddParameter(x => x.AgeLimitForRetention, ageLimit)
          .AddParameter(x => x.RetentionAction, Enum.GetName(typeof(ExchangeRetentionPolicyTagAction), tag.RetentionAction))
          .AddParameter(x => x.RetentionEnabled, !(tag.AgeLimitForRetention == -1));

        // The same result instance is returned, so anything the executor records on it reaches the
        // caller.
        executor.Execute(command, result);
        return result;
      }
    }

    public void RemoveRetentionPolicyTag(ExchangeOnlineCredentials credentials, string identity)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        // This command is untyped because it only carries an identity and the confirm switch and
        // maps no properties.
        var command = new EoRunspaceCommand("Remove-RetentionPolicyTag")
          .AddIdentity(identity)
          .AddConfirm();

        // Nothing is returned, so the caller gets no success or failure value from this method.
        executor.Execute(command);
      }
    }

    public List<ExchangeOnlineRetentionPolicy> GetRetentionPolicies(ExchangeOnlineCredentials credentials)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        var command = new EoRunspaceCommand("Get-RetentionPolicy");

        // The list is built while the executor is still open.
        var response = executor.Execute<ExchangeOnlineRetentionPolicy>(command);
        return response.ToList();
      }
    }

    public ExchangeOnlineRetentionPolicy GetRetentionPolicy(ExchangeOnlineCredentials credentials, string identity)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        // Returns null when no policy matches. Tags are filled in through the same executor, so
        // the read has to finish inside the using block.
        var command = new EoRunspaceCommand<ExchangeOnlineRetentionPolicy>("Get-RetentionPolicy")
          .AddIdentity(identity)
          .IncludeProperty(x => x.Tags, new TagsIncluder(executor));

        return executor.Execute(command)
          .FirstOrDefault();
      }
    }

    public void CreateRetentionPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicy policy)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        // Only the tag ids are sent. policy.Tags must not be null, or Select throws. An empty
        // collection sends an empty id list.
        var command = new EoRunspaceCommand<ExchangeOnlineRetentionPolicy>("New-RetentionPolicy")
          .AddParameter(x => x.Name, policy.Name)
          .AddParameter(x => x.Tags, policy.Tags.Select(x => x.Id).ToList());

        executor.Execute(command);
      }
    }

    public void UpdateRetentionPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineRetentionPolicy policy)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        // The policy is found by its Id. Name and the id list built from policy.Tags are sent
        // together, so the tag list needs the same non-null rule as on create.
        var command = new EoRunspaceCommand<ExchangeOnlineRetentionPolicy>("Set-RetentionPolicy")
          .AddIdentity(policy.Id)
          .AddParameter(x => x.Name, policy.Name)
          .AddParameter(x => x.Tags, policy.Tags.Select(x => x.Id).ToList());

        executor.Execute(command);
      }
    }

    public void RemoveRetentionPolicy(ExchangeOnlineCredentials credentials, string identity)
    {
      using (var executor = GetRunspaceExecutor(credentials))
      {
        // Runs as a script with both the confirm and Force switches.
        var command = new EoRunspaceScript("Remove-RetentionPolicy")
          .AddIdentity(identity)
          .AddConfirm()
          .AddForce();

        // Like the other removals, this returns nothing to the caller.
        executor.Execute(command);
      }
    }
  }
}
