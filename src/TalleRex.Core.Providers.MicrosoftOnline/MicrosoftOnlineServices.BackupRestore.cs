/*
 * Exposes Microsoft 365 Backup and Restore operations: a permission and licence pre-flight,
 * listing a policy's protection units, searching and browsing restore points, and creating,
 * activating and reading restore sessions. Each public method creates its result object from its
 * inputs first, then does its work inside a try, so an exception becomes ErrorMessage and a log
 * entry on that object. Every method builds its own Graph client from the organisation settings,
 * so no state is shared between calls. The expected order is search or browse first, then start a
 * restore from the ids those calls return, then poll the session by its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    /// <summary>
    /// Partial class — Microsoft 365 Backup and Restore.
    /// Pre-flight, protection units, restore point search and restore sessions.
    /// </summary>
    public partial class MicrosoftOnlineServices
    {
        /// <summary>
        /// Pre-flight: does the application carry the roles the suite needs?
        /// Decoded from the token itself, so it is evidence rather than a
        /// promise. Also records whether the tenant holds the SharePoint /
        /// OneDrive licence the backups run on.
        /// </summary>
        public async Task<M365BackupPreflightResult> CheckM365BackupPreflight(OrganizationO365Settings o365Settings)
        {
            // The required and recommended role lists are copied in before anything can fail, so
            // even a failed pre-flight tells the caller which roles it was checking for.
            M365BackupPreflightResult result = new M365BackupPreflightResult
            {
                RequiredRoles = RequiredTakeoverRoles.ToList(),
                RecommendedRoles = RecommendedBackupRoles.ToList()
            };

            try
            {
                // The role check reads the client's own token rather than the directory, so it
                // reflects what is actually granted to this credential.
                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                result.GrantedRoles = client.GetTokenRoles().ToList();
                result.TokenApplicationId = client.GetTokenApplicationId();
                // RolesChecked is set only after both token reads succeed; if either throws, it
                // stays at its default and the outer catch records the error instead.
                result.RolesChecked = true;

                // The count covers every role in the token, but only the roles whose names start
                // with "BackupRestore" are listed, which keeps the line short when the app holds
                // many unrelated roles.
                result.Log.Info("Token for app " + result.TokenApplicationId + " carries " + result.GrantedRoles.Count +
                                " role(s): " + string.Join(", ", result.GrantedRoles.Where(r => r.StartsWith("BackupRestore", StringComparison.OrdinalIgnoreCase))));

                // Missing required roles are logged as an error but do not stop the method; the
                // licence check still runs so the caller gets the whole picture in one pass.
                if (result.MissingRoles.Count > 0)
                {
                    result.Log.Error("Required BackupRestore roles NOT in the token: " + string.Join(", ", result.MissingRoles));
                }
                if (result.MissingRecommendedRoles.Count > 0)
                {
                    result.Log.Warning("Recommended roles not in the token: " + string.Join(", ", result.MissingRecommendedRoles));
                }

                // Entitlement is reported, never enforced: it is evidence for a
                // human, while a failed call to check it is not proof either way.
                try
                {
                    // This nested try keeps a licence lookup failure from overwriting the role
                    // results that have already been filled in.
                    List<BackupRestoreGraphClient.SubscribedServicePlan> plans = await client.GetSubscribedServicePlansAsync();
                    // A plan counts only if its SKU has at least one enabled unit, its
                    // provisioning status is "Success" (any casing) and IsEntitlingServicePlan
                    // accepts its name. Each match becomes "SkuPartNumber/ServicePlanName", and
                    // Distinct ignores case, so "E5/SHAREPOINT" and "e5/sharepoint" collapse into
                    // one entry.
                    result.EntitlingServicePlans = plans
                        .Where(p => p.SkuEnabledUnits > 0
                            && string.Equals(p.ProvisioningStatus, "Success", StringComparison.OrdinalIgnoreCase)
                            && IsEntitlingServicePlan(p.ServicePlanName))
                        .Select(p => p.SkuPartNumber + "/" + p.ServicePlanName)
                        .Distinct(StringComparer.OrdinalIgnoreCase)
                        .ToList();
                    // HasBackupEntitlement has three states: true when a plan matched, false when
                    // the lookup worked but nothing matched, and null when the lookup itself
                    // failed.
                    result.HasBackupEntitlement = result.EntitlingServicePlans.Count > 0;

                    // The negative message uses the total plan count, so an admin can tell "no
                    // plans at all" apart from "plans, but none that entitle".
                    result.Log.Info(result.HasBackupEntitlement == true
                        ? "Licence: " + result.EntitlingServicePlans.Count + " entitling SharePoint/OneDrive plan(s) provisioned."
                        : "Licence: none of the tenant's " + plans.Count + " service plan(s) is a provisioned SharePoint or OneDrive plan.");
                }
                catch (Exception entitlementEx)
                {
                    // The flag is set to null rather than false, so that a failed lookup is not
                    // reported as proof that the tenant lacks the licence.
                    result.HasBackupEntitlement = null;
                    result.LicenceCheckError = entitlementEx.Message;
                    result.Log.Warning("Licence could not be checked (" + entitlementEx.Message + "); continuing with licence unknown.");
                }
            }
            catch (Exception ex)
            {
                // This catches failures from building the client or reading the token. Any fields
                // already set, such as the role lists, stay on the result.
                result.ErrorMessage = ex.Message;
                result.Log.Error("Pre-flight failed: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Protection units of a workload policy.
        /// Each unit is enriched with the display name and e-mail or site address
        /// when those can be read, so restore decisions are not made on a guid.
        /// </summary>
        public async Task<M365BackupProtectionUnitList> GetM365BackupProtectionUnits(OrganizationO365Settings o365Settings, string workloadName, string policyId)
        {
            // The workload and policy are echoed back even if resolving the workload or calling
            // Graph throws below.
            M365BackupProtectionUnitList result = new M365BackupProtectionUnitList
            {
                Workload = workloadName,
                PolicyId = policyId
            };

            try
            {
                // ResolveWorkload runs inside the try, so an unknown workload name ends up as
                // ErrorMessage and not as an exception.
                BackupRestoreGraphClient.BackupWorkload workload = ResolveWorkload(workloadName);
                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                List<BackupRestoreGraphClient.ProtectionUnitItem> units = await client.GetPolicyProtectionUnitsAsync(workload, policyId);
                // The rows are filled in only after the unit listing succeeds; a failed listing
                // leaves Units unset and sets only ErrorMessage.
                await FillProtectionUnitRows(client, workload, policyId, units, result);
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Resolves directory names and builds the rows.
        /// </summary>
        private static async Task FillProtectionUnitRows(BackupRestoreGraphClient client, BackupRestoreGraphClient.BackupWorkload workload, string policyId,
            List<BackupRestoreGraphClient.ProtectionUnitItem> units, M365BackupProtectionUnitList result)
        {
            // Names are a courtesy, not a requirement: a failed lookup falls
            // back to the id rather than failing the listing.
            Dictionary<string, BackupRestoreGraphClient.GraphUserInfo> users =
                new Dictionary<string, BackupRestoreGraphClient.GraphUserInfo>(StringComparer.OrdinalIgnoreCase);
            // Both maps start empty and compare keys without regard to case, so a failed lookup
            // below, or one the workload doesn't use, leaves an empty map whose TryGetValue simply
            // misses.
            Dictionary<string, BackupRestoreGraphClient.GraphSiteInfo> sites =
                new Dictionary<string, BackupRestoreGraphClient.GraphSiteInfo>(StringComparer.OrdinalIgnoreCase);

            // The workload decides which kind of lookup runs: either sites or users, never both in
            // one call.
            bool isSharePoint = string.Equals(workload.Name, "SharePoint", StringComparison.OrdinalIgnoreCase);
            try
            {
                // Only units that lack a name and have an id to look up are sent, so units that
                // already carry their names cost no extra Graph calls.
                if (isSharePoint)
                {
                    // SharePoint protects whole sites; the id is the site id,
                    // so resolve it rather than the user.
                    sites = await client.ResolveSitesAsync(units
                        .Where(u => string.IsNullOrEmpty(u.SiteName) && !string.IsNullOrEmpty(u.SiteId))
                        .Select(u => u.SiteId));
                }
                else
                {
                    // A user is looked up if it is missing either its display name or its e-mail,
                    // because both are used below and one alone would leave a gap in the row.
                    users = await client.ResolveUsersAsync(units
                        .Where(u => (string.IsNullOrEmpty(u.DisplayName) || string.IsNullOrEmpty(u.Email)) && !string.IsNullOrEmpty(u.DirectoryObjectId))
                        .Select(u => u.DirectoryObjectId));
                }
            }
            catch (Exception nameEx)
            {
                // The exception is recorded but not rethrown, so the rows are still built from
                // whatever the units themselves carry.
                result.NameResolutionMessage = nameEx.Message;
            }

            // There is exactly one row per unit, in the order Graph returned them, whether or not
            // its name was resolved.
            result.Units = units.Select(u =>
            {
                // Both start as null, so a unit with no id, or an id the lookup didn't return,
                // falls through to the later candidates in FirstNonEmpty.
                BackupRestoreGraphClient.GraphUserInfo user = null;
                BackupRestoreGraphClient.GraphSiteInfo site = null;
                if (!string.IsNullOrEmpty(u.DirectoryObjectId))
                {
                    // For SharePoint the users map stays empty, so this lookup always misses
                    // there. The site lookup below works the same way for the other workloads.
                    users.TryGetValue(u.DirectoryObjectId, out user);
                }
                if (!string.IsNullOrEmpty(u.SiteId))
                {
                    sites.TryGetValue(u.SiteId, out site);
                }

                // PolicyId falls back to the requested policy when the unit omits it. ResourceId
                // prefers the site id, so a SharePoint unit reports its site and any other unit
                // reports its directory object.
                return new M365BackupProtectionUnit
                {
                    Id = u.Id,
                    PolicyId = u.PolicyId ?? policyId,
                    Workload = workload.Name,
                    Status = u.Status,
                    ProtectionSources = u.ProtectionSources,
                    ResourceId = u.SiteId ?? u.DirectoryObjectId,
                    // Prefer the name the unit carries before the one
                    // resolved from the directory.
                    DisplayName = FirstNonEmpty(u.SiteName, u.DisplayName, site?.DisplayName, site?.Name, user?.DisplayName),
                    Address = FirstNonEmpty(u.SiteWebUrl, u.Email, site?.WebUrl, user?.Mail, user?.UserPrincipalName),
                    CreatedDateTime = u.CreatedDateTime,
                    ErrorCode = u.Error?.Code,
                    ErrorMessage = u.Error?.Message
                };
            }).ToList();
        }

        /// <summary>
        /// Returns the first argument that is not null, empty or whitespace, or null when there is
        /// none. For example, (null, "  ", "Finance", "x") returns "Finance", and a call with no
        /// arguments returns null.
        /// </summary>
        private static string FirstNonEmpty(params string[] values)
        {
            foreach (string value in values)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches a workload's restore points for the units being protected
        /// within a time window and returns the points found, together with the
        /// units that have none.
        /// </summary>
        public async Task<M365BackupRestorePointSearch> SearchM365BackupRestorePoints(OrganizationO365Settings o365Settings, string[] protectionUnitIds,
            DateTime startDateTime, DateTime endDateTime, string preference)
        {
            // The preference is normalised here, outside the try, so the value logged and sent to
            // Graph is the normalised one rather than the caller's text.
            M365BackupRestorePointSearch result = new M365BackupRestorePointSearch
            {
                SearchStartDateTime = startDateTime,
                SearchEndDateTime = endDateTime,
                Preference = NormalisePreference(preference)
            };

            try
            {
                // A null array is treated as empty, and blank ids are dropped before counting. For
                // example, {"a", " ", null} searches one unit.
                string[] units = (protectionUnitIds ?? new string[0]).Where(id => !string.IsNullOrWhiteSpace(id)).ToArray();
                if (units.Length == 0)
                {
                    result.ErrorMessage = "No protection units were supplied to search.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }
                // Equal start and end times are rejected too, because such a window has no
                // duration.
                if (endDateTime <= startDateTime)
                {
                    // The action would otherwise look successful while finding
                    // nothing, and it is easy to get backwards when a calendar
                    // picker swaps two dates rather than rejecting them.
                    result.ErrorMessage = "The search window ends (" + endDateTime.ToString("u") + ") at or before it starts " +
                                          "(" + startDateTime.ToString("u") + ").";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }
                // The client is created only after both checks pass, so bad input is reported
                // without needing a token.
                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                // The "u" format renders the window in universal sortable form, so the logged
                // times don't depend on the server's culture.
                result.Log.Info("Searching " + result.Preference + " restore points for " + units.Length + " protection unit(s) " +
                                "between " + startDateTime.ToString("u") + " and " + endDateTime.ToString("u") +
                                ", in batches of " + 20 + ".");

                BackupRestoreGraphClient.RestorePointSearchResult search = await client.SearchRestorePointsAsync(
                    units, startDateTime, endDateTime, result.Preference);

                // A null response or a null list is treated as no hits, so the counts below still
                // come out as zero instead of throwing.
                foreach (BackupRestoreGraphClient.RestorePointSearchResultItem hit in search?.SearchResults ?? new BackupRestoreGraphClient.RestorePointSearchResultItem[0])
                {
                    // Hits with no restore point carry nothing that can be restored, so they are
                    // skipped without a log entry.
                    if (hit?.RestorePoint == null)
                    {
                        continue;
                    }

                    string protectionUnit = hit.ResolvedProtectionUnitId;
                    if (string.IsNullOrEmpty(protectionUnit))
                    {
                        // A point without an owner cannot be attributed back to a
                        // unit, so it is surfaced rather than assumed.
                        result.Log.Warning("Restore point " + hit.RestorePoint.Id + " came back without a protection unit id; kept unattributed.");
                    }

                    // An unattributed point is still added, with an empty or null
                    // ProtectionUnitId, so the caller can see it and decide what to do with it.
                    result.RestorePoints.Add(new M365BackupRestorePoint
                    {
                        Id = hit.RestorePoint.Id,
                        ProtectionUnitId = protectionUnit,
                        PolicyId = hit.RestorePoint.ProtectionUnit?.PolicyId,
                        ProtectionDateTime = hit.RestorePoint.ProtectionDateTime,
                        ExpirationDateTime = hit.RestorePoint.ExpirationDateTime,
                        Tags = hit.RestorePoint.Tags
                    });
                }

                // The search response id is kept so that a later granular restore can refer back
                // to this search.
                result.SearchResponseId = search?.SearchResponseId;

                if (search?.NoResultProtectionUnitIds != null)
                {
                    // Graph's list of units with no hits is copied as given; it is not checked
                    // against the ids that were requested.
                    result.UnitsWithoutRestorePoints.AddRange(search.NoResultProtectionUnitIds);
                }

                result.Log.Info("Found " + result.RestorePoints.Count + " restore point(s).");

                if (result.UnitsWithoutRestorePoints.Count > 0)
                {
                    // These units are called out so that a restore of the whole set isn't assumed
                    // to cover them.
                    result.Log.Warning(result.UnitsWithoutRestorePoints.Count + " protection unit(s) have no restore point in this window and cannot be restored to it.");
                }
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Restore point search failed: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns the restore points of one protection unit that hold content
        /// matching a query expression, across a time window.
        ///
        /// Unlike <see cref="SearchM365BackupRestorePoints(OrganizationO365Settings, string[], DateTime, DateTime, string)"/>
        /// this inspects the artifacts of every point, so it is the call that
        /// browses an Exchange mailbox for items or folders.
        /// </summary>
        public async Task<M365BackupRestorePointSearch> BrowseM365BackupRestorePoints(OrganizationO365Settings o365Settings, string protectionUnitId,
            DateTime startDateTime, DateTime endDateTime, string queryExpression)
        {
            // The preference is fixed to "latest" because browsing has no caller-chosen
            // preference, unlike the restore point search.
            M365BackupRestorePointSearch result = new M365BackupRestorePointSearch
            {
                SearchStartDateTime = startDateTime,
                SearchEndDateTime = endDateTime,
                Preference = "latest"
            };

            try
            {
                // Only the unit id is checked. A missing query expression is passed on to the
                // client as it is.
                if (string.IsNullOrWhiteSpace(protectionUnitId))
                {
                    result.ErrorMessage = "A protection unit id is required to browse its backups.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                // Only the query's length is logged, not its text, and a null query is logged as
                // zero characters.
                result.Log.Info("Browsing backups of protection unit " + protectionUnitId + " between " + startDateTime.ToString("u") + " and " + endDateTime.ToString("u") +
                                " (" + (queryExpression == null ? 0 : queryExpression.Length) + "-character query).");

                BackupRestoreGraphClient.RestorePointSearchResult search = await client.SearchRestorePointArtifactsAsync(
                    protectionUnitId, startDateTime, endDateTime, result.Preference, queryExpression);

                // This loop filters hits the same way as the restore point search, but it also
                // keeps ArtifactHitCount, the number that shows how much matched in each point.
                foreach (BackupRestoreGraphClient.RestorePointSearchResultItem hit in search?.SearchResults ?? new BackupRestoreGraphClient.RestorePointSearchResultItem[0])
                {
                    if (hit?.RestorePoint == null)
                    {
                        continue;
                    }

                    // When Graph doesn't name the unit, the point is attributed to the unit that
                    // was browsed, since this call only ever asks about one unit.
                    result.RestorePoints.Add(new M365BackupRestorePoint
                    {
                        Id = hit.RestorePoint.Id,
                        ProtectionUnitId = hit.ResolvedProtectionUnitId ?? protectionUnitId,
                        PolicyId = hit.RestorePoint.ProtectionUnit?.PolicyId,
                        ArtifactHitCount = hit.ArtifactHitCount,
                        ProtectionDateTime = hit.RestorePoint.ProtectionDateTime,
                        ExpirationDateTime = hit.RestorePoint.ExpirationDateTime,
                        Tags = hit.RestorePoint.Tags
                    });
                }

                // This id, together with a point's Id, is what StartM365BackupGranularRestore
                // requires.
                result.SearchResponseId = search?.SearchResponseId;

                if (search?.NoResultProtectionUnitIds != null)
                {
                    // The response can match nothing against the unit and report
                    // the unit here rather than failing.
                    result.UnitsWithoutRestorePoints.AddRange(search.NoResultProtectionUnitIds);
                }

                result.Log.Info("Found " + result.RestorePoints.Count + " matching restore point(s).");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Browse failed: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Starts an item-level (granular) restore session for one Exchange
        /// mailbox, restoring the items matched by a prior
        /// <see cref="BrowseM365BackupRestorePoints(OrganizationO365Settings, string, DateTime, DateTime, string)"/>.
        ///
        /// The restore point and the search response id must both come from
        /// the browse that matched the items.
        /// </summary>
        public async Task<M365BackupRestoreSession> StartM365BackupGranularRestore(OrganizationO365Settings o365Settings, string workloadName,
            string restorePointId, string searchResponseId, string destinationType, bool activate)
        {
            // Only the workload is pre-filled. SessionId and the status fields come from
            // ApplySession once Graph returns a session.
            M365BackupRestoreSession result = new M365BackupRestoreSession
            {
                Workload = workloadName
            };

            try
            {
                BackupRestoreGraphClient.BackupWorkload workload = ResolveWorkload(workloadName);
                // Item-level restore is allowed for the Exchange workload only; any other workload
                // is rejected before a client is created.
                if (!string.Equals(workload.Name, "Exchange", StringComparison.OrdinalIgnoreCase))
                {
                    result.ErrorMessage = "Item-level restore is available for Exchange mailboxes only in Graph v1.0. " +
                                          "OneDrive and SharePoint are restored as whole units.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }
                // Both ids are required because they tie the restore to the items matched by one
                // browse; either one alone cannot say which items to restore.
                if (string.IsNullOrWhiteSpace(restorePointId) || string.IsNullOrWhiteSpace(searchResponseId))
                {
                    result.ErrorMessage = "An item-level restore needs the restore point and the search response id " +
                                          "of the browse that matched the items. Run the search again and restore from its result.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                // The destination is normalised before it is logged and sent, so the log shows the
                // value Graph actually receives.
                string destination = NormaliseDestinationType(destinationType);
                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                result.Log.Info("Creating granular Exchange restore session from restore point " + restorePointId +
                                " (search " + searchResponseId + "), destination '" + destination + "'.");

                // Both ids are trimmed, so stray whitespace from copy and paste doesn't make Graph
                // miss the point or the search.
                BackupRestoreGraphClient.RestoreSessionItem session = await client.CreateGranularRestoreSessionAsync(
                    workload, restorePointId.Trim(), destination, searchResponseId.Trim());

                // A null session is reported as an error, because there is nothing to activate or
                // report on.
                if (session == null)
                {
                    result.ErrorMessage = "Graph accepted the request but returned no restore session.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                // The creation-time state is applied first, so the result describes the session
                // even if activation or the refresh below fails.
                ApplySession(result, session, workload.Name);
                result.Log.Info("Created granular restore session " + session.Id + " with status '" + session.Status + "'.");

                // When activate is false, the method returns right after creating the session. A
                // staged session has an id but nothing has been restored yet.
                if (!activate)
                {
                    // Nothing is restored until the session is activated, so a
                    // restore can be staged and activated separately.
                    result.Log.Warning("The session was not activated, so nothing is being restored yet.");
                    return result;
                }

                await client.ActivateRestoreSessionAsync(session.Id);
                // ActivationRequested is set only after the activation call returns; if that call
                // throws, it stays at its default and ErrorMessage says why.
                result.ActivationRequested = true;

                // The session is read back after activation, because the state returned at
                // creation would no longer be current.
                BackupRestoreGraphClient.RestoreSessionItem refreshed = await client.GetRestoreSessionAsync(workload, session.Id);
                // If the read-back returns nothing, the creation-time state stays in place instead
                // of being cleared.
                if (refreshed != null)
                {
                    ApplySession(result, refreshed, workload.Name);
                }

                result.Log.Info("Granular restore session is now '" + result.Status + "' (" + result.PercentComplete + "%).");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Item-level restore failed: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Starts a restore session for a set of restore points. Restoring to a
        /// new location creates it read-only until the restore completes and
        /// grants only the global and SharePoint admins on it, so the caller is
        /// told that when the session is created.
        /// </summary>
        public async Task<M365BackupRestoreSession> StartM365BackupRestore(OrganizationO365Settings o365Settings, string workloadName,
            string[] restorePointIds, string destinationType, bool activate)
        {
            // Only the workload is pre-filled; the session fields are filled in once Graph returns
            // a session.
            M365BackupRestoreSession result = new M365BackupRestoreSession
            {
                Workload = workloadName
            };

            try
            {
                BackupRestoreGraphClient.BackupWorkload workload = ResolveWorkload(workloadName);
                string destination = NormaliseDestinationType(destinationType);

                // Blank ids are dropped, the rest are trimmed, and duplicates are removed with
                // case-sensitive comparison. For example, {" rp1 ", "rp1", "", "RP1"} becomes
                // {"rp1", "RP1"}.
                List<string> ids = (restorePointIds ?? new string[0])
                    .Where(id => !string.IsNullOrWhiteSpace(id))
                    .Select(id => id.Trim())
                    .Distinct()
                    .ToList();

                // The empty check comes after cleaning, so an array made only of blank ids is
                // refused as well.
                if (ids.Count == 0)
                {
                    result.ErrorMessage = "No restore points were supplied, so there is nothing to restore.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                result.Log.Info("Creating " + workload.Name + " restore session for " + ids.Count + " restore point(s), destination '" + destination + "'.");
                // The destination is compared after normalising. The warning is skipped for
                // Exchange, because the permission and URL caveats it describes apply to sites and
                // drives.
                if (string.Equals(destination, "new", StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(workload.Name, "Exchange", StringComparison.OrdinalIgnoreCase))
                {
                    result.Log.Warning("Restoring to a new location: only global and SharePoint admins will have permissions on the restored copy, and the new URL stays read-only until the restore completes. An in-place restore preserves the original permissions.");
                }

                // The ids are sent as one list, so all of the restore points share a single
                // session and destination.
                BackupRestoreGraphClient.RestoreSessionItem session = await client.CreateRestoreSessionAsync(workload, ids, destination);

                // A null session means no session id, so there is nothing to activate and no
                // session to poll.
                if (session == null)
                {
                    result.ErrorMessage = "Graph accepted the request but returned no restore session.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                ApplySession(result, session, workload.Name);
                result.Log.Info("Created restore session " + session.Id + " with status '" + session.Status + "'.");

                // Returning here leaves a created session that has not been activated; its id is
                // on the result so it can be activated or checked later.
                if (!activate)
                {
                    // Creating a session does not move any data; activation does.
                    result.Log.Warning("The session was not activated, so nothing is being restored yet. Activate it to start the recovery.");
                    return result;
                }

                await client.ActivateRestoreSessionAsync(session.Id);
                result.ActivationRequested = true;
                result.Log.Info("Activation requested for restore session " + session.Id + ".");

                // The session is read back after activation so that Status and PercentComplete
                // reflect the activated session, not the creation response.
                BackupRestoreGraphClient.RestoreSessionItem refreshed = await client.GetRestoreSessionAsync(workload, session.Id);
                if (refreshed != null)
                {
                    ApplySession(result, refreshed, workload.Name);
                }

                result.Log.Info("Restore session is now '" + result.Status + "' (" + result.PercentComplete + "%).");

                // This note is logged after every successful activation, whatever the units are,
                // so that units skipped or refused by the service don't look like a silent
                // failure.
                result.Log.Info("Restores are refused for mailboxes, sites and OneDrive accounts under legal or in-place hold, for content purged " +
                                "from the recycle bin, and for mailbox drafts, which are never backed up. A unit already matching its restore " +
                                "point is skipped.");
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Restore failed to start: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Status and progress of a restore session, with the artifacts that
        /// failed, so the caller can report which units would not restore
        /// rather than just that something went wrong.
        /// </summary>
        public async Task<M365BackupRestoreSession> GetM365BackupRestoreSession(OrganizationO365Settings o365Settings, string workloadName, string restoreSessionId)
        {
            // The requested session id is echoed back even when the session can't be found or
            // read.
            M365BackupRestoreSession result = new M365BackupRestoreSession
            {
                Workload = workloadName,
                SessionId = restoreSessionId
            };

            try
            {
                BackupRestoreGraphClient.BackupWorkload workload = ResolveWorkload(workloadName);
                BackupRestoreGraphClient client = CreateBackupRestoreClient(o365Settings);

                BackupRestoreGraphClient.RestoreSessionItem session = await client.GetRestoreSessionAsync(workload, restoreSessionId);

                // A missing session is reported as "not found" rather than raised as an exception,
                // so a caller polling a stale id gets a readable message.
                if (session == null)
                {
                    result.ErrorMessage = "Restore session " + restoreSessionId + " was not found.";
                    result.Log.Error(result.ErrorMessage);
                    return result;
                }

                // ApplySession fills in the status, the progress, the artifact counts and the
                // failed artifact details that are logged below.
                ApplySession(result, session, workload.Name);

                result.Log.Info("Restore session " + session.Id + " is '" + result.Status + "' (" + result.PercentComplete + "%): " +
                                result.CompletedArtifacts + " completed, " + result.InProgressArtifacts + " in progress, " +
                                result.FailedArtifacts + " failed of " + result.TotalArtifacts + ".");

                // Each failed artifact gets its own log line, written in the form the artifact's
                // ToString gives it, so the failing units can be read straight from the log.
                foreach (M365BackupRestoreArtifact failed in result.FailedArtifactDetails)
                {
                    result.Log.Error("  " + failed);
                }
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
                result.Log.Error("Could not read restore session: " + ex.Message);
            }

            return result;
        }
    }
}
