using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Google.Configuration;
using TalleRex.Connectors.Google.Services;

namespace TalleRex.Connectors.Google.Api;

/// <summary>
/// Client for Google's Admin SDK (Directory, Reports, Data Transfer), Enterprise License Manager,
/// Reseller, Drive and Cloud Identity REST APIs, acting as the connection's administrator through
/// the service account's domain-wide delegation.
///
/// Each call asks for a token carrying only the scopes of the API it uses, so a connection whose
/// administrator granted the core scopes alone still works for everything else.
/// </summary>
public sealed class GoogleApiClient(
    HttpClient httpClient,
    GoogleTokenService tokenService,
    IOptions<GoogleOptions> options,
    ILogger logger)
{
    public const string ScopeDirectoryUser = "https://www.googleapis.com/auth/admin.directory.user";
    public const string ScopeLicensing = "https://www.googleapis.com/auth/apps.licensing";
    public const string ScopeReportsUsage = "https://www.googleapis.com/auth/admin.reports.usage.readonly";
    public const string ScopeResellerRead = "https://www.googleapis.com/auth/apps.order.readonly";
    public const string ScopeDriveRead = "https://www.googleapis.com/auth/drive.readonly";
    public const string ScopeDataTransfer = "https://www.googleapis.com/auth/admin.datatransfer";
    public const string ScopeInboundSso = "https://www.googleapis.com/auth/cloud-identity.inboundsso";

    /// <summary>The customer alias Google resolves to the impersonated administrator's own tenant.</summary>
    private const string MyCustomer = "my_customer";

    private readonly GoogleOptions _options = options.Value;

    // Records --------------------------------------------------------------------------------------

    public sealed record GoogleUser(
        string Id,
        string PrimaryEmail,
        string? FirstName,
        string? LastName,
        bool Suspended,
        bool Archived,
        DateTime? LastLoginTime)
    {
        /// <summary>Account state as shown beside a licence row.</summary>
        public string Status => Archived ? "Archived" : Suspended ? "Suspended" : "Active";
    }

    public sealed record GoogleLicenseAssignment(string ProductId, string SkuId, string? SkuName, string UserEmail);

    public sealed record GoogleCustomerUsage(DateTime Date, long? TotalQuotaBytes, long? UsedQuotaBytes, long? NumUsers);

    public sealed record GoogleUserStorage(
        string Email, long? TotalBytes, long? DriveBytes, long? GmailBytes, long? PhotosBytes, DateTime AsOf);

    public sealed record GoogleSharedDrive(
        string Id,
        string Name,
        DateTime? CreatedTime,
        IReadOnlyList<string> OrganizerEmails,
        bool MembershipKnown,
        int MemberCount,
        int ActiveMemberCount)
    {
        /// <summary>Membership was read and the drive has no organizer or no active member left.</summary>
        public bool IsOrphaned => MembershipKnown && (OrganizerEmails.Count == 0 || ActiveMemberCount == 0);
    }

    public sealed record GoogleSsoProfile(
        string Name,
        string? DisplayName,
        string? EntityId,
        string? SignInUrl,
        IReadOnlyList<GoogleSsoCertificate> Certificates)
    {
        /// <summary>
        /// The credential sign-ins depend on: of those with an expiry, the one still valid that
        /// lapses first, else the one that lapsed last; else the first listed; null with none.
        /// </summary>
        public GoogleSsoCertificate? GoverningCertificate
        {
            get
            {
                var dated = Certificates.Where(c => c.NotAfter is not null).ToList();
                if (dated.Count == 0) return Certificates.FirstOrDefault();
                var now = DateTime.UtcNow;
                var valid = dated.Where(c => c.NotAfter > now).OrderBy(c => c.NotAfter).FirstOrDefault();
                return valid ?? dated.OrderByDescending(c => c.NotAfter).First();
            }
        }
    }

    public sealed record GoogleSsoAssignment(
        string Name, string? TargetOrgUnit, string? TargetGroup, string SsoMode, string? SsoProfileName)
    {
        public bool UsesSaml => SsoMode.Equals("SAML_SSO", StringComparison.OrdinalIgnoreCase);
        public bool BypassesSso => SsoMode.Equals("SSO_OFF", StringComparison.OrdinalIgnoreCase);
    }

    // Connection check -----------------------------------------------------------------------------

    /// <summary>Signs in as the administrator and reads the directory and the Workspace licences.</summary>
    public async Task<ConnectorActionResult> PingAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        try
        {
            var users = await GetUsersAsync(connection, ct);
            var (assignments, unreadable) = await GetLicenseAssignmentsAsync(connection, [GoogleSkuCatalog.WorkspaceProductId], ct);
            if (unreadable.Count > 0)
            {
                return ConnectorActionResult.Fail(
                    $"Signed in to Google as '{Admin(connection)}' and read {users.Count} user(s), but the licences " +
                    $"could not be read. Add the {ScopeLicensing} scope to the service account's domain-wide delegation.");
            }

            return ConnectorActionResult.Ok(
                $"Google Workspace connection succeeded as '{Admin(connection)}': {users.Count} user(s) and " +
                $"{assignments.Count} Workspace licence assignment(s) readable.");
        }
        catch (GoogleApiException ex)
        {
            return ConnectorActionResult.Fail(ex.Message);
        }
    }

    // Directory ------------------------------------------------------------------------------------

    /// <summary>Every user of the tenant, across pages.</summary>
    public async Task<IReadOnlyList<GoogleUser>> GetUsersAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var url = $"{Directory()}/users?customer={MyCustomer}&maxResults={Math.Clamp(_options.PageSize, 1, 500)}&projection=basic";
        var result = new List<GoogleUser>();
        await foreach (var raw in ListAsync(connection, [ScopeDirectoryUser], url, "users", ct))
        {
            if (ParseUser(raw) is { } user)
                result.Add(user);
        }
        return result;
    }

    /// <summary>One user by primary email or id; null when Google does not know them.</summary>
    public async Task<GoogleUser?> GetUserAsync(ConnectorConnection connection, string userKey, CancellationToken ct = default)
    {
        var (status, body) = await SendAsync(connection, [ScopeDirectoryUser], HttpMethod.Get,
            $"{Directory()}/users/{Uri.EscapeDataString(userKey.Trim())}", null, ct);
        if (status == HttpStatusCode.NotFound)
            return null;
        if (!IsSuccess(status))
            throw new GoogleApiException($"Google user lookup failed ({(int)status}): {Describe(body)}");

        using var document = JsonDocument.Parse(body);
        return ParseUser(document.RootElement);
    }

    /// <summary>Creates the account in <paramref name="orgUnitPath"/>; the person sets their own password at first sign-in.</summary>
    public Task<ConnectorActionResult> CreateUserAsync(
        ConnectorConnection connection, string email, string? firstName, string? lastName,
        string password, string orgUnitPath, CancellationToken ct = default)
    {
        var local = email.Split('@')[0];
        var payload = new Dictionary<string, object?>
        {
            ["primaryEmail"] = email,
            // Google requires both names, so the address's local part stands in for a missing one.
            ["name"] = new Dictionary<string, string>
            {
                ["givenName"] = string.IsNullOrWhiteSpace(firstName) ? local : firstName.Trim(),
                ["familyName"] = string.IsNullOrWhiteSpace(lastName) ? local : lastName.Trim(),
            },
            ["password"] = password,
            ["changePasswordAtNextLogin"] = true,
            ["orgUnitPath"] = orgUnitPath,
        };
        return ExecuteAsync(connection, [ScopeDirectoryUser], HttpMethod.Post, $"{Directory()}/users",
            JsonSerializer.Serialize(payload), $"Google account {email} created in {orgUnitPath}.", email, ct);
    }

    public Task<ConnectorActionResult> SetSuspendedAsync(
        ConnectorConnection connection, string userKey, bool suspended, CancellationToken ct = default) =>
        ExecuteAsync(connection, [ScopeDirectoryUser], HttpMethod.Patch,
            $"{Directory()}/users/{Uri.EscapeDataString(userKey.Trim())}",
            JsonSerializer.Serialize(new Dictionary<string, bool> { ["suspended"] = suspended }),
            suspended ? "Google account suspended." : "Google account restored.", userKey, ct);

    public Task<ConnectorActionResult> DeleteUserAsync(ConnectorConnection connection, string userKey, CancellationToken ct = default) =>
        ExecuteAsync(connection, [ScopeDirectoryUser], HttpMethod.Delete,
            $"{Directory()}/users/{Uri.EscapeDataString(userKey.Trim())}", null, "Google account deleted.", userKey, ct);

    // Licensing ------------------------------------------------------------------------------------

    /// <summary>
    /// Every licence assignment of the given products. A product Google refuses to list is named in
    /// <c>Unreadable</c> rather than failing the rest.
    /// </summary>
    public async Task<(IReadOnlyList<GoogleLicenseAssignment> Assignments, IReadOnlyList<string> Unreadable)> GetLicenseAssignmentsAsync(
        ConnectorConnection connection, IEnumerable<string> productIds, CancellationToken ct = default)
    {
        var customer = Customer(connection);
        var assignments = new List<GoogleLicenseAssignment>();
        var unreadable = new List<string>();

        foreach (var productId in productIds.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            var url = $"{Licensing()}/product/{Uri.EscapeDataString(productId)}/users" +
                      $"?customerId={Uri.EscapeDataString(customer)}&maxResults=1000";
            var rows = new List<GoogleLicenseAssignment>();
            try
            {
                await foreach (var raw in ListAsync(connection, [ScopeLicensing], url, "items", ct))
                {
                    var skuId = GetString(raw, "skuId");
                    var user = GetString(raw, "userId");
                    if (string.IsNullOrEmpty(skuId) || string.IsNullOrEmpty(user)) continue;
                    rows.Add(new GoogleLicenseAssignment(GetString(raw, "productId") ?? productId, skuId,
                        GetString(raw, "skuName"), user));
                }
            }
            catch (GoogleApiException ex)
            {
                logger.LogWarning("Google licences of product {ProductId} unreadable: {Message}", productId, ex.Message);
                unreadable.Add(productId);
                continue;
            }
            assignments.AddRange(rows);
        }

        return (assignments, unreadable);
    }

    public Task<ConnectorActionResult> AssignLicenseAsync(
        ConnectorConnection connection, string productId, string skuId, string userKey, CancellationToken ct = default) =>
        ExecuteAsync(connection, [ScopeLicensing], HttpMethod.Post,
            $"{Licensing()}/product/{Uri.EscapeDataString(productId)}/sku/{Uri.EscapeDataString(skuId)}/user",
            JsonSerializer.Serialize(new Dictionary<string, string> { ["userId"] = userKey.Trim() }),
            $"{GoogleSkuCatalog.DisplayName(productId, skuId, null)} assigned.", userKey, ct);

    public Task<ConnectorActionResult> RevokeLicenseAsync(
        ConnectorConnection connection, string productId, string skuId, string userKey, CancellationToken ct = default) =>
        ExecuteAsync(connection, [ScopeLicensing], HttpMethod.Delete,
            $"{Licensing()}/product/{Uri.EscapeDataString(productId)}/sku/{Uri.EscapeDataString(skuId)}/user/{Uri.EscapeDataString(userKey.Trim())}",
            null, $"{GoogleSkuCatalog.DisplayName(productId, skuId, null)} released.", userKey, ct);

    /// <summary>
    /// Purchased seats per SKU from the Reseller API, keyed like <see cref="GoogleSku.ToString"/>.
    /// Empty where the tenant is not bought through a reseller the service account can read.
    /// </summary>
    public async Task<IReadOnlyDictionary<string, int>> TryGetPurchasedSeatsAsync(
        ConnectorConnection connection, CancellationToken ct = default)
    {
        var result = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        var url = $"{_options.ResellerBaseUrl.TrimEnd('/')}/apps/reseller/v1/customers/" +
                  $"{Uri.EscapeDataString(Customer(connection))}/subscriptions";
        try
        {
            await foreach (var raw in ListAsync(connection, [ScopeResellerRead], url, "subscriptions", ct))
            {
                var skuId = GetString(raw, "skuId");
                if (string.IsNullOrEmpty(skuId) || !raw.TryGetProperty("seats", out var seats)) continue;
                // A committed plan states its seats; a flexible plan only its maximum.
                if ((GetLong(seats, "numberOfSeats") ?? GetLong(seats, "maximumNumberOfSeats")) is not { } count) continue;

                var key = new GoogleSku(GoogleSkuCatalog.WorkspaceProductId, skuId).ToString();
                result[key] = result.GetValueOrDefault(key) + (int)count;
            }
        }
        catch (GoogleApiException ex)
        {
            logger.LogDebug("Google reseller subscriptions unreadable: {Message}", ex.Message);
            return new Dictionary<string, int>();
        }
        return result;
    }

    // Reports --------------------------------------------------------------------------------------

    /// <summary>
    /// The tenant's pooled storage on the most recent day Google has settled within the lookback
    /// window; null where no day is.
    /// </summary>
    public async Task<GoogleCustomerUsage?> GetCustomerUsageAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        foreach (var day in ReportDays())
        {
            var url = $"{Reports()}/usage/dates/{day:yyyy-MM-dd}" +
                      "?parameters=accounts:total_quota_in_mb,accounts:used_quota_in_mb,accounts:num_users";
            var (status, body) = await SendAsync(connection, [ScopeReportsUsage], HttpMethod.Get, url, null, ct);
            // Google answers a day it has not settled yet with 400 "Data for dates later than ... is not yet available".
            if (status == HttpStatusCode.BadRequest && body.Contains("not yet available", StringComparison.OrdinalIgnoreCase))
                continue;
            if (!IsSuccess(status))
                throw new GoogleApiException($"Google customer usage report failed ({(int)status}): {Describe(body)}");

            using var document = JsonDocument.Parse(body);
            if (!document.RootElement.TryGetProperty("usageReports", out var reports) ||
                reports.ValueKind != JsonValueKind.Array || reports.GetArrayLength() == 0)
                continue;

            var values = Parameters(reports[0]);
            return new GoogleCustomerUsage(day,
                Megabytes(values, "accounts:total_quota_in_mb"),
                Megabytes(values, "accounts:used_quota_in_mb"),
                values.GetValueOrDefault("accounts:num_users"));
        }
        return null;
    }

    /// <summary>Each user's storage on the most recent settled day; empty where no day is.</summary>
    public async Task<IReadOnlyList<GoogleUserStorage>> GetUserStorageAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        foreach (var day in ReportDays())
        {
            var url = $"{Reports()}/usage/users/all/dates/{day:yyyy-MM-dd}" +
                      "?parameters=accounts:used_quota_in_mb,accounts:drive_used_quota_in_mb," +
                      "accounts:gmail_used_quota_in_mb,accounts:gplus_photos_used_quota_in_mb&maxResults=1000";
            var result = new List<GoogleUserStorage>();
            try
            {
                await foreach (var raw in ListAsync(connection, [ScopeReportsUsage], url, "usageReports", ct))
                {
                    if (!raw.TryGetProperty("entity", out var entity) || GetString(entity, "userEmail") is not { Length: > 0 } email)
                        continue;
                    var values = Parameters(raw);
                    result.Add(new GoogleUserStorage(email,
                        Megabytes(values, "accounts:used_quota_in_mb"),
                        Megabytes(values, "accounts:drive_used_quota_in_mb"),
                        Megabytes(values, "accounts:gmail_used_quota_in_mb"),
                        Megabytes(values, "accounts:gplus_photos_used_quota_in_mb"),
                        day));
                }
            }
            catch (GoogleApiException ex) when (ex.Message.Contains("not yet available", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }
            if (result.Count > 0)
                return result;
        }
        return [];
    }

    // Drive ----------------------------------------------------------------------------------------

    /// <summary>
    /// Every shared drive of the tenant, with its organizers and member counts where its
    /// permissions can be read.
    /// </summary>
    public async Task<IReadOnlyList<GoogleSharedDrive>> GetSharedDrivesAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var drives = new List<(string Id, string Name, DateTime? Created)>();
        var url = $"{Drive()}/drives?useDomainAdminAccess=true&pageSize=100&fields=nextPageToken,drives(id,name,createdTime)";
        await foreach (var raw in ListAsync(connection, [ScopeDriveRead], url, "drives", ct))
        {
            if (GetString(raw, "id") is { Length: > 0 } id)
                drives.Add((id, GetString(raw, "name") ?? id, GetDate(raw, "createdTime")));
        }

        var result = new List<GoogleSharedDrive>(drives.Count);
        foreach (var (id, name, created) in drives)
        {
            var organizers = new List<string>();
            int members = 0, active = 0;
            var known = true;
            try
            {
                var permissions = $"{Drive()}/files/{Uri.EscapeDataString(id)}/permissions?supportsAllDrives=true" +
                                  "&useDomainAdminAccess=true&pageSize=100&fields=nextPageToken,permissions(emailAddress,role,type,deleted)";
                await foreach (var permission in ListAsync(connection, [ScopeDriveRead], permissions, "permissions", ct))
                {
                    members++;
                    var deleted = permission.TryGetProperty("deleted", out var d) && d.ValueKind == JsonValueKind.True;
                    if (!deleted) active++;
                    if (!deleted && GetString(permission, "role") == "organizer" &&
                        GetString(permission, "emailAddress") is { Length: > 0 } email)
                        organizers.Add(email);
                }
            }
            catch (GoogleApiException)
            {
                known = false;
            }
            result.Add(new GoogleSharedDrive(id, name, created, organizers, known, members, active));
        }
        return result;
    }

    /// <summary>
    /// Hands every Drive file of <paramref name="fromUser"/> to <paramref name="toUser"/> through
    /// the Data Transfer API. The transfer is queued; Google completes it in the background.
    /// </summary>
    public async Task<ConnectorActionResult> TransferDriveContentAsync(
        ConnectorConnection connection, string fromUser, string toUser, CancellationToken ct = default)
    {
        var from = await GetUserAsync(connection, fromUser, ct);
        var to = await GetUserAsync(connection, toUser, ct);
        if (from is null)
            return ConnectorActionResult.Fail($"'{fromUser}' is not a user of this Google tenant.");
        if (to is null || to.Suspended)
            return ConnectorActionResult.Fail($"The file recipient '{toUser}' is not an active user of this Google tenant.");

        string? driveAppId = null;
        await foreach (var app in ListAsync(connection, [ScopeDataTransfer],
                           $"{DataTransfer()}/applications?customerId={MyCustomer}", "applications", ct))
        {
            if ((GetString(app, "name") ?? string.Empty).StartsWith("Drive", StringComparison.OrdinalIgnoreCase))
            {
                driveAppId = app.TryGetProperty("id", out var id) ? id.ToString() : null;
                break;
            }
        }
        if (driveAppId is null)
            return ConnectorActionResult.Fail("Google's Data Transfer API does not list the Drive application for this tenant.");

        var payload = new Dictionary<string, object>
        {
            ["oldOwnerUserId"] = from.Id,
            ["newOwnerUserId"] = to.Id,
            ["applicationDataTransfers"] = new[]
            {
                new Dictionary<string, object>
                {
                    ["applicationId"] = driveAppId,
                    ["applicationTransferParams"] = new[]
                    {
                        new Dictionary<string, object> { ["key"] = "PRIVACY_LEVEL", ["value"] = new[] { "PRIVATE", "SHARED" } }
                    }
                }
            }
        };
        return await ExecuteAsync(connection, [ScopeDataTransfer], HttpMethod.Post, $"{DataTransfer()}/transfers",
            JsonSerializer.Serialize(payload), $"Drive files of {from.PrimaryEmail} are being transferred to {to.PrimaryEmail}.",
            from.PrimaryEmail, ct);
    }

    // Cloud Identity inbound SSO -------------------------------------------------------------------

    public async Task<IReadOnlyList<GoogleSsoProfile>> GetSsoProfilesAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var profiles = new List<GoogleSsoProfile>();
        var url = $"{CloudIdentity()}/inboundSamlSsoProfiles?filter={Uri.EscapeDataString(CustomerFilter(connection))}";
        await foreach (var raw in ListAsync(connection, [ScopeInboundSso], url, "inboundSamlSsoProfiles", ct))
        {
            if (GetString(raw, "name") is not { Length: > 0 } name) continue;
            raw.TryGetProperty("idpConfig", out var idp);

            var certificates = new List<GoogleSsoCertificate>();
            await foreach (var credential in ListAsync(connection, [ScopeInboundSso],
                               $"{CloudIdentity()}/{name}/idpCredentials", "idpCredentials", ct))
            {
                if (GetString(credential, "name") is { Length: > 0 } credentialName)
                    certificates.Add(new GoogleSsoCertificate(credentialName, null, null, null,
                        GetDate(credential, "updateTime"), null));
            }

            profiles.Add(new GoogleSsoProfile(name, GetString(raw, "displayName"),
                idp.ValueKind == JsonValueKind.Object ? GetString(idp, "entityId") : null,
                idp.ValueKind == JsonValueKind.Object ? GetString(idp, "singleSignOnServiceUri") : null,
                certificates));
        }
        return profiles;
    }

    public async Task<IReadOnlyList<GoogleSsoAssignment>> GetSsoAssignmentsAsync(ConnectorConnection connection, CancellationToken ct = default)
    {
        var result = new List<GoogleSsoAssignment>();
        var url = $"{CloudIdentity()}/inboundSsoAssignments?filter={Uri.EscapeDataString(CustomerFilter(connection))}";
        await foreach (var raw in ListAsync(connection, [ScopeInboundSso], url, "inboundSsoAssignments", ct))
        {
            string? profile = raw.TryGetProperty("samlSsoInfo", out var saml) && saml.ValueKind == JsonValueKind.Object
                ? GetString(saml, "inboundSamlSsoProfile")
                : null;
            result.Add(new GoogleSsoAssignment(GetString(raw, "name") ?? string.Empty,
                GetString(raw, "targetOrgUnit"), GetString(raw, "targetGroup"),
                GetString(raw, "ssoMode") ?? string.Empty, profile));
        }
        return result;
    }

    /// <summary>Creates an inbound SAML SSO profile for the customer; it still has to be assigned in the Admin console.</summary>
    public Task<ConnectorActionResult> CreateSsoProfileAsync(
        ConnectorConnection connection, string tenant, string displayName, string identityProviderEntityId,
        string signInUrl, string? signOutUrl, CancellationToken ct = default)
    {
        var idp = new Dictionary<string, string>
        {
            ["entityId"] = identityProviderEntityId,
            ["singleSignOnServiceUri"] = signInUrl,
        };
        if (!string.IsNullOrWhiteSpace(signOutUrl))
            idp["logoutRedirectUri"] = signOutUrl;

        var payload = new Dictionary<string, object>
        {
            ["customer"] = "customers/" + tenant,
            ["displayName"] = displayName,
            ["idpConfig"] = idp,
        };
        return ExecuteAsync(connection, [ScopeInboundSso], HttpMethod.Post, $"{CloudIdentity()}/inboundSamlSsoProfiles",
            JsonSerializer.Serialize(payload),
            $"SAML SSO profile '{displayName}' created. Upload the identity provider's signing certificate and assign " +
            "the profile to organizational units in the Admin console under Security, Set up single sign-on.", null, ct);
    }

    // Transport ------------------------------------------------------------------------------------

    private string Directory() => _options.DirectoryBaseUrl.TrimEnd('/') + "/admin/directory/v1";
    private string Licensing() => _options.LicensingBaseUrl.TrimEnd('/') + "/apps/licensing/v1";
    private string Reports() => _options.ReportsBaseUrl.TrimEnd('/') + "/admin/reports/v1";
    private string DataTransfer() => _options.DataTransferBaseUrl.TrimEnd('/') + "/admin/datatransfer/v1";
    private string Drive() => _options.DriveBaseUrl.TrimEnd('/') + "/drive/v3";
    private string CloudIdentity() => _options.CloudIdentityBaseUrl.TrimEnd('/') + "/v1";

    /// <summary>The tenant's primary domain where set, else the administrator's own tenant.</summary>
    private static string Customer(ConnectorConnection connection) =>
        string.IsNullOrWhiteSpace(connection.ExternalOrgId) ? MyCustomer : connection.ExternalOrgId.Trim();

    private static string CustomerFilter(ConnectorConnection connection) => $"customer==\"customers/{MyCustomer}\"";

    private static string Admin(ConnectorConnection connection) => connection.Secret(GoogleSecretKeys.AdminEmail).Trim();

    /// <summary>Days of the report lookback, most recent first, starting yesterday (today never settles).</summary>
    private IEnumerable<DateTime> ReportDays()
    {
        var today = DateTime.UtcNow.Date;
        for (var back = 1; back <= Math.Max(1, _options.ReportsLookbackDays); back++)
            yield return today.AddDays(-back);
    }

    private async Task<GoogleAccessToken> TokenAsync(
        ConnectorConnection connection, IReadOnlyList<string> scopes, bool forceRefresh, CancellationToken ct)
    {
        var account = connection.Secret(GoogleSecretKeys.ServiceAccountEmail).Trim();
        var key = connection.Secret(GoogleSecretKeys.PrivateKey);
        var admin = Admin(connection);
        if (account.Length == 0 || key.Trim().Length == 0 || admin.Length == 0)
        {
            throw new GoogleApiException(
                "Google connection is missing credentials (service account email " +
                $"{(account.Length == 0 ? "MISSING" : "present")}, private key " +
                $"{(key.Trim().Length == 0 ? "MISSING" : "present")}, administrator to act as " +
                $"{(admin.Length == 0 ? "MISSING" : "present")}).");
        }

        var clientId = connection.Secret(GoogleSecretKeys.ClientId).Trim();
        return await tokenService.GetAccessTokenAsync(account, key, admin, scopes, forceRefresh,
            clientId.Length > 0 ? clientId : null, ct);
    }

    /// <summary>Sends once; on 401 drops the cached token and retries once with a fresh one.</summary>
    private async Task<(HttpStatusCode Status, string Body)> SendAsync(
        ConnectorConnection connection, IReadOnlyList<string> scopes, HttpMethod method, string url, string? body,
        CancellationToken ct)
    {
        var token = await TokenAsync(connection, scopes, forceRefresh: false, ct);
        var (status, text) = await SendOnceAsync(method, url, body, token, ct);
        if (status != HttpStatusCode.Unauthorized)
            return (status, text);

        tokenService.Invalidate(connection.Secret(GoogleSecretKeys.ServiceAccountEmail).Trim());
        token = await TokenAsync(connection, scopes, forceRefresh: true, ct);
        return await SendOnceAsync(method, url, body, token, ct);
    }

    private async Task<(HttpStatusCode Status, string Body)> SendOnceAsync(
        HttpMethod method, string url, string? body, GoogleAccessToken token, CancellationToken ct)
    {
        using var request = new HttpRequestMessage(method, url);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        if (body is not null)
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");

        using var response = await httpClient.SendAsync(request, ct);
        return (response.StatusCode, await response.Content.ReadAsStringAsync(ct));
    }

    /// <summary>A write whose outcome is the HTTP status alone.</summary>
    private async Task<ConnectorActionResult> ExecuteAsync(
        ConnectorConnection connection, IReadOnlyList<string> scopes, HttpMethod method, string url, string? body,
        string successMessage, string? externalUserId, CancellationToken ct)
    {
        var (status, text) = await SendAsync(connection, scopes, method, url, body, ct);
        return IsSuccess(status)
            ? ConnectorActionResult.Ok(successMessage, externalUserId)
            : ConnectorActionResult.Fail($"Google rejected the request ({(int)status}): {Describe(text)}");
    }

    /// <summary>Pages a list endpoint by <c>nextPageToken</c>, up to the configured page cap.</summary>
    private async IAsyncEnumerable<JsonElement> ListAsync(
        ConnectorConnection connection, IReadOnlyList<string> scopes, string url, string arrayProperty,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct)
    {
        string? pageToken = null;
        var pages = 0;
        do
        {
            var pageUrl = pageToken is null
                ? url
                : url + (url.Contains('?') ? "&" : "?") + "pageToken=" + Uri.EscapeDataString(pageToken);
            var (status, body) = await SendAsync(connection, scopes, HttpMethod.Get, pageUrl, null, ct);
            if (!IsSuccess(status))
                throw new GoogleApiException($"Google request {Path(url)} failed ({(int)status}): {Describe(body)}");

            var rows = new List<JsonElement>();
            using (var document = JsonDocument.Parse(body))
            {
                var root = document.RootElement;
                if (root.TryGetProperty(arrayProperty, out var items) && items.ValueKind == JsonValueKind.Array)
                    rows.AddRange(items.EnumerateArray().Select(i => i.Clone()));
                pageToken = GetString(root, "nextPageToken");
            }

            foreach (var row in rows)
                yield return row;
        }
        while (!string.IsNullOrEmpty(pageToken) && ++pages < _options.MaxPages);
    }

    // JSON helpers ---------------------------------------------------------------------------------

    private static GoogleUser? ParseUser(JsonElement raw)
    {
        var email = GetString(raw, "primaryEmail");
        if (string.IsNullOrEmpty(email)) return null;
        raw.TryGetProperty("name", out var name);
        var lastLogin = GetDate(raw, "lastLoginTime");
        return new GoogleUser(
            GetString(raw, "id") ?? string.Empty,
            email,
            name.ValueKind == JsonValueKind.Object ? GetString(name, "givenName") : null,
            name.ValueKind == JsonValueKind.Object ? GetString(name, "familyName") : null,
            raw.TryGetProperty("suspended", out var s) && s.ValueKind == JsonValueKind.True,
            raw.TryGetProperty("archived", out var a) && a.ValueKind == JsonValueKind.True,
            // Google reports "never signed in" as the Unix epoch.
            lastLogin is { Year: > 1970 } ? lastLogin : null);
    }

    /// <summary>A report's integer parameters by name.</summary>
    private static Dictionary<string, long> Parameters(JsonElement report)
    {
        var values = new Dictionary<string, long>(StringComparer.Ordinal);
        if (!report.TryGetProperty("parameters", out var parameters) || parameters.ValueKind != JsonValueKind.Array)
            return values;
        foreach (var parameter in parameters.EnumerateArray())
        {
            if (GetString(parameter, "name") is { } name && GetLong(parameter, "intValue") is { } value)
                values[name] = value;
        }
        return values;
    }

    private static long? Megabytes(Dictionary<string, long> values, string name) =>
        values.TryGetValue(name, out var mb) ? mb * 1024L * 1024L : null;

    private static string? GetString(JsonElement element, string property) =>
        element.TryGetProperty(property, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

    /// <summary>Google sends 64-bit integers as JSON strings; numbers are accepted too.</summary>
    private static long? GetLong(JsonElement element, string property)
    {
        if (!element.TryGetProperty(property, out var value)) return null;
        return value.ValueKind switch
        {
            JsonValueKind.Number when value.TryGetInt64(out var number) => number,
            JsonValueKind.String when long.TryParse(value.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) => parsed,
            _ => null
        };
    }

    private static DateTime? GetDate(JsonElement element, string property) =>
        GetString(element, property) is { Length: > 0 } text &&
        DateTime.TryParse(text, CultureInfo.InvariantCulture,
            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var parsed)
            ? parsed
            : null;

    private static bool IsSuccess(HttpStatusCode status) => (int)status is >= 200 and < 300;

    private static string Path(string url) => url.Split('?')[0];

    /// <summary>The message of a Google error body, or the body itself, truncated.</summary>
    private static string Describe(string body)
    {
        if (string.IsNullOrWhiteSpace(body)) return "(empty response)";
        try
        {
            using var document = JsonDocument.Parse(body);
            if (document.RootElement.TryGetProperty("error", out var error))
            {
                if (error.ValueKind == JsonValueKind.Object && GetString(error, "message") is { } message)
                    return message;
                if (error.ValueKind == JsonValueKind.String)
                    return error.GetString()!;
            }
        }
        catch (JsonException)
        {
        }
        return body.Length > 500 ? body[..500] + "…" : body;
    }
}
