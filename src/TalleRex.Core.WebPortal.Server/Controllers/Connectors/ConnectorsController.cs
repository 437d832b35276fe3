/*
 * Exposes connector operations to the web portal client as authenticated HTTP POST actions. Each
 * action passes its arguments to the Connectors proxy reached through the inherited Proxies member
 * and awaits the service result. It then projects the returned info objects into UI DTOs. Private
 * ToUi overloads hold the shared projections for connections, licenses, user storage, SSO status
 * and action results, so several actions return identically shaped data. Many nested collections
 * that come back null from the service are replaced with empty arrays, dictionaries or strings, so
 * the client gets empty values rather than nulls for those fields. The controller keeps no state
 * of its own beyond its constructor dependencies, which go to the base class.
 */
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Connectors;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Connectors
{
	/// <summary>
	/// The [controller] token resolves to "Connectors", so every action is served at
	/// api/Connectors/Connectors/{ActionName}. Authorize applies to each action, so unauthenticated
	/// calls are rejected before any proxy call is made.
	/// </summary>
	[Authorize]
	[ApiController]
	[Route("api/Connectors/[controller]/[action]")]
	public class ConnectorsController : ControllerBaseExt, TalleRex.Core.WebPortal.Controllers.Connectors.IConnectorsController
	{
		/// <summary>
		/// The proxy provider and authorized user go straight to the base class, and the actions
		/// reach the back-end service only through the inherited Proxies member.
		/// </summary>
		public ConnectorsController(IProxyProvider proxyProvider, AuthorizedUserProvider authorizedUser)
			: base(proxyProvider, authorizedUser)
		{

		}

        /// <summary>
        /// Reads use POST like every other action here. The result has one entry per connector type
        /// the service reports.
        /// </summary>
        [HttpPost]
        public async Task<ConnectorTypeUi[]> GetAvailableConnectorTypes()
        {
            IList<ConnectorTypeInfo> types = await Proxies.Connectors.GetAvailableConnectorTypesAsync();
            // Each nested list (Settings, Credentials and their Choices) falls back to an empty
            // list before projection. For example, a type with null Settings and two credentials
            // whose Choices are null yields Settings = [] and two credential entries, each with
            // Choices = [].
            return types
                .Select(t => new ConnectorTypeUi
                {
                    ConnectorKey = t.ConnectorKey,
                    DisplayName = t.DisplayName,
                    Capabilities = t.Capabilities,
                    Settings = (t.Settings ?? new List<ConnectorSettingDescriptorInfo>())
                        .Select(s => new ConnectorSettingDescriptorUi
                        {
                            Key = s.Key,
                            Label = s.Label,
                            Kind = s.Kind,
                            Scope = s.Scope,
                            HelpText = s.HelpText,
                            DefaultValue = s.DefaultValue,
                            Required = s.Required,
                            Choices = (s.Choices ?? new List<ConnectorSettingChoiceInfo>())
                                .Select(c => new ConnectorSettingChoiceUi { Value = c.Value, Label = c.Label })
                                .ToArray()
                        })
                        .ToArray(),
                    // Static, type-defined credential requirement (distinct from the per-org
                    // instance secret).
                    Credentials = (t.Credentials ?? new List<ConnectorCredentialDescriptorInfo>())
                        .Select(c => new ConnectorCredentialDescriptorUi
                        {
                            Key = c.Key,
                            Label = c.Label,
                            Kind = c.Kind,
                            HelpText = c.HelpText,
                            Required = c.Required,
                            IsSecret = c.IsSecret,
                            Choices = (c.Choices ?? new List<ConnectorSettingChoiceInfo>())
                                .Select(ch => new ConnectorSettingChoiceUi { Value = ch.Value, Label = ch.Label })
                                .ToArray()
                        })
                        .ToArray(),
                    ExternalOrgIdLabel = t.ExternalOrgIdLabel,
                    ExternalOrgIdHelpText = t.ExternalOrgIdHelpText,
                    ExternalOrgIdRequired = t.ExternalOrgIdRequired,
                    ExternalOrgIdSupported = t.ExternalOrgIdSupported
                })
                .ToArray();
        }

        /// <summary>
        /// Takes an org item and one of its accounts and returns what offboarding that account
        /// would affect across connections.
        /// </summary>
        [HttpPost]
        public async Task<ConnectorOffboardPreviewUi> GetOffboardPreview(int orgItemId, int accountId)
        {
            var preview = await Proxies.Connectors.GetOffboardPreviewAsync(orgItemId, accountId);
            // The totals and AnyAccountDeletable are copied from the service as given, not
            // recomputed from Items. The client therefore sees exactly the service's aggregate
            // even if Items is empty.
            return new ConnectorOffboardPreviewUi
            {
                HasConnections = preview.HasConnections,
                TotalLicenseCount = preview.TotalLicenseCount,
                TotalMonthlyCostRecoverable = preview.TotalMonthlyCostRecoverable,
                Currency = preview.Currency,
                AnyAccountDeletable = preview.AnyAccountDeletable,
                Items = (preview.Items ?? new List<ConnectorOffboardPreviewItemInfo>())
                    .Select(i => new ConnectorOffboardPreviewItemUi
                    {
                        ConnectionId = i.ConnectionId,
                        ConnectorKey = i.ConnectorKey,
                        ConnectionName = i.ConnectionName,
                        LicenseCount = i.LicenseCount,
                        MonthlyCostRecoverable = i.MonthlyCostRecoverable,
                        Currency = i.Currency,
                        CanDeleteAccount = i.CanDeleteAccount,
                        CannotDeleteReason = i.CannotDeleteReason
                    })
                    .ToArray()
            };
        }

        [HttpPost]
        public async Task<ConnectorConnectionUi[]> GetConnections(int orgItemId)
        {
            // Passing ToUi as a method group selects the ConnectorConnectionInfo overload from the
            // element type of the returned collection.
            var connections = await Proxies.Connectors.GetConnectionsAsync(orgItemId);
            return connections.Select(ToUi).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorConnectionUi> GetConnection(int orgItemId, int connectionId)
        {
            var connection = await Proxies.Connectors.GetConnectionAsync(orgItemId, connectionId);
            // A missing connection comes back as null rather than an empty DTO, because ToUi would
            // otherwise dereference the null result.
            return connection == null ? null : ToUi(connection);
        }

        /// <summary>
        /// Pass-through of the service's answer for the org item, with no projection.
        /// </summary>
        [HttpPost]
        public async Task<bool> HasEnabledConnections(int orgItemId)
        {
            return await Proxies.Connectors.HasEnabledConnectionsAsync(orgItemId);
        }

        [HttpPost]
        public async Task<ConnectorLicenseUi[]> GetLicenses(int orgItemId)
        {
            // Uses the ConnectorLicenseInfo overload of ToUi, the same shape
            // GetLicensesForProvisioning returns.
            var licenses = await Proxies.Connectors.GetLicensesAsync(orgItemId);
            return licenses.Select(ToUi).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorSyncResultUi> SyncOrganization(int orgItemId)
        {
            var result = await Proxies.Connectors.SyncOrganizationAsync(orgItemId);
            // Lines is materialised into an array so the DTO holds a fixed snapshot of the
            // service's output lines.
            return new ConnectorSyncResultUi
            {
                Success = result.Success,
                Lines = result.Lines.ToArray()
            };
        }

        [HttpPost]
        public async Task<ConnectorLicenseUi[]> GetLicensesForProvisioning(int orgItemId)
        {
            // Same ConnectorLicenseUi shape as GetLicenses, but filled from the service's
            // provisioning-specific license call.
            var licenses = await Proxies.Connectors.GetLicensesForUserProvisioningAsync(orgItemId);
            return licenses.Select(ToUi).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorRecommendationUi[]> GetRecommendations(int orgItemId)
        {
            var recommendations = await Proxies.Connectors.GetRecommendationsAsync(orgItemId);
            return recommendations.Select(r => new ConnectorRecommendationUi
            {
                Type = System.Enum.Parse<ConnectorRecommendationTypeUi>(r.Type),
                ConnectionId = r.ConnectionId,
                ConnectorKey = r.ConnectorKey,
                ConnectionName = r.ConnectionName,
                Sku = r.Sku,
                LicenseName = r.LicenseName,
                Quantity = r.Quantity,
                MonthlyCostRecoverable = r.MonthlyCostRecoverable,
                Currency = r.Currency,
                Detail = r.Detail,
                UserEmail = r.UserEmail,
                CynedexAccountId = r.CynedexAccountId
            }).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorUserLicenseUi[]> GetUserLicenses(int orgItemId, int accountId)
        {
            // Returns the license entitlements held by one account of the org item, one row per
            // assignment, with dates and unit cost copied unchanged.
            var entitlements = await Proxies.Connectors.GetUserLicensesAsync(orgItemId, accountId);
            return entitlements.Select(l => new ConnectorUserLicenseUi
            {
                ConnectionId = l.ConnectionId,
                ConnectionName = l.ConnectionName,
                ConnectorKey = l.ConnectorKey,
                ExternalUserId = l.ExternalUserId,
                Email = l.Email,
                Sku = l.Sku,
                Name = l.Name,
                AssignedDate = l.AssignedDate,
                LastActivityDate = l.LastActivityDate,
                Status = l.Status,
                UnitCostMonthly = l.UnitCostMonthly,
                Currency = l.Currency
            }).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorSharedStorageUi[]> GetSharedStorage(int orgItemId)
        {
            var list = await Proxies.Connectors.GetSharedStorageAsync(orgItemId);
            // Each shared storage item keeps its member counts and size as reported. IsOrphaned is
            // passed through from the service, not derived here.
            return list.Select(s => new ConnectorSharedStorageUi
            {
                ConnectionId = s.ConnectionId,
                ConnectionName = s.ConnectionName,
                ConnectorKey = s.ConnectorKey,
                ExternalId = s.ExternalId,
                Name = s.Name,
                CreatedDate = s.CreatedDate,
                AdministratorEmails = s.AdministratorEmails,
                MemberCount = s.MemberCount,
                ActiveMemberCount = s.ActiveMemberCount,
                SizeBytes = s.SizeBytes,
                IsOrphaned = s.IsOrphaned
            }).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorStoragePositionUi[]> GetStoragePositions(int orgItemId)
        {
            var list = await Proxies.Connectors.GetStoragePositionsAsync(orgItemId);
            // TotalBytes and UsedBytes are copied as raw byte counts, and any percentage or
            // free-space figure is left to the client.
            return list.Select(p => new ConnectorStoragePositionUi
            {
                ConnectionId = p.ConnectionId,
                ConnectionName = p.ConnectionName,
                ConnectorKey = p.ConnectorKey,
                TotalBytes = p.TotalBytes,
                UsedBytes = p.UsedBytes,
                UserCount = p.UserCount,
                AsOf = p.AsOf
            }).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorUserStorageUi[]> GetUserStorage(int orgItemId, int accountId)
        {
            // Per-account storage goes through the ConnectorUserStorageInfo overload of ToUi.
            var list = await Proxies.Connectors.GetUserStorageAsync(orgItemId, accountId);
            return list.Select(ToUi).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorSsoUi[]> GetSsoStatus(int orgItemId)
        {
            var list = await Proxies.Connectors.GetSsoStatusAsync(orgItemId);
            // Both the list action and RefreshSsoStatus share the ConnectorSsoInfo projection, so
            // a refreshed entry matches the shape of entries in this list.
            return list.Select(ToUi).ToArray();
        }

        [HttpPost]
        public async Task<ConnectorSsoUi> RefreshSsoStatus(int orgItemId, int connectionId)
        {
            var status = await Proxies.Connectors.RefreshSsoStatusAsync(orgItemId, connectionId);
            // The refresh returns null when the service has no status for that connection. This
            // avoids passing null into ToUi.
            return status == null ? null : ToUi(status);
        }

        [HttpPost]
        public async Task<ConnectorActionResultUi> ProvisionSso(ConnectorSsoProvisionUi model)
        {
            // The org item id is sent both as the call argument and inside the model. The result
            // is mapped through the shared action-result projection below.
            var result = await Proxies.Connectors.ProvisionSsoAsync(model.OrgItemId, new ConnectorSsoProvisionModel
            {
                OrgItemId = model.OrgItemId,
                ConnectionId = model.ConnectionId,
                DisplayName = model.DisplayName,
                IdentityProviderEntityId = model.IdentityProviderEntityId,
                SignInUrl = model.SignInUrl,
                SignOutUrl = model.SignOutUrl
            });
            return ToUi(result);
        }

        /// <summary>
        /// Health is converted with an explicit enum cast, which maps by underlying numeric value
        /// rather than by name. The service enum and ConnectorSsoHealthUi must keep matching
        /// numbers, because an unmatched value passes through as an undefined UI value. AppliesTo,
        /// BypassedBy and Findings become empty arrays when null.
        /// </summary>
        private static ConnectorSsoUi ToUi(ConnectorSsoInfo s) => new ConnectorSsoUi
        {
            ConnectionId = s.ConnectionId,
            ConnectionName = s.ConnectionName,
            ConnectorKey = s.ConnectorKey,
            Health = (ConnectorSsoHealthUi)s.Health,
            IsSupported = s.IsSupported,
            CanProvision = s.CanProvision,
            UnsupportedReason = s.UnsupportedReason,
            Protocol = s.Protocol,
            DisplayName = s.DisplayName,
            IdentityProviderEntityId = s.IdentityProviderEntityId,
            SignInUrl = s.SignInUrl,
            CertificateSubject = s.CertificateSubject,
            CertificateThumbprint = s.CertificateThumbprint,
            CertificateExpiresAt = s.CertificateExpiresAt,
            DaysUntilExpiry = s.DaysUntilExpiry,
            AppliesTo = (s.AppliesTo ?? new List<string>()).ToArray(),
            BypassedBy = (s.BypassedBy ?? new List<string>()).ToArray(),
            Findings = (s.Findings ?? new List<string>()).ToArray(),
            LastCheckedAt = s.LastCheckedAt,
            ErrorMessage = s.ErrorMessage
        };

        /// <summary>
        /// The files, mail and photos byte figures are copied beside TotalBytes, and TotalBytes is
        /// not recomputed as their sum.
        /// </summary>
        private static ConnectorUserStorageUi ToUi(ConnectorUserStorageInfo s) => new ConnectorUserStorageUi
        {
            ConnectionId = s.ConnectionId,
            ConnectionName = s.ConnectionName,
            ConnectorKey = s.ConnectorKey,
            ExternalUserId = s.ExternalUserId,
            Email = s.Email,
            TotalBytes = s.TotalBytes,
            FilesBytes = s.FilesBytes,
            MailBytes = s.MailBytes,
            PhotosBytes = s.PhotosBytes,
            AsOf = s.AsOf,
            CynedexAccountId = s.CynedexAccountId
        };

        [HttpPost]
        public async Task<ConnectorActionResultUi> AssignUserLicense(
            int orgItemId, int accountId, int connectionId, string sku)
        {
            // The sku selects which license of the given connection is assigned to the account.
            // Success or failure is reported in the returned action result.
            var result = await Proxies.Connectors.AssignUserLicenseAsync(orgItemId, accountId, connectionId, sku);
            return ToUi(result);
        }

        [HttpPost]
        public async Task<ConnectorActionResultUi> RevokeUserLicense(
            int orgItemId, int accountId, int connectionId, string sku)
        {
            // Mirror of AssignUserLicense, with the same arguments and result mapping.
            var result = await Proxies.Connectors.RevokeUserLicenseAsync(orgItemId, accountId, connectionId, sku);
            return ToUi(result);
        }

        [HttpPost]
        public async Task<EntraAccessGroupCandidatesUi> GetEntraAccessGroupCandidates(int orgItemId)
        {
            var r = await Proxies.Connectors.GetEntraAccessGroupCandidatesAsync(orgItemId);
            // Availability and each group's UnusableReason are cast by numeric value like the SSO
            // health. A null Message becomes an empty string and null Groups an empty array.
            return new EntraAccessGroupCandidatesUi
            {
                Availability = (EntraAccessGroupAvailabilityUi)r.Availability,
                Message = r.Message ?? string.Empty,
                Groups = (r.Groups ?? new List<EntraAccessGroupCandidateInfo>())
                    .Select(g => new EntraAccessGroupCandidateUi
                    {
                        GroupId = g.GroupId,
                        DisplayName = g.DisplayName,
                        UnusableReason = (EntraAccessGroupUnusableReasonUi)g.UnusableReason
                    })
                    .ToArray()
            };
        }

        [HttpPost]
        public async Task<ConnectorUserAccessGroupStatusUi[]> GetUserAccessGroupStatus(int orgItemId, int accountId)
        {
            var list = await Proxies.Connectors.GetUserAccessGroupStatusAsync(orgItemId, accountId);
            // Yields one row per connection for the account, showing whether it is a member of
            // that connection's access group. GroupStatus is cast by numeric value.
            return list.Select(r => new ConnectorUserAccessGroupStatusUi
            {
                ConnectionId = r.ConnectionId,
                ConnectionName = r.ConnectionName,
                ConnectorKey = r.ConnectorKey,
                GroupId = r.GroupId,
                GroupName = r.GroupName,
                IsMember = r.IsMember,
                AsOf = r.AsOf,
                GroupStatus = (ConnectorAccessGroupStatusUi)r.GroupStatus
            }).ToArray();
        }

        [HttpPost]
        public async Task<int> SaveConnection(ConnectorConnectionUi model)
        {
            // Builds a single save model used for both insert and update. The branch below only
            // decides which service call receives it.
            var save = new ConnectorConnectionSaveModel
            {
                Id = model.Id,
                OrgItemId = model.OrgItemId,
                ConnectorKey = model.ConnectorKey,
                DisplayName = model.DisplayName,
                ExternalOrgId = model.ExternalOrgId,
                EntraAccessGroupId = model.EntraAccessGroupId,
                IsEnabled = model.IsEnabled,
                // Only forward a secret when the caller actually typed one. An empty map (and not
                // a clear) means "leave the stored secret untouched" (edit with no retype) — send
                // null so the service keeps the existing one rather than wiping it.
                Secret = model.Secret != null && model.Secret.Count > 0 ? model.Secret : null,
                ClearSecret = model.ClearSecret,
                Settings = model.Settings
            };

            // Id 0 marks a new connection. For example, Id = 0 calls AddConnectionAsync and
            // returns the id it generates, while Id = 7 calls UpdateConnectionAsync and returns 7
            // unchanged. Any non-zero id takes the update path.
            if (model.Id == 0)
            {
                int newId = await Proxies.Connectors.AddConnectionAsync(save);
                return newId;
            }

            await Proxies.Connectors.UpdateConnectionAsync(save);
            return model.Id;
        }

        [HttpPost]
        public async Task DeleteConnection(int orgItemId, int connectionId)
        {
            // Removal is scoped by both org item and connection id, with no result returned to the
            // client.
            await Proxies.Connectors.DeleteConnectionAsync(orgItemId, connectionId);
        }

        [HttpPost]
        public async Task<ConnectorActionResultUi> TestConnection(int orgItemId, int connectionId)
        {
            // Runs the service's connectivity check for one connection and reports it through the
            // shared action-result shape.
            var result = await Proxies.Connectors.TestConnectionAsync(orgItemId, connectionId);
            return ToUi(result);
        }

        /// <summary>
        /// Shared by ProvisionSso, AssignUserLicense, RevokeUserLicense and TestConnection.
        /// ExternalUserId is copied whether or not the action produced one.
        /// </summary>
        private static ConnectorActionResultUi ToUi(ConnectorActionResultInfo r) => new ConnectorActionResultUi
        {
            Success = r.Success,
            Message = r.Message,
            ExternalUserId = r.ExternalUserId
        };

        [HttpPost]
        public async Task<bool> GetSuspendOptOut(int orgItemId, int accountId)
        {
            // Reads the per-account suspend opt-out flag. SetSuspendOptOut writes the same flag.
            return await Proxies.Connectors.GetSuspendOptOutAsync(orgItemId, accountId);
        }

        [HttpPost]
        public async Task SetSuspendOptOut(int orgItemId, int accountId, bool optOut)
        {
            // Stores the flag for the account within the org item and returns nothing.
            await Proxies.Connectors.SetSuspendOptOutAsync(orgItemId, accountId, optOut);
        }

        /// <summary>
        /// Available is copied from the service rather than computed as Total minus Assigned, so
        /// the client shows whatever the service reports.
        /// </summary>
        private static ConnectorLicenseUi ToUi(ConnectorLicenseInfo l) => new ConnectorLicenseUi
        {
            ConnectionId = l.ConnectionId,
            ConnectionName = l.ConnectionName,
            ConnectorKey = l.ConnectorKey,
            Sku = l.Sku,
            Name = l.Name,
            Total = l.Total,
            Assigned = l.Assigned,
            Available = l.Available,
            UnitCostMonthly = l.UnitCostMonthly,
            Currency = l.Currency
        };

        /// <summary>
        /// Only SecretExists is sent back, never a secret value. A connection loaded for editing
        /// therefore reaches SaveConnection with an empty or null Secret, which keeps the stored
        /// secret. Settings and UnsupportedReasons become empty dictionaries when null.
        /// </summary>
        private static ConnectorConnectionUi ToUi(ConnectorConnectionInfo c) => new ConnectorConnectionUi
        {
            Id = c.Id,
            OrgItemId = c.OrgItemId,
            ConnectorKey = c.ConnectorKey,
            DisplayName = c.DisplayName,
            ExternalOrgId = c.ExternalOrgId,
            IsEnabled = c.IsEnabled,
            SecretExists = c.SecretExists,
            EntraAccessGroupId = c.EntraAccessGroupId,
            EntraAccessGroupName = c.EntraAccessGroupName,
            Settings = c.Settings ?? new System.Collections.Generic.Dictionary<string, string>(),
            EffectiveCapabilities = c.EffectiveCapabilities,
            UnsupportedReasons = c.UnsupportedReasons ?? new System.Collections.Generic.Dictionary<string, string>()
        };
    }
}
