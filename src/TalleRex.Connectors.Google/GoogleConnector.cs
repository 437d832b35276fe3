using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Google.Api;
using TalleRex.Connectors.Google.Configuration;
using TalleRex.Connectors.Google.Services;
using System.Linq;
using System.Net.Http;
using static TalleRex.Connectors.Google.Api.GoogleApiClient;

namespace TalleRex.Connectors.Google;

/// <summary>
/// Google Workspace adapter over the Admin SDK Directory and Reports APIs.
///
/// Identity model:
///   - <c>ExternalOrgId</c> is the tenant's primary domain (eg "example.com") —
///     it is what the customer designates, and what Google accepts in the
///     <c>customer</c> URL segment.
///   - <c>ExternalUserId</c> is the user's primary email. Google also calls that
///     the userKey and accepts it directly in the path, so no id mapping is kept.
///
/// Licensing: Google licences per seat per month and prices vary by edition and
/// discount, so no unit cost is reported for a licence.
/// </summary>
public sealed class GoogleConnector(
    IHttpClientFactory httpClientFactory,
    GoogleTokenService tokenService,
    IOptions<GoogleOptions> options,
    ILogger<GoogleConnector> logger) : ISaaSConnector
{
    public const string Key = "Google";

    // Everything this adapter can change in the tenant. These describe what
    // this adapter *attempts* — a given connection may switch write-backs off,
    // so the authoritative per-instance answer is GetEffectiveCapabilities.
    private const ConnectorCapabilities WriteCapabilities =
        ConnectorCapabilities.Provisioning |
        ConnectorCapabilities.AccountDelete |
        ConnectorCapabilities.AccountDisable |
        ConnectorCapabilities.AccountDisable |
        ConnectorCapabilities.Provisioning |
        ConnectorCapabilities.Deprovisioning |
        ConnectorCapabilities.SsoProvision;

    // How close to expiry a SAML signing certificate may get before it is
    // called out. Google raises no alert when one nears expiry — so leaving it
    // to the customer means discovering it the week every user is locked out.
    // Six weeks is far enough out that renewal is routine rather than an
    // emergency.
    private const int ExpiryWarningDays = 42;

    public string ConnectorKey => Key;
    public string DisplayName => "Google Workspace";

    public ConnectorCapabilities Capabilities =>
        WriteCapabilities | ConnectorCapabilities.Inventory | ConnectorCapabilities.Usage |
        ConnectorCapabilities.Storage | ConnectorCapabilities.SsoProvision |
        ConnectorCapabilities.SsoRead;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors =>
        GoogleSettingKeys.Descriptors;

    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors =>
        GoogleSecretKeys.Descriptors;

    public ConnectorExternalOrgIdField ExternalOrgIdField =>
        GoogleSecretKeys.ExternalOrgIdField;

    public ConnectorCapabilities GetEffectiveCapabilities(ConnectorConnection connection)
    {
        // Starts from the full static set. Each branch below only clears bits, so the order of the
        // checks cannot add a capability back.
        var capabilities = Capabilities;
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            // The connection answers to another system, so it reports and
            // stops claiming any write-back. SSO management is settled below.
            capabilities &= ~(WriteCapabilities & ~ConnectorCapabilities.SsoProvision);
        }
        else if (!CanDeletePermanently(connection))
        {
            // Refused unless work files are being handed on, so do not claim
            // the ability to start a deletion that will always be refused.
            capabilities &= ~ConnectorCapabilities.AccountDelete;
        }
        if (!GoogleSettingKeys.IsDriveEnabled(connection))
        {
            // Drive storage reporting needs extra scopes, so connections stay
            // opted out until it is switched on.
            capabilities &= ~ConnectorCapabilities.Storage;
        }
        // Checked apart from the read-only branch because a read-only connection with SSO on still
        // keeps SsoMonitoring.
        if (!GoogleSettingKeys.IsSsoEnabled(connection))
        {
            // Nothing is read and nothing is done until the inbound-SSO scope
            // has been granted and the setting switched on.
            capabilities &= ~(ConnectorCapabilities.SsoProvision | ConnectorCapabilities.SsoRead);
        }
        else if (GoogleSettingKeys.IsReadOnly(connection))
        {
            // SSO is identity management, not licence management, so it must
            // not fall to the read-only switch — but creating an identity
            // provider is still a change to a system this connection does not
            // own, so a customer-owned tenant may report on SSO and may not
            // create one.
            capabilities &= ~ConnectorCapabilities.SsoProvision;
        }
        return capabilities;
    }

    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability)
    {
        // Read-only is checked first because it is the one case where the
        // customer has DONE something: they chose a connection that must not
        // change anything. Every other message here is about permissions
        // missing, which is useful when suggesting the action and wrong when
        // the action was deliberately switched off.
        if (GoogleSettingKeys.IsReadOnly(connection) && (capability & WriteCapabilities) != 0)
        {
            return "This Google connection is marked as provisioned by another system, so TalleRex " +
                   "only reports its licences and does not change accounts. Access is still granted and " +
                   "taken away through the connection's Entra access group, when one is set. Turn off " +
                   "\"Accounts are provisioned by another system\" on the connection to allow changes.";
        }

        // Flags are matched as single values here. A combined request that is not caught above
        // falls to null.
        return capability switch
        {
            ConnectorCapabilities.AccountDelete when !CanDeletePermanently(connection) =>
                "Deleting a Google account destroys that person's Drive files and mail. Set " +
                "\"Transfer deleted users' files to\" on this connection so somebody inherits them, or " +
                "explicitly allow deletion without a transfer target.",
            ConnectorCapabilities.Storage when !GoogleSettingKeys.IsDriveEnabled(connection) =>
                "Drive storage reporting is off for this connection. Turn on \"Report Drive storage and " +
                "shared drives\", then have the customer's administrator add the Drive and Data Transfer " +
                "scopes to the service account's domain-wide delegation.",
            ConnectorCapabilities.SsoProvision or ConnectorCapabilities.SsoRead
                when !GoogleSettingKeys.IsSsoEnabled(connection) =>
                "Single sign-on monitoring is off for this connection. Turn on \"Monitor and manage " +
                "single sign-on\", then have the customer's administrator add the Cloud Identity " +
                "inbound SSO scope to the service account's domain-wide delegation.",
            _ => null
        };
    }

    public string? ExplainRetentionAlternative(ConnectorConnection connection, string sku)
    {
        // Archived User exists precisely to replace this: Google's own
        // guidance for a departed employee's mailbox and Drive is a seat that
        // can never sign in, at a price that assumes mail is all it holds.
        if (!GoogleSku.TryParse(sku, out var parsed) ||
            !GoogleSkuCatalog.IsFullSeat(parsed.ProductId, parsed.SkuId))
        {
            return null;
        }
        return "Google sells an Archived User licence for exactly this case — keeping a departed " +
               "person's mail and Drive files searchable at a fraction of a full seat. Switching this " +
               "account to it keeps the data and stops paying for a seat nobody can sign in to.";
    }

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default) =>
        Client().PingAsync(connection, ct);

    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var client = Client();
        var (assignments, unreadable) = await client.GetLicenseAssignmentsAsync(connection, ProductIds(connection), ct);
        // An empty result means no reseller totals. Every Total below then stays null rather than
        // zero.
        var purchased = await client.TryGetPurchasedSeatsAsync(connection, ct);

        // An unreadable product must not pass unnoticed — its licences would
        // simply vanish from capacity planning and renewal forecasts while the
        // sync still read as a success.
        if (unreadable.Count > 0)
        {
            logger.LogWarning(
                "Google connector: inventory for connection {ConnectionId} ('{ConnectionName}') EXCLUDES product(s) {Products} — they could not be read. Licences the customer holds for them will not appear, and their cost will not be reported.",
                connection.ConnectionId, connection.DisplayName, string.Join(", ", unreadable));
        }

        logger.LogInformation(
            "Google connector: inventory for connection {ConnectionId} read {AssignmentCount} assignment(s); purchased-seat totals {PurchasedState}.",
            connection.ConnectionId,
            assignments.Count,
            purchased.Count > 0
                ? $"available for {purchased.Count} SKU(s)"
                : "not available (no reseller access — expected for a direct customer)");

        // Counting rows per SKU gives "assigned", which is what finance wants
        // — a seat held but never used is still money on an invoice. "Total"
        // is the purchased quantity where the channel exposes one; on a direct
        // customer it never does, so it stays empty rather than borrowing
        // "assigned" and letting a sync claim nobody is wasting anything.
        return assignments
            .GroupBy(a => new GoogleSku(a.ProductId, a.SkuId))
            .Select(g => new ConnectorLicense
            {
                Sku = g.Key.ToString(),
                Name = GoogleSkuCatalog.DisplayName(g.Key.ProductId, g.Key.SkuId, g.First().SkuName),
                Assigned = g.Select(a => a.UserEmail).Distinct(StringComparer.OrdinalIgnoreCase).Count(),
                Total = purchased.TryGetValue(g.Key.ToString(), out var seats) ? seats : null,

                // Prices vary by edition and discount, so no per-seat monthly
                // rate is claimed.
                UnitCostMonthly = null,
                Currency = "USD"
            })
            .OrderBy(l => l.Name, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var client = Client();

        // Read both up front rather than looking up details per assignment.
        var users = await client.GetUsersAsync(connection, ct);
        // Unreadable products are ignored here. Their users simply have no rows, and the inventory
        // read is the one that warns about them.
        var (byUser, _) = await client.GetLicenseAssignmentsAsync(connection, ProductIds(connection), ct);

        // Primary email is the userKey Google accepts, so it is the only value
        // that can safely become the member id. Where one address is registered
        // to two accounts — a transient condition while one identity replaces
        // another — the first record wins, and keeps winning, so a flapping
        // duplicate cannot aim an action at the wrong person.
        var usersByEmail = users
            .Where(u => u.PrimaryEmail.Length > 0)
            .GroupBy(u => u.PrimaryEmail, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

        var result = new List<ConnectorUserLicense>(byUser.Count);
        var unmatched = 0;

        foreach (var assignment in byUser)
        {
            // A missing user still yields a row keyed by the assignment's address, with name,
            // status and last sign-in left null.
            usersByEmail.TryGetValue(assignment.UserEmail, out var user);
            if (user is null) unmatched++;

            result.Add(new ConnectorUserLicense
            {
                ExternalUserId = assignment.UserEmail,
                Email = assignment.UserEmail,
                FirstName = user?.FirstName,
                LastName = user?.LastName,
                Sku = new GoogleSku(assignment.ProductId, assignment.SkuId).ToString(),
                Status = user?.Status,
                LastActivityDate = user?.LastLoginTime
            });
        }

        logger.LogInformation(
            "Google connector: connection {ConnectionId} has {UserCount} directory user(s) and {AssignmentCount} licence assignment(s); {SuspendedCount} user(s) suspended or archived.",
            connection.ConnectionId,
            users.Count,
            result.Count,
            users.Count(u => u.Suspended || u.Archived));

        if (unmatched > 0)
        {
            logger.LogWarning(
                "Google connector: {UnmatchedCount} licence assignment(s) on connection {ConnectionId} belong to addresses not present in the directory listing, so they carry no name, status or last-sign-in date.",
                unmatched,
                connection.ConnectionId);
        }

        return result;
    }

    public async Task<ConnectorStorageReport> GetStorageReportAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        if (!GoogleSettingKeys.IsDriveEnabled(connection))
        {
            // Nothing is read at all while Drive is off, so neither scopes nor quota are used.
            return ConnectorStorageReport.Empty;
        }

        var client = Client();
        var notes = new List<string>();
        // The three reads run one after another and all share one notes list, so the notes appear
        // in the order position, users, drives.
        var position = await ReadPositionAsync(client, connection, notes, ct);

        var (userStorage, usersIncluded) = await ReadUserStorageAsync(client, connection, notes, ct);
        var (sharedAreas, sharedAreasIncluded) = await ReadSharedDrivesAsync(client, connection, notes, ct);

        return new ConnectorStorageReport
        {
            Position = position,
            Users = userStorage,
            UsersIncluded = usersIncluded,
            SharedAreas = sharedAreas,
            SharedAreasIncluded = sharedAreasIncluded,
            Notes = notes
        };
    }

    // One failed read leaves every other part of the report intact, so a
    // failing usage read must not also throw away a working shared-drive
    // listing.
    private async Task<ConnectorStoragePosition?> ReadPositionAsync(
        GoogleApiClient client, ConnectorConnection connection, List<string> notes, CancellationToken ct)
    {
        try
        {
            var usage = await client.GetCustomerUsageAsync(connection, ct);
            if (usage is null)
            {
                notes.Add(
                    "Google reported no settled storage snapshot in the lookback window. " +
                    "Its reporting lags by up to about two days, so this is expected for a tenant " +
                    "connected in the last few days.");
                return null;
            }

            notes.Add($"Storage figures are Google's snapshot for {usage.Date:yyyy-MM-dd}, not live values.");
            return new ConnectorStoragePosition
            {
                TotalBytes = usage.TotalQuotaBytes,
                UsedBytes = usage.UsedQuotaBytes,
                UserCount = usage.NumUsers is { } numUsers ? (int)numUsers : null,
                AsOf = usage.Date
            };
        }
        catch (GoogleApiException ex)
        {
            logger.LogWarning(ex, "Google connector: pooled storage position unreadable for connection {ConnectionId}.", connection.ConnectionId);
            notes.Add("The organization's pooled storage position could not be read: " + ex.Message);
            return null;
        }
    }

    private async Task<(IReadOnlyList<ConnectorUserStorage> Users, bool Included)> ReadUserStorageAsync(
        GoogleApiClient client, ConnectorConnection connection, List<string> notes, CancellationToken ct)
    {
        try
        {
            var users = await client.GetUserStorageAsync(connection, ct);
            if (users.Count == 0)
            {
                notes.Add("Google returned no settled per-user storage snapshot, so existing figures were left as they were rather than cleared.");
                // Included = false tells the caller to keep its stored figures. An empty list with
                // true would clear them.
                return ([], false);
            }

            // Reporting lags and retains: a deleted account keeps appearing
            // until the retention window passes. Dropping rows with no
            // directory match avoids parking storage against someone who
            // already left. Emails are matched ignoring case.
            var directory = await client.GetUsersAsync(connection, ct);
            // This is a second full directory read on top of the storage report, made on every
            // sync with Drive enabled.
            var knownEmails = directory.Where(u => u.PrimaryEmail.Length > 0)
                .Select(u => u.PrimaryEmail)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            var result = users.Where(u => knownEmails.Contains(u.Email))
                .Select(u => new ConnectorUserStorage
                {
                    ExternalUserId = u.Email,
                    Email = u.Email,

                    // Google's own figure is already the per-person sum across
                    // Mail, Drive and Photos, so it is the whole-account number
                    // as-is. The per-app fields are the finer breakdown.
                    TotalBytes = u.TotalBytes,
                    FilesBytes = u.DriveBytes,
                    MailBytes = u.GmailBytes,
                    PhotosBytes = u.PhotosBytes,
                    AsOf = u.AsOf
                })
                .ToList();

            // Example: 120 storage rows of which 115 match the directory gives 5 dropped.
            var dropped = users.Count - result.Count;
            if (dropped > 0)
            {
                notes.Add(
                    $"{dropped} storage row(s) were for accounts no longer in the directory and were skipped " +
                    "— Google's reporting still includes recently deleted users.");
            }
            logger.LogInformation(
                "Google connector: read storage for {Kept} user(s) on connection {ConnectionId} ({Dropped} skipped as no longer in the directory).",
                result.Count, connection.ConnectionId, dropped);
            return (result, true);
        }
        catch (GoogleApiException ex)
        {
            logger.LogWarning(ex, "Google connector: per-user storage unreadable for connection {ConnectionId}.", connection.ConnectionId);
            notes.Add("Per-user storage could not be read, so existing figures were left as they were: " + ex.Message);
            return ([], false);
        }
    }

    private async Task<(IReadOnlyList<ConnectorSharedStorage> Drives, bool Included)> ReadSharedDrivesAsync(
        GoogleApiClient client, ConnectorConnection connection, List<string> notes, CancellationToken ct)
    {
        try
        {
            // Only GoogleApiException is caught. Any other exception escapes and loses the
            // position and user parts already read.
            var drives = await client.GetSharedDrivesAsync(connection, ct);

            // Deliberately not a scan of every drive's contents: enumerating
            // files per drive on every sync costs calls and time in proportion
            // to total data, and Google will throttle this domain for it.
            // Saying so is cheaper and more honest than guessing.
            notes.Add(
                "Shared drive sizes are not reported: Google does not publish them in bulk, and measuring " +
                "them would mean enumerating every file in every drive on every sync.");
            logger.LogInformation(
                "Google connector: read {Count} shared drive(s) on connection {ConnectionId}, {Orphaned} looking abandoned.",
                drives.Count, connection.ConnectionId, drives.Count(d => d.IsOrphaned));

            return (
                drives.Select(d => new ConnectorSharedStorage
                {
                    ExternalId = d.Id,
                    Name = d.Name,
                    CreatedDate = d.CreatedTime,
                    AdministratorEmails = d.OrganizerEmails,

                    // Without membership details these stay empty rather than
                    // claiming a drive has nobody in it.
                    MemberCount = d.MembershipKnown ? d.MemberCount : null,
                    ActiveMemberCount = d.MembershipKnown ? d.ActiveMemberCount : null,
                    SizeBytes = null   // not reported; see the note above
                })
                .ToList(),
                true);
        }
        catch (GoogleApiException ex)
        {
            logger.LogWarning(ex, "Google connector: shared drives unreadable for connection {ConnectionId}.", connection.ConnectionId);
            notes.Add("Shared drives could not be read, so the existing list was left as it was: " + ex.Message);
            return ([], false);
        }
    }

    public async Task<ConnectorSsoStatus> GetSsoStatusAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        if (!GoogleSettingKeys.IsSsoEnabled(connection))
        {
            // The SSO APIs are not called while the setting is off, since the scope may not have
            // been granted.
            return ConnectorSsoStatus.NotSupported;
        }

        var client = Client();
        var profiles = await client.GetSsoProfilesAsync(connection, ct);
        if (profiles.Count == 0)
        {
            // No profiles at all is reported as not configured, not as a failure, and the
            // assignments are never read.
            return ConnectorSsoStatus.NotConfigured;
        }

        var assignments = await client.GetSsoAssignmentsAsync(connection, ct);
        var findings = new List<string>();

        // A profile with no assignment is silent rather than dangerous, which
        // makes it easy to miss: users are still sent to Google's own page and
        // nothing appears to have broken.
        var assignedProfileNames = assignments
            .Where(a => a.UsesSaml && !string.IsNullOrEmpty(a.SsoProfileName))
            .Select(a => a.SsoProfileName!)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        // When more than one profile exists, the one that is actually assigned
        // is the one users sign in through — the others are spares. Reporting
        // health against the wrong profile is worse than reporting no health,
        // because it turns a correct warning into a false reassurance.
        var governing = profiles.FirstOrDefault(p => assignedProfileNames.Contains(p.Name)) ?? profiles[0];
        // False only on the fallback path above, which makes this the case of no assigned profile
        // at all.
        var isAssigned = assignedProfileNames.Contains(governing.Name);
        if (!isAssigned)
        {
            findings.Add(
                "A SAML SSO profile exists but is not assigned to any organizational unit or group, " +
                "so nobody actually signs in through it. Assign it in the Admin console under " +
                "Security, Set up single sign-on.");
        }
        if (profiles.Count > 1)
        {
            findings.Add(
                $"{profiles.Count} SSO profiles exist on this tenant. Health below is reported for " +
                $"'{governing.DisplayName ?? governing.Name}', the one users are actually routed through.");
        }

        // Certificate problems take priority. An unassigned profile only lowers the grade when the
        // certificate is otherwise fine.
        var health = AssessSsoHealth(governing.GoverningCertificate, isAssigned, findings);

        // Surfaced deliberately: a bypass is either a break-glass account that
        // must not be dependent on the identity provider — legitimate and
        // expected — or a real user who is exempt and whose Google password
        // has nothing to expire it. Google raises no alert for either.
        var bypassed = assignments.Where(a => a.BypassesSso)
            .Select(a => a.TargetOrgUnit ?? a.TargetGroup ?? a.Name)
            .ToList();
        if (bypassed.Count > 0)
        {
            findings.Add(
                $"{bypassed.Count} part(s) of the tenant deliberately bypass SSO and sign in with a Google " +
                "password. That is normal for a break-glass administrator account — worth confirming it is intended.");
        }

        return new ConnectorSsoStatus
        {
            Health = health,
            Protocol = "SAML 2.0",
            DisplayName = governing.DisplayName ?? governing.Name,
            IdentityProviderEntityId = governing.EntityId,
            SignInUrl = governing.SignInUrl,
            Certificates = governing.Certificates.Select(c => new ConnectorSsoCertificate
            {
                Id = c.Name,
                Subject = c.Subject,
                Issuer = c.Issuer,
                Thumbprint = c.Thumbprint,
                NotBefore = c.NotBefore,
                NotAfter = c.NotAfter
            }).ToList(),
            AppliesTo = assignments.Where(a => a.UsesSaml)
                .Select(a => a.TargetOrgUnit ?? a.TargetGroup ?? a.Name)
                .ToList(),
            BypassedBy = bypassed,
            Findings = findings
        };
    }

    /// <summary>
    /// Grades the profile's signing certificate.
    ///
    /// This is the one SSO failure that strikes without any change being made:
    /// Google surfaces no alert anywhere, and the day the certificate lapses
    /// every person who signs in through it is refused at once. Reading it from
    /// the profile turns a silent, platform-wide outage into a dated warning
    /// while there is still time to renew it.
    /// </summary>
    private static ConnectorSsoHealth AssessSsoHealth(
        GoogleSsoCertificate? certificate, bool isAssigned, List<string> findings)
    {
        // Covers both a missing certificate and a certificate with no NotAfter.
        if (certificate?.NotAfter is not { } expiry)
        {
            // Without its dates the certificate cannot be graded, so this is a
            // warning rather than a verdict.
            findings.Add(
                "The identity provider's signing certificate could not be read, so its expiry date is " +
                "unknown. When a SAML signing certificate lapses, every user of the platform is locked " +
                "out at once — check it in the Admin console.");
            return ConnectorSsoHealth.Warning;
        }

        // Fractional days against UTC. Example: an expiry 30.5 days away gives 30.5, which is
        // within 42 and shown as "30 day(s)". Any value at or below 0 means expired.
        var daysRemaining = (expiry - DateTime.UtcNow).TotalDays;
        if (daysRemaining <= 0)
        {
            findings.Add(
                $"The identity provider's signing certificate expired on {expiry:d}. Single sign-on to this " +
                "platform is broken now — users cannot sign in until the certificate is replaced.");
            return ConnectorSsoHealth.Broken;
        }
        if (daysRemaining <= ExpiryWarningDays)
        {
            findings.Add(
                $"The identity provider's signing certificate expires on {expiry:d}, in {(int)daysRemaining} day(s). " +
                "Every user of this platform loses access on that date unless it is renewed first.");
            return ConnectorSsoHealth.Expiring;
        }
        // A certificate with more than 42 days left still grades only Warning when nobody is
        // routed through its profile.
        return isAssigned ? ConnectorSsoHealth.Healthy : ConnectorSsoHealth.Warning;
    }

    public async Task<ConnectorActionResult> ProvisionSsoAsync(ConnectorConnection connection, ConnectorSsoProvisionRequest request, CancellationToken ct = default)
    {
        // Read-only is checked before the SSO setting so the refusal names the real reason.
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            return ReadOnlyRefusal("configure single sign-on");
        }

        if (!GoogleSettingKeys.IsSsoEnabled(connection))
        {
            return ConnectorActionResult.Fail(
                "Single sign-on management is off for this connection. Turn on " +
                "\"Monitor and manage single sign-on\" and grant the Cloud Identity inbound SSO scope first.");
        }

        if (string.IsNullOrWhiteSpace(request.IdentityProviderEntityId) ||
            string.IsNullOrWhiteSpace(request.SignInUrl))
        {
            return ConnectorActionResult.Fail(
                "The identity provider's entity ID and sign-in URL are both required to create a SAML " +
                "profile. Copy them from the application's federation metadata in the identity provider.");
        }

        // Google models SSO profiles against the tenant rather than per domain,
        // so the profile is created for the customer as a whole.
        var tenant = string.IsNullOrWhiteSpace(connection.ExternalOrgId) ? "my_customer" : connection.ExternalOrgId.Trim();
        return await Client().CreateSsoProfileAsync(
            connection, tenant,
            displayName: string.IsNullOrWhiteSpace(request.DisplayName) ? "TalleRex SAML SSO" : request.DisplayName.Trim(),
            identityProviderEntityId: request.IdentityProviderEntityId.Trim(),
            signInUrl: request.SignInUrl.Trim(),
            signOutUrl: request.SignOutUrl?.Trim(),
            ct);
    }

    public async Task<ConnectorActionResult> ProvisionUserAsync(ConnectorConnection connection, ProvisionRequest request, CancellationToken ct = default)
    {
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            return ReadOnlyRefusal("create the Google account");
        }

        var client = Client();

        // New accounts go to the connection's default org unit.
        var orgUnit = GoogleSettingKeys.OrgUnitPath(connection);

        var created = await client.CreateUserAsync(
            connection,
            request.Email,
            request.FirstName,
            request.LastName,
            password: GeneratePassword(),
            orgUnitPath: orgUnit,
            ct);
        // If creation fails, no licence is attempted, so a failed create never leaves stray seats.
        if (!created.Success)
        {
            return created;
        }

        var notes = new List<string> { created.Message };
        var failures = new List<string>();

        // Licence failures do not undo the created account. Each SKU is tried in turn, and an
        // empty Skus list ends in Ok.
        foreach (var skuName in request.Skus)
        {
            if (!GoogleSku.TryParse(skuName, out var sku))
            {
                failures.Add($"'{skuName}' is not a Google licence this connector recognises");
                continue;
            }

            var assigned = await client.AssignLicenseAsync(connection, sku.ProductId, sku.SkuId, request.Email, ct);
            if (!assigned.Success)
            {
                failures.Add(assigned.Message);
            }
        }

        return failures.Count == 0
            ? ConnectorActionResult.Ok(string.Join(" ", notes.Where(n => n.Length > 0)), request.Email)
            : ConnectorActionResult.Fail(
                $"The Google account was created, but {failures.Count} licence assignment(s) failed: " +
                string.Join("; ", failures), request.Email);
    }

    public async Task<ConnectorActionResult> AssignLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default)
    {
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            return ReadOnlyRefusal("change Google licences");
        }

        if (!GoogleSku.TryParse(sku, out var parsed))
        {
            return ConnectorActionResult.Fail($"'{sku}' is not a Google licence this connector can assign.");
        }

        var client = Client();

        // A suspended account needs restoring before a licence is of use:
        // Google accepts the assignment but the user cannot sign in to use it,
        // so the customer is billed for a seat nobody can reach. Only restored
        // when it is actually suspended.
        var restored = await RestoreIfSuspendedAsync(client, connection, externalUserIdOrEmail, ct);
        // Only a failed restore stops the assignment. A null result means there was nothing to
        // restore, or the account could not be read.
        if (restored is not null && !restored.Success)
        {
            return restored;
        }

        var assigned = await client.AssignLicenseAsync(connection, parsed.ProductId, parsed.SkuId, externalUserIdOrEmail, ct);
        // restored is non-null here only after a successful restore, because a failed one returned
        // above.
        return assigned.Success && restored is not null
            ? ConnectorActionResult.Ok("Google account restored and licence re-assigned.")
            : assigned;
    }

    public async Task<ConnectorActionResult> RevokeLicenseAsync(ConnectorConnection connection, string externalUserIdOrEmail, string sku, CancellationToken ct = default)
    {
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            return ReadOnlyRefusal("change Google licences");
        }

        if (!GoogleSku.TryParse(sku, out var parsed))
        {
            return ConnectorActionResult.Fail($"'{sku}' is not a Google licence this connector can revoke.");
        }

        // Revoking does not touch suspension, unlike assigning.
        return await Client().RevokeLicenseAsync(connection, parsed.ProductId, parsed.SkuId, externalUserIdOrEmail, ct);
    }

    /// <summary>
    /// Suspends a Google account and, by default, releases every licence it
    /// held.
    ///
    /// Google charges for held seats, so suspending alone leaves the customer
    /// paying for a licence nobody can use until an administrator remembers to
    /// release it. Releasing here is what actually stops the charge. It is a
    /// per-connection choice because releasing seats on suspension is more
    /// than some customers' processes want.
    ///
    /// The caller's SKU snapshot is preferred over a full directory scan;
    /// falls back to the scan only when no snapshot exists.
    /// </summary>
    public Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        CancellationToken ct = default) =>
        SuspendUserAsync(connection, externalUserIdOrEmail, [], ct);

    public async Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        IReadOnlyList<string> knownSkus,
        CancellationToken ct = default)
    {
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            return ReadOnlyRefusal("suspend the Google account");
        }

        var client = Client();
        // The account is suspended before any seat is released, so a failed release still leaves
        // it locked out.
        var suspended = await client.SetSuspendedAsync(connection, externalUserIdOrEmail, suspended: true, ct);
        if (!suspended.Success)
        {
            return suspended;
        }

        // When this setting is off, the held licences are never resolved, so no tenant scan
        // happens.
        if (!GoogleSettingKeys.ReleaseLicensesOnSuspend(connection))
        {
            // A deliberate, supported choice — but one that leaves the
            // customer paying, so it is reported as such and logged.
            logger.LogInformation(
                "Google connector: suspended {User} on connection {ConnectionId} without releasing licences (releaseLicenseOnSuspend is off).",
                externalUserIdOrEmail, connection.ConnectionId);
            return ConnectorActionResult.Ok(
                "Google account suspended. Its licences were left assigned because this connection is set " +
                "not to release them, so the customer is still being billed for this seat.");
        }

        var held = await ResolveHeldLicencesAsync(client, connection, externalUserIdOrEmail, knownSkus, ct);

        var released = new List<string>();
        var failed = new List<string>();
        // Each held SKU is revoked in turn. A failure does not stop the rest from being released.
        foreach (var sku in held)
        {
            var revoked = await client.RevokeLicenseAsync(connection, sku.ProductId, sku.SkuId, externalUserIdOrEmail, ct);
            if (revoked.Success)
            {
                released.Add(GoogleSkuCatalog.DisplayName(sku.ProductId, sku.SkuId, null));
            }
            else
            {
                failed.Add(revoked.Message);
            }
        }

        // A revoke that fails here leaves a paid seat held by an account
        // nobody should be using, which is exactly the cost this feature
        // exists to remove — so it is reported, not swallowed, even though the
        // suspension itself succeeded.
        if (failed.Count > 0)
        {
            logger.LogWarning(
                "Google connector: suspended {User} on connection {ConnectionId} but {FailedCount} licence(s) could not be released — the customer is still being billed for them.",
                externalUserIdOrEmail, connection.ConnectionId, failed.Count);
            return ConnectorActionResult.Fail(
                $"The Google account was suspended, but {failed.Count} licence(s) could not be released, so " +
                $"the customer is still being billed for them: {string.Join("; ", failed)}");
        }

        logger.LogInformation(
            "Google connector: suspended {User} on connection {ConnectionId} and released {ReleasedCount} licence(s).",
            externalUserIdOrEmail, connection.ConnectionId, released.Count);

        // Reached with nothing to release when the snapshot was empty and the scan found no rows
        // for this user.
        if (released.Count == 0)
        {
            return ConnectorActionResult.Ok("Google account suspended. It held no licences to release.");
        }

        return ConnectorActionResult.Ok(
            $"Google account suspended and {released.Count} licence(s) released ({string.Join(", ", released)}). " +
            SavingCaveat(connection));
    }

    // Falls back to a full directory scan only when the caller had nothing to
    // offer — a user synced for the first time, or from a provider that does
    // not record licences. Reading a whole tenant's assignment list to act on
    // one user would spend API quota on every firing.
    private async Task<IReadOnlyList<GoogleSku>> ResolveHeldLicencesAsync(
        GoogleApiClient client, ConnectorConnection connection, string userEmail,
        IReadOnlyList<string> knownSkus, CancellationToken ct)
    {
        // SKUs that do not parse are dropped silently. If none parse, the full scan below runs as
        // if no snapshot had been given.
        var fromSnapshot = knownSkus
            .Select(s => GoogleSku.TryParse(s, out var sku) ? (GoogleSku?)sku : null)
            .Where(s => s.HasValue)
            .Select(s => s!.Value)
            .Distinct()
            .ToList();

        if (fromSnapshot.Count > 0)
        {
            logger.LogDebug(
                "Google connector: using {Count} caller-supplied SKU(s) for {User} on connection {ConnectionId}.",
                fromSnapshot.Count, userEmail, connection.ConnectionId);
            return fromSnapshot;
        }

        logger.LogInformation(
            "Google connector: no synced licences known for {User} on connection {ConnectionId}; falling back to a full tenant licence scan. Run a connector sync to avoid this on future offboards.",
            userEmail, connection.ConnectionId);

        // Products that cannot be read are ignored, so licences held in them are not released.
        var (assignments, _) = await client.GetLicenseAssignmentsAsync(connection, ProductIds(connection), ct);
        return assignments
            .Where(a => a.UserEmail.Equals(userEmail, StringComparison.OrdinalIgnoreCase))
            .Select(a => new GoogleSku(a.ProductId, a.SkuId))
            .Distinct()
            .ToList();
    }

    public Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg,
        CancellationToken ct = default) =>
        DeprovisionUserAsync(connection, externalUserIdOrEmail, removal, [], ct);

    // Without a SKU snapshot this provider simply scans the tenant for the
    // user's licences.
    public async Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        ConnectorAccountRemoval removal,
        IReadOnlyList<string> knownSkus,
        CancellationToken ct = default)
    {
        if (GoogleSettingKeys.IsReadOnly(connection))
        {
            return ReadOnlyRefusal("offboard the Google account");
        }

        // Any removal other than Delete falls back to suspend-and-release, which is also the
        // default.
        if (removal != ConnectorAccountRemoval.DeleteAccount)
        {
            return await SuspendUserAsync(connection, externalUserIdOrEmail, knownSkus, ct);
        }

        // Read before the check because the delete path below needs it as well.
        var transferTarget = GoogleSettingKeys.TransferTarget(connection);
        if (!CanDeletePermanently(connection))
        {
            return ConnectorActionResult.Fail(
                "Refusing to delete the Google account: nobody is nominated to inherit this person's Drive " +
                "files, and Google destroys them along with the account. Set \"Transfer deleted users' " +
                "files to\" on the Google connection, or switch it to suspend and release licences instead.");
        }

        var client = Client();
        var notes = new List<string>();

        // An empty target here means the connection explicitly allows deletion without a transfer.
        if (transferTarget.Length > 0)
        {
            // Must complete BEFORE the delete. Once the account is gone the
            // files are destroyed and there is nothing to retrieve.
            var transfer = await client.TransferDriveContentAsync(connection, externalUserIdOrEmail, transferTarget, ct);
            if (!transfer.Success)
            {
                return ConnectorActionResult.Fail(
                    "The Google account was NOT deleted, because handing this person's Drive files to " +
                    $"'{transferTarget}' failed and deleting now would destroy them: {transfer.Message}");
            }
            notes.Add(transfer.Message);
        }

        var deleted = await client.DeleteUserAsync(connection, externalUserIdOrEmail, ct);
        if (!deleted.Success)
        {
            // notes is non-empty only when a transfer ran, which makes the hand-over the reason
            // for the wrapped message.
            return notes.Count > 0
                ? ConnectorActionResult.Fail(
                    "A Drive hand-over to '" + transferTarget + "' was queued, but the Google account could not " +
                    $"then be deleted: {deleted.Message}")
                : deleted;
        }

        notes.Add("Google account deleted.");
        return ConnectorActionResult.Ok(string.Join(" ", notes));
    }

    /// <summary>
    /// A fresh API client is made for every call, over the named HttpClient registered under Key.
    /// </summary>
    private GoogleApiClient Client() => new(httpClientFactory.CreateClient(Key), tokenService, options, logger);

    // Query every configured product, or only "Google-Apps" — the product
    // behind Business, Enterprise and Nonprofits — when the connection does
    // not include add-ons.
    private IEnumerable<string> ProductIds(ConnectorConnection connection) =>
        GoogleSettingKeys.IncludeAddOns(connection)
            ? options.Value.LicenseProductIds
            : ["Google-Apps"];

    /// <summary>
    /// Whether offboarding may permanently destroy this account's work.
    ///
    /// Deleting a Google user removes their Drive files and mail, so this is
    /// refused outright unless someone is named to inherit the person's files,
    /// or the customer has deliberately accepted the loss with
    /// <see cref="GoogleSettingKeys.AllowsDeleteWithoutTransfer"/>. Suspending
    /// and releasing licences instead keeps the data and stops the charge, so
    /// "suspend instead" is the right answer here rather than a weaker one.
    /// </summary>
    private static bool CanDeletePermanently(ConnectorConnection connection) =>
        GoogleSettingKeys.TransferTarget(connection).Length > 0 ||
        GoogleSettingKeys.AllowsDeleteWithoutTransfer(connection);

    /// <summary>
    /// Any plan not known to be flexible is treated as prepaid, so no saving is promised that the
    /// invoice may not show.
    /// </summary>
    private static string SavingCaveat(ConnectorConnection connection) =>
        GoogleSettingKeys.SeatsArePrepaid(connection)
            ? "This connection's billing plan is committed or unknown, so the seat is freed for reuse but " +
              "the customer's current bill does not change until renewal."
            : "On this connection's flexible billing plan, the released seat comes off the next invoice.";

    private static ConnectorActionResult ReadOnlyRefusal(string action) =>
        ConnectorActionResult.Fail(
            "This Google connection is marked as provisioned by another system, so TalleRex will not " +
            action + ". Change the account in whichever system owns it — or turn off " +
            "\"Accounts are provisioned by another system\" on the connection.");

    // Restores a suspended account. Returns null when it was not suspended or
    // could not be read.
    private static async Task<ConnectorActionResult?> RestoreIfSuspendedAsync(
        GoogleApiClient client, ConnectorConnection connection, string? userKey, CancellationToken ct)
    {
        GoogleUser? user;
        try
        {
            // The null-forgiving operator only silences the compiler. The key is passed on as is.
            user = await client.GetUserAsync(connection, userKey!, ct);
        }
        catch (GoogleApiException)
        {
            // If the account cannot be read the assignment will fail with the
            // real cause in its own message, which is more useful than a guess
            // about suspension.
            return null;
        }

        if (user is null || !user.Suspended)
        {
            return null;
        }

        // The suspended flag is only cleared after a read has confirmed it was set, so an active
        // account is never written to.
        return await client.SetSuspendedAsync(connection, userKey!, suspended: false, ct);
    }

    // Cryptographic source, not Random: this is the password a provisioned
    // account signs in with, and System.Random is predictable from its seed.
    // GetString draws n characters from an alphabet without skewing the
    // distribution.
    private static string GeneratePassword() =>
        System.Security.Cryptography.RandomNumberGenerator.GetString(
            "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789-_", 32);
}
