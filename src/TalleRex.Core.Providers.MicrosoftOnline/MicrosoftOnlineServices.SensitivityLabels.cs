/*
 * Manages directory admin-role membership and sensitivity labels for a tenant through two clients:
 * a Graph roles client for role lookups and changes, and a cached PowerShell runspace
 * (`_ippsRunspaceCache`) that runs label cmdlets such as Get-Label, New-Label and Remove-Label.
 * Role methods translate between the `O365UserRoles` flags and role id strings in both directions.
 * The label methods start from `BuildIppsCredentials`, then query the existing labels before
 * creating any. Deployment creates parents, then re-queries, then creates children, and it repairs
 * a parent the service rejects by removing and recreating it.
 */
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// Maps a role id to its `O365UserRoles` value by comparing string literals. `Guid.ToString()`
    /// yields the lowercase hyphenated form, so lowercase literals match any casing the Guid was
    /// parsed from. Ids not listed fall to None.
    /// </summary>
    private O365UserRoles GetRoleByRoleId(Guid roleId)
    {
        return roleId.ToString() switch
        {
            GlobalAdministratorRoleId => O365UserRoles.CompanyAdmin,
            "b0f54661-2d74-4c50-afa3-1ec803f12efe" => O365UserRoles.BillingAdmin,
            "29232cdf-9323-42fd-ade2-1d097af3e4de" => O365UserRoles.LicenseAdmin,
            "729827e3-9c14-49f7-bb1b-9608f156bbb8" => O365UserRoles.HelpdeskAdmin,
            "75941009-915a-4869-abe7-691bff18279e" => O365UserRoles.ServiceAdmin,
            "f023fd81-a637-4b56-95fd-791ac0226033" => O365UserRoles.SharePointAdmin,
            "f28a1f50-f6e7-4571-818b-6a12f2af6b6c" => O365UserRoles.ExchangeAdmin,
            "fe930be7-5e62-47db-91af-98c3a49a38b1" => O365UserRoles.UserAccountAdmin,
            _ => O365UserRoles.None,
        };
    }

    /// <summary>
    /// Inverse of `GetRoleByRoleId`. None, User and any value not listed return null, so callers
    /// must exclude those roles before using the result.
    /// </summary>
    private string? GetRoleTemplateIdByRole(O365UserRoles role)
    {
        return role switch
        {
            O365UserRoles.CompanyAdmin => GlobalAdministratorRoleId,
            O365UserRoles.BillingAdmin => "b0f54661-2d74-4c50-afa3-1ec803f12efe",
            O365UserRoles.LicenseAdmin => "29232cdf-9323-42fd-ade2-1d097af3e4de",
            O365UserRoles.HelpdeskAdmin => "729827e3-9c14-49f7-bb1b-9608f156bbb8",
            O365UserRoles.ServiceAdmin => "75941009-915a-4869-abe7-691bff18279e",
            O365UserRoles.SharePointAdmin => "f023fd81-a637-4b56-95fd-791ac0226033",
            O365UserRoles.ExchangeAdmin => "f28a1f50-f6e7-4571-818b-6a12f2af6b6c",
            O365UserRoles.UserAccountAdmin => "fe930be7-5e62-47db-91af-98c3a49a38b1",
            _ => null,
        };
    }

    /// <summary>
    /// Applies `newRoles` as a diff against the roles the user holds now, so only changed flags
    /// cost a remote call. Example: old roles are BillingAdmin|HelpdeskAdmin and new roles are
    /// HelpdeskAdmin|ExchangeAdmin, so this removes BillingAdmin, adds ExchangeAdmin and leaves
    /// HelpdeskAdmin alone.
    /// </summary>
    public void SetO365UserRoles(OrganizationO365Settings settings, string userPrincipalName, string? azureObjectId, O365UserRoles newRoles)
    {
        var msolClient = GetGraphRolesClient(settings);

        var oldRoles = GetO365UserRolesInternal(userPrincipalName, azureObjectId, msolClient);

        // `Enum.GetValues` returns the values in ascending order, so removals and additions
        // interleave in that order rather than all removals first.
        foreach (O365UserRoles role in Enum.GetValues(typeof(O365UserRoles)))
        {
            // None and User have no role id in `GetRoleTemplateIdByRole`, so they must be skipped
            // before the null-forgiving lookups below.
            if (role == O365UserRoles.None || role == O365UserRoles.User)
            {
                continue;
            }

            if (oldRoles.HasFlag(role) && !newRoles.HasFlag(role))
            {
                msolClient.RemoveRoleMember(azureObjectId!, GetRoleTemplateIdByRole(role)!);
            }

            if (!oldRoles.HasFlag(role) && newRoles.HasFlag(role))
            {
                msolClient.AddRoleMember(azureObjectId!, GetRoleTemplateIdByRole(role)!);
            }
        }
    }

    /// <summary>
    /// Produces one `OrganizationUser` per input account, in input order.
    /// </summary>
    public OrganizationUser[] GetO365UsersRoles(OrganizationO365Settings settings, ExchangeAccount[] accounts)
    {
        var roles = new List<OrganizationUser>();
        var msolClient = GetGraphRolesClient(settings);

        foreach (var account in accounts)
        {
            // An account the Graph client cannot find is reported as a plain User with
            // `UserNotFoundInAzure` set, and its roles are never queried.
            if (msolClient.GetUser(account.UserPrincipalName) == null)
            {
                roles.Add(new OrganizationUser()
                {
                    AccountId = account.AccountId,
                    AzureRole = O365UserRoles.User,
                    UserNotFoundInAzure = true
                });

                continue;
            }

            var azureRole = GetO365UserRolesInternal(account.UserPrincipalName, account.AzureObjectId, msolClient);

            roles.Add(new OrganizationUser()
            {
                AccountId = account.AccountId,
                AzureRole = azureRole,
                UserNotFoundInAzure = false
            });
        }

        return roles.ToArray();
    }

    public List<MsolRoleMember> GetAADRoleMembersById(OrganizationO365Settings settings, Guid roleObjectId)
    {
        var graphClient = GetGraphRolesClient(settings);

        // The "D" format sends the role object id as a hyphenated string.
        return graphClient.GetRoleMembers(roleObjectId.ToString("D"));
    }

    /// <summary>
    /// Builds credentials for the label runspace. As a side effect it copies
    /// `UseDedicatedProcessesForPowerShell` onto the shared runspace cache, so that setting is
    /// refreshed on every label call.
    /// </summary>
    private ExchangeOnlineCredentialsCore BuildIppsCredentials(OrganizationO365Settings settings)
    {
        _ippsRunspaceCache.UseDedicatedProcessesForPowerShell = UseDedicatedProcessesForPowerShell;

        // With no tenant id the id becomes an empty string. The principal name then falls back to
        // the default domain or, failing that, to this id string.
        var tenantId = settings.TenantId?.ToString("D") ?? string.Empty;
        var tenantDefaultDomain = settings.TenantDefaultDomain ?? tenantId;

        return new ExchangeOnlineCredentialsCore
        {
            TenantCertificateBase64 = MsolTenantApplicationClientCertificate,
            AppId = TalleRexTenantApplicationClientId,
            TenantPrincipalName = tenantDefaultDomain,
            TenantId = tenantId,
            UserName = MsolTenantAdminUserName ?? PartnerUserName,
            KeySuffix = string.Empty,
            TenantCertificate = null,
            TenantOnmicrosoftDomain = settings.TenantDefaultDomain
        };
    }

    /// <summary>
    /// Runs Get-Label and maps each returned object to a `TenantSensitivityLabel`. The whole array
    /// goes to `ResolveParentNames` before it is returned. Errors are logged and rethrown
    /// unchanged.
    /// </summary>
    public TenantSensitivityLabel[] GetTenantSensitivityLabels(OrganizationO365Settings settings)
    {
        Log.WriteStart(nameof(GetTenantSensitivityLabels));
        try
        {
            var credentials = BuildIppsCredentials(settings);
            var results = _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, "Get-Label").ToList();
            var labels = results.Select(MapPsObjectToLabel).ToArray();
            ResolveParentNames(labels);
            return labels;
        }
        catch (Exception ex)
        {
            Log.WriteError(nameof(GetTenantSensitivityLabels), ex);
            throw;
        }
        finally
        {
            Log.WriteEnd(nameof(GetTenantSensitivityLabels));
        }
    }

    /// <summary>
    /// Creates any missing labels from `labels`, then creates or updates the label policy named
    /// `policyName`. It reports counts and failures in the result instead of throwing. Any
    /// exception, including one from the initial queries, marks the result unsuccessful and records
    /// the exception message. A definition with no `ParentName` is treated as top-level and every
    /// other one as a child.
    /// </summary>
    public SensitivityLabelDeploymentResult DeployDefaultSensitivityLabels(
        OrganizationO365Settings settings,
        string tenantDomain,
        SensitivityLabelDefinition[] labels,
        string policyName)
    {
        Log.WriteStart(nameof(DeployDefaultSensitivityLabels));
        var result = new SensitivityLabelDeploymentResult { IsSuccess = true, FailedLabels = [] };
        var failedLabels = new List<string>();

        try
        {
            var credentials = BuildIppsCredentials(settings);

            var existingResults = _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, "Get-Label").ToList();
            var existingLabels = existingResults.Select(MapPsObjectToLabel).ToList();

            var topLevelLabels = labels.Where(l => string.IsNullOrEmpty(l.ParentName)).ToArray();
            var childLabels = labels.Where(l => !string.IsNullOrEmpty(l.ParentName)).ToArray();

            // Parent names already repaired once by `TryRecreateParent`, tracked so each parent is
            // removed and recreated at most once per deployment.
            var reconciledParents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Pass 1: create all top-level labels
            foreach (var def in topLevelLabels)
            {
                // Name matching is case-insensitive throughout. An existing top-level label is
                // only counted as skipped, and `ApplyLabelSettings` is not called for top-level
                // labels.
                if (existingLabels.Any(l => l.Name.Equals(def.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    result.LabelsSkipped++;
                    continue;
                }

                // On failure `CreateLabel` itself adds the name to `failedLabels`, which later
                // makes every child of that parent fail without being attempted.
                var createdNoParent = CreateLabel(credentials, def, null, failedLabels, result);
                if (createdNoParent == MicrosoftOnlineServices.CreateLabelStatus.Success)
                    result.LabelsCreated++;
            }

            // Pass 2: re-query so child pass sees the newly created parents.
            existingResults = _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, "Get-Label").ToList();
            existingLabels = existingResults.Select(MapPsObjectToLabel).ToList();

            // Pass 3: create children
            foreach (var def in childLabels)
            {
                // The parent failed earlier, either in pass 1 or through a failed repair, so the
                // child is marked failed without calling the service.
                if (failedLabels.Contains(def.ParentName!))
                {
                    failedLabels.Add(def.Name);
                    continue;
                }

                // An existing child is not recreated, but its settings are still reapplied.
                if (existingLabels.Any(l => l.Name.Equals(def.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    ApplyLabelSettings(credentials, def, tenantDomain, result);
                    result.LabelsSkipped++;
                    continue;
                }

                var parentLabel = existingLabels.FirstOrDefault(l => l.Name.Equals(def.ParentName, StringComparison.OrdinalIgnoreCase));
                // Without a parent Id there is nothing to pass as ParentId, so the child fails
                // here.
                if (parentLabel is null || string.IsNullOrEmpty(parentLabel.Id))
                {
                    Log.WriteWarning($"Parent '{def.ParentName}' not found or has no Id for label '{def.Name}'");
                    failedLabels.Add(def.Name);
                    continue;
                }

                var createStatus = CreateLabel(credentials, def, parentLabel.Id, failedLabels, result);
                // ZombieParent means the service rejected the parent Id. Repair is tried only for
                // the first child of each parent. A later sibling that still gets ZombieParent
                // after repair goes straight to the failure handling below.
                if (createStatus == MicrosoftOnlineServices.CreateLabelStatus.ZombieParent && !reconciledParents.Contains(def.ParentName!))
                {
                    // The parent must be rebuilt from its definition, so a parent that exists in
                    // the tenant but not among this call's top-level definitions cannot be
                    // repaired.
                    var parentDef = topLevelLabels.FirstOrDefault(p =>
                        p.Name.Equals(def.ParentName, StringComparison.OrdinalIgnoreCase));

                    if (parentDef is not null && TryRecreateParent(credentials, parentLabel, parentDef, result))
                    {
                        reconciledParents.Add(def.ParentName!);
                        // Re-fetch after recreating the parent so subsequent siblings under
                        // the same parent see its new Id instead of re-triggering reconciliation.
                        existingResults = _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, "Get-Label").ToList();
                        existingLabels = existingResults.Select(MapPsObjectToLabel).ToList();
                        parentLabel = existingLabels.FirstOrDefault(l => l.Name.Equals(def.ParentName, StringComparison.OrdinalIgnoreCase));
                        if (parentLabel is not null && !string.IsNullOrEmpty(parentLabel.Id))
                        {
                            // The child is retried once with the new parent Id. If that fails too,
                            // `createStatus` keeps the new non-success value.
                            createStatus = CreateLabel(credentials, def, parentLabel.Id, failedLabels, result);
                        }
                    }
                    else if (!reconciledParents.Contains(def.ParentName!))
                    {
                        // Marking the parent as failed makes the remaining siblings fail at the
                        // first check in this loop instead of each hitting ZombieParent.
                        failedLabels.Add(def.ParentName!);
                    }
                }

                // A ZombieParent status that was not repaired adds the child itself to
                // failedLabels, so that child is listed in FailedLabels.
                if (createStatus != MicrosoftOnlineServices.CreateLabelStatus.Success)
                {
                    // `CreateLabel` does not record ZombieParent results in `failedLabels`, so
                    // that is done here. Failed results were already recorded inside
                    // `CreateLabel`.
                    if (createStatus == MicrosoftOnlineServices.CreateLabelStatus.ZombieParent)
                        failedLabels.Add(def.Name);
                    continue;
                }

                result.LabelsCreated++;
                ApplyLabelSettings(credentials, def, tenantDomain, result);
            }

            // The policy step runs even when some labels failed.
            CreateOrUpdateLabelPolicy(credentials, policyName, result);

            // `IsSuccess` starts true and turns false when any label failed or an exception
            // occurred.
            result.FailedLabels = failedLabels.ToArray();
            if (failedLabels.Any())
                result.IsSuccess = false;
        }
        catch (Exception ex)
        {
            Log.WriteError(nameof(DeployDefaultSensitivityLabels), ex);
            result.IsSuccess = false;
            result.AddError(ex.Message, ex);
        }
        finally
        {
            Log.WriteEnd(nameof(DeployDefaultSensitivityLabels));
        }

        return result;
    }

    /// <summary>
    /// Compares expected names against the tenant labels case-insensitively. Example: for expected
    /// names "Public" and "confidential" and a tenant holding only "Confidential", matched is
    /// "confidential", missing is "Public" and the tenant is not compliant. An empty expected list
    /// is always compliant, and a duplicated expected name appears twice in its output list.
    /// </summary>
    public SensitivityLabelComplianceStatus CheckSensitivityLabelCompliance(OrganizationO365Settings settings, string[] expectedLabelNames)
    {
        Log.WriteStart(nameof(CheckSensitivityLabelCompliance));
        try
        {
            var tenantLabels = GetTenantSensitivityLabels(settings);
            var tenantLabelNames = tenantLabels.Select(l => l.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);

            var matched = expectedLabelNames.Where(n => tenantLabelNames.Contains(n)).ToArray();
            var missing = expectedLabelNames.Where(n => !tenantLabelNames.Contains(n)).ToArray();

            return new SensitivityLabelComplianceStatus
            {
                IsCompliant = missing.Length == 0,
                MatchedLabels = matched,
                MissingLabels = missing,
                TenantLabels = tenantLabels
            };
        }
        catch (Exception ex)
        {
            Log.WriteError(nameof(CheckSensitivityLabelCompliance), ex);
            throw;
        }
        finally
        {
            Log.WriteEnd(nameof(CheckSensitivityLabelCompliance));
        }
    }

    /// <summary>
    /// Sends a single New-Label command and classifies the outcome. Display name falls back to the
    /// name, and tooltip falls back to display name, then name. ZombieParent is detected by a
    /// substring of the exception message. It leaves `failedLabels` and the result errors untouched
    /// so the caller can attempt repair. Any other error is recorded in both and returns Failed.
    /// </summary>
    private CreateLabelStatus CreateLabel(
        ExchangeOnlineCredentialsCore credentials,
        SensitivityLabelDefinition def,
        string? parentId,
        List<string> failedLabels,
        SensitivityLabelDeploymentResult result)
    {
        try
        {
            var createCommand = new Command("New-Label");
            createCommand.Parameters.Add("Name", def.Name);
            createCommand.Parameters.Add("DisplayName", def.DisplayName ?? def.Name);
            createCommand.Parameters.Add("Tooltip", def.Tooltip ?? def.DisplayName ?? def.Name);

            // Without a parent Id the label is created as top-level.
            if (!string.IsNullOrEmpty(parentId))
            {
                createCommand.Parameters.Add("ParentId", parentId);
            }

            _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, createCommand);
            return CreateLabelStatus.Success;
        }
        catch (Exception ex)
        {
            if (ex.Message.Contains("InvalidParentLabelInModernLabelSchemeException", StringComparison.OrdinalIgnoreCase))
            {
                Log.WriteWarning($"Zombie parent detected for label '{def.Name}': {ex.Message}");
                return CreateLabelStatus.ZombieParent;
            }

            var message = $"Failed to create label '{def.Name}': {ex.Message}";
            Log.WriteWarning(message);
            failedLabels.Add(def.Name);
            result.AddError(message, null);
            return CreateLabelStatus.Failed;
        }
    }

    /// <summary>
    /// Deletes the rejected parent label by its Id and creates it again from its definition as a
    /// top-level label. It returns true only when the new label was created. On false, an
    /// explanatory warning has been added to the result.
    /// </summary>
    private bool TryRecreateParent(
        ExchangeOnlineCredentialsCore credentials,
        TenantSensitivityLabel zombie,
        SensitivityLabelDefinition parentDef,
        SensitivityLabelDeploymentResult result)
    {
        Log.WriteInfo($"Attempting to recreate zombie parent label '{zombie.Name}' (id: {zombie.Id})");

        try
        {
            var removeCommand = new Command("Remove-Label");
            removeCommand.Parameters.Add(IdentityControlCategory, zombie.Id);
            removeCommand.Parameters.Add("Confirm", false);
            _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, removeCommand);
            Log.WriteInfo($"Removed zombie label '{zombie.Name}'");
        }
        catch (Exception removeEx)
        {
            // Removal failure is not fatal, and creation is still attempted.
            Log.WriteWarning($"Could not remove zombie label '{zombie.Name}': {removeEx.Message}. Attempting to create fresh label anyway.");
        }

        try
        {
            var createCommand = new Command("New-Label");
            createCommand.Parameters.Add("Name", parentDef.Name);
            createCommand.Parameters.Add("DisplayName", parentDef.DisplayName ?? parentDef.Name);
            createCommand.Parameters.Add("Tooltip", parentDef.Tooltip ?? parentDef.DisplayName ?? parentDef.Name);
            _ippsRunspaceCache.ExecuteShellCommandsWithException(credentials, createCommand);
            Log.WriteInfo($"Recreated parent label '{parentDef.Name}'");
            return true;
        }
        catch (Exception ex)
        {
            string warning;
            // This message substring gets a dedicated warning, and every other failure gets a
            // generic pending-deletion warning. Both are logged and added to the result.
            if (ex.Message.Contains("ComplianceRuleAlreadyExistsInScenarioException", StringComparison.OrdinalIgnoreCase))
            {
                warning = $"Label '{parentDef.Name}' was removed but its underlying compliance rule is still being " +
                    "cleaned up by Microsoft. Please try again in a few minutes. " +
                    "If the issue persists, wait up to 24 hours.";
            }
            else
            {
                warning = $"Failed to recreate zombie parent label '{parentDef.Name}': {ex.Message}. " +
                    "The label may still be in pending deletion state. " +
                    "Please wait 24-48 hours for Microsoft to complete the deletion and try again.";
            }
            Log.WriteWarning(warning);
            result.AddError(warning, null);
            return false;
        }
    }
}
