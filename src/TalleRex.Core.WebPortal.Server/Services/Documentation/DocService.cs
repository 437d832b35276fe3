/*
 * Serves documentation queries for the portal, resolving the target user from an optional user id
 * or the signed-in user and reading settings and records through the proxy provider. It builds the
 * password lengths a generator may offer by filtering the supported lengths against the owner's
 * password policy. It gates access-request approval on the caller being a documentation authorizer
 * and on the request's state. It also resolves display names for tagged items of several kinds,
 * and failed approval checks surface as ApiException with a localized message.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.EnterpriseServer.Base.Users.UserSettings;

namespace TalleRex.Core.WebPortal.Server.Services.Documentation;

public class DocService : IScopedService
{
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly IProxyProvider _proxies;
    private readonly UserSettingsService _settingsService;

    public DocService(AuthorizedUserProvider authorizedUser, IProxyProvider proxies,
        UserSettingsService settingsService)
    {
        _authorizedUser = authorizedUser;
        _proxies = proxies;
        _settingsService = settingsService;
    }

    public async Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId)
    {
        var currentUser = await _authorizedUser.GetUser();
        // The authorize policy is fetched for the same resolved id, and its result is passed as
        // the second argument of the settings lookup.
        var policies = await _settingsService.GetUserSettings<AuthorizerPolicyUi>(
            userId ?? currentUser.UserId, await _proxies.Documents.GetAuthorizePolicyAsync(userId ?? currentUser.UserId));
        return policies.DocAvailableHours;
    }

    public async Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId)
    {
        var currentUser = await _authorizedUser.GetUser();
        // Unlike GetDefaultPeerAccessHours, a missing userId falls back to
        // UserInfoHelper.EffectiveUserId rather than the raw current user id.
        var ownerId = userId ?? UserInfoHelper.EffectiveUserId(currentUser);
        var managerPolicy = await _settingsService.GetUserSettings<PasswordManagerPolicyUi>(
            ownerId, AZURE_KEY_VAULT_POLICY);
        var passwordPolicy = await _proxies.Users.GetPasswordPolicyAsync(ownerId);
        return BuildPasswordGenerationOptions(managerPolicy.GeneratePasswordDefaultLength, passwordPolicy);
    }

    /// <summary>
    /// A null policy removes every bound except the required-character total, which then becomes 0.
    /// </summary>
    internal static PasswordGenerationOptionsUi BuildPasswordGenerationOptions(
        int policyDefaultLength, UserPasswordPolicy passwordPolicy)
    {
        // A missing, zero or negative MinLength or MaxLength counts as no bound in the filter
        // below.
        int? minLength = passwordPolicy?.MinLength;
        int? maxLength = passwordPolicy?.MaxLength;
        // Sum of the minimum upper-case, digit and symbol counts; a shorter length can't hold them
        // all, so it is excluded.
        int requiredChars = (passwordPolicy?.MinUpperCase ?? 0)
            + (passwordPolicy?.MinNumbers ?? 0)
            + (passwordPolicy?.MinSymbols ?? 0);

        // For example, if SupportedLengths were 8, 12, 16 and 20 under MinLength 10, MaxLength 16
        // and required characters 4, only 12 and 16 would remain.
        int[] lengths = PasswordGenerationOptionsUi.SupportedLengths
            .Where(length => (minLength is null or <= 0 || length >= minLength)
                && (maxLength is null or <= 0 || length <= maxLength)
                && length >= requiredChars)
            .ToArray();
        // With nothing left, for instance when MinLength exceeds MaxLength, a single fallback is
        // offered. That fallback is MaxLength if positive, else MinLength if positive, else the
        // policy default, else the built-in default.
        if (lengths.Length == 0)
        {
            lengths = new[] { FirstPositiveOrDefault(maxLength, minLength, policyDefaultLength) };
        }

        return new PasswordGenerationOptionsUi()
        {
            Lengths = lengths,
            DefaultLength = NearestLength(lengths, policyDefaultLength)
        };
    }

    /// <summary>
    /// Scans candidates in argument order and returns the first positive value; when none
    /// qualifies, it returns the system-wide default generation length from UserSettings.
    /// </summary>
    private static int FirstPositiveOrDefault(params int?[] candidates)
    {
        foreach (var candidate in candidates)
        {
            if (candidate.HasValue && candidate.Value > 0)
            {
                return candidate.Value;
            }
        }
        return UserSettings.PasswordManagerPolicy_GeneratePasswordDefaultLength;
    }

    /// <summary>
    /// Picks the length closest to the desired one, and ties prefer the longer length: lengths 12
    /// and 16 with desired 14 give 16. The caller always supplies at least one length, so First has
    /// an element to return.
    /// </summary>
    private static int NearestLength(int[] lengths, int desiredLength) =>
        lengths.OrderBy(length => Math.Abs(length - desiredLength)).ThenByDescending(length => length).First();

    public async Task AllowApproveRequestAccess(int userId, DocItemType type, int id, int accessUserId)
    {
        // The authorizer check uses the passed userId, not the signed-in user.
        var isAuthorizer = await _proxies.Documents.AmIDocumentationAuthorizerAsync(userId);
        if (!isAuthorizer)
        {
            throw new ApiException(new []{ new ApiError { Message = LocalizationHelper.Localize<DocService>
                (this, "AccessRequestAccessError") } });
        }

        var state = await _proxies.AccessItems.GetAccessRequestStateAsync(
            id, accessUserId, WebMapper.MapEnum<LinkedItemType>(type));
        // A null key means the request is valid and the method returns without throwing. An
        // unrecognised state throws ArgumentOutOfRangeException from GetAccessRequestErrorKey
        // instead of an ApiException.
        string errorKey = GetAccessRequestErrorKey(state);
        if (errorKey is not null)
        {
            throw new ApiException(new []{ new ApiError { Message = LocalizationHelper.Localize<DocService>(this, errorKey) } });
        }
    }

    /// <summary>
    /// Resource-free message key for a failed access request approval. Returns
    /// <c>null</c> for <see cref="DocAccessRequestState.Valid"/> (approval can
    /// proceed); never returns a key for an unrecognised state.
    /// </summary>
    internal static string GetAccessRequestErrorKey(DocAccessRequestState state) => state switch
    {
        DocAccessRequestState.Valid => null,
        DocAccessRequestState.Invalid => "AccessRequestNotFoundError",
        DocAccessRequestState.Expired => "AccessRequestExpiredError",
        DocAccessRequestState.AccessGranted => "AccessRequestApprovedError",
        _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
    };

    public async Task<string> GetTagName(DocTagType tagType, int id)
    {
        // Each kind yields a different field as its name: a password's Description, a note's full
        // NoteText, a reseller's full name, the org user display string as returned, and otherwise
        // the record's Name or LocationName.
        switch (tagType)
        {
            case DocTagType.Password:
                var password = await _proxies.Passwords.GetPasswordByIdAsync(id);
                return password.Description;
            case DocTagType.Note:
                var note = await _proxies.Notes.GetNoteByIdAsync(id);
                return note.NoteText;
            case DocTagType.Device:
                var device = await _proxies.WindowsAgent.GetDeviceByIdAsync(id, false);
                return device.Name;
            case DocTagType.Location:
                var location = await _proxies.Organizations.GetOrganizationLocationFastAsync(id);
                return location.LocationName;
            case DocTagType.OrgUser:
                var orgUser = await _proxies.Organizations.GetOrgUserDisplayNameAsync(id);
                return orgUser;
            case DocTagType.Reseller:
                var reseller = await _proxies.Users.GetUserByIdAsync(id);
                return reseller.GetFullName();
            case DocTagType.Assets:
                var asset = await _proxies.AssetManager.GetAssetAsync(id);
                return asset.Name;
        }

        // Tag types without a case return an empty string rather than an error.
        return string.Empty;
    }
}
