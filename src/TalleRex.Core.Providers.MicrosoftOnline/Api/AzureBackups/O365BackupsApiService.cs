/*
 * Reads the Microsoft 365 Backup protection units of one tenant through a BackupRestoreGraphClient
 * and turns each one into an AzureProtectedItem. GetItemsAsync drives the whole run: it checks the
 * credentials, confirms controllership from the tenant's service apps, fetches mailbox, drive and
 * site units, drops units that left every policy, resolves user and site names in bulk, builds the
 * items, and then runs two restore point searches to fill in the latest and oldest dates. Most
 * steps catch their own errors, log them to Log and carry on with fewer or less enriched items.
 * The credentials never change after construction, and Log is the only state that changes.
 */
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;

/// <summary>
/// Holds only the credentials and the client factory. Each GetItemsAsync call builds its own
/// client, so calls share nothing but Log.
/// </summary>
public class O365BackupsApiService : IDisposable
{
	/// <summary>
	/// Messages from every call pile up here for the caller to read, and nothing in this class
	/// clears them.
	/// </summary>
	public ExternalLog Log { get; } = new ExternalLog();

	private readonly string _tenantId;
	private readonly string _applicationId;
	private readonly string _applicationSecret;
	private readonly IHttpClientFactory _httpClientFactory;

	/// <summary>
	/// The values are stored without checks. A missing application id or secret is caught later in
	/// GetItemsAsync, but the tenant id is passed on as given.
	/// </summary>
	public O365BackupsApiService(
		string tenantId, string applicationId, string applicationSecret, IHttpClientFactory httpClientFactory)
	{
		_tenantId = tenantId;
		_applicationId = applicationId;
		_applicationSecret = applicationSecret;
		_httpClientFactory = httpClientFactory;
	}

	public async Task<List<AzureProtectedItem>> GetItemsAsync()
	{
		var items = new List<AzureProtectedItem>();

		// Only the application id and secret are checked here, so an empty tenant id still reaches
		// the client.
		if (string.IsNullOrEmpty(_applicationId) || string.IsNullOrEmpty(_applicationSecret))
		{
			Log.Warning("Microsoft 365 Backup: Tenant application credentials not configured. Skipping.");
			// An empty list is returned rather than null, so a skipped tenant looks like an empty
			// one except in Log.
			return items;
		}

		try
		{
			// A new client is built for each call and is used by every later step of this run.
			var client = new BackupRestoreGraphClient(_tenantId, _applicationId, _applicationSecret, _httpClientFactory);

			// Backup state is only read from a tenant whose backup service app belongs to this application and is active.
			if (!HoldsControllership(client))
				return items;

			(string typeCast, string unitName, Microsoft365BackupUnitType unitType)[] unitSets =
			[
				("microsoft.graph.mailboxProtectionUnit", "MailboxProtectionUnit", Microsoft365BackupUnitType.MailboxProtectionUnit),
				("microsoft.graph.driveProtectionUnit", "DriveProtectionUnit", Microsoft365BackupUnitType.DriveProtectionUnit),
				("microsoft.graph.siteProtectionUnit", "SiteProtectionUnit", Microsoft365BackupUnitType.SiteProtectionUnit)
			];

			// Gather the unit sets first so friendly names can be resolved in bulk.
			var allUnits = new List<(BackupRestoreGraphClient.ProtectionUnitItem unit, Microsoft365BackupUnitType unitType, string unitName)>();

			// The types are fetched in the order mailbox, drive, site. FetchProtectionUnitsAsync
			// returns an empty list when a type fails, so the other types are still collected.
			foreach (var (typeCast, unitName, unitType) in unitSets)
				foreach (var unit in await FetchProtectionUnitsAsync(client, typeCast, unitName))
					allUnits.Add((unit, unitType, unitName));

			// Only keep units that are listed in a protection policy. The check is skipped while the policies cannot be read,
			// and when no unit matches a policy at all.
			await DropUnitsRemovedFromPoliciesAsync(client, allUnits);

			// Mailbox and drive units both point at a user through DirectoryObjectId. The ids are
			// de-duplicated case-insensitively, so a user with both a mailbox unit and a drive
			// unit is resolved once.
			var userIds = allUnits.Where(t =>
				t.unitType != Microsoft365BackupUnitType.SiteProtectionUnit && !string.IsNullOrEmpty(t.unit.DirectoryObjectId))
				.Select(t => t.unit.DirectoryObjectId).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

			var siteIds = allUnits.Where(t =>
				t.unitType == Microsoft365BackupUnitType.SiteProtectionUnit && !string.IsNullOrEmpty(t.unit.SiteId))
				.Select(t => t.unit.SiteId).Distinct(StringComparer.OrdinalIgnoreCase).ToList();

			// If a lookup throws, an empty case-insensitive dictionary is used instead, and
			// BuildItem then relies only on the unit's own fields.
			Dictionary<string, BackupRestoreGraphClient.GraphUserInfo> users;
			Dictionary<string, BackupRestoreGraphClient.GraphSiteInfo> sites;

			try
			{
				users = await client.ResolveUsersAsync(userIds);
				Log.Info($"FriendlyNames: resolved users {users.Count}/{userIds.Count}");
			}
			catch (Exception ex) { Log.Warning("FriendlyNames (users): " + ex.Message); users = new(StringComparer.OrdinalIgnoreCase); }

			try
			{
				sites = await client.ResolveSitesAsync(siteIds);
				Log.Info($"FriendlyNames: resolved sites {sites.Count}/{siteIds.Count}");
			}
			catch (Exception ex) { Log.Warning("FriendlyNames (sites): " + ex.Message); sites = new(StringComparer.OrdinalIgnoreCase); }

			// Each remaining unit gives exactly one item, in the order it was fetched (mailbox,
			// drive, site).
			foreach (var (unit, unitType, unitName) in allUnits)
				items.Add(BuildItem(unit, unitType, unitName, users, sites));

			// Search the restore points of the protected units and attach the latest and oldest of them.
			EnrichWithRestorePoints(client, items);
		}
		catch (Exception ex)
		{
			// Any error that no inner step catches ends the run here, and the items added so far
			// are still returned.
			Log.Error("Microsoft 365 Backup: " + ex.Message);
		}

		return items;
	}

	// Whether this tenant's backup state may be read at all: one of the tenant's backup service apps must belong to this
	// application and be active. Every service app found is logged with its application, status and effective date.
	private bool HoldsControllership(BackupRestoreGraphClient client)
	{
		JArray? serviceApps;

		// The call blocks on the task. Any exception, including a wrapped task failure, makes the
		// tenant count as not ours.
		try { serviceApps = client.GetServiceAppsAsync().Result; }
		catch (Exception ex)
		{
			Log.Info("Microsoft 365 Backup: the tenant's backup service apps could not be read (" + ex.Message + "). " +
				"Treating this tenant as not ours to report on and skipping Microsoft 365 Backup collection.");
			return false;
		}

		if (serviceApps == null || serviceApps.Count == 0)
		{
			Log.Info("Microsoft 365 Backup: no backup service app is registered on this tenant, so there is nothing to report. " +
				"Register one from the organization's Microsoft 365 Backup settings page if TalleRex should control this tenant's backups.");
			return false;
		}

		bool ours = false;

		// The loop does not stop at the first match, so every app is logged and each
		// pending-transfer warning is raised.
		foreach (var app in serviceApps)
		{
			// The application id comes from the nested application.id, or from the app's own id if
			// that is absent. The match is a case-insensitive substring test, so any application
			// value that contains _applicationId counts as ours.
			var application = app["application"]?[ "id"]?.ToString() ?? app["id"]?.ToString();
			var status = app["status"]?.ToString();
			var effective = app["effectiveDateTime"]?.ToString();
			var isOurs = !string.IsNullOrEmpty(application) && !string.IsNullOrEmpty(_applicationId)
				&& application.IndexOf(_applicationId, StringComparison.OrdinalIgnoreCase) >= 0;

			Log.Info($"Microsoft 365 Backup: service app id={app["id"]}, application={application}, " +
				$"status={status}, effectiveDateTime={effective}, ours={isOurs}");

			// Only the status "active" grants access; "pendingActive" only triggers the warning
			// below.
			if (isOurs && string.Equals(status, "active", StringComparison.OrdinalIgnoreCase))
				ours = true;

			// A pending transfer is worth saying out loud: it cannot be reversed once it takes effect.
			if (isOurs && string.Equals(status, "pendingActive", StringComparison.OrdinalIgnoreCase))
				Log.Warning($"Microsoft 365 Backup: CONTROLLERSHIP TRANSFER PENDING for service app {app["id"]}. It takes effect on {effective} and cannot be reversed " +
					"afterwards. Cancel it from the organization's Microsoft 365 Backup settings page before that date if it was not intended.");
			else if (isOurs && string.Equals(status, "pendingInactive", StringComparison.OrdinalIgnoreCase))
				Log.Warning($"Microsoft 365 Backup: service app {app["id"]} is being deactivated on {effective}. Another application is taking controllership of this tenant.");
		}

		if (!ours)
			Log.Info("Microsoft 365 Backup: TalleRex is not the active Backup Storage Controller for this tenant, so its " +
				"protection units cannot be read and no Microsoft 365 backup state is reported for it. This is expected unless " +
				"the tenant was onboarded.");

		return ours;
	}

	// Removes units that belong to no protection policy any more. Policies are read per workload and the unit ids of all
	// their memberships are collected, since a unit can be a member of several policies. Units that are protected or
	// enrolling are always kept.
	private async Task DropUnitsRemovedFromPoliciesAsync(
		BackupRestoreGraphClient client,
		List<(BackupRestoreGraphClient.ProtectionUnitItem unit, Microsoft365BackupUnitType unitType, string unitName)> allUnits)
	{
		// The set is case-insensitive, so a unit that belongs to several policies is stored once.
		var unitIdsInPolicies = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		int policyCount = 0;

		try
		{
			// A failure in any workload or policy aborts the whole check. This keeps partial
			// membership from being used to drop units.
			foreach (var workload in BackupRestoreGraphClient.Workloads)
			{
				foreach (var policy in await client.GetProtectionPoliciesAsync(workload))
				{
					policyCount++;

					// Units without an id are skipped, so the empty string never enters the set.
					foreach (var unit in await client.GetPolicyProtectionUnitsAsync(workload, policy.Id))
						if (!string.IsNullOrEmpty(unit.Id))
							unitIdsInPolicies.Add(unit.Id);
				}
			}
		}
		catch (Exception ex)
		{
			Log.Warning("Microsoft 365 Backup: the protection policies could not be read (" + ex.Message +
				"), so units removed from a policy are reported this run as well.");
			// Returning here leaves allUnits untouched, and every fetched unit is reported.
			return;
		}

		// No policies at all: the tenant is unused, the policies are not readable, or unit ids are not part of what the policies
		// say. Anything the store reports then is what this extension has reported all along.
		if (policyCount == 0 || allUnits.Count == 0)
			return;

		// The policies read but none of their unit ids matches a unit id the store reports. Dropping on this basis would remove
		// every unit, so report them all and say why.
		if (unitIdsInPolicies.Count > 0 && !allUnits.Any(t => unitIdsInPolicies.Contains(t.unit.Id ?? string.Empty)))
		{
			// This guard applies only when the set has ids. If policies exist but list no unit
			// ids, the run goes on to RemoveAll with an empty set, and only protected or enrolling
			// units survive.
			Log.Warning($"Microsoft 365 Backup: none of the {allUnits.Count} tenant unit id(s) matches any of the {unitIdsInPolicies.Count} unit id(s) in the protection " +
				"policies, so units removed from a policy cannot be told apart and are reported this run as well.");
			return;
		}

		// A unit is removed only if it is both missing from every policy and neither protected nor
		// enrolling. For example, unit u1 with status "unprotected" and in no policy is removed,
		// while the same unit with status "protected" is kept. A null id becomes the empty string,
		// which never matches.
		var removed = allUnits.RemoveAll(t => !unitIdsInPolicies.Contains(t.unit.Id ?? string.Empty) && !IsProtectedOrEnrolling(t.unit.Status));

		// RemoveAll returns how many entries it removed, so this message appears only when at
		// least one unit was dropped.
		if (removed > 0)
			Log.Info($"Microsoft 365 Backup: {removed} unit(s) are not in any protection policy " +
				"(removed from it) and are not reported.");
	}

	/// <summary>
	/// A null status matches neither value and so counts as not protected.
	/// </summary>
	private static bool IsProtectedOrEnrolling(string? status)
		=> string.Equals(status, "protected", StringComparison.OrdinalIgnoreCase)
			|| string.Equals(status, "protectRequested", StringComparison.OrdinalIgnoreCase);

	private void EnrichWithRestorePoints(BackupRestoreGraphClient client, List<AzureProtectedItem> items)
	{
		// Only units that have an id and backup properties and whose status is not "unprotected"
		// are queried. A null status is still queried.
		List<string> unitIds = items
			.Where(i => !string.IsNullOrEmpty(i.Id) && i.Microsoft365Backup is not null
				&& !string.Equals(i.Microsoft365Backup.ProtectionStatus, "unprotected", StringComparison.OrdinalIgnoreCase))
			.Select(i => i.Id!)
			.Distinct(StringComparer.OrdinalIgnoreCase)
			.ToList();

		if (unitIds.Count == 0)
		{
			Log.Info("RestorePoints: no protected units to query (all unprotected).");
			return;
		}

		// The reset runs only when at least one unit will be queried. Every item with backup
		// properties, queried or not, starts at count 0 and null dates.
		foreach (var item in items)
		{
			if (item.Microsoft365Backup is not null)
			{
				// Default to 0; units without a restore point in the search window stay at 0.
				item.Microsoft365Backup.RestorePointCount = 0;
				item.Microsoft365Backup.LastRestorePointDateTime = null;
				item.Microsoft365Backup.OldestRestorePointDateTime = null;
			}
		}

		var restorePointsByUnitId = new Dictionary<string, BackupRestoreGraphClient.RestorePointItem>(StringComparer.OrdinalIgnoreCase);
		int totalRestorePoints = 0;
		int totalNoResult = 0;
		int sampleLogged = 0;

		// Ids are sent twenty at a time. For example, 45 ids give offsets 0, 20 and 40, with batch
		// sizes 20, 20 and 5.
		const int batchSize = 20;
		for (int offset = 0; offset < unitIds.Count; offset += batchSize)
		{
			var batch = unitIds.GetRange(offset, Math.Min(batchSize, unitIds.Count - offset));

			BackupRestoreGraphClient.RestorePointSearchResult? resp;
			try
			{
				// A 403 is recognised from the text of the inner message, or of the outer message
				// if there is no inner one.
				resp = client.SearchRestorePointsAsync(batch).Result;
			}
			catch (Exception ex)
			{
				var msg = ex.InnerException?.Message ?? ex.Message;
				if (msg.IndexOf("403", StringComparison.OrdinalIgnoreCase) >= 0
					|| msg.IndexOf("Forbidden", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					Log.Error("RestorePoints: 403 Forbidden — tenant application is missing the " +
						"'BackupRestore-Search.Read.All' Microsoft Graph permission. Grant admin consent " +
						"and retry.");
				}
				else
				{
					Log.Error($"RestorePoints batch [{offset}..{offset + batch.Count - 1}]: {msg}");
				}
				// One failed batch ends the whole pass. Results from earlier batches are not
				// applied, the oldest-point pass is skipped, and items keep the reset values.
				return;
			}

			if (resp?.SearchResults is not null)
			{
				foreach (var searchResult in resp.SearchResults)
				{
					if (searchResult?.RestorePoint is not null)
					{
						var unitId = searchResult.ResolvedProtectionUnitId;
						if (string.IsNullOrEmpty(unitId))
						{
							Log.Warning($"RestorePoint {searchResult.RestorePoint.Id} has no protection unit id in the response; cannot attribute it to a unit.");
							continue;
						}
						// The dictionary is case-insensitive. If several results name the same
						// unit, the last one wins.
						restorePointsByUnitId[unitId] = searchResult.RestorePoint;
						totalRestorePoints++;

						// Only the first three restore points across all batches are logged as
						// samples.
						if (sampleLogged < 3)
						{
							Log.Info($"RestorePoint sample: UnitId={unitId}, Id={searchResult.RestorePoint.Id}, " +
								$"ProtectionDateTime={searchResult.RestorePoint.ProtectionDateTime?.ToString("o") ?? "<null>"}, " +
								$"ExpirationDateTime={searchResult.RestorePoint.ExpirationDateTime?.ToString("o") ?? "<null>"}, " +
								$"Tags={searchResult.RestorePoint.Tags}");
							sampleLogged++;
						}
					}
				}
			}

			// The no-result count is used only in the summary log line.
			if (resp?.NoResultProtectionUnitIds is not null)
				totalNoResult += resp.NoResultProtectionUnitIds.Length;
		}

		Log.Info($"RestorePoints: success! Found={totalRestorePoints}, NoResult={totalNoResult}, UnitsQueried={unitIds.Count}");

		foreach (var item in items)
		{
			if (item.Microsoft365Backup is not null && !string.IsNullOrEmpty(item.Id) && restorePointsByUnitId.TryGetValue(item.Id, out var rp))
			{
				// The count is set to 1 to mark that a latest restore point was found; it is not a
				// total. The date comes from that point's ProtectionDateTime.
				item.Microsoft365Backup.RestorePointCount = 1;
				item.Microsoft365Backup.LastRestorePointDateTime = rp.ProtectionDateTime;
			}
		}

		// Pass 2: oldest restore point within the last 400 days.
		EnrichWithOldestRestorePoints(client, items, unitIds);
	}

	/// <summary>
	/// This runs only after the latest-point pass has applied its results. It reuses the same unit
	/// ids and batch size and writes only OldestRestorePointDateTime.
	/// </summary>
	private void EnrichWithOldestRestorePoints(
		BackupRestoreGraphClient client,
		List<AzureProtectedItem> items,
		List<string> unitIds)
	{
		// The window runs from 400 days before now (UTC) up to now, and "oldest" is passed as the
		// ordering to the search.
		var now = DateTime.UtcNow;
		var windowStart = now.AddDays(-400);
		const string orderBy = "oldest";

		var oldestByUnitId = new Dictionary<string, BackupRestoreGraphClient.RestorePointItem>(StringComparer.OrdinalIgnoreCase);
		int totalFound = 0;

		const int batchSize = 20;
		for (int offset = 0; offset < unitIds.Count; offset += batchSize)
		{
			var batch = unitIds.GetRange(offset, Math.Min(batchSize, unitIds.Count - offset));

			BackupRestoreGraphClient.RestorePointSearchResult? resp;
			try
			{
				resp = client.SearchRestorePointsAsync(batch, windowStart, now, orderBy).Result;
			}
			catch (Exception ex)
			{
				Log.Warning($"OldestRestorePoints batch [{offset}..{offset + batch.Count - 1}]: " +
					(ex.InnerException?.Message ?? ex.Message));
				// A failure here returns before any oldest date is applied. The latest dates from
				// the first pass stay as they are.
				return;
			}

			if (resp?.SearchResults is not null)
			{
				foreach (var searchResult in resp.SearchResults)
				{
					if (searchResult?.RestorePoint is not null)
					{
						var unitId = searchResult.ResolvedProtectionUnitId;
						if (string.IsNullOrEmpty(unitId))
							continue;
						// As in the first pass, a later result for the same unit replaces an
						// earlier one.
						oldestByUnitId[unitId] = searchResult.RestorePoint;
						totalFound++;
					}
				}
			}
		}

		Log.Info($"OldestRestorePoints: Found={totalFound}, UnitsQueried={unitIds.Count}, " +
			$"WindowDays={400}");

		// Units with no result keep the null oldest date set by the reset.
		foreach (var item in items)
		{
			if (item.Microsoft365Backup is not null && !string.IsNullOrEmpty(item.Id) && oldestByUnitId.TryGetValue(item.Id, out var rp))
				item.Microsoft365Backup.OldestRestorePointDateTime = rp.ProtectionDateTime;
		}
	}

	/// <summary>
	/// Never passes an error on: any failure is logged and gives an empty list. The check for
	/// "Forbidden" ignores case, while the check for "403" is ordinal.
	/// </summary>
	private async Task<List<BackupRestoreGraphClient.ProtectionUnitItem>> FetchProtectionUnitsAsync(
		BackupRestoreGraphClient client, string typeCast, string unitName)
	{
		try
		{
			var units = await client.GetProtectionUnitsAsync(typeCast);
			Log.Info($"{unitName}: success! Count={units.Count}");

			foreach (var unit in units)
			{
				Log.Info($"{unitName}: Id={unit.Id}, Status={unit.Status}, " +
					$"Email={unit.Email ?? "<null>"}, DisplayName={unit.DisplayName ?? "<null>"}, " +
					$"DirectoryObjectId={unit.DirectoryObjectId ?? "<null>"}, " +
					$"SiteWebUrl={unit.SiteWebUrl ?? "<null>"}, SiteName={unit.SiteName ?? "<null>"}, SiteId={unit.SiteId ?? "<null>"}, " +
					$"LastModifiedDateTime={unit.LastModifiedDateTime?.ToString("o") ?? "<null>"}, " +
					$"Error={unit.Error?.Message ?? "<null>"}");
			}

			return units;
		}
		catch (Exception ex)
		{
			// A message that contains neither marker is logged as an error instead of a warning.
			// Either way, no units of this type are returned.
			var msg = ex.Message ?? string.Empty;
			if (msg.IndexOf("Forbidden", StringComparison.OrdinalIgnoreCase) >= 0 || msg.IndexOf("403", StringComparison.Ordinal) >= 0)
				Log.Warning(unitName + ": Microsoft refused the read (403). TalleRex appears to hold controllership but the tenant " +
					"application is missing consent for the BackupRestore-Configuration.Read.All scope, or controllership changed during " +
					"this run. No units of this type are reported.");
			else
				Log.Error($"{unitName}: {ex.Message}");
			return new List<BackupRestoreGraphClient.ProtectionUnitItem>();
		}
	}

	/// <summary>
	/// Picks the display name and email for one unit, with the unit's own fields taking precedence
	/// over the Graph lookup. The '!' only silences the nullable warning, so name can still be null
	/// if every candidate, including unit.Id, is empty.
	/// </summary>
	private AzureProtectedItem BuildItem(
		BackupRestoreGraphClient.ProtectionUnitItem unit,
		Microsoft365BackupUnitType unitType,
		string unitName,
		Dictionary<string, BackupRestoreGraphClient.GraphUserInfo> users,
		Dictionary<string, BackupRestoreGraphClient.GraphSiteInfo> sites)
	{
		string name, email;

		if (unitType == Microsoft365BackupUnitType.SiteProtectionUnit)
		{
			BackupRestoreGraphClient.GraphSiteInfo? site = null;
			// An empty SiteId skips the lookup, and site stays null.
			if (!string.IsNullOrEmpty(unit.SiteId)) sites.TryGetValue(unit.SiteId, out site);
			// Store field first; the Graph site lookup is the fallback.
			email = FirstNonEmpty(unit.SiteWebUrl, site?.WebUrl);
			// If the unit has no SiteWebUrl but the lookup found a WebUrl, that WebUrl becomes
			// both the email and the name.
			name = FirstNonEmpty(unit.SiteWebUrl, site?.WebUrl, unit.SiteName, site?.DisplayName, site?.Name, unit.SiteId, unit.Id)!;

			if (site != null) Log.Info($"{unitName}: enriched Id={unit.Id} → WebUrl={site.WebUrl ?? "<null>"}, DisplayName={site.DisplayName ?? "<null>"}");
		}
		else
		{
			BackupRestoreGraphClient.GraphUserInfo? user = null;
			if (!string.IsNullOrEmpty(unit.DirectoryObjectId)) users.TryGetValue(unit.DirectoryObjectId, out user);
			// Store first; the Graph user lookup closes the gaps.
			email = FirstNonEmpty(unit.Email, user?.UserPrincipalName, user?.Mail);
			// Name starts from the chosen email, so a user principal name or mail address takes
			// precedence over any display name.
			name = FirstNonEmpty(email, unit.DisplayName, user?.DisplayName, unit.DirectoryObjectId, unit.Id)!;

			if (user != null) Log.Info($"{unitName}: enriched Id={unit.Id} → UPN={user.UserPrincipalName ?? "<null>"}, DisplayName={user.DisplayName ?? "<null>"}");
		}

		// Every item gets the same fixed VaultId and type, so the caller can tell these apart from
		// other protected items.
		return new AzureProtectedItem
		{
			Id = unit.Id,
			Name = name,
			VaultId = "Microsoft365Backup",
			Type = AzureProtectedItemType.Microsoft365Backup,
			Microsoft365Backup = new Microsoft365BackupProperties
			{
				UnitType = unitType,
				ProtectionStatus = unit.Status,
				CreatedDateTime = unit.CreatedDateTime,
				LastModifiedDateTime = unit.LastModifiedDateTime,
				DirectoryObjectId = unit.DirectoryObjectId,
				Email = email,
				Error = unit.Error?.Message
			}
		};
	}

	/// <summary>
	/// Returns the first value that is neither null nor empty, or null if there is none. A string
	/// of only spaces counts as non-empty.
	/// </summary>
	private static string? FirstNonEmpty(params string?[] values)
	{
		if (values == null) return null;
		foreach (var v in values)
			if (!string.IsNullOrEmpty(v)) return v;
		return null;
	}

	public void Dispose()
	{
		// HttpClient is managed by IHttpClientFactory, not by this service.
	}
}
