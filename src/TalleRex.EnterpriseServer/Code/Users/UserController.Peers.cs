using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Users;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// Peers: Users rows with IsPeer whose OwnerID is the account they act for; their org-user links, locations,
/// invitations, AI keys, external logins and PAM/PIM grants.
/// </summary>
public partial class UserController
{
    private const int PeerInvitationValidDays = 7;

    public UserInfo GetUserPeerById(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return GetUserPeerByIdCore(userId);
    }

    /// <summary>The account with its PAM shadow groups (the account's edit page maps them).</summary>
    private UserInfo GetUserPeerByIdCore(int userId)
    {
        var row = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == userId);
        var info = row.ToUserInfo();
        if (info != null)
            info.PAMIdentityGroups = _db.UsersPAMShadowGroup.Where(g => g.UserId == userId).Select(g => g.ServicePAMShadowGroupId).ToList();
        return info;
    }

    public UserInfo GetCurrentLoggedPeer()
    {
        if (!_security.IsAuthenticated)
            return null;
        var info = GetUserPeerByIdCore(_security.UserId);
        if (info != null)
            info.EffectiveUserId = _security.EffectiveUserId;
        return info;
    }

    public UserSettings GetPeerPolicy(int userId) => GetUserSettings(userId, UserSettings.TALLEREX_PEER_ACCOUNT_PROFILE_POLICY);

    public List<UserInfo> GetUsersWithPeers(int ownerId, bool recursive, bool includePeers)
    {
        _security.CheckUserAccess(_db, ownerId);
        var result = new List<UserInfo>();
        var level = new List<int> { ownerId };
        var seen = new HashSet<int> { ownerId };
        while (level.Count > 0)
        {
            var children = _db.Users.AsNoTracking().Where(u => u.OwnerID != null && level.Contains(u.OwnerID.Value)).OrderBy(u => u.Username).ToList();
            result.AddRange(children.Where(c => includePeers || !c.IsPeer).Select(c => c.ToUserInfo()));
            if (!recursive)
                break;
            // Peers own nothing, so only accounts are walked further down.
            level = children.Where(c => !c.IsPeer && seen.Add(c.UserID)).Select(c => c.UserID).ToList();
        }
        return result;
    }

    public int GetPeersCount(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.Users.Count(u => u.IsPeer && u.OwnerID == userId);
    }

    public DataSet GetRawUserPeers(int userId)
    {
        var table = new DataTable("Peers");
        foreach (var column in new[] { "UserID", "OwnerID", "RoleID", "StatusID", "PeerRoleId" })
            table.Columns.Add(column, typeof(int));
        foreach (var column in new[] { "Username", "FirstName", "LastName", "Email", "FullName" })
            table.Columns.Add(column, typeof(string));
        table.Columns.Add("Created", typeof(DateTime));

        foreach (var peer in GetUserPeers(userId))
            table.Rows.Add(peer.UserId, peer.OwnerId, peer.RoleId, peer.StatusId, peer.PeerRoleId,
                peer.Username, peer.FirstName, peer.LastName, peer.Email, peer.GetFullName(), peer.Created);

        var set = new DataSet();
        set.Tables.Add(table);
        return set;
    }

    public List<UserInfo> GetUserPeers(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var roleNames = _db.PeerRoles.AsNoTracking().ToDictionary(r => r.ID, r => r.Name);
        return _db.Users.AsNoTracking().Where(u => u.IsPeer && u.OwnerID == userId).OrderBy(u => u.Username).AsEnumerable()
            .Select(u =>
            {
                var info = u.ToUserInfo();
                info.PeerRoles = u.PeerRoleId is int id && roleNames.TryGetValue(id, out var name) ? name : null;
                return info;
            })
            .ToList();
    }

    public UserPeerLocationsInfo GetUserPeerLocations(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var peer = _db.Users.AsNoTracking().Include(u => u.Location).FirstOrDefault(u => u.UserID == userId);
        return new UserPeerLocationsInfo
        {
            UserId = userId,
            AllLocations = peer?.PeerAllLocations ?? false,
            LocationIds = peer?.Location.Select(l => l.ID).ToArray() ?? Array.Empty<int>()
        };
    }

    public int SetUserPeerLocations(int userId, UserPeerLocationsInfo info)
    {
        _security.CheckUserAccess(_db, userId);
        var peer = _db.Users.Include(u => u.Location).FirstOrDefault(u => u.UserID == userId);
        if (peer == null)
            return ErrorUserNotFound;

        peer.PeerAllLocations = info?.AllLocations ?? false;
        var wanted = (info?.LocationIds ?? Array.Empty<int>()).Distinct().ToArray();
        peer.Location.Clear();
        foreach (var location in _db.OrganizationLocations.Where(l => wanted.Contains(l.ID)))
            peer.Location.Add(location);
        peer.Changed = DateTime.UtcNow;
        _db.SaveChanges();
        return 0;
    }

    public int AddPeer(int ownerId, UserInfo user, bool sendLetter, string password)
    {
        ArgumentNullException.ThrowIfNull(user);
        _security.CheckUserAccess(_db, ownerId);
        var owner = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == ownerId);
        if (owner == null)
            return ErrorUserNotFound;
        if (string.IsNullOrWhiteSpace(user.Username) || _db.Users.Any(u => u.Username == user.Username))
            return ErrorUserAlreadyExists;
        // An invited peer may have no password yet: it sets one through the invitation.
        if (!string.IsNullOrEmpty(password) && !PasswordPolicyValidator.IsValid(GetPasswordPolicy(ownerId), password, user.Username))
            return ErrorPasswordPolicy;

        user.IsPeer = true;
        // A peer acts with its owner's role; its own rights come from its peer role.
        user.RoleId = owner.RoleID;
        if (user.StatusId == 0)
            user.StatusId = (int)UserStatus.Active;

        var row = user.ToEntity(ownerId);
        if (!string.IsNullOrEmpty(password))
        {
            row.Salt = CryptoUtils.NewSalt();
            row.Password = CryptoUtils.HashPassword(password, row.Salt);
            row.PasswordChanged = DateTime.UtcNow;
        }

        using (_taskManager.StartTask("USER", "ADD_PEER", user.Username))
        {
            _db.Users.Add(row);
            _db.SaveChanges();
        }

        if (sendLetter && !string.IsNullOrEmpty(row.Email))
            SendPeerTemplateLetter(row, "AccountSummaryLetter", row.Email, PeerLetterValues(row, null));
        return row.UserID;
    }

    public int AddUserPeer(int ownerId, UserInfo user, bool sendLetter, string password, string baseUrl)
    {
        var peerId = AddPeer(ownerId, user, false, password);
        if (peerId > 0 && sendLetter)
            ReinvitePeer(peerId, baseUrl);
        return peerId;
    }

    public void RemoveNeedApprovingForUser(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.Users.FirstOrDefault(u => u.UserID == userId) ?? throw new KeyNotFoundException($"User {userId} not found.");
        row.NeedApproving = false;
        row.Changed = DateTime.UtcNow;
        _db.SaveChanges();
    }

    /// <summary>
    /// Links the org user (ExchangeAccounts row) to a peer, or unlinks it with a null peer. A peer has one org user,
    /// so any other account linked to the same peer is released.
    /// </summary>
    public void BindPeerToUser(int userId, int? peerId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == userId) ?? throw new KeyNotFoundException($"Org user {userId} not found.");
        if (account.PeerId is int current)
            _security.CheckUserAccess(_db, current);
        if (peerId is int target)
        {
            _security.CheckUserAccess(_db, target);
            if (!_db.Users.Any(u => u.UserID == target && u.IsPeer))
                throw new InvalidOperationException($"User {target} is not a peer.");
            foreach (var other in _db.ExchangeAccounts.Where(a => a.PeerId == target && a.AccountID != userId))
                other.PeerId = null;
        }
        account.PeerId = peerId;
        _db.SaveChanges();
    }

    public int[] GetPeerOrgUserIds(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.ExchangeAccounts.Where(a => a.PeerId != null && a.Peer!.OwnerID == userId).Select(a => a.PeerId!.Value).Distinct().ToArray();
    }

    public int? GetLinkedPeerIdByOrgUserAccountId(int accountId)
    {
        var peerId = _db.ExchangeAccounts.Where(a => a.AccountID == accountId).Select(a => a.PeerId).FirstOrDefault();
        return peerId is int id && _security.CanAccessUser(_db, id) ? id : null;
    }

    public ExchangeAccount GetLinkedOrgUserByPeerId(int peerId)
    {
        _security.CheckUserAccess(_db, peerId);
        var account = _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.PeerId == peerId);
        return account == null ? null : ToExchangeAccount(account);
    }

    /// <summary>
    /// The account update (<see cref="UpdateUser"/>) under a task of its own; a peer keeps its owner's role, and with
    /// <paramref name="withPamGroups"/> its PAM groups and PIM roles and groups are replaced by the form's.
    /// </summary>
    public int UpdateUserPeerTask(string taskId, UserInfo user, bool withPamGroups)
    {
        ArgumentNullException.ThrowIfNull(user);
        _security.CheckUserAccess(_db, user.UserId);
        var current = _db.Users.AsNoTracking().Where(u => u.UserID == user.UserId).Select(u => new { u.IsPeer, u.RoleID }).FirstOrDefault();
        if (current == null)
            return ErrorUserNotFound;
        if (current.IsPeer)
            user.RoleId = current.RoleID;

        using (_taskManager.StartTask("USER", "UPDATE_PEER", user.Username))
        {
            var result = UpdateUser(user, false);
            if (result < 0 || !withPamGroups)
                return result;
            ReplacePamShadowGroups(user.UserId, user.PAMIdentityGroups);
            ReplacePimEligibility(user.UserId, user.PimEligibleRolesAndGroups);
            _db.SaveChanges();
            return result;
        }
    }

    public AiApiKeyMetadata GetAiApiKeyMetadata(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.Users.AsNoTracking().FirstOrDefault(u => u.UserID == userId);
        if (row == null || string.IsNullOrEmpty(row.AiKeyHash))
            return null;
        return new AiApiKeyMetadata { Prefix = row.AiKeyPrefix, CreatedAt = row.AiKeyCreatedAt, ValidTo = row.AiKeyValidTo, LastUsedAt = row.AiKeyLastUsedAt };
    }

    /// <summary>
    /// A new key replaces the old one. Only its prefix and a salted hash are kept: the full key is shown this once.
    /// </summary>
    public string GenerateAiApiKey(int userId, DateTime? validTo)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.Users.FirstOrDefault(u => u.UserID == userId) ?? throw new KeyNotFoundException($"User {userId} not found.");
        if (validTo is DateTime until && until <= DateTime.UtcNow)
            throw new ArgumentException("The key's end date must be in the future.", nameof(validTo));

        var prefix = "trx_" + Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
        var key = prefix + "_" + Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        row.AiKeyPrefix = prefix;
        row.AiKeySalt = CryptoUtils.NewSalt();
        row.AiKeyHash = CryptoUtils.HashPassword(key, row.AiKeySalt);
        row.AiKeyCreatedAt = DateTime.UtcNow;
        row.AiKeyValidTo = validTo;
        row.AiKeyLastUsedAt = null;
        _db.SaveChanges();
        return key;
    }

    public void RevokeAiApiKey(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var row = _db.Users.FirstOrDefault(u => u.UserID == userId) ?? throw new KeyNotFoundException($"User {userId} not found.");
        row.AiKeyPrefix = null;
        row.AiKeySalt = null;
        row.AiKeyHash = null;
        row.AiKeyCreatedAt = null;
        row.AiKeyValidTo = null;
        row.AiKeyLastUsedAt = null;
        _db.SaveChanges();
    }

    public int AddPeerInvitation(int userId, string inviteCode, DateTime createdCode, DateTime expiredCode)
    {
        _security.CheckUserAccess(_db, userId);
        var invitation = new PeerInvitationsEntity { UserId = userId, InviteCode = inviteCode, CreatedCode = createdCode, ExpiredCode = expiredCode };
        _db.PeerInvitations.Add(invitation);
        _db.SaveChanges();
        return invitation.ID;
    }

    public int DeletePeerInvitation(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        _db.PeerInvitations.RemoveRange(_db.PeerInvitations.Where(i => i.UserId == userId));
        _db.SaveChanges();
        return 0;
    }

    public int DeleteUserInvitation(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        _db.UserInvitations.RemoveRange(_db.UserInvitations.Where(i => i.UserId == userId));
        _db.SaveChanges();
        return 0;
    }

    /// <summary>
    /// The invitations of the peers of <paramref name="userId"/>'s account. Filter and sort columns come as the
    /// portal names them: "u.Username" the peer, "ud.Username" the customer, or a plain PeerInvitation member.
    /// </summary>
    public PeerInvitationsPaged GetPeersInvitationsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        _security.CheckUserAccess(_db, userId);
        var query = _db.PeerInvitations.AsNoTracking().Where(i => i.User.IsPeer && i.User.OwnerID == userId)
            .Select(i => new PeerInvitation
            {
                Id = i.ID,
                UserId = i.UserId,
                InviteCode = i.InviteCode,
                CreatedCode = i.CreatedCode,
                ExpiredCode = i.ExpiredCode,
                UserName = i.User.Username,
                Email = i.User.Email,
                PrimaryPhone = i.User.PrimaryPhone,
                CustomerName = i.User.Owner.Username
            });

        if (!string.IsNullOrEmpty(filterValue))
        {
            var like = $"%{filterValue}%";
            query = PeerColumn(filterColumn) switch
            {
                "CustomerName" => query.Where(i => EF.Functions.Like(i.CustomerName, like)),
                "Email" => query.Where(i => EF.Functions.Like(i.Email, like)),
                "PrimaryPhone" => query.Where(i => EF.Functions.Like(i.PrimaryPhone, like)),
                _ => query.Where(i => EF.Functions.Like(i.UserName, like))
            };
        }

        var descending = sortColumn?.TrimEnd().EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        query = PeerColumn(sortColumn) switch
        {
            "CustomerName" => descending ? query.OrderByDescending(i => i.CustomerName) : query.OrderBy(i => i.CustomerName),
            "Email" => descending ? query.OrderByDescending(i => i.Email) : query.OrderBy(i => i.Email),
            "CreatedCode" => descending ? query.OrderByDescending(i => i.CreatedCode) : query.OrderBy(i => i.CreatedCode),
            "ExpiredCode" => descending ? query.OrderByDescending(i => i.ExpiredCode) : query.OrderBy(i => i.ExpiredCode),
            _ => descending ? query.OrderByDescending(i => i.UserName) : query.OrderBy(i => i.UserName)
        };

        return new PeerInvitationsPaged
        {
            Count = query.Count(),
            Items = query.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).ToArray()
        };
    }

    /// <summary>
    /// The accounts below <paramref name="userId"/> that wait for approval (self-created sign-ups).
    /// </summary>
    public UserForApprovingPaged GetUsersForApprovingPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = GetUsersWithPeers(userId, true, false).Where(u => u.NeedApproving).Select(u => u.UserId).ToList();
        var query = _db.Users.AsNoTracking().Where(u => ids.Contains(u.UserID));

        if (!string.IsNullOrEmpty(filterValue))
        {
            var like = $"%{filterValue}%";
            query = PeerColumn(filterColumn) switch
            {
                "Email" => query.Where(u => EF.Functions.Like(u.Email, like)),
                "FullName" or "FirstName" or "LastName" => query.Where(u => EF.Functions.Like(u.FirstName + " " + u.LastName, like)),
                "CompanyName" => query.Where(u => EF.Functions.Like(u.CompanyName, like)),
                _ => query.Where(u => EF.Functions.Like(u.Username, like))
            };
        }

        var descending = sortColumn?.TrimEnd().EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) == true;
        query = PeerColumn(sortColumn) switch
        {
            "Email" => descending ? query.OrderByDescending(u => u.Email) : query.OrderBy(u => u.Email),
            "Created" => descending ? query.OrderByDescending(u => u.Created) : query.OrderBy(u => u.Created),
            _ => descending ? query.OrderByDescending(u => u.Username) : query.OrderBy(u => u.Username)
        };

        return new UserForApprovingPaged
        {
            Count = query.Count(),
            Items = query.Skip(Math.Max(0, startRow)).Take(maximumRows > 0 ? maximumRows : int.MaxValue).AsEnumerable().Select(u => u.ToUserInfo()).ToArray()
        };
    }

    public void UpdatePeerInvitationCreatedCode(int userId, string baseUrl) => ReinvitePeer(userId, baseUrl);

    public bool CanReinvitePeer(int peerId)
    {
        if (!_security.CanAccessUser(_db, peerId))
            return false;
        return _db.Users.Any(u => u.UserID == peerId && u.IsPeer && u.Email != null && u.Email != ""
            && u.StatusID != (int)UserStatus.Cancelled && u.StatusID != (int)UserStatus.PendingDeletion);
    }

    /// <summary>
    /// A new invitation code replaces the peer's old ones, and the PeerInvitationLetter carries its link.
    /// </summary>
    public void ReinvitePeer(int userId, string baseUrl)
    {
        if (!CanReinvitePeer(userId))
            throw new InvalidOperationException($"Peer {userId} cannot be invited (no access, not a peer, no e-mail or closed).");
        var peer = _db.Users.First(u => u.UserID == userId);
        var code = NewPeerInvitation(peer);
        SendPeerTemplateLetter(peer, "PeerInvitationLetter", peer.Email, PeerLetterValues(peer, PeerLink(baseUrl, code)));
    }

    public void ReInviteUser(int userId, string baseUrl, bool selfCreatedUser)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId) ?? throw new KeyNotFoundException($"User {userId} not found.");
        if (string.IsNullOrEmpty(user.Email))
            throw new InvalidOperationException($"User {user.Username} has no e-mail address.");

        _db.UserInvitations.RemoveRange(_db.UserInvitations.Where(i => i.UserId == userId));
        var code = NewInviteCode();
        _db.UserInvitations.Add(new UserInvitationsEntity { UserId = userId, InviteCode = code, CreatedCode = DateTime.UtcNow, ExpiredCode = DateTime.UtcNow.AddDays(PeerInvitationValidDays) });
        // Inviting a self-created account is its approval.
        if (selfCreatedUser)
            user.NeedApproving = false;
        user.Changed = DateTime.UtcNow;
        _db.SaveChanges();

        SendPeerTemplateLetter(user, selfCreatedUser ? "AccountSelfCreatedApproveLetter" : "AccountSelfCreatedInviteLetter", user.Email, PeerLetterValues(user, PeerLink(baseUrl, code)));
    }

    /// <summary>
    /// Refuses a self-created account: it leaves the approval list as cancelled and is told why.
    /// </summary>
    public void RejectUser(int userId, string reason)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId) ?? throw new KeyNotFoundException($"User {userId} not found.");
        user.NeedApproving = false;
        user.StatusID = (int)UserStatus.Cancelled;
        user.StatusChanged = DateTime.UtcNow;
        user.Changed = DateTime.UtcNow;
        _db.SaveChanges();
        _taskManager.WriteInfo("USER", "REJECT_USER", user.Username, reason);

        if (!string.IsNullOrEmpty(user.Email))
        {
            var values = PeerLetterValues(user, null);
            values["Reason"] = reason;
            SendPeerTemplateLetter(user, "AccountSelfCreatedRejectionLetter", user.Email, values);
        }
    }

    /// <summary>
    /// Null when the password was never set; when it was changed plus the maximum age of the password policy that binds
    /// the peer (as sign-in expires it); <see cref="DateTime.MaxValue"/> when it doesn't expire.
    /// </summary>
    public DateTime? GetPeerExpirationPasswordDate(int peerId)
    {
        _security.CheckUserAccess(_db, peerId);
        var changed = _db.Users.Where(u => u.UserID == peerId).Select(u => new { u.PasswordChanged, u.Password }).FirstOrDefault();
        if (changed == null || string.IsNullOrEmpty(changed.Password))
            return null;
        return UserSettingsStore.PasswordPolicyExtended(_db, peerId) is { PolicyEnabled: true, PasswodMaxAge: > 0 } policy && changed.PasswordChanged is DateTime at
            ? at.AddDays(policy.PasswodMaxAge.Value) : DateTime.MaxValue;
    }

    public ResultObject SendPeerResetNotification(int peerId, string reason, string contactTo, bool sendAsEmail, string baseUrl)
    {
        var result = new ResultObject { IsSuccess = true };
        if (!_security.CanAccessUser(_db, peerId))
        {
            result.AddError("ACCESS_DENIED");
            return result;
        }
        var peer = _db.Users.FirstOrDefault(u => u.UserID == peerId && u.IsPeer);
        if (peer == null)
        {
            result.AddError("PEER_NOT_FOUND");
            return result;
        }
        if (!sendAsEmail)
        {
            // Text messages go out through an SMS provider, which this Enterprise Server has none of.
            result.AddError("SMS_PROVIDER_NOT_CONFIGURED");
            return result;
        }
        if (string.IsNullOrWhiteSpace(contactTo))
        {
            result.AddError("EMAIL_REQUIRED");
            return result;
        }

        var code = NewPeerInvitation(peer);
        var values = PeerLetterValues(peer, PeerLink(baseUrl, code));
        values["Reason"] = reason;
        var sent = SendPeerTemplateLetter(peer, "UserPeerPasswordResetLetter", contactTo, values);
        if (sent < 0)
            result.AddError($"SEND_MAIL_FAILED {sent}");
        _taskManager.WriteInfo("USER", "PEER_PASSWORD_RESET_REQUEST", peer.Username, reason);
        return result;
    }

    public string GetExternalLoginIdentity(ExternalLoginType type, int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.UsersExternalLogins.Where(l => l.UserId == userId && l.Type == (int)type).Select(l => l.Identity).FirstOrDefault();
    }

    public string GetCurrentUserExternalLoginIdentity(ExternalLoginType type)
        => _security.IsAuthenticated ? GetExternalLoginIdentity(type, _security.UserId) : null;

    /// <summary>
    /// One identity signs in one user: an identity already tied to another user is refused.
    /// </summary>
    public void AssociateExternalLogin(ExternalLoginType type, int userId, string identity)
    {
        _security.CheckUserAccess(_db, userId);
        if (string.IsNullOrWhiteSpace(identity))
            throw new ArgumentException("The external identity is empty.", nameof(identity));
        if (_db.UsersExternalLogins.Any(l => l.Type == (int)type && l.Identity == identity && l.UserId != userId))
            throw new InvalidOperationException("This external account is already linked to another user.");

        var login = _db.UsersExternalLogins.FirstOrDefault(l => l.UserId == userId && l.Type == (int)type);
        if (login == null)
            _db.UsersExternalLogins.Add(new UsersExternalLoginsEntity { UserId = userId, Type = (int)type, Identity = identity });
        else
            login.Identity = identity;
        _db.SaveChanges();
    }

    /// <summary>
    /// Refused while the user may sign in only through the external login: removing it would lock the user out.
    /// </summary>
    public void DissociateExternalLogin(ExternalLoginType type, int userId)
    {
        _security.CheckUserAccess(_db, userId);
        if (_db.Users.Any(u => u.UserID == userId && u.RequireExternalLogin))
            throw new InvalidOperationException("The user must sign in with the external login; clear that requirement first.");
        RemoveExternalLogin(type, userId);
    }

    /// <summary>
    /// Removes the link even where it is required, and lifts the requirement with it.
    /// </summary>
    public void DissociateExternalLoginForced(ExternalLoginType type, int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user != null)
            user.RequireExternalLogin = false;
        RemoveExternalLogin(type, userId);
    }

    /// <summary>
    /// The identity is read from what the sign-in callback hands over: an "identity" (or "oid") argument that the
    /// sign-in step already resolved, or the provider's error. Exchanging an authorization code needs Microsoft
    /// Graph, which this Enterprise Server doesn't reach.
    /// </summary>
    public ExternalLoginResponse GetExternalLoginIdentityFromMsGraph(ExternalLoginDest dest, ExternalLoginType type, KeyValue[] args)
    {
        string Arg(string key) => args?.FirstOrDefault(a => string.Equals(a?.Key, key, StringComparison.OrdinalIgnoreCase))?.Value;

        var error = Arg("error");
        if (!string.IsNullOrEmpty(error))
            throw new InvalidOperationException($"The external sign-in failed: {Arg("error_description") ?? error}");

        var identity = Arg("identity") ?? Arg("oid");
        if (!string.IsNullOrEmpty(identity))
            return new ExternalLoginResponse { Identity = identity };

        throw new InvalidOperationException("The external sign-in's code must be exchanged through Microsoft Graph, which this Enterprise Server doesn't reach.");
    }

    public int[] GetExternalLoginUserIds(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.UsersExternalLogins.Where(l => l.UserId == userId || (l.User.IsPeer && l.User.OwnerID == userId)).Select(l => l.UserId).Distinct().ToArray();
    }

    public bool PamEligibleIdentitiesExists(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.UsersPAMShadowGroup.Any(g => g.UserId == userId)
            || _db.UsersPIMEligibleRoles.Any(r => r.UserId == userId)
            || _db.UsersPIMEligibleGroups.Any(g => g.UserId == userId);
    }

    public List<UserPAMShadowGroup> GetUserPAMShadowGroup(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.UsersPAMShadowGroup.Where(g => g.UserId == userId).Select(g => new UserPAMShadowGroup { ServicePAMShadowGroupId = g.ServicePAMShadowGroupId }).ToList();
    }

    public List<UserPAMShadowGroup> GetCurrentUserPAMShadowGroup()
        => _security.IsAuthenticated ? GetUserPAMShadowGroup(_security.UserId) : new List<UserPAMShadowGroup>();

    public UserPimEligibleRole[] GetUserPimEligibleRoles(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        // Role names live in Entra only; the portal fills them from the directory's role templates.
        return _db.UsersPIMEligibleRoles.Where(r => r.UserId == userId)
            .Select(r => new UserPimEligibleRole { Id = r.Id, UserId = r.UserId, PimEntraRoleId = r.PimEntraRoleId }).ToArray();
    }

    public UserPimEligibleGroup[] GetUserPimEligibleGroups(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var groups = _db.UsersPIMEligibleGroups.Where(g => g.UserId == userId).ToList();
        var ids = groups.Select(g => g.PimEntraGroupId).ToList();
        var names = _db.PimEligibleEntraGroups.Where(g => ids.Contains(g.GroupId)).AsEnumerable()
            .GroupBy(g => g.GroupId, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First().GroupDisplayName, StringComparer.OrdinalIgnoreCase);
        return groups.Select(g => new UserPimEligibleGroup
        {
            Id = g.Id,
            UserId = g.UserId,
            PimEntraGroupId = g.PimEntraGroupId,
            PimEntraGroupName = g.PimEntraGroupId != null && names.TryGetValue(g.PimEntraGroupId, out var name) ? name : null
        }).ToArray();
    }

    public void UpdateUserPAMShadowGroups(int userId, List<int> pamShadowGroupsIds)
    {
        _security.CheckUserAccess(_db, userId);
        ReplacePamShadowGroups(userId, pamShadowGroupsIds);
        _db.SaveChanges();
    }

    public Task<List<ExchangeAccount>> GetEmployeesIncludedInEmployeeReportFromPartnerOrg()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        // Employees are the peers marked "show on employee check-in report" (the peer form stores that flag under
        // its own settings name), and the report lists the org users they are linked to.
        var flagged = _db.UserSettings
            .Where(s => s.SettingsName == UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT && s.PropertyName == UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT)
            .Select(s => new { s.UserID, s.PropertyValue }).AsEnumerable()
            .Where(s => bool.TryParse(s.PropertyValue, out var on) && on)
            .Select(s => s.UserID).ToList();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => a.PeerId != null && flagged.Contains(a.PeerId.Value)).ToList();
        return Task.FromResult(accounts.Where(a => _security.CanAccessUser(_db, a.PeerId!.Value)).Select(ToExchangeAccount).ToList());
    }

    public async Task<List<DeletedPeer>> GetDeletedPeers()
    {
        // The archive keeps no owner, so only an administrator reads it whole.
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator reads the deleted peers.");
        return await _db.DeletedPeers.AsNoTracking().OrderBy(p => p.DeletedDate)
            .Select(p => new DeletedPeer { AccountId = p.AccountId, Email = p.Email, PeerId = p.PeerId, Identifier = p.Identifier })
            .ToListAsync();
    }

    public Task<string> GeneratePeerUsernameForOrgUser(int accountId, int orgItemId)
    {
        var account = _db.ExchangeAccounts.AsNoTracking().FirstOrDefault(a => a.AccountID == accountId && a.ItemID == orgItemId);
        if (account == null)
            return Task.FromResult<string>(null);
        if (account.PeerId is int linked)
            _security.CheckUserAccess(_db, linked);
        return Task.FromResult(PeerUsernames.Generate(_db, account, account.PeerId ?? 0));
    }

    internal static ExchangeAccount ToExchangeAccount(ExchangeAccountsEntity a) => new()
    {
        AccountId = a.AccountID,
        ItemId = a.ItemID,
        AccountType = (ExchangeAccountType)a.AccountType,
        AccountName = a.AccountName,
        SamAccountName = a.SamAccountName,
        DisplayName = a.DisplayName,
        PrimaryEmailAddress = a.PrimaryEmailAddress,
        AlternateEmailAddress = a.AlternateEmailAddress,
        UserPrincipalName = a.UserPrincipalName,
        MailEnabledPublicFolder = a.MailEnabledPublicFolder ?? false,
        MailboxPlanId = a.MailboxPlanId ?? 0,
        ArchivingMailboxPlanId = a.ArchivingMailboxPlanID ?? 0,
        EnableArchiving = a.EnableArchiving ?? false,
        AccountStatus = (ExchangeAccountStatus)a.AccountStatus,
        LevelId = a.LevelID ?? 0,
        IsVIP = a.IsVIP,
        IsO365Account = a.IsO365Account,
        O365WrongAccount = a.O365WrongAccount ?? false,
        AzureObjectId = a.AzureObjectId,
        OrganizationLocationId = a.OrganizationLocationId,
        PeerId = a.PeerId,
        ForwardingEnabled = a.ForwardingEnabled,
        IsO365PasswordSynced = a.IsO365PasswordSynced,
        MailboxDeleted = a.MailboxDeleted ?? false,
        JournalingRuleId = a.JournalingRuleId
    };

    private void RemoveExternalLogin(ExternalLoginType type, int userId)
    {
        _db.UsersExternalLogins.RemoveRange(_db.UsersExternalLogins.Where(l => l.UserId == userId && l.Type == (int)type));
        _db.SaveChanges();
    }

    private void ReplacePamShadowGroups(int userId, IEnumerable<int> groupIds)
    {
        var wanted = (groupIds ?? Enumerable.Empty<int>()).Distinct().ToList();
        var known = _db.ServicePAMShadowGroup.Where(g => wanted.Contains(g.Id)).Select(g => g.Id).ToList();
        _db.UsersPAMShadowGroup.RemoveRange(_db.UsersPAMShadowGroup.Where(g => g.UserId == userId));
        foreach (var id in known)
            _db.UsersPAMShadowGroup.Add(new UsersPAMShadowGroupEntity { UserId = userId, ServicePAMShadowGroupId = id });
    }

    /// <summary>
    /// The form sends PIM roles and groups in one list: an id that names a known eligible Entra group is a group,
    /// any other a directory role.
    /// </summary>
    private void ReplacePimEligibility(int userId, IEnumerable<string> ids)
    {
        var wanted = (ids ?? Enumerable.Empty<string>()).Where(i => !string.IsNullOrWhiteSpace(i)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        var groupIds = _db.PimEligibleEntraGroups.Where(g => wanted.Contains(g.GroupId)).Select(g => g.GroupId).ToList();
        _db.UsersPIMEligibleRoles.RemoveRange(_db.UsersPIMEligibleRoles.Where(r => r.UserId == userId));
        _db.UsersPIMEligibleGroups.RemoveRange(_db.UsersPIMEligibleGroups.Where(g => g.UserId == userId));
        foreach (var id in wanted)
        {
            if (groupIds.Contains(id, StringComparer.OrdinalIgnoreCase))
                _db.UsersPIMEligibleGroups.Add(new UsersPIMEligibleGroupsEntity { UserId = userId, PimEntraGroupId = id });
            else
                _db.UsersPIMEligibleRoles.Add(new UsersPIMEligibleRolesEntity { UserId = userId, PimEntraRoleId = id });
        }
    }

    private string NewPeerInvitation(UsersEntity peer)
    {
        _db.PeerInvitations.RemoveRange(_db.PeerInvitations.Where(i => i.UserId == peer.UserID));
        var code = NewInviteCode();
        _db.PeerInvitations.Add(new PeerInvitationsEntity { UserId = peer.UserID, InviteCode = code, CreatedCode = DateTime.UtcNow, ExpiredCode = DateTime.UtcNow.AddDays(PeerInvitationValidDays) });
        _db.SaveChanges();
        return code;
    }

    private static string NewInviteCode() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();

    private static string PeerLink(string baseUrl, string code)
        => string.IsNullOrEmpty(baseUrl) ? code : baseUrl.TrimEnd('/') + "/" + Uri.EscapeDataString(code);

    /// <summary>The values that the account letters fill in (their [Name] variables).</summary>
    private static Dictionary<string, string> PeerLetterValues(UsersEntity user, string link) => new(StringComparer.OrdinalIgnoreCase)
    {
        ["Username"] = user.Username,
        ["FirstName"] = user.FirstName,
        ["LastName"] = user.LastName,
        ["FullName"] = $"{user.FirstName} {user.LastName}".Trim(),
        ["Email"] = user.Email,
        ["Link"] = link
    };

    private static string PeerColumn(string column)
    {
        var name = (column ?? "").Trim().Split(' ')[0];
        return name switch
        {
            "ud.Username" => "CustomerName",
            "u.Username" => "UserName",
            _ => name.Contains('.') ? name[(name.LastIndexOf('.') + 1)..] : name
        };
    }
}

/// <summary>
/// The user name that a peer linked to an org user takes: the org user's sign-in name, made unique among users.
/// Shared by the peer form and the migration of existing peers.
/// </summary>
internal static class PeerUsernames
{
    private const int MaxLength = 50;

    public static string Generate(Data.Entity.EnterpriseServerContext db, ExchangeAccountsEntity account, int peerId)
    {
        var baseName = account.UserPrincipalName ?? account.PrimaryEmailAddress ?? account.AccountName ?? account.SamAccountName;
        if (string.IsNullOrWhiteSpace(baseName))
            return null;
        baseName = baseName.Trim().ToLowerInvariant();
        if (baseName.Length > MaxLength)
            baseName = baseName[..MaxLength];

        var candidate = baseName;
        for (var n = 2; db.Users.Any(u => u.Username == candidate && u.UserID != peerId); n++)
        {
            var suffix = n.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            candidate = (baseName.Length + suffix.Length > MaxLength ? baseName[..(MaxLength - suffix.Length)] : baseName) + suffix;
        }
        return candidate;
    }
}
