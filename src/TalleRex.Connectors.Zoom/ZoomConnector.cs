using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Options;

using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Zoom.Api;
using TalleRex.Connectors.Zoom.Configuration;
using TalleRex.Connectors.Zoom.Services;

namespace TalleRex.Connectors.Zoom;

/// <summary>
/// Zoom connector for one customer's Zoom account. Zoom Phone users are cross-referenced to Zoom
/// users by email.
///
/// Licence model
/// -------------
/// Zoom publishes no subscription or quota endpoint, so there is no declared total to compare an
/// assigned count against. Figures here are therefore <b>assigned counts only</b> — never guesses
/// at a cap.
/// </summary>
public sealed class ZoomConnector : ISaaSConnector
{
    /// <summary>
    /// Stable connector identity; it is also the named HttpClient key used by Client(), so renaming
    /// it changes which HTTP client registration is resolved.
    /// </summary>
    public const string Key = "Zoom";

    /// <summary>
    /// External SKU strings stored by callers; they are compared case-insensitively everywhere in
    /// this class, so changing their spelling breaks existing assignments.
    /// </summary>
    public const string SkuBasic = "BASIC";
    public const string SkuLicensed = "LICENSED";
    /// <summary>
    /// Phone seats are recognised only by this prefix, so a non-phone SKU must never start with it
    /// or it would be refused as a phone plan.
    /// </summary>
    public const string PhoneSkuPrefix = "phone:";

    /// <summary>
    /// Zoom user.type values; any other type is skipped in assignment listings and counted in
    /// neither inventory bucket.
    /// </summary>
    private const int ZoomUserTypeBasic = 1;
    private const int ZoomUserTypeLicensed = 2;

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ZoomTokenService _tokenService;
    private readonly IOptions<ZoomOptions> _options;

    public ZoomConnector(
        IHttpClientFactory httpClientFactory,
        ZoomTokenService tokenService,
        IOptions<ZoomOptions> options)
    {
        _httpClientFactory = httpClientFactory;
        _tokenService = tokenService;
        _options = options;
    }

    public string ConnectorKey => Key;
    public string DisplayName => Key;
    public ConnectorCapabilities Capabilities =>
        ConnectorCapabilities.Inventory |
        ConnectorCapabilities.Inventory |
        ConnectorCapabilities.Inventory |
        ConnectorCapabilities.Provisioning |
        ConnectorCapabilities.Provisioning |
        ConnectorCapabilities.Deprovisioning |
        ConnectorCapabilities.AccountDisable |
        ConnectorCapabilities.Deprovisioning;

    public IReadOnlyList<ConnectorSettingDescriptor> SettingDescriptors => ZoomSettingKeys.Descriptors;
    public IReadOnlyList<ConnectorCredentialDescriptor> CredentialDescriptors => ZoomSecretKeys.Descriptors;
    public ConnectorExternalOrgIdField? ExternalOrgIdField => ZoomSecretKeys.ExternalOrgIdField;

    /// <summary>
    /// Returns null when the capability is supported; Deprovisioning is explained only while a
    /// permanent delete would be refused, so the message disappears once a transfer target or the
    /// override is set.
    /// </summary>
    public string? ExplainUnsupported(ConnectorConnection connection, ConnectorCapabilities capability)
        => capability switch
        {
            ConnectorCapabilities.Deprovisioning when !CanDeletePermanently(connection) =>
                "Deleting a Zoom account permanently destroys that person's meetings, webinars and cloud recordings. Set "
              + "\"Transfer deleted users' content to\" on this connection so the content is inherited by someone, or "
              + "explicitly allow deletion without a transfer target.",
            ConnectorCapabilities.SsoRead or ConnectorCapabilities.SsoProvision =>
                "Zoom supports SAML single sign-on but publishes no API for it — the configuration and its signing "
              + "certificate live in the Zoom admin portal and cannot be read back. TalleRex therefore cannot monitor "
              + "Zoom's SSO or warn before its certificate expires.\n\n"
              + "Related: the \"create silently, no email\" account option on this connection only works when SSO is "
              + "already configured in Zoom, and TalleRex has no way to verify that.",
            ConnectorCapabilities.Storage =>
                "Zoom publishes no per-user storage figures through its API, so there is nothing to report. Cloud "
              + "recording storage is reported only in aggregate in the Zoom admin portal.",
            _ => null,
        };

    public Task<ConnectorActionResult> TestConnectionAsync(ConnectorConnection connection, CancellationToken ct = default)
        => Client().PingAsync(connection, ct);

    public async Task<IReadOnlyList<ConnectorLicense>> GetLicenseInventoryAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        ZoomApiClient client = Client();
        IReadOnlyList<ZoomApiClient.ZoomUser> users = await client.GetUsersAsync(connection, ct).ConfigureAwait(false);

        var result = new List<ConnectorLicense>
        {
            new()
            {
                // Total stays null for every SKU because no ceiling is known; consumers must treat
                // Assigned as the whole figure, not as usage against a cap.
                Sku = SkuLicensed,
                Name = "Licensed user (paid seat)",
                Total = null, // Zoom declares no seat ceiling through the API.
                Assigned = users.Count(u => u.Type == ZoomUserTypeLicensed),
                UnitCostMonthly  = null,
                Currency = "USD",
            },
            new()
            {
                Sku = SkuBasic,
                Name = "Basic user (free)",
                Total = null,
                Assigned = users.Count(u => u.Type == ZoomUserTypeBasic),
                UnitCostMonthly = 0m,
                Currency = "USD",
            },
        };

        // Phone is fetched only when enabled, because the credential may lack the phone read scope
        // and the call would otherwise fail the whole inventory.
        if (IncludePhone(connection))
        {
            IReadOnlyList<ZoomApiClient.ZoomPhoneUser> phone = await client.GetPhoneUsersAsync(connection, ct).ConfigureAwait(false);

            // One inventory entry per calling plan type, ordered by type so the list is stable; a
            // user holding two plans counts once in each plan's Assigned.
            foreach (IGrouping<int, ZoomApiClient.ZoomCallingPlan> plan in phone
                .SelectMany(u => u.CallingPlans)
                .GroupBy(p => p.Type)
                .OrderBy(g => g.Key))
            {
                // The display name comes from the first plan in the group, so plans sharing a type
                // but carrying different names show only one of them.
                result.Add(new ConnectorLicense
                {
                    Sku = PhoneSku(plan.Key),
                    Name = $"Zoom Phone — {plan.First().Name}",
                    Total = null,
                    Assigned = plan.Count(),
                    UnitCostMonthly = null,
                    Currency = "USD",
                });
            }
        }

        return result;
    }

    /// <summary>
    /// Every Zoom account in the customer's directory, with the seat it occupies.
    ///
    /// Zoom user types map onto two external SKUs, and a user of any other type is left out rather
    /// than invented as a "No seat" entry:
    ///   - <see cref="SkuBasic"/>   — type 1, the free seat.
    ///   - <see cref="SkuLicensed"/> — type 2, the paid seat.
    ///
    /// Phone is reported on its own seat family (<see cref="PhoneSkuPrefix"/> + plan type) because
    /// calling plans are a separate, separately-billed subscription. Keying uses the Zoom user ID
    /// where there is one, falling back to the email. Account state lives in
    /// <see cref="ConnectorUserLicense.Status"/> rather than as an SKU.
    /// </summary>
    public async Task<IReadOnlyList<ConnectorUserLicense>> GetAssignmentsAsync(
        ConnectorConnection connection,
        CancellationToken ct = default)
    {
        ZoomApiClient client = Client();
        IReadOnlyList<ZoomApiClient.ZoomUser> users = await client.GetUsersAsync(connection, ct).ConfigureAwait(false);

        var result = new List<ConnectorUserLicense>();

        foreach (ZoomApiClient.ZoomUser user in users)
        {
            string? sku = user.Type switch
            {
                ZoomUserTypeBasic => SkuBasic,
                ZoomUserTypeLicensed => SkuLicensed,
                _ => null,
            };

            // Users of an unknown type are omitted rather than reported under an invented SKU.
            if (sku is null)
            {
                continue;
            }

            // An empty Zoom ID falls back to the email, so ExternalUserId may be either form;
            // later calls accept either.
            result.Add(new ConnectorUserLicense
            {
                ExternalUserId = user.Id.Length > 0 ? user.Id : user.Email,
                Email = user.Email,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Sku = sku,
                Status = user.Status,
                LastActivityDate = user.LastLoginTime,
            });
        }

        // Dictionary is case-insensitive and takes the first user per email, so duplicate emails
        // differing only by case collapse to one ID instead of throwing on ToDictionary.
        if (IncludePhone(connection))
        {
            // Phone reports only the work email, so link it back to the Zoom user's ID. Left as the
            // email itself when there is no match.
            Dictionary<string, string> idByEmail = users
                .Where(u => u.Email.Length > 0)
                .GroupBy(u => u.Email, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First().Id, StringComparer.OrdinalIgnoreCase);

            IReadOnlyList<ZoomApiClient.ZoomPhoneUser> phone = await client.GetPhoneUsersAsync(connection, ct).ConfigureAwait(false);

            foreach (ZoomApiClient.ZoomPhoneUser phoneUser in phone)
            {
                // Phone users without an email cannot be linked or keyed, so they are dropped.
                if (phoneUser.Email.Length == 0)
                {
                    continue;
                }

                // A matched user with an empty ID still falls back to the email, keeping phone
                // rows keyed like the Zoom rows built above.
                string externalId = idByEmail.TryGetValue(phoneUser.Email, out string? zoomId) && zoomId.Length > 0
                    ? zoomId
                    : phoneUser.Email;

                // One row per calling plan, so a user with two plans yields two phone rows plus
                // their Zoom seat row.
                foreach (ZoomApiClient.ZoomCallingPlan plan in phoneUser.CallingPlans)
                {
                    result.Add(new ConnectorUserLicense
                    {
                        ExternalUserId = externalId,
                        Email = phoneUser.Email,
                        Sku = PhoneSku(plan.Type),
                        Status = null,
                        LastActivityDate = null,
                    });
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Creates a Zoom account for the person, then gives it a paid seat if one was asked for.
    ///
    /// The seat is assigned in a second call and its outcome is reported on its own — if the account
    /// is created but the seat call fails, the caller hears "the account exists but the paid seat
    /// could not be assigned" rather than a clean success. Phone SKUs are noted as not assignable here.
    /// </summary>
    public async Task<ConnectorActionResult> ProvisionUserAsync(
        ConnectorConnection connection,
        ProvisionRequest request,
        CancellationToken ct = default)
    {
        ZoomApiClient client = Client();

        // A paid seat is requested only by LICENSED; BASIC or phone SKUs alone create a free
        // account.
        bool wantsPaidSeat = request.Skus.Any(s => s.Equals(SkuLicensed, StringComparison.OrdinalIgnoreCase));
        int initialType = wantsPaidSeat ? ZoomUserTypeLicensed : ZoomUserTypeBasic;
        // Defaults to the invitation action, which leaves the account pending even when this
        // method reports success.
        string createAction = connection.Setting(ZoomSettingKeys.CreateAction, ZoomSettingKeys.CreateActionCreate);

        ConnectorActionResult create = await client.CreateUserAsync(
            connection, createAction, request.Email, initialType, request.FirstName, request.LastName, ct).ConfigureAwait(false);

        if (!create.Success)
        {
            // On create failure nothing else runs, so no seat call is made against a missing
            // account.
            return create;
        }

        // Falls back to the email when Zoom returns no ID, which the seat call below accepts as
        // the identifier.
        string externalId = create.ExternalUserId ?? request.Email;
        var notes = new List<string> { create.Message };

        if (wantsPaidSeat)
        {
            // The account was already created with the licensed type; this second call makes sure
            // the seat is actually held and reports its failure separately.
            ConnectorActionResult seat = await client.SetUserTypeAsync(connection, externalId, ZoomUserTypeLicensed, ct).ConfigureAwait(false);
            if (!seat.Success)
            {
                // Fail carries the external ID so the caller can still link the account that now
                // exists.
                return ConnectorActionResult.Fail(
                    $"The Zoom account exists but the paid seat could not be assigned: {seat.Message}", externalId);
            }
        }

        List<string> phone = request.Skus.Where(IsPhoneSku).ToList();
        if (phone.Count > 0)
        {
            notes.Add(PhoneAssignmentNotSupported(phone));
        }

        // Empty messages are filtered so the joined text has no stray spaces.
        return ConnectorActionResult.Ok(string.Join(" ", notes.Where(n => n.Length > 0)), externalId);
    }

    public async Task<ConnectorActionResult> AssignLicenseAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        string sku,
        CancellationToken ct = default)
    {
        // Phone checks come first so a phone SKU is never passed to SeatType and reported as an
        // unknown licence.
        if (IsPhoneSku(sku))
        {
            return ConnectorActionResult.Fail(PhoneAssignmentNotSupported([sku]));
        }

        int? type = SeatType(sku);
        if (type is null)
        {
            return ConnectorActionResult.Fail($"'{sku}' is not a Zoom licence this connector can assign.");
        }

        ZoomApiClient client = Client();

        // A licence change is a strong signal that the person is back, so a deactivated account is
        // reactivated first and "assign" means the person can actually sign in afterwards.
        ConnectorActionResult? reactivated = await ReactivateIfNeededAsync(client, connection, externalUserIdOrEmail, ct).ConfigureAwait(false);
        // A failed reactivation stops before the seat change, so the account is not left licensed
        // but unable to sign in.
        if (reactivated is { Success: false })
        {
            return reactivated;
        }

        ConnectorActionResult seat = await client.SetUserTypeAsync(connection, externalUserIdOrEmail, type.Value, ct).ConfigureAwait(false);

        // Only a successful seat change after a real reactivation gets the combined message;
        // otherwise the seat result is returned as is.
        return seat.Success && reactivated is not null
            ? ConnectorActionResult.Ok("Zoom account reactivated and licence restored.")
            : seat;
    }

    public async Task<ConnectorActionResult> RevokeLicenseAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        string sku,
        CancellationToken ct = default)
    {
        if (IsPhoneSku(sku))
        {
            return ConnectorActionResult.Fail(PhoneAssignmentNotSupported([sku]));
        }

        // Revoking BASIC succeeds as a no-op rather than failing, since the account cannot drop
        // below the free seat.
        if (sku.Equals(SkuBasic, StringComparison.OrdinalIgnoreCase))
        {
            // The free seat is what remains after the paid one goes — there is nothing below it.
            return ConnectorActionResult.Ok("A Zoom account cannot go below Basic, so there is no paid seat to release.");
        }

        if (!sku.Equals(SkuLicensed, StringComparison.OrdinalIgnoreCase))
        {
            return ConnectorActionResult.Fail($"'{sku}' is not a Zoom licence this connector can revoke.");
        }

        // Revoking the paid seat means downgrading to Basic; the account itself stays.
        return await Client().SetUserTypeAsync(connection, externalUserIdOrEmail, ZoomUserTypeBasic, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Releases the paid seat and deactivates the account
    /// (ConnectorCapabilities.AccountDisable). Zoom has no separate suspend state: downgrading releases
    /// the paid seat and deactivation blocks sign-in. The downgrade runs first, so a failed
    /// deactivation leaves the account active with no paid seat rather than inactive while still
    /// holding and being billed for a seat.
    /// </summary>
    public async Task<ConnectorActionResult> SuspendUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        CancellationToken ct = default)
    {
        ZoomApiClient client = Client();

        // Downgrade before deactivation: if this fails nothing has changed, and the account stays
        // active.
        ConnectorActionResult downgrade = await client.SetUserTypeAsync(connection, externalUserIdOrEmail, ZoomUserTypeBasic, ct).ConfigureAwait(false);
        if (!downgrade.Success)
        {
            return ConnectorActionResult.Fail(
                $"Could not release the Zoom paid seat, so the account was left active to avoid a half-applied change: {downgrade.Message}");
        }

        ConnectorActionResult deactivate = await client.SetUserStatusAsync(connection, externalUserIdOrEmail, activate: false, ct).ConfigureAwait(false);

        return deactivate.Success
            ? ConnectorActionResult.Ok("Zoom paid seat released and the account deactivated.")
            : ConnectorActionResult.Fail($"The Zoom paid seat was released, but the account could not be deactivated: {deactivate.Message}");
    }

    /// <summary>
    /// Deletes or unlinks the Zoom account for a workforce person (ConnectorCapabilities.Deprovisioning).
    /// Deleting destroys the person's meetings, webinars and cloud recordings unless it transfers
    /// them, so a delete without a transfer target is refused unless the connection has explicitly
    /// allowed the loss.
    /// </summary>
    public async Task<ConnectorActionResult> DeprovisionUserAsync(
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        ConnectorAccountRemoval removal = ConnectorAccountRemoval.RemoveFromOrg,
        CancellationToken ct = default)
    {
        // Anything other than DeleteAccount is treated as unlink, which never needs a transfer
        // target.
        bool delete = removal == ConnectorAccountRemoval.DeleteAccount;
        // Trimmed so a whitespace-only setting passes an empty target; CanDeletePermanently treats
        // whitespace as unset.
        string transferEmail = connection.Setting(ZoomSettingKeys.TransferEmail, "").Trim();

        // The guard applies only to deletes; an unlink always goes through.
        if (delete && !CanDeletePermanently(connection))
        {
            return ConnectorActionResult.Fail(
                "Refusing to delete the Zoom account: nobody is nominated to inherit this person's meetings, webinars "
              + "and cloud recordings, and Zoom destroys them permanently. Set \"Transfer deleted users' content to\" on "
              + "the Zoom connection, or switch it to unlink the user instead.");
        }

        return await Client().DeleteUserAsync(connection, externalUserIdOrEmail, delete, transferEmail, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// A fresh API client per call, sharing the token service and options; the named HttpClient
    /// comes from the factory each time.
    /// </summary>
    private ZoomApiClient Client() => new(_httpClientFactory.CreateClient(Key), _tokenService, _options);

    // ---------------------------------------------------------------------
    // Seat <-> SKU mapping
    // ---------------------------------------------------------------------

    /// <summary>
    /// A Zoom Phone seat is identified by calling plan type. These seats are reported for cost and
    /// waste analysis, never assigned from here.
    /// </summary>
    private static string PhoneSku(int planType) => $"{PhoneSkuPrefix}{planType}";
    /// <summary>
    /// Case-insensitive, so "PHONE:3" counts as a phone SKU too.
    /// </summary>
    private static bool IsPhoneSku(string sku) => sku.StartsWith(PhoneSkuPrefix, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Only the two seats Zoom exposes through user.type.
    /// </summary>
    private static int? SeatType(string sku)
    {
        if (sku.Equals(SkuLicensed, StringComparison.OrdinalIgnoreCase))
        {
            return ZoomUserTypeLicensed;
        }

        if (sku.Equals(SkuBasic, StringComparison.OrdinalIgnoreCase))
        {
            return ZoomUserTypeBasic;
        }

        return null;
    }

    /// <summary>
    /// Missing setting means include phone; only a value other than "true" (any case) turns it off.
    /// </summary>
    private static bool IncludePhone(ConnectorConnection connection)
        => connection.Setting(ZoomSettingKeys.IncludePhoneLicenses, "true").Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Delete is allowed when a non-blank transfer email is set, or when the override is exactly
    /// "true" in any case; the default is to refuse.
    /// </summary>
    private static bool CanDeletePermanently(ConnectorConnection connection)
        => !string.IsNullOrWhiteSpace(connection.Setting(ZoomSettingKeys.TransferEmail, ""))
        || connection.Setting(ZoomSettingKeys.AllowDeleteWithoutTransfer, "false")
            .Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Reactivates a deactivated account before a licence change. Returns <c>null</c> when the
    /// account was already active, or when it cannot be read at all — the subsequent licence call
    /// then reports the real error, which is the more useful signal.
    /// </summary>
    private static async Task<ConnectorActionResult?> ReactivateIfNeededAsync(
        ZoomApiClient client,
        ConnectorConnection connection,
        string externalUserIdOrEmail,
        CancellationToken ct)
    {
        ZoomApiClient.ZoomUser? user;
        try
        {
            // Read errors are swallowed so the licence call that follows reports the real failure.
            user = await client.GetUserAsync(connection, externalUserIdOrEmail, ct).ConfigureAwait(false);
        }
        catch (ZoomApiException)
        {
            return null;
        }

        // Only the status "inactive" triggers reactivation; pending or unknown statuses are left
        // to the licence call.
        if (user is null || !string.Equals(user.Status, "inactive", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        return await client.SetUserStatusAsync(connection, externalUserIdOrEmail, activate: true, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Shared wording for all phone-plan refusals; the SKUs are listed so the caller sees which
    /// plans were skipped.
    /// </summary>
    private static string PhoneAssignmentNotSupported(IReadOnlyList<string> skus)
        => "Zoom Phone calling plans ("
         + string.Join(", ", skus)
         + ") are reported for cost and waste analysis but cannot be assigned or released from TalleRex — change them "
         + "in the Zoom admin portal.";
}
