using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.DocuSign.Configuration;
using TalleRex.Connectors.DocuSign.Services;
using Microsoft.Extensions.Options;

namespace TalleRex.Connectors.DocuSign.Api
{
    /// <summary>
    /// Thin client for the DocuSign eSignature REST API.
    ///
    /// The two things many attempts stumble over are:
    ///
    /// 1. DocuSign cloud hosts are regional, and calling <c>/oauth/userinfo</c> or a
    ///    <c>/restapi/v2.1/accounts/{id}</c> path against the wrong host fails with a
    ///    bare 401 or 404 that says nothing about the region. The host is discovered,
    ///    never assumed — see <see cref="DocuSignAccountContextService"/>.
    ///
    /// 2. DocuSign answers a request it cannot authenticate with an HTTP error whose
    ///    body says <c>{"error":"consent_required"}</c>. Until the administrator
    ///    approves the integration key every call is rejected. The consent link is
    ///    built from the connection's own address — see
    ///    <see cref="DocuSignTokenService.BuildConsentUrl"/> and the connection
    ///    callback route — so the administrator signs in once through DocuSign and is
    ///    returned to this connection with the result.
    ///
    /// Raw JSON is parsed rather than bound to fixed models: DocuSign's user and
    /// group payloads vary with the additional_info flag and gain optional fields
    /// regularly, and one missing optional property should not turn a whole page of
    /// users into a null assignment failure.
    /// </summary>
    public sealed class DocuSignApiClient
    {
        /// <summary>User statuses as DocuSign reports them.</summary>
        public const string StatusActivationSent = "ActivationSent";
        public const string StatusActivationRequired = "ActivationRequired";
        public const string StatusActive = "Active";
        public const string StatusClosed = "Closed";
        public const string StatusDisabled = "Disabled";

        /// <summary>User statuses that occupy a seat.</summary>
        private static readonly string[] SeatHoldingStatuses =
        {
            StatusActivationRequired,
            StatusActivationSent,
            StatusActive,
            StatusDisabled
        };

        /// <summary>
        /// DocuSign's own account-level seat and envelope figures for the current billing
        /// period, with null figures wherever a read failed.
        /// Kept apart from <see cref="PingAsync"/> because that operation catches
        /// <see cref="DocuSignApiException"/> into a failed <see cref="ConnectorActionResult"/>
        /// carrying nothing but its message.
        /// </summary>
        internal async Task<DocuSignBillingSnapshot> GetBillingAsync(
            ConnectorConnection connection, List<string>? diag = null, CancellationToken ct = default)
        {
            Auth auth = await AuthAsync(connection, null, false, ct);
            List<string> notes = new();

            // A refused, empty or unparseable settings read returns null rather than throwing. The
            // billing figures below then stay null, and the reason is added to notes.
            JsonElement? settings = await ReadJsonAsync(connection, auth,
                auth.AccountBase(_options.RestApiPath), diag, notes, "account summary", ct);

            string? planName = null;
            int? seatsAllowed = null;
            int? seatsInUse = null;
            int? envelopesAllowed = null;
            int? envelopesSent = null;
            DateTime? periodEnd = null;
            string currency = "USD";

            if (settings is { } account)
            {
                // These account fields are all returned by the account-settings endpoint itself.
                planName = GetString(account, "planName");
                seatsAllowed = GetInt(account, "seatsAllowed");
                seatsInUse = GetInt(account, "seatsInUse");
                envelopesAllowed = GetInt(account, "billingPeriodEnvelopesAllowed");
                envelopesSent = GetInt(account, "billingPeriodEnvelopesSent");
                periodEnd = GetDate(account, "billingPeriodEndDate");
                currency = GetString(account, "currencyCode") ?? currency;

                diag?.Add($"Plan '{planName ?? "(unnamed)"}': seats allowed {Show(seatsAllowed)}, " +
                          $"seats in use by DocuSign's own count {Show(seatsInUse)}.");
                // An allowance of 0 or a missing allowance is treated as "not reported", so no "0
                // sent of 0" line appears.
                diag?.Add(
                    envelopesAllowed is > 0
                        ? $"Envelope allowance for the current billing period: {Show(envelopesSent)} sent of {Show(envelopesAllowed)}" +
                          (periodEnd is { } end ? $", resetting {end:yyyy-MM-dd}." : ".")
                        : "This plan does not report an envelope allowance, so envelope consumption cannot be shown.");

                // Zero is treated the same as absent. The snapshot below likewise turns a 0 cap
                // into null, so the total seat count is unknown rather than zero.
                if (seatsAllowed is null or 0)
                {
                    notes.Add("DocuSign did not state a seat cap for this account (unlimited or " +
                              "reseller-managed plans report none), so the total seat count is " +
                              "shown as unknown and unused-seat figures are not available for " +
                              "this connection.");
                }
            }

            // The per-seat price lives on a separate resource, and reading it needs more
            // permission than reading the settings above does: an account that lets the
            // integration see the plan name and seat counts can still refuse the price.
            decimal? perSeatMonthly = null;
            JsonElement? plan = await ReadJsonAsync(connection, auth,
                auth.AccountBase(_options.RestApiPath) + "/billing_plan",
                diag, notes, "billing plan", ct);

            if (plan is { } billingPlan)
            {
                // The plan may come either wrapped in a billingPlan object or bare at the root.
                // The wrapper is used only when it is an object; otherwise the root is read
                // directly.
                JsonElement source = billingPlan.TryGetProperty("billingPlan", out JsonElement wrapped) &&
                                     wrapped.ValueKind is JsonValueKind.Object
                    ? wrapped
                    : billingPlan;

                // A currency on the billing plan overrides the one from the account settings. USD
                // remains only when neither read supplies one.
                currency = GetString(source, "currencyCode") ?? currency;

                decimal? price = GetDecimal(source, "perSeatPrice");
                string? cycle = GetString(source, "paymentCycle");
                perSeatMonthly = Normalise(price, cycle);

                // The price line is written only when a price was read, so a plan without one adds
                // no misleading "(not convertible)".
                if (diag is not null && price is not null)
                {
                    diag.Add($"Per-seat price {price.Value.ToString("0.##", CultureInfo.InvariantCulture)} " +
                             $"{currency} {(cycle is null ? "per unstated cycle" : $"per {cycle}")}, " +
                             $"which TalleRex records as " +
                             $"{perSeatMonthly?.ToString("0.##", CultureInfo.InvariantCulture) ?? "(not convertible)"} " +
                             $"{currency} per month.");
                }
            }

            return new DocuSignBillingSnapshot(
                planName,
                seatsAllowed is > 0 ? seatsAllowed : null,
                seatsInUse,
                envelopesAllowed,
                envelopesSent,
                periodEnd,
                perSeatMonthly,
                currency,
                notes);
        }

        /// <summary>
        /// One authenticated GET, read and parsed, with a visible outcome.  A 403 is the
        /// normal answer to an account settings report unless the integration user holds
        /// the account's billing permission — it is not a connection failure, so it is
        /// recorded and the caller carries on without that figure.
        /// </summary>
        private async Task<JsonElement?> ReadJsonAsync(
            ConnectorConnection connection, Auth auth, string url,
            List<string>? diag, List<string> notes, string what, CancellationToken ct)
        {
            using HttpResponseMessage response = await SendWithRetryAsync(
                _ => Build(HttpMethod.Get, url, _), connection, auth, diag, ct);

            string body = await response.Content.ReadAsStringAsync(ct);

            // 403 is checked before the general success test so it gets its own explanation. Every
            // non-success status, including 403, ends with a null result and never an exception.
            if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                string why = $"DocuSign refused to show the {what} to this integration (403). The " +
                             "impersonated administrator needs the account's billing permission " +
                             "before seat and price figures can be read; everything else on this " +
                             "connection is unaffected.";
                notes.Add(why);
                diag?.Add(why);
                return null;
            }

            if (!response.IsSuccessStatusCode)
            {
                string why = $"DocuSign could not return the {what} ({(int)response.StatusCode}): " +
                             $"{Describe(body)}";
                notes.Add(why);
                diag?.Add(why);
                return null;
            }

            // An empty 2xx body is reported rather than passed to JsonDocument.Parse, which would
            // throw on it.
            if (string.IsNullOrWhiteSpace(body))
            {
                string why = $"DocuSign returned an empty {what}.";
                notes.Add(why);
                diag?.Add(why);
                return null;
            }

            try
            {
                using JsonDocument document = JsonDocument.Parse(body);
                // Clone detaches the element from the pooled document buffer. Without it, the
                // returned element would refer to memory released when the using block ends.
                return document.RootElement.Clone();
            }
            catch (JsonException ex)
            {
                string why = $"DocuSign's {what} could not be read as JSON: {ex.Message}";
                notes.Add(why);
                diag?.Add(why);
                return null;
            }
        }

        /// <summary>
        /// Restate DocuSign's per-seat price as the monthly figure TalleRex keeps.
        ///
        /// DocuSign's charge is per seat, consumed or not, for a period its own
        /// <c>paymentCycle</c> field names, so the value returned here is the cost of
        /// one seat for one month.
        ///
        /// The divisors are the obvious ones (three months to a quarter, twelve months to a
        /// year).  An unrecognised cycle is reported as unconvertible rather than guessed.
        /// </summary>
        private static decimal? Normalise(decimal? price, string? paymentCycle)
        {
            // A zero per-seat price cannot be told apart on a summary from a price that
            // was never returned, so zero is reported as unknown.
            if (price is null or <= 0)
                return null;

            return (paymentCycle ?? string.Empty).Trim().ToLowerInvariant() switch
            {
                "monthly" or "month" => price.Value,
                "annually" or "annual" or "yearly" or "year" => Math.Round(price.Value / 12m, 2, MidpointRounding.AwayFromZero),
                "quarter" or "quarterly" => Math.Round(price.Value / 3m, 2, MidpointRounding.AwayFromZero),
                "" => price.Value,
                _ => null
            };
        }

        private static string Show(int? value) => value?.ToString(CultureInfo.InvariantCulture) ?? "(not reported)";

        private const string ErrorUserLacksMembership = "USER_LACKS_MEMBERSHIP";
        private const string ErrorUserNotFound = "USER_NOT_FOUND";

        private readonly HttpClient _http;
        private readonly DocuSignTokenService _tokens;
        private readonly DocuSignAccountContextService _contexts;
        private readonly DocuSignOptions _options;

        /// <summary>Rate-limit state from the most recent account response, as quoted back in DocuSign support cases.</summary>
        private string? _quota;

        public DocuSignApiClient(
            HttpClient httpClient,
            DocuSignTokenService tokenService,
            DocuSignAccountContextService contextService,
            IOptions<DocuSignOptions> options)
        {
            _http = httpClient;
            _tokens = tokenService;
            _contexts = contextService;
            _options = options.Value;
        }

        /// <summary>The resolved account context for a connection.</summary>
        internal async Task<DocuSignAccountContext> GetContextAsync(
            ConnectorConnection connection, CancellationToken ct = default)
            => (await AuthAsync(connection, null, false, ct)).Context;

        /// <summary>
        /// Verify the credentials end to end and list what the connection has permission to see:
        /// the granted scopes, the account being administered and — where a consent link has to
        /// be built — the connection's own address. Used by the Test Connection button.
        /// </summary>
        public async Task<ConnectorActionResult> PingAsync(ConnectorConnection connection, CancellationToken ct = default)
        {
            List<string> diag = new();
            try
            {
                // Forced so a consent granted since the last attempt is picked up on this run.
                Auth auth = await AuthAsync(connection, diag, true, ct);

                List<string> successes = new();
                List<string> failures = new();
                List<string> warnings = new();

                // Every probe is independent, so one refused figure — billing, profiles —
                // cannot mask the others or turn a perfectly usable connection into an error.
                await ProbeAsync("Users", async () =>
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    IReadOnlyList<DocuSignUser> users = await GetUsersAsync(connection, ct);
                    watch.Stop();

                    // IsSeatHolding and HoldsSeat differ. IsSeatHolding matches four named
                    // statuses, while HoldsSeat accepts anything that is not Closed. Statuses
                    // DocuSign adds later therefore count as seat-holding in one and not the
                    // other.
                    int seats = users.Count(u => IsSeatHolding(u.UserStatus));
                    int pending = users.Count(u => u.UserStatus.Equals(StatusActivationSent, StringComparison.OrdinalIgnoreCase)
                                                   || u.UserStatus.Equals(StatusActivationRequired, StringComparison.OrdinalIgnoreCase));
                    // Closed is counted as everything HoldsSeat rejects, which means only the
                    // Closed status. Any status outside the seat-holding list that is not Closed
                    // falls into neither the seats count nor this one. So seats + closed can be
                    // less than users.Count.
                    int closed = users.Count - users.Count(u => u.HoldsSeat);

                    diag.Add($"Users: {users.Count} readable in {watch.ElapsedMilliseconds}ms — " +
                             $"{seats} holding a seat, {pending} still awaiting activation, {closed} closed.");

                    string transferTarget = DocuSignSettingKeys.TransferTarget(connection);
                    // An empty transfer setting is checked separately, further down, together with
                    // the close-without-transfer flag.
                    if (transferTarget.Length > 0)
                    {
                        DocuSignUser? transferee = users.FirstOrDefault(u =>
                            u.Email.Equals(transferTarget, StringComparison.OrdinalIgnoreCase) ||
                            u.UserId.Equals(transferTarget, StringComparison.OrdinalIgnoreCase));

                        // Only a seat-holding match is accepted. A closed user with the right
                        // address still produces the warning.
                        if (transferee is { HoldsSeat: true })
                        {
                            diag.Add($"Configured envelope transfer recipient '{transferTarget}' is an active user on this DocuSign account.");
                        }
                        else
                        {
                            string why = $"the envelope transfer recipient '{transferTarget}' is " +
                                $"{(transferee is null ? "not a user on this DocuSign account" : "a closed user")}, so offboarding " +
                                "will refuse to close anyone until this setting names somebody who " +
                                "can receive their envelopes";
                            warnings.Add(Sentence(why));
                            diag.Add($"WARNING: {why}.");
                        }
                    }

                    if (pending > 0)
                    {
                        diag.Add($"{pending} user(s) are invited but have not accepted. They occupy seats and will " +
                                 "appear in the inventory as such.");
                    }
                    return $"{users.Count} user(s) readable.";
                }, successes, failures, warnings, diag,
                    "The impersonated user must be an administrator of this DocuSign account; " +
                    "a plain member can sign in but cannot list users.");

                await ProbeAsync("Permission profiles and groups", async () =>
                {
                    IReadOnlyList<DocuSignNamedItem> profiles = await GetPermissionProfilesAsync(connection, ct);
                    IReadOnlyList<DocuSignNamedItem> groups = await GetGroupsAsync(connection, ct);
                    diag.Add($"Permission profiles: {string.Join(", ", profiles.Select(p => $"{p.Name} ({p.Id})"))}");
                    diag.Add($"Groups: {string.Join(", ", groups.Select(g => $"{g.Name} ({g.Id})"))}");

                    // Configured names are resolved now because the alternative — discovering
                    // at the first real offboarding that a name matches nothing, after the
                    // user itself has been closed — is considerably worse.
                    string profile = DocuSignSettingKeys.PermissionProfile(connection);
                    // An empty profile setting becomes an empty list, so VerifyConfigured reports
                    // nothing for it.
                    VerifyConfigured(profile.Length > 0 ? new[] { profile } : Array.Empty<string>(),
                        profiles, "permission profile", diag, warnings);
                    VerifyConfigured(DocuSignSettingKeys.Groups(connection), groups, "group", diag, warnings);

                    return $"{profiles.Count} permission profile(s) and {groups.Count} group(s) readable.";
                }, successes, failures, warnings, diag,
                    "Reading profiles and groups is an account-administrator right; without it TalleRex can create users but not place them correctly.");

                await ProbeAsync("Billing (seat cap, envelope allowance, price)", async () =>
                {
                    DocuSignBillingSnapshot snapshot = await GetBillingAsync(connection, diag, ct);

                    // The billing probe fails only when notes exist and neither a seat cap nor a
                    // price was obtained. A price without a cap, or a cap without a price, still
                    // counts as readable.
                    if (snapshot.Notes.Count is > 0 && snapshot.SeatsAllowed is null && snapshot.PerSeatPriceMonthly is null)
                        throw new DocuSignApiException(string.Join(" ", snapshot.Notes));

                    return $"Plan '{snapshot.PlanName ?? "(unnamed)"}' readable" +
                           (snapshot.SeatsAllowed is { } cap ? $" ({cap} seat(s) purchased)." : ".");
                }, successes, failures, warnings, diag,
                    "Grant the impersonated administrator the account's billing permission in " +
                    "DocuSign if seat totals and cost are wanted.",
                    optional: true);

                // The quota reflects the last response seen by this client instance, which may
                // come from any of the probes above.
                string? quota = Quota;
                if (quota is { Length: > 0 })
                    diag.Add($"Account API quota: {quota}.");

                // This line is diagnostic only; no check on this connection depends on
                // organization membership.
                diag.Add(auth.Context.HasOrganization
                    ? $"This account belongs to DocuSign organization {auth.Context.OrganizationId}. Organization-level " +
                      "reads (single sign-on, reserved domains) become possible if the customer holds DocuSign Admin; " +
                      "TalleRex does not require it."
                    : "This account is not part of a DocuSign organization, so organization-level features are not " +
                      "available. Nothing else on this connection depends on them.");

                // A read-only connection is reported first, and it suppresses the transfer-target
                // warning, because offboarding never closes users there.
                if (DocuSignSettingKeys.IsReadOnly(connection))
                {
                    diag.Add("This connection is marked as externally provisioned: TalleRex will report on DocuSign " +
                             "but will not create, close or reactivate users.");
                }
                else if (DocuSignSettingKeys.TransferTarget(connection).Length == 0
                         && !DocuSignSettingKeys.CanCloseUsers(connection))
                {
                    warnings.Add(Sentence("no envelope transfer recipient is configured and closing without transfer is not allowed, " +
                        "so offboarding will refuse to close users until one of the two is set"));
                    diag.Add("NOTE: no envelope transfer recipient is configured and closing without transfer is not allowed, " +
                             "so offboarding will refuse to close users until one of the two is set.");
                }

                // Any non-optional probe failure turns the whole test into a Fail, even though the
                // sign-in itself worked.
                if (failures.Count > 0)
                {
                    return ConnectorActionResult
                        .Fail($"Signed in to DocuSign as '{auth.Context.UserEmail}' on account " +
                              $"'{auth.Context.AccountName}', but {failures.Count} of the things this connection " +
                              $"needs did not work: {string.Join("; ", failures)}" +
                              Warned(warnings))
                        .WithDiagnostics(diag);
                }

                return ConnectorActionResult
                    .Ok($"DocuSign connection succeeded as '{auth.Context.UserEmail}' on " +
                        $"{(DocuSignSettingKeys.IsDemo(connection) ? "DEVELOPER SANDBOX" : "PRODUCTION")} account " +
                        $"'{auth.Context.AccountName}' ({auth.Context.AccountId}). " +
                        $"{string.Join(" ", successes)}" +
                        Warned(warnings))
                    .WithDiagnostics(diag);
            }
            catch (DocuSignConsentRequiredException ex)
            {
                return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diag);
            }
            catch (DocuSignApiException ex)
            {
                return ConnectorActionResult.Fail(ex.Message).WithDiagnostics(diag);
            }
            catch (Exception ex)
            {
                diag.Add($"Request did not complete: {ex.GetType().Name}: {ex.Message}");
                return ConnectorActionResult
                    .Fail($"DocuSign connection failed before a response was received: {ex.Message}")
                    .WithDiagnostics(diag);
            }
        }

        /// <summary>
        /// Run one independent connection check, recording the outcome either way.
        /// <paramref name="optional"/> still records whether the figure was available, but
        /// a refusal there does not turn the connection gate red — those figures do not
        /// affect whether TalleRex can do its job.
        /// </summary>
        private static async Task ProbeAsync(
            string area, Func<Task<string>> probe,
            List<string> successes, List<string> failures, List<string> warnings, List<string> diag,
            string remedy, bool optional = false)
        {
            try
            {
                // The probe's return value becomes its entry in the success summary shown on the
                // connection.
                successes.Add(await probe());
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string why = $"{area}: {ex.Message}";
                diag.Add($"FAILED — {why} {remedy}");
                // An optional area that fails is reported only as a warning and never enters
                // failures. This means it cannot make the final result a Fail.
                if (optional)
                {
                    diag.Add($"'{area}' is optional — the connection still works without it, with reduced data.");
                    warnings.Add(Sentence(why));
                    return;
                }
                failures.Add(why);
            }
        }

        private static string Warned(List<string> warnings)
            => warnings.Count == 0
                ? string.Empty
                : $" {(warnings.Count == 1 ? "Warning" : $"Warnings ({warnings.Count})")}: {string.Join(" ", warnings)}";

        /// <summary>
        /// A full stop is added only when the text does not already end with '.', '!' or '?', so
        /// warnings joined together read as sentences.
        /// </summary>
        private static string Sentence(string text)
            => text.EndsWith('.') || text.EndsWith('!') || text.EndsWith('?') ? text : text + ".";

        /// <summary>
        /// Check each configured name against what the account actually holds, warning
        /// about any that do not match. Absent configuration is not an error (the connector
        /// falls back to the account's own defaults), so nothing is reported for it.
        /// </summary>
        private static void VerifyConfigured(
            IReadOnlyList<string> configured,
            IReadOnlyList<DocuSignNamedItem> available,
            string what,
            List<string> diag,
            List<string> warnings)
        {
            foreach (string name in configured)
            {
                // A configured value matches either an item name or an ID, ignoring case, so
                // administrators may enter either.
                if (available.Any(item =>
                        item.Name.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                        item.Id.Equals(name, StringComparison.OrdinalIgnoreCase)))
                {
                    diag.Add($"Configured {what} '{name}' exists in DocuSign.");
                    continue;
                }

                string why = $"the configured {what} '{name}' does not match anything in this DocuSign account, so new " +
                             "users will be created without it";
                warnings.Add(Sentence(why));
                diag.Add($"WARNING: {why}.");
            }
        }

        /// <summary>
        /// Resolve the access token and the account context for a connection.
        /// </summary>
        private async Task<Auth> AuthAsync(
            ConnectorConnection connection, List<string>? diag, bool forceRefresh, CancellationToken ct)
        {
            // None of these can be trusted to survive a paste untouched. An integration key
            // with a trailing space is not "wrong", it simply queries a different client,
            // and DocuSign's answer ("unknown client") does not hint at that — so the key
            // and user ID are stripped here for credentials saved with stray whitespace.
            string rawKey = connection.Secret("integrationKey") ?? string.Empty;
            string rawUser = connection.Secret("userId") ?? string.Empty;
            string privateKey = connection.Secret("privateKey") ?? string.Empty;

            // Only the key and the user ID are trimmed for use. The private key is trimmed only to
            // test for emptiness and is passed on with whatever whitespace it was stored with.
            string integrationKey = rawKey.Trim();
            string userId = rawUser.Trim();

            // All three presence checks run together, so the message reports every missing
            // credential at once instead of only the first.
            if (integrationKey.Length == 0 || userId.Length == 0 || privateKey.Trim().Length == 0)
            {
                throw new DocuSignApiException(
                    "DocuSign connection is missing credentials (integration key " +
                    $"{(integrationKey.Length == 0 ? "MISSING" : "present")}, impersonated user ID " +
                    $"{(userId.Length == 0 ? "MISSING" : "present")}, private key " +
                    $"{(privateKey.Trim().Length == 0 ? "MISSING" : "present")}).");
            }

            // The JWT's `sub` claim is the impersonated USER ID — the GUID DocuSign prints on
            // the user's profile — and nothing else. A bare host name or an email address
            // are all accepted by storage as ordinary strings; DocuSign then rejects the
            // whole request for lack of a claim it considers understandable. Refusing here
            // names the mistake, shows what is actually stored and says where the correct
            // value lives, instead of sending a request that cannot succeed.
            if (!Guid.TryParse(userId, out _))
            {
                throw new DocuSignApiException(
                    "The impersonated user ID stored on this connection is not a GUID: " +
                    $"'{Truncate(userId, 120)}'. DocuSign's JWT grant identifies the administrator by " +
                    "the User ID shown on their profile under Settings, Users — a value like " +
                    "'a1b2c3d4-5e6f-7890-abcd-ef1234567890'. An email address, an account ID, or " +
                    "text accidentally copied along with the field label will all be rejected by " +
                    "DocuSign without explanation, so the request is not sent.");
            }

            bool demo = DocuSignSettingKeys.IsDemo(connection);

            string authServer = _options.AuthServer(demo);

            // DocuSign's most common unexplained rejections all come down to one of these
            // values — the wrong environment's account-server, or a credential pointed at
            // the wrong environment entirely — so they are recorded whenever diagnostics
            // were asked for.
            diag?.Add($"Environment: {(demo ? "DEVELOPER SANDBOX (demo)" : "PRODUCTION")}; " +
                      $"account server '{authServer}'.");
            diag?.Add($"Credentials: integration key '{integrationKey}', impersonated user ID '{userId}', " +
                      $"private key {Fingerprint(privateKey)}.");

            // The lengths are compared after trimming to detect stripped whitespace. A value that
            // was entirely whitespace has already been refused above.
            if (rawKey.Length != integrationKey.Length || rawUser.Length != userId.Length)
            {
                diag?.Add("WARNING: stored credential values had surrounding whitespace and were trimmed " +
                          "— re-save them without leading/trailing spaces or newlines.");
            }

            DocuSignAccessToken token;
            try
            {
                token = await _tokens.GetAccessTokenAsync(
                    authServer, integrationKey, userId, privateKey, forceRefresh, ct);
            }
            catch (DocuSignConsentRequiredException ex)
            {
                // Give the administrator a single link to follow. It is built from the
                // connection's own address, so no redirect URI has to be remembered or typed in.
                throw new DocuSignConsentRequiredException(
                    ex.Message + " " + ConsentInstruction(connection, authServer, integrationKey));
            }

            diag?.Add($"DocuSign token acquired in {token.AcquireMs}ms (cached: {token.FromCache}), " +
                      $"expires {token.ExpiresAt:u}, " +
                      $"granted scopes '{string.Join(" ", token.GrantedScopes)}'.");

            // The context is resolved with the fresh token and the same forceRefresh. A forced run
            // therefore refreshes the resolved host and account as well as the token.
            DocuSignAccountContext context = await _contexts.ResolveAsync(
                connection, authServer, token.AccessToken, diag, forceRefresh, ct);

            return new Auth(authServer, integrationKey, userId, token, context);
        }

        /// <summary>
        /// The two steps the administrator has to take, in the order the failure itself
        /// imposes them: tell DocuSign this address is acceptable, then sign in through
        /// DocuSign so it can say yes. The address is shown between them because a missing
        /// redirect-URI entry otherwise reads as "consent failed" rather than a setup step.
        /// </summary>
        private string ConsentInstruction(ConnectorConnection connection, string authServer, string integrationKey)
        {
            string redirect = DocuSignSettingKeys.RedirectUri(connection);
            // With no portal address configured, no consent link can be built. The instruction
            // then names the setting to fill in instead of returning a link.
            if (redirect.Length == 0)
            {
                return "TalleRex cannot build the consent link because its own address is not " +
                       "configured. Set Portal URL under Settings, System Settings, Account Settings, " +
                       "then test this connection again and the exact link to open will appear here.";
            }

            // The state carries the connector name and the connection's OrgItemId, so the callback
            // can be routed back to this connection.
            string link = _tokens.BuildConsentUrl(authServer, integrationKey, redirect,
                ConnectorCallbackPaths.ConsentState("DocuSign", connection.OrgItemId));

            // The address is named for the administrator rather than left to be read out of
            // the link, because an address that is still unconfigured blocks consent.
            return "First add this address to the redirect URIs on the integration key in DocuSign " +
                   "(Settings, Apps and Keys), exactly as written: " + redirect + " — it is also shown " +
                   "on this connection for copying. Then open this link in a browser while signed in " +
                   "to DocuSign AS THAT ADMINISTRATOR, and approve — DocuSign returns you to this " +
                   "page with the result: " + link;
        }

        /// <summary>
        /// A fresh request for every delivery. <see cref="HttpRequestMessage"/> cannot be
        /// sent twice, and reusing one after a 401 would both resend its expired headers
        /// and leave the retried authorization header holding a token that is no longer
        /// the one in use.
        /// </summary>
        private static HttpRequestMessage Build(HttpMethod method, string url, Auth auth, string? body = null)
        {
            // Every call builds a new message, so each delivery carries the token of the Auth it
            // was given.
            HttpRequestMessage request = new(method, url);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", auth.Token.AccessToken);
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            if (body is not null)
            {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            }
            return request;
        }

        /// <summary>
        /// Send with one retry after dropping every cached fact about the account.
        ///
        /// Dropping the token alone is not enough: the token cache and the account-context
        /// cache are independent entries with independent expiries, so a moved host or a
        /// transplanted credential record survives a 401 that purged only the token and
        /// leads the retry straight back to the stale base URI. Both are therefore dropped
        /// here, together, before the single retry — but only for 401, and only once, so a
        /// genuine permission problem (403) or a consent failure inside
        /// <see cref="AuthAsync"/> is not repeated in a loop.
        /// </summary>
        private async Task<HttpResponseMessage> SendWithRetryAsync(
            Func<Auth, HttpRequestMessage> requestFactory,
            ConnectorConnection connection,
            Auth auth,
            List<string>? diag,
            CancellationToken ct)
        {
            using HttpRequestMessage first = requestFactory(auth);
            HttpResponseMessage response = await _http.SendAsync(first, ct);
            // Quota is captured on every response, including a 401, so the last rate-limit state
            // seen survives a failed attempt.
            CaptureQuota(response);

            if (response.StatusCode != HttpStatusCode.Unauthorized)
                return response;

            diag?.Add("First attempt returned 401; dropping the cached token and resolved address, then retrying once.");
            // The first response is disposed here because only the second one is returned. The
            // caller's using statement covers only the response it receives.
            response.Dispose();

            // Both caches are dropped before AuthAsync runs again with forceRefresh. The retry
            // then resolves a fresh token and a fresh base URI together, rather than one new value
            // paired with one stale one.
            _tokens.Invalidate(auth.AuthServer, auth.IntegrationKey, auth.UserId);
            _contexts.Invalidate(connection.ConnectionId);

            // Only a single retry is made. A second 401 is returned to the caller as-is, and a
            // consent exception thrown by this AuthAsync propagates without a further attempt.
            Auth refreshed = await AuthAsync(connection, diag, true, ct);
            using HttpRequestMessage retry = requestFactory(refreshed);
            // The factory rebuilds the request from refreshed, so the retried bearer token comes from
            // the new Auth. A url that a caller fixed from the first Auth is moved onto the refreshed
            // base URI here.
            string staleBase = auth.AccountBase(_options.RestApiPath);
            if (retry.RequestUri!.OriginalString.StartsWith(staleBase, StringComparison.Ordinal))
                retry.RequestUri = new Uri(refreshed.AccountBase(_options.RestApiPath) + retry.RequestUri.OriginalString[staleBase.Length..]);
            HttpResponseMessage again = await _http.SendAsync(retry, ct);
            CaptureQuota(again);
            return again;
        }

        /// <summary>
        /// Record DocuSign's rate-limit headers from an account response.
        ///
        /// These arrive on account-scoped replies rather than being fetched with a
        /// dedicated call, and they are what is needed when a sync is throttled or
        /// looks stalled — so the last pair seen is kept and quoted back with API errors.
        /// </summary>
        private void CaptureQuota(HttpResponseMessage response)
        {
            string? limit = Header(response, "X-RateLimit-Limit");
            string? remaining = Header(response, "X-RateLimit-Remaining");
            // A response that carries neither limit header leaves the previous quota text in
            // place. It is not cleared.
            if (limit is null && remaining is null) return;

            string? reset = Header(response, "X-RateLimit-Reset");
            string? burstLimit = Header(response, "X-BurstLimit-Limit");
            string? burstRemaining = Header(response, "X-BurstLimit-Remaining");

            System.Text.StringBuilder text = new System.Text.StringBuilder()
                .Append(remaining ?? "?").Append(" of ").Append(limit ?? "?").Append(" request(s) left this hour");

            // The reset header is read as Unix epoch seconds and shown in UTC "u" format. A
            // non-numeric value leaves the reset out of the text rather than failing.
            if (reset is not null && long.TryParse(reset, out long seconds))
                text.Append(", resets ").Append(DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime.ToString("u", CultureInfo.InvariantCulture));

            if (burstLimit is not null || burstRemaining is not null)
                text.Append("; burst ").Append(burstRemaining ?? "?").Append(" of ").Append(burstLimit ?? "?").Append(" per 30s");

            _quota = text.ToString();
        }

        private static string? Header(HttpResponseMessage response, string name)
            => response.Headers.TryGetValues(name, out IEnumerable<string>? values) ? values.FirstOrDefault() : null;

        private string QuotaSuffix()
            => _quota is null ? string.Empty : $" [account API quota as last reported: {_quota}]";

        /// <summary>The most recent quota pair, or null until a response has carried rate-limit headers.</summary>
        internal string? Quota => _quota;

        private async Task<ConnectorActionResult> ExecuteAsync(
            ConnectorConnection connection, Func<Auth, (HttpMethod Method, string Url, string? Body)> describe,
            string successMessage, CancellationToken ct)
        {
            Auth auth = await AuthAsync(connection, null, false, ct);
            // The method, URL and body are fixed once from the first Auth. On a 401 retry
            // SendWithRetryAsync moves the URL onto the refreshed base URI with the new bearer token.
            var (method, url, body) = describe(auth);

            using HttpResponseMessage response = await SendWithRetryAsync(
                current => Build(method, url, current, body), connection, auth, null, ct);

            string responseBody = await response.Content.ReadAsStringAsync(ct);

            if (!response.IsSuccessStatusCode)
            {
                return ConnectorActionResult.Fail(
                    $"DocuSign rejected the request ({(int)response.StatusCode}): {Describe(responseBody)}{QuotaSuffix()}");
            }

            // A 2xx status alone is not reported as success. Any item-level errorDetails code
            // other than SUCCESS turns it into a failure.
            string? itemError = FirstItemError(responseBody);
            return itemError is null
                ? ConnectorActionResult.Ok(successMessage)
                : ConnectorActionResult.Fail($"DocuSign accepted the request but rejected the user: {itemError}");
        }

        /// <summary>
        /// Walk every page of a collection response, yielding each item as raw JSON.
        ///
        /// A tenant can hold hundreds of users, so paging by <c>start_position</c> until
        /// <c>totalSetSize</c> is reached is the only way to the complete picture.
        /// </summary>
        private async IAsyncEnumerable<JsonElement> PaginateAsync(
            ConnectorConnection connection,
            Auth auth,
            string resource,
            string arrayProperty,
            string? query,
            [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct)
        {
            // DocuSign's count parameter is clamped to 1–100. A configured 0 still asks for one
            // item per page, and 500 asks for 100.
            int pageSize = Math.Clamp(_options.PageSize, 1, 100);
            int position = 0;
            int pages = 0;

            while (true)
            {
                string url = $"{auth.AccountBase(_options.RestApiPath)}/{resource}?start_position={position}&count={pageSize}";
                if (!string.IsNullOrEmpty(query))
                    url = url + "&" + query;

                using HttpResponseMessage response = await SendWithRetryAsync(
                    current => Build(HttpMethod.Get, url, current), connection, auth, null, ct);

                string body = await response.Content.ReadAsStringAsync(ct);

                if (!response.IsSuccessStatusCode)
                {
                    throw new DocuSignApiException(
                        $"DocuSign {resource} request failed ({(int)response.StatusCode}): {Describe(body)}{QuotaSuffix()}");
                }

                // Items are cloned into a list before the document is disposed. Each yield then
                // happens outside the using block, so the JsonDocument is not held open while the
                // caller processes items.
                List<JsonElement> page = new();
                int total = 0;

                using (JsonDocument document = JsonDocument.Parse(body))
                {
                    JsonElement root = document.RootElement;
                    if (root.TryGetProperty(arrayProperty, out JsonElement items) &&
                        items.ValueKind is JsonValueKind.Array)
                    {
                        foreach (JsonElement item in items.EnumerateArray())
                            page.Add(item.Clone());
                    }
                    // A missing or unreadable totalSetSize becomes 0. The position >= total test
                    // then ends paging after the first page, so an endpoint that omits the total
                    // yields only one page.
                    total = GetInt(root, "totalSetSize") ?? 0;
                }

                foreach (JsonElement element in page)
                    yield return element;

                // The position advances by what actually arrived, not by pageSize. A short page
                // therefore never skips items on the next request.
                position += page.Count;
                pages++;

                // Stop when the reported total is reached, when a page came back empty,
                // or when a misbehaving endpoint keeps returning data forever.
                if (page.Count == 0 || position >= total || pages >= _options.MaxPages)
                    yield break;
            }
        }

        // -------------------------------------------------------------- users

        /// <summary>All users on the account, following every page DocuSign returns.</summary>
        internal async Task<IReadOnlyList<DocuSignUser>> GetUsersAsync(
            ConnectorConnection connection, CancellationToken ct = default)
        {
            Auth auth = await AuthAsync(connection, null, false, ct);
            List<DocuSignUser> users = new();
            HashSet<string> seen = new(StringComparer.OrdinalIgnoreCase);

            await foreach (JsonElement element in PaginateAsync(
                               connection, auth, "users", "users", "additional_info=true", ct))
            {
                DocuSignUser? user = ParseUser(element);
                // Duplicate IDs across pages are dropped case-insensitively, keeping the first
                // occurrence. Records with no userId are keyed by email, because ParseUser
                // substitutes the email for the ID.
                if (user is not null && seen.Add(user.UserId))
                    users.Add(user);
            }

            return users;
        }

        /// <summary>
        /// Find one user by id or email address.
        ///
        /// Where the identifier is a GUID the user endpoint is asked directly, which
        /// also returns a closed member. Anything else is searched for with the email
        /// filter and then confirmed case-insensitively on the exact email, so that a
        /// near match such as <c>ann.o@example.com</c> is not taken for
        /// <c>ann@example.com</c>.
        ///
        /// A closed user is returned rather than reported as "no such user", since the
        /// most useful next step for the caller is reactivation and not creation.
        /// </summary>
        internal async Task<DocuSignUser?> FindUserAsync(
            ConnectorConnection connection, string userIdOrEmail, CancellationToken ct = default)
        {
            Auth auth = await AuthAsync(connection, null, false, ct);
            string needle = userIdOrEmail.Trim();

            // Only a GUID takes the direct route, so a 404 there means "no such user". An email
            // never reaches this branch.
            if (Guid.TryParse(needle, out _))
            {
                string url = auth.AccountBase(_options.RestApiPath) + "/users/" + Uri.EscapeDataString(needle)
                             + "?additional_info=true";

                using HttpResponseMessage direct = await SendWithRetryAsync(
                    current => Build(HttpMethod.Get, url, current), connection, auth, null, ct);

                // The 404 is checked before the body is read, so a missing user returns null
                // without parsing anything.
                if (direct.StatusCode == HttpStatusCode.NotFound)
                    return null;

                string directBody = await direct.Content.ReadAsStringAsync(ct);
                if (!direct.IsSuccessStatusCode)
                    throw new DocuSignApiException($"DocuSign user lookup failed ({(int)direct.StatusCode}): {Describe(directBody)}");

                using JsonDocument document = JsonDocument.Parse(directBody);
                // ParseUser can itself return null when the body has neither userId nor email.
                // That null is passed straight to the caller.
                return ParseUser(document.RootElement);
            }

            string listUrl = auth.AccountBase(_options.RestApiPath) + "/users?additional_info=true"
                             + "&email=" + Uri.EscapeDataString(needle);

            using HttpResponseMessage response = await SendWithRetryAsync(
                current => Build(HttpMethod.Get, listUrl, current), connection, auth, null, ct);

            string body = await response.Content.ReadAsStringAsync(ct);

            // A success that contains no exact address match also falls through to the full scan,
            // so a filter that returns only near matches does not end the search.
            if (response.IsSuccessStatusCode)
            {
                using JsonDocument document = JsonDocument.Parse(body);
                if (document.RootElement.TryGetProperty("users", out JsonElement users) &&
                    users.ValueKind is JsonValueKind.Array)
                {
                    DocuSignUser? exact = Best(users.EnumerateArray(), needle);
                    if (exact is not null)
                        return exact;
                }
            }
            else if (!IsNoSuchMember(response.StatusCode, body))
            {
                throw new DocuSignApiException($"DocuSign user lookup failed ({(int)response.StatusCode}): {Describe(body)}");
            }

            // The email filter did not produce an exact match. Fall back to paging the
            // account and matching locally rather than reporting a real user as missing.
            DocuSignUser? holder = null;
            await foreach (JsonElement element in PaginateAsync(
                               connection, auth, "users", "users", "additional_info=true", ct))
            {
                DocuSignUser? user = ParseUser(element);
                if (user is null || !user.Email.Equals(needle, StringComparison.OrdinalIgnoreCase))
                    continue;

                // The first seat-holding exact match ends the scan at once. A closed match is kept
                // only as a fallback, and only the first one seen.
                if (user.HoldsSeat)
                    return user;

                // Of several closed records for one address, the earliest encountered is returned.
                holder ??= user;
            }

            return holder;
        }

        /// <summary>
        /// Pick the better of several case-insensitive matches for the same address.
        /// A seat-holding member is always preferred over a closed one.
        /// </summary>
        private static DocuSignUser? Best(IEnumerable<JsonElement> users, string email)
        {
            DocuSignUser? closed = null;
            foreach (JsonElement element in users)
            {
                DocuSignUser? user = ParseUser(element);
                if (user is null || !user.Email.Equals(email, StringComparison.OrdinalIgnoreCase))
                    continue;

                // This is the same preference as the full scan: a seat-holding match wins
                // immediately, and otherwise the first closed match is returned.
                if (user.HoldsSeat)
                    return user;

                closed ??= user;
            }
            return closed;
        }

        private static bool IsNoSuchMember(HttpStatusCode status, string body)
        {
            // && binds tighter than the error-code checks inside the parentheses. The result is
            // true only when the status is 400 or 404 and the body names one of the two codes.
            return status is HttpStatusCode.BadRequest or HttpStatusCode.NotFound &&
                   (body.Contains(ErrorUserLacksMembership, StringComparison.OrdinalIgnoreCase) ||
                    body.Contains(ErrorUserNotFound, StringComparison.OrdinalIgnoreCase));
        }

        // ------------------------------------------------------- configuration lists

        internal Task<IReadOnlyList<DocuSignNamedItem>> GetPermissionProfilesAsync(
            ConnectorConnection connection, CancellationToken ct = default)
            => GetNamedItemsAsync(connection, "permission_profiles", "permissionProfiles",
                "permissionProfileId", "permissionProfileName", ct);

        internal Task<IReadOnlyList<DocuSignNamedItem>> GetGroupsAsync(
            ConnectorConnection connection, CancellationToken ct = default)
            => GetNamedItemsAsync(connection, "groups", "groups", "groupId", "groupName", ct);

        /// <summary>
        /// Create a new account member.
        ///
        /// DocuSign invites rather than creating active accounts: the member is created
        /// and DocuSign sends an invitation, so the user has to accept and set a password
        /// before they can sign in or use an envelope. The result message says so plainly,
        /// because an administrator reading "created" and expecting immediate access is
        /// the single most common misunderstanding this connection produces.
        /// </summary>
        internal async Task<ConnectorActionResult> CreateUserAsync(
            ConnectorConnection connection,
            string email,
            string? firstName,
            string? lastName,
            string? permissionProfileId,
            IReadOnlyList<string> groupIds,
            CancellationToken ct = default)
        {
            List<string> diag = new();
            Auth auth = await AuthAsync(connection, diag, false, ct);

            Dictionary<string, object?> member = new()
            {
                ["email"] = email,
                ["userName"] = BuildUserName(email, firstName, lastName)
            };

            if (!string.IsNullOrWhiteSpace(firstName)) member["firstName"] = firstName!.Trim();
            if (!string.IsNullOrWhiteSpace(lastName)) member["lastName"] = lastName!.Trim();
            if (!string.IsNullOrWhiteSpace(permissionProfileId)) member["permissionProfileId"] = permissionProfileId;
            // A groupList is sent only when there are group IDs. An empty list would otherwise be
            // posted as an explicit empty array.
            if (groupIds.Count > 0)
                member["groupList"] = groupIds.Select(id => new Dictionary<string, string> { ["groupId"] = id }).ToList();

            object payload = new Dictionary<string, object>
            {
                ["newUsers"] = new List<Dictionary<string, object?>> { member }
            };

            string json = JsonSerializer.Serialize(payload);
            string url = auth.AccountBase(_options.RestApiPath) + "/users";
            diag.Add($"POST {url}");
            diag.Add($"Request body: {json}");

            using HttpResponseMessage response = await SendWithRetryAsync(
                current => Build(HttpMethod.Post, url, current, json), connection, auth, diag, ct);

            string body = await response.Content.ReadAsStringAsync(ct);
            diag.Add($"Response {(int)response.StatusCode}; DocuSign trace token " +
                     $"{Header(response, "X-DocuSign-TraceToken") ?? "(not reported)"}; account quota {Quota ?? "(not reported)"}.");
            diag.Add($"Response body: {Truncate(body, 500)}");

            if (!response.IsSuccessStatusCode)
            {
                return ConnectorActionResult
                    .Fail($"DocuSign could not create the user ({(int)response.StatusCode}): {Describe(body)}{QuotaSuffix()}")
                    .WithDiagnostics(diag);
            }

            // A 201 can still carry an itemized failure, notably USER_ALREADY_EXISTS.
            string? itemError = FirstItemError(body);
            if (itemError is not null)
            {
                // An already-existing user is reported as success. The existing user's ID is
                // looked up so the caller can record it, with the email used when that lookup
                // finds nothing.
                if (itemError.Contains("ALREADY_EXISTS", StringComparison.OrdinalIgnoreCase))
                {
                    // This extra lookup can throw a DocuSignApiException, unlike the failures
                    // above, which are all returned as results.
                    DocuSignUser? existing = await FindUserAsync(connection, email, ct);
                    return ConnectorActionResult.Ok(
                        "The DocuSign user already exists on this account; TalleRex left their permission " +
                        "profile and groups as they were.", existing?.UserId ?? email);
                }

                return ConnectorActionResult.Fail($"DocuSign rejected the new user: {itemError}");
            }

            (string? id, string? status) = FirstCreatedUser(body);
            // The invitation wording appears only when a status came back and it is not Active. A
            // missing status gives the plain "created" message.
            string message = status is not null && !status.Equals(StatusActive, StringComparison.OrdinalIgnoreCase)
                ? $"DocuSign user created with status {status}. DocuSign has emailed an activation invitation " +
                  "and the account stays in that state until the person accepts it and sets a password."
                : "DocuSign user created.";

            return ConnectorActionResult.Ok(message, id ?? email);
        }

        /// <summary>
        /// Close a user and release their seat.
        ///
        /// Closing is the only "remove" action and it still leaves the record on the
        /// account, so DocuSign's seat count and the portal's own ledger must be read as
        /// two different numbers — this client has no opinion about the second one.
        /// </summary>
        internal Task<ConnectorActionResult> CloseUserAsync(
            ConnectorConnection connection, string userId, CancellationToken ct = default)
            => ExecuteAsync(connection,
                auth =>
                {
                    string payload = JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        ["users"] = new List<Dictionary<string, string>>
                        {
                            new() { ["userId"] = userId }
                        }
                    });
                    // DocuSign closes users through a DELETE with a JSON body listing them. Build
                    // attaches the body whatever the method is.
                    return (HttpMethod.Delete, auth.AccountBase(_options.RestApiPath) + "/users", payload);
                },
                "DocuSign user closed and their seat released.", ct);

        /// <summary>
        /// Reactivate a closed user.
        ///
        /// The activation email is always resent — hence the fixed
        /// <c>sendActivationEmail=send</c> rather than a choice, so the result is the same
        /// whichever state the account is in.
        /// </summary>
        internal Task<ConnectorActionResult> ReactivateUserAsync(
            ConnectorConnection connection, string userId, CancellationToken ct = default)
            => ExecuteAsync(connection,
                auth =>
                {
                    string payload = JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        ["users"] = new List<Dictionary<string, string>>
                        {
                            new() { ["userId"] = userId, ["sendActivationEmail"] = "send" }
                        }
                    });
                    return (HttpMethod.Put, auth.AccountBase(_options.RestApiPath) + "/users", payload);
                },
                "DocuSign user reactivated and re-invited.", ct);

        private async Task<IReadOnlyList<DocuSignNamedItem>> GetNamedItemsAsync(
            ConnectorConnection connection, string resource, string arrayProperty,
            string idField, string nameField, CancellationToken ct)
        {
            Auth auth = await AuthAsync(connection, null, false, ct);
            // This fetch is a single request without paging, so only the first page the endpoint
            // returns is read.
            string url = auth.AccountBase(_options.RestApiPath) + "/" + resource;

            using HttpResponseMessage response = await SendWithRetryAsync(
                current => Build(HttpMethod.Get, url, current), connection, auth, null, ct);

            string body = await response.Content.ReadAsStringAsync(ct);

            if (!response.IsSuccessStatusCode)
                throw new DocuSignApiException($"DocuSign {resource} request failed ({(int)response.StatusCode}): {Describe(body)}");

            using JsonDocument document = JsonDocument.Parse(body);
            List<DocuSignNamedItem> items = new();

            if (document.RootElement.TryGetProperty(arrayProperty, out JsonElement collection) &&
                collection.ValueKind is JsonValueKind.Array)
            {
                foreach (JsonElement element in collection.EnumerateArray())
                {
                    string? id = GetString(element, idField);
                    string? name = GetString(element, nameField);
                    // Entries lacking either an ID or a name are dropped, because VerifyConfigured
                    // matches on both fields.
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(name))
                        items.Add(new DocuSignNamedItem(id, name));
                }
            }

            return items;
        }

        // -------------------------------------------------------------- parsing

        private static string Fingerprint(string value)
        {
            string trimmed = (value ?? string.Empty).Trim();
            // Only the length of the key is ever shown in diagnostics, never any of its
            // characters.
            return trimmed.Length == 0
                ? "(empty)"
                : $"present ({trimmed.Length} chars)";
        }

        private static string Truncate(string value, int max = 500)
            => value.Length <= max ? value : value[..max] + "…";

        /// <summary>Turn a DocuSign error body into something an administrator can act on.</summary>
        private static string Describe(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
                return "(empty response)";

            try
            {
                using JsonDocument document = JsonDocument.Parse(body);
                string? errorCode = GetString(document.RootElement, "errorCode");
                string? message = GetString(document.RootElement, "message");
                // Both fields are joined as "code: message" when present. If only one is present,
                // that one is returned alone.
                if (errorCode is not null || message is not null)
                    return errorCode is not null && message is not null ? $"{errorCode}: {message}" : (errorCode ?? message)!;
            }
            catch (JsonException)
            {
                // Plain-text error bodies are reported verbatim below.
            }

            // Non-JSON bodies, and JSON without either field, are shown raw and cut to 500
            // characters.
            return Truncate(body);
        }

        /// <summary>
        /// A missing property and a property that is not a JSON string (including JSON
        /// <c>null</c>) both mean "not recorded", so both give null here.
        /// </summary>
        private static string? GetString(JsonElement element, string property)
            => element.TryGetProperty(property, out JsonElement value) && value.ValueKind is JsonValueKind.String
                ? value.GetString()
                : null;

        private static int? GetInt(JsonElement element, string property)
        {
            if (!element.TryGetProperty(property, out JsonElement value))
                return null;

            return value.ValueKind switch
            {
                JsonValueKind.Number when value.TryGetInt32(out int number) => number,
                JsonValueKind.String when int.TryParse(value.GetString(), NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out int number) => number,
                _ => null
            };
        }

        private static decimal? GetDecimal(JsonElement element, string property)
        {
            if (!element.TryGetProperty(property, out JsonElement value))
                return null;

            return value.ValueKind switch
            {
                JsonValueKind.Number when value.TryGetDecimal(out decimal number) => number,
                JsonValueKind.String when decimal.TryParse(value.GetString(), NumberStyles.Number,
                    CultureInfo.InvariantCulture, out decimal number) => number,
                _ => null
            };
        }

        private static DateTime? GetDate(JsonElement element, string property)
        {
            string? raw = GetString(element, property);
            if (string.IsNullOrWhiteSpace(raw))
                return null;

            // AssumeUniversal together with AdjustToUniversal means a value with no offset is read
            // as UTC, and a value with an offset is shifted into UTC. The result is always a UTC
            // DateTime, whatever the server's local zone.
            if (!DateTime.TryParse(raw, CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime parsed))
                return null;

            // DocuSign reports never-logged-in users as 0001-01-01T00:00:00-08:00. Shifting
            // that into UTC lands a few hours past midnight, so the year is the only
            // reliable way to recognise it — a real login cannot predate the product.
            return parsed.Year > 1 ? parsed : null;
        }

        private static DocuSignUser? ParseUser(JsonElement element)
        {
            string userId = GetString(element, "userId") ?? string.Empty;
            string email = GetString(element, "email") ?? string.Empty;
            // A record with neither ID nor email cannot be matched or deduplicated, so it is
            // skipped.
            if (userId.Length == 0 && email.Length == 0)
                return null;

            List<string> groups = new();
            if (element.TryGetProperty("groupList", out JsonElement groupList) &&
                groupList.ValueKind is JsonValueKind.Array)
            {
                foreach (JsonElement group in groupList.EnumerateArray())
                {
                    string? name = GetString(group, "groupName");
                    if (!string.IsNullOrEmpty(name))
                        groups.Add(name);
                }
            }

            return new DocuSignUser(
                UserId: userId.Length > 0 ? userId : email,
                Email: email,
                UserName: GetString(element, "userName") ?? string.Empty,
                FirstName: GetString(element, "firstName"),
                LastName: GetString(element, "lastName"),
                UserStatus: GetString(element, "userStatus") ?? StatusActive,
                UserType: GetString(element, "userType"),
                PermissionProfileId: GetString(element, "permissionProfileId"),
                PermissionProfileName: GetString(element, "permissionProfileName"),
                GroupNames: groups,
                CreatedDate: GetDate(element, "createdDateTime"),
                LastLogin: GetDate(element, "lastLogin"));
        }

        /// <summary>
        /// First failure DocuSign buried inside a 2xx response.
        ///
        /// PUT, DELETE and POST user calls report per-item results rather than failing
        /// the request, so an apparently successful status code has to be checked against
        /// the <c>errorDetails</c> of every item in the returned collections.
        /// </summary>
        private static string? FirstItemError(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
                return null;

            try
            {
                using JsonDocument document = JsonDocument.Parse(body);
                // Every array property at the root is inspected, so the same check covers the
                // users and newUsers collections without naming either.
                foreach (JsonProperty collection in document.RootElement.EnumerateObject())
                {
                    if (collection.Value.ValueKind is not JsonValueKind.Array)
                        continue;

                    foreach (JsonElement item in collection.Value.EnumerateArray())
                    {
                        if (item.ValueKind is JsonValueKind.Object &&
                            item.TryGetProperty("errorDetails", out JsonElement details) &&
                            details.ValueKind is JsonValueKind.Object)
                        {
                            string? code = GetString(details, "errorCode");
                            string? message = GetString(details, "message");
                            // An item whose errorDetails has no errorCode is not treated as a
                            // failure. Only a code other than SUCCESS is reported, with its
                            // message appended when one exists.
                            if (code is not null && !code.Equals("SUCCESS", StringComparison.OrdinalIgnoreCase))
                                return message is not null ? $"{code}: {message}" : code;
                        }
                    }
                }
            }
            catch (JsonException)
            {
                // An unparseable 2xx body is taken as having no item errors, so the caller reports
                // success.
                return null;
            }

            return null;
        }

        /// <summary>DocuSign id and initial status of the first created user, if the response identifies one.</summary>
        private static (string? Id, string? Status) FirstCreatedUser(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
                return (null, null);

            try
            {
                using JsonDocument document = JsonDocument.Parse(body);
                if (document.RootElement.TryGetProperty("newUsers", out JsonElement users) &&
                    users.ValueKind is JsonValueKind.Array)
                {
                    // The loop returns on its first item. Only the first created user is ever
                    // read, which matches the single-member payload built in CreateUserAsync.
                    foreach (JsonElement item in users.EnumerateArray())
                        return (GetString(item, "userId"), GetString(item, "userStatus"));
                }
            }
            catch (JsonException)
            {
                // Nothing identifiable in the body; the request itself succeeded.
            }

            return (null, null);
        }

        /// <summary>
        /// Seed a new user's display name from the local part of their address when no
        /// separate first and last name were supplied — DocuSign requires a userName and
        /// rejects the create as incomplete without one.
        /// </summary>
        private static string BuildUserName(string email, string? firstName, string? lastName)
        {
            // Blank names are dropped before joining, so "Ann" with a blank last name gives "Ann"
            // with no trailing space.
            string[] parts = new[] { firstName?.Trim(), lastName?.Trim() }
                .Where(p => !string.IsNullOrEmpty(p)).ToArray()!;

            if (parts.Length > 0)
                return string.Join(" ", parts);

            int at = email.IndexOf('@');
            return at > 0 ? email[..at] : email;
        }

        // ------------------------------------------------------------ predicates

        internal static bool IsSeatHolding(string status)
            => SeatHoldingStatuses.Contains(status, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The host, account and token resolved for one connection. Passed around as a
        /// unit so a request can never be built against a base URI that does not match
        /// the token it carries, which is the combination that produces most of the
        /// opaque 401s this connector has to defend against.
        /// </summary>
        private readonly record struct Auth(
            string AuthServer,
            string IntegrationKey,
            string UserId,
            DocuSignAccessToken Token,
            DocuSignAccountContext Context)
        {
            public string AccountBase(string restApiPath)
                => $"{Context.BaseUri}/{restApiPath.Trim('/')}/accounts/{Context.AccountId}";
        }

        internal sealed record DocuSignUser(
            string UserId,
            string Email,
            string UserName,
            string? FirstName,
            string? LastName,
            string UserStatus,
            string? UserType,
            string? PermissionProfileId,
            string? PermissionProfileName,
            IReadOnlyList<string> GroupNames,
            DateTime? CreatedDate,
            DateTime? LastLogin)
        {
            /// <summary>True while the account still occupies a seat; only a closed account gives one back.</summary>
            public bool HoldsSeat => !UserStatus.Equals(StatusClosed, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A configuration item the administrator selects by name in the portal.</summary>
        internal sealed record DocuSignNamedItem(string Id, string Name);
    }
}
