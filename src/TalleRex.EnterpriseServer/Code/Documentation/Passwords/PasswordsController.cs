using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;

namespace TalleRex.EnterpriseServer.Code.Documentation.Passwords
{
    /// <summary>
    /// Passwords of a customer's documentation. The values live in the local vault (DocumentationSecrets) encrypted with
    /// <see cref="CryptoUtils"/>, one row a version, so the history reads back every earlier value; the Passwords row
    /// keeps the current version. Every read of a value is written to the password's log.
    /// </summary>
    public class PasswordsController : IPasswordsController
    {
        private const string MfaSuffix = "-mfa";
        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;
        private readonly System.ISystemController _system;

        public PasswordsController(EnterpriseServerContext db, SecurityContext security, System.ISystemController system)
        {
            _db = db;
            _security = security;
            _system = system;
        }

        public PasswordsPaged GetPasswordsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess)
        {
            _security.CheckUserAccess(_db, userId);
            var ids = TaggedItemsController.WithAllTags(_db, _db.Passwords.Where(p => p.UserId == userId).Select(p => p.ID), LinkedItemType.Password, tags);
            return Page(_db.Passwords.Where(p => ids.Contains(p.ID)), filterColumn, filterValue, sortColumn, startRow, maximumRows, showDeleted);
        }

        public Task<int> GetActivePasswordsCountByUserId(int userId)
        {
            _security.CheckUserAccess(_db, userId);
            return _db.Passwords.CountAsync(p => p.UserId == userId && p.DeletedAt == null);
        }

        /// <summary>
        /// Sending passwords may only go out with authorization when the customer keeps its passwords private: every
        /// active password of the customer requires authorization.
        /// </summary>
        public bool IsSendPasswordsRequiresAuthorizationEnforced(int userId)
        {
            _security.CheckUserAccess(_db, userId);
            var active = _db.Passwords.Where(p => p.UserId == userId && p.DeletedAt == null);
            return active.Any() && active.All(p => p.IsPrivate);
        }

        public PasswordsPaged GetRelatedPasswordsByTagsPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int tagType, int tagTypeId, int linkedItemId, int linkedItemType, bool showDeleted, bool fillUserAccess)
        {
            _security.CheckUserAccess(_db, userId);
            var ids = TaggedItemsController.RelatedIds(_db, LinkedItemType.Password, TagType.Password, tagType, tagTypeId, linkedItemId, linkedItemType);
            return Page(_db.Passwords.Where(p => p.UserId == userId && ids.Contains(p.ID)), filterColumn, filterValue, sortColumn, startRow, maximumRows, showDeleted);
        }

        public int AddPassword(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, string value, bool notifyOnAccess)
        {
            _security.CheckUserAccess(_db, userId);
            RequireName(description);

            var entity = new PasswordsEntity
            {
                UserId = userId,
                Description = description.Trim(),
                IsPrivate = isPrivate,
                CreatedDate = ValidDate(createdDate),
                UpdatedDate = ValidDate(updatedDate),
                CreatedBy = createdBy > 0 ? createdBy : _security.UserId,
                UpdatedBy = updatedBy > 0 ? updatedBy : _security.UserId,
                NotifyOnAccess = notifyOnAccess,
                ContainsMfaSecretKey = false,
                ObjectName = $"password-{Guid.NewGuid():N}",
            };
            entity.Version = PutSecret(_db, entity.ObjectName, value);
            using var transaction = _db.Database.BeginTransaction();
            _db.Passwords.Add(entity);
            _db.SaveChanges();

            TaggedItemsController.ReplaceTags(_db, userId, LinkedItemType.Password, entity.ID, tagTypes);
            Log(entity.ID, "Password created");
            _db.SaveChanges();
            transaction.Commit();
            return entity.ID;
        }

        public void DeletePassword(int id)
        {
            var entity = Load(id);
            using var transaction = _db.Database.BeginTransaction();
            TaggedItemsController.DeleteAllFor(_db, LinkedItemType.Password, TagType.Password, id);
            _db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.Password && a.LinkedItemId == id).ExecuteDelete();
            _db.DocumentationSecrets.Where(s => s.ObjectName == entity.ObjectName || s.ObjectName == entity.ObjectName + MfaSuffix).ExecuteDelete();
            _db.PasswordsHistory.Where(h => h.PasswordId == id).ExecuteDelete();
            _db.PasswordsLog.Where(l => l.PasswordId == id).ExecuteDelete();
            _db.PasswordsShareHistory.Where(s => s.PasswordId == id).ExecuteDelete();
            _db.Passwords.Where(p => p.ID == id).ExecuteDelete();
            transaction.Commit();
        }

        public Task<bool> IsOrganizationUserPasswordsExists(int accountId) =>
            _db.TaggedItems.AnyAsync(t => t.LinkedItemType == (int)LinkedItemType.Password && t.TagType == (int)TagType.OrgUser && t.TagTypeId == accountId
                                          && _db.Passwords.Any(p => p.ID == t.LinkedItemId && p.DeletedAt == null));

        public void DisablePassword(int id) => SetDeleted(id, DateTime.UtcNow, "Password disabled");

        public void UnlinkPasswordFromItem(int passwordId, int linkedItemId, TagType itemTagType, LinkedItemType itemLinkedType)
        {
            Load(passwordId);
            TaggedItemsController.Unlink(_db, LinkedItemType.Password, TagType.Password, passwordId, linkedItemId, itemTagType, itemLinkedType);
        }

        public void EnablePassword(int id) => SetDeleted(id, null, "Password enabled");

        /// <summary>
        /// The password with the mask for its value where the caller may read it: its page reads the value through
        /// GetPasswordValueById (logged, its owner told), and a save that sends the mask back keeps the value.
        /// </summary>
        public Password GetPasswordById(int id)
        {
            var entity = Load(id);
            var password = ToModels(_db, [entity]).Single();
            if (CanRead(entity))
                password.Value = Certificate.CertificatesController.PasswordMask;
            return password;
        }

        public PasswordHistory[] GetPasswordsHistory(int id)
        {
            var entity = Load(id);
            return _db.DocumentationSecrets.AsNoTracking()
                .Where(s => s.ObjectName == entity.ObjectName)
                .OrderByDescending(s => s.CreatedDate).ThenByDescending(s => s.ID)
                .AsEnumerable()
                .Select(s => new PasswordHistory { Version = s.Version, Created = s.CreatedDate, Updated = s.CreatedDate, Enabled = s.Enabled, RecoveryLevel = "Local" })
                .ToArray();
        }

        public Task<PagedData<PasswordShareHistory>> GetPasswordShareHistory(int passwordId, DataQueryOptions queryOptions)
        {
            Load(passwordId);
            var query = _db.PasswordsShareHistory.AsNoTracking().Where(s => s.PasswordId == passwordId);
            var filter = queryOptions?.FilterValue?.Trim('%', ' ');
            if (!string.IsNullOrEmpty(filter))
                query = query.Where(s => s.SentToEmail.Contains(filter) || (s.User != null && s.User.Username!.Contains(filter)));
            var total = query.Count();
            var size = queryOptions?.PageSize > 0 ? queryOptions.PageSize : int.MaxValue;
            var skip = Math.Max(0, queryOptions?.PageIndex ?? 0) * (size == int.MaxValue ? 0 : size);
            var rows = query.OrderByDescending(s => s.Date).Skip(skip).Take(size)
                .Select(s => new PasswordShareHistory
                {
                    Id = s.Id,
                    PasswordId = s.PasswordId,
                    Username = s.User != null ? s.User.Username ?? "" : "",
                    Date = s.Date,
                    ExpirationDate = s.ExpirationDate,
                    SentToEmail = s.SentToEmail ?? "",
                }).ToList();
            return Task.FromResult(new PagedData<PasswordShareHistory> { Data = rows, Total = total });
        }

        /// <summary>
        /// An empty value removes the secret key.
        /// </summary>
        public void UpdateMfaSecretKey(int passwordId, string value)
        {
            var entity = Load(passwordId);
            CheckWrite(entity);
            if (string.IsNullOrEmpty(value))
            {
                _db.DocumentationSecrets.Where(s => s.ObjectName == entity.ObjectName + MfaSuffix).ExecuteDelete();
                entity.ContainsMfaSecretKey = false;
                Log(passwordId, "MFA secret key removed");
            }
            else
            {
                PutSecret(_db, entity.ObjectName + MfaSuffix, value.Replace(" ", "").ToUpperInvariant());
                entity.ContainsMfaSecretKey = true;
                Log(passwordId, "MFA secret key updated");
            }
            _db.SaveChanges();
        }

        public void UpdatePasswordWithTags(int passwordId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, string value, bool notifyOnAccess)
        {
            RequireName(description);
            var entity = Load(passwordId);
            CheckWrite(entity);
            using var transaction = _db.Database.BeginTransaction();
            _db.PasswordsHistory.Add(new PasswordsHistoryEntity
            {
                PasswordId = entity.ID,
                HistoryCreatedDate = DateTime.UtcNow,
                UserId = entity.UserId,
                Description = entity.Description,
                CreatedDate = entity.CreatedDate,
                UpdatedDate = entity.UpdatedDate,
                IsPrivate = entity.IsPrivate,
                UpdatedBy = entity.UpdatedBy,
                CreatedBy = entity.CreatedBy,
                Version = entity.Version,
                NotifyOnAccess = entity.NotifyOnAccess,
                ContainsMfaSecretKey = entity.ContainsMfaSecretKey,
            });

            var changed = value != Certificate.CertificatesController.PasswordMask && value != GetSecret(_db, entity.ObjectName, entity.Version);
            if (changed)
                entity.Version = PutSecret(_db, entity.ObjectName, value);
            entity.Description = description.Trim();
            entity.IsPrivate = isPrivate;
            entity.NotifyOnAccess = notifyOnAccess;
            entity.UpdatedBy = updatedBy > 0 ? updatedBy : _security.UserId;
            entity.UpdatedDate = DateTime.UtcNow;
            TaggedItemsController.ReplaceTags(_db, entity.UserId, LinkedItemType.Password, entity.ID, selectedTags);
            Log(entity.ID, changed ? "Password value changed" : "Password updated");
            _db.SaveChanges();
            transaction.Commit();
        }

        public string GetPasswordValueById(int id, PasswordRequestType passwordRequestType)
        {
            var entity = LoadReadable(id);
            Log(id, $"Password value read ({passwordRequestType})");
            _db.SaveChanges();
            NotifyAccess(entity, $"the value ({passwordRequestType})");
            return GetSecret(_db, entity.ObjectName, entity.Version);
        }

        /// <summary>
        /// A password with no key throws with "SecretNotFound" in its text, which the portal reads as "no secret".
        /// </summary>
        public string GetMfaSecretKeyByPasswordId(int id, PasswordRequestType passwordRequestType)
        {
            var entity = LoadReadable(id);
            var secret = CurrentSecret(_db, entity.ObjectName + MfaSuffix)
                         ?? throw new KeyNotFoundException($"SecretNotFound: password {id} has no MFA secret key.");
            Log(id, $"MFA secret key read ({passwordRequestType})");
            _db.SaveChanges();
            NotifyAccess(entity, $"the MFA secret key ({passwordRequestType})");
            return secret;
        }

        public bool IsMfaSecretKeyExistsByPasswordId(int id, PasswordRequestType passwordRequestType)
        {
            var entity = Load(id);
            return _db.DocumentationSecrets.Any(s => s.ObjectName == entity.ObjectName + MfaSuffix && s.Enabled);
        }

        /// <summary>
        /// The current time-based code (RFC 6238: SHA-1, 6 digits, 30 s) of the password's MFA secret key.
        /// </summary>
        public AuthOtpCode GetTotPassword(int passwordId, PasswordRequestType passwordRequestType)
        {
            var entity = LoadReadable(passwordId);
            var secret = CurrentSecret(_db, entity.ObjectName + MfaSuffix)
                         ?? throw new KeyNotFoundException($"SecretNotFound: password {passwordId} has no MFA secret key.");
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var counter = BitConverter.GetBytes(now / 30);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(counter);
            var hash = HMACSHA1.HashData(Base32(secret), counter);
            var offset = hash[^1] & 0x0F;
            var binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            Log(passwordId, $"One-time code read ({passwordRequestType})");
            _db.SaveChanges();
            NotifyAccess(entity, $"the one-time code ({passwordRequestType})");
            return new AuthOtpCode { Code = (binary % 1_000_000).ToString("D6"), RemainingSeconds = (int)(30 - now % 30) };
        }

        public string GetPasswordValueByIdVersion(int id, string version)
        {
            var entity = LoadReadable(id);
            Log(id, $"Password version {version} read");
            _db.SaveChanges();
            NotifyAccess(entity, $"version {version}");
            return GetSecret(_db, entity.ObjectName, version);
        }

        public void SetRequiresAuthorization(List<int> ids, bool required)
        {
            foreach (var entity in _db.Passwords.Where(p => ids.Contains(p.ID)).ToList())
            {
                CheckWrite(entity);
                entity.IsPrivate = required;
                entity.UpdatedDate = DateTime.UtcNow;
                entity.UpdatedBy = _security.UserId;
            }
            _db.SaveChanges();
        }

        /// <summary>
        /// The customer's active password kept for an organization user (tagged with the account).
        /// </summary>
        public int GetPasswordId(int itemId, int accountId, int customerId)
        {
            _security.CheckUserAccess(_db, customerId);
            return _db.Passwords
                .Where(p => p.UserId == customerId && p.DeletedAt == null
                            && _db.TaggedItems.Any(t => t.LinkedItemType == (int)LinkedItemType.Password && t.LinkedItemId == p.ID
                                                        && t.TagType == (int)TagType.OrgUser && t.TagTypeId == accountId))
                .OrderByDescending(p => p.UpdatedDate)
                .Select(p => p.ID)
                .FirstOrDefault();
        }

        /// <summary>
        /// Keeps a password that a provisioning job sets under its name for the space's owner: a new version of the
        /// password of that name, or a new password.
        /// </summary>
        public void SavePasswordByName(int packageId, string name, string password)
        {
            RequireName(name);
            var ownerId = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault()
                          ?? throw new ArgumentException($"Space {packageId} does not exist.");
            var existing = _db.Passwords.FirstOrDefault(p => p.UserId == ownerId && p.Description == name && p.DeletedAt == null);
            if (existing == null)
            {
                AddPassword(name, false, ownerId, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, _security.UserId, _security.UserId, password, false);
                return;
            }
            _security.CheckUserAccess(_db, ownerId);
            existing.Version = PutSecret(_db, existing.ObjectName, password);
            existing.UpdatedDate = DateTime.UtcNow;
            existing.UpdatedBy = _security.UserId;
            Log(existing.ID, "Password value changed");
            _db.SaveChanges();
        }

        /// <summary>
        /// The vault is the database itself; it is usable when the key that encrypts its values is configured.
        /// </summary>
        public bool KeyVaultAvailable()
        {
            try
            {
                return !string.IsNullOrEmpty(TalleRex.Base.Configuration.Settings.Security.CryptoKey);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GenerateDevicePassword(Guid deviceId, string description, bool isPrivate)
        {
            RequireName(description);
            var value = RandomPassword(20);
            SaveDevicePassword(Device(deviceId), description, isPrivate, value);
            return value;
        }

        /// <summary>The device's password of the description (tagged with the device), made or given the new value.</summary>
        private void SaveDevicePassword((DeviceEntity Device, int OwnerId) found, string description, bool isPrivate, string value)
        {
            var (device, ownerId) = found;
            var tags = new[] { new TagItemModel { Id = device.ID, Text = device.Name, TagType = TagType.Device, TagTypeInt = (int)TagType.Device } };
            var existing = DevicePasswordIds(device.ID, description).FirstOrDefault();
            if (existing > 0)
                UpdatePasswordWithTags(existing, description, isPrivate, tags, _security.UserId, value, Load(existing).NotifyOnAccess ?? false);
            else
                AddPassword(description, isPrivate, ownerId, tags, LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, _security.UserId, _security.UserId, value, false);
        }

        public void RemoveDevicePassword(Guid deviceId, string description)
        {
            var (device, _) = Device(deviceId);
            foreach (var id in DevicePasswordIds(device.ID, description))
                DeletePassword(id);
        }

        /// <summary>
        /// Each recovery key that the device's agent reports is kept as the device's password "BitLocker &lt;drive&gt;: &lt;key
        /// id&gt;", which IsBitLockerKeySaved looks for by drive.
        /// </summary>
        public void SaveBitLockerRecoveryKeys(Guid deviceGuid, BitLockerRecoveryKeyInfo[] keys)
        {
            var device = Device(deviceGuid);
            foreach (var key in (keys ?? []).Where(k => !string.IsNullOrEmpty(k?.RecoveryPassword)))
                SaveDevicePassword(device, $"BitLocker {(key.DriveLetter ?? "").TrimEnd(':', '\\')}: {key.KeyProtectorId}".Trim(), false, key.RecoveryPassword);
        }

        public bool IsBitLockerKeySaved(Guid deviceGuid, string driveLetter, bool checkVault)
        {
            var device = _db.Device.AsNoTracking().FirstOrDefault(d => d.Guid == deviceGuid);
            if (device == null)
                return false;
            var drive = (driveLetter ?? "").TrimEnd(':', '\\');
            var ids = DevicePasswordIds(device.ID, null).ToList();
            var found = _db.Passwords.Where(p => ids.Contains(p.ID) && p.DeletedAt == null && p.Description.Contains("BitLocker") && p.Description.Contains(drive + ":")).ToList();
            return found.Any(p => !checkVault || CurrentSecret(_db, p.ObjectName) != null);
        }

        /// <summary>
        /// The button opens the password manager for a signed-in user whose password manager policy turns it on.
        /// </summary>
        public PasswordManagerButton GetPasswordManagementButton() => new()
        {
            Enabled = _security.IsAuthenticated && bool.TryParse(Users.UserSettingsStore.Load(_db, _security.UserId, UserSettings.AZURE_KEY_VAULT_POLICY)[UserSettings.AZURE_KEY_VAULT_ENABLED], out var on) && on,
        };

        // ---- shared with the notes, the certificates and the log ----

        /// <summary>
        /// Whether the signed-in user may read a private item: its creator, an administrator, or a user with an accepted
        /// grant that is in force. Items that are not private are read by whoever reaches their customer.
        /// </summary>
        internal static bool CanReadItem(EnterpriseServerContext db, SecurityContext security, LinkedItemType kind, int itemId, bool isPrivate, int createdBy)
        {
            if (!isPrivate || security.IsAdministrator || createdBy == security.UserId || createdBy == security.EffectiveUserId)
                return true;
            var now = DateTime.UtcNow;
            var grants = db.AccessItems.AsNoTracking()
                .Where(a => a.LinkedItemType == (int)kind && a.LinkedItemId == itemId
                            && (a.AccessUserId == security.UserId || a.AccessUserId == security.EffectiveUserId)
                            && (a.AccessStatus == (int)AccessStatus.Accepted || a.AccessStatus == (int)AccessStatus.Approved || a.AccessStatus == (int)AccessStatus.Granted))
                .ToList();
            return grants.Any(a => (a.SettedAccessAvailable == null || a.SettedAccessAvailable <= now)
                                   && (a.ExpirationDate == null || a.ExpirationDate > now)
                                   && (a.ViewAvaialbleHours == null || a.SettedAccessAvailable == null || a.SettedAccessAvailable.Value.AddHours(a.ViewAvaialbleHours.Value) > now));
        }

        /// <summary>
        /// Stores a new version of a secret and makes it the current one; gives the version.
        /// </summary>
        internal static string PutSecret(EnterpriseServerContext db, string objectName, string? value)
        {
            var version = Guid.NewGuid().ToString("N");
            db.DocumentationSecrets.Add(new DocumentationSecretsEntity
            {
                ObjectName = objectName,
                Version = version,
                Value = CryptoUtils.EncryptForAgent(value ?? ""),
                CreatedDate = DateTime.UtcNow,
            });
            return version;
        }

        internal static string GetSecret(EnterpriseServerContext db, string? objectName, string? version)
        {
            var stored = db.DocumentationSecrets.AsNoTracking().Where(s => s.ObjectName == objectName && s.Version == version).Select(s => s.Value).FirstOrDefault();
            if (stored == null)
                return db.ChangeTracker.Entries<DocumentationSecretsEntity>().Select(e => e.Entity)
                           .Where(s => s.ObjectName == objectName && s.Version == version).Select(s => CryptoUtils.DecryptForAgent(s.Value ?? "")).FirstOrDefault()
                       ?? throw new KeyNotFoundException($"SecretNotFound: {objectName} has no version {version}.");
            return CryptoUtils.DecryptForAgent(stored);
        }

        internal static string? CurrentSecret(EnterpriseServerContext db, string objectName)
        {
            var stored = db.DocumentationSecrets.AsNoTracking().Where(s => s.ObjectName == objectName && s.Enabled)
                .OrderByDescending(s => s.CreatedDate).ThenByDescending(s => s.ID).Select(s => s.Value).FirstOrDefault();
            return stored == null ? null : CryptoUtils.DecryptForAgent(stored);
        }

        internal static void RequireName(string? name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("The Description field is required.", "description");
        }

        internal static DateTime ValidDate(DateTime date) => date.Year < 1753 ? DateTime.UtcNow : date;

        /// <summary>
        /// Filters on a column the page names (a value with SQL wildcards matches by its text), sorts on "Column" or
        /// "Column DESC"; a negative or zero page size gives all rows.
        /// </summary>
        internal static IQueryable<T> FilterAndSort<T>(IQueryable<T> query, string filterColumn, string filterValue, string sortColumn,
            Func<string, string, IQueryable<T>, IQueryable<T>> filter, Func<string, bool, IQueryable<T>, IQueryable<T>> sort)
        {
            var value = filterValue?.Replace("%", "").Replace("*", "").Trim();
            if (!string.IsNullOrEmpty(value))
                query = filter(filterColumn ?? "", value, query);
            var parts = (sortColumn ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var descending = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
            return sort(parts.Length > 0 ? parts[0].Trim('[', ']') : "", descending, query);
        }

        internal static IQueryable<T> Window<T>(IQueryable<T> query, int startRow, int maximumRows) =>
            maximumRows > 0 ? query.Skip(Math.Max(0, startRow)).Take(maximumRows) : query.Skip(Math.Max(0, startRow));

        private PasswordsPaged Page(IQueryable<PasswordsEntity> query, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool showDeleted)
        {
            if (!showDeleted)
                query = query.Where(p => p.DeletedAt == null);
            query = FilterAndSort(query, filterColumn, filterValue, sortColumn,
                (column, value, q) => column.Equals("CreatedBy", StringComparison.OrdinalIgnoreCase)
                    ? q.Where(p => _db.Users.Any(u => u.UserID == p.CreatedBy && u.Username!.Contains(value)))
                    : q.Where(p => p.Description.Contains(value)
                                   || _db.TaggedItems.Any(t => t.LinkedItemType == (int)LinkedItemType.Password && t.LinkedItemId == p.ID && t.TagTypeName.Contains(value))),
                (column, descending, q) => column.ToLowerInvariant() switch
                {
                    "createddate" or "createdat" => descending ? q.OrderByDescending(p => p.CreatedDate) : q.OrderBy(p => p.CreatedDate),
                    "updateddate" => descending ? q.OrderByDescending(p => p.UpdatedDate) : q.OrderBy(p => p.UpdatedDate),
                    "id" => descending ? q.OrderByDescending(p => p.ID) : q.OrderBy(p => p.ID),
                    _ => descending ? q.OrderByDescending(p => p.Description).ThenBy(p => p.ID) : q.OrderBy(p => p.Description).ThenBy(p => p.ID),
                });
            var count = query.Count();
            var rows = Window(query, startRow, maximumRows).AsNoTracking().ToList();
            return new PasswordsPaged { Count = count, Items = ToModels(_db, rows) };
        }

        private static Password[] ToModels(EnterpriseServerContext db, List<PasswordsEntity> rows)
        {
            var ids = rows.Select(r => r.ID).ToList();
            var userIds = rows.SelectMany(r => new[] { r.UserId, r.CreatedBy, r.UpdatedBy }).Distinct().ToList();
            var names = db.Users.AsNoTracking().Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
            var tags = TaggedItemsController.TagModels(db, LinkedItemType.Password, ids);
            return rows.Select(r => new Password
            {
                Id = r.ID,
                UserId = r.UserId,
                Description = r.Description,
                Version = r.Version,
                User = names.GetValueOrDefault(r.UserId),
                IsPrivate = r.IsPrivate,
                IsMfa = r.ContainsMfaSecretKey == true,
                ContainsMfaSecretKey = r.ContainsMfaSecretKey == true,
                NotifyOnAccess = r.NotifyOnAccess == true,
                TagItemModels = tags.GetValueOrDefault(r.ID) ?? [],
                CreatedAt = r.CreatedDate,
                CreatedDate = r.CreatedDate,
                UpdatedDate = r.UpdatedDate,
                DeletedAt = r.DeletedAt,
                CreatedBy = r.CreatedBy,
                CreatedByUsername = names.GetValueOrDefault(r.CreatedBy),
                UpdatedByUsername = names.GetValueOrDefault(r.UpdatedBy),
            }).ToArray();
        }

        /// <summary>
        /// The password, when the signed-in user reaches its customer; else refused.
        /// </summary>
        private PasswordsEntity Load(int id)
        {
            var entity = _db.Passwords.FirstOrDefault(p => p.ID == id) ?? throw new KeyNotFoundException($"Password {id} does not exist.");
            _security.CheckUserAccess(_db, entity.UserId);
            return entity;
        }

        private PasswordsEntity LoadReadable(int id)
        {
            var entity = Load(id);
            if (!CanRead(entity))
                throw new UnauthorizedAccessException($"Password {id} requires authorization.");
            return entity;
        }

        private bool CanRead(PasswordsEntity entity) =>
            CanReadItem(_db, _security, LinkedItemType.Password, entity.ID, entity.IsPrivate, entity.CreatedBy);

        private void CheckWrite(PasswordsEntity entity)
        {
            if (!CanRead(entity))
                throw new UnauthorizedAccessException($"Password {entity.ID} requires authorization.");
        }

        private void SetDeleted(int id, DateTime? deletedAt, string comment)
        {
            var entity = Load(id);
            entity.DeletedAt = deletedAt;
            entity.UpdatedDate = DateTime.UtcNow;
            entity.UpdatedBy = _security.UserId;
            Log(id, comment);
            _db.SaveChanges();
        }

        /// <summary>
        /// A password that notifies on access tells its creator and the authorizers of its customer, other than the
        /// reader, what another user read (DocumentationPasswordAccessNotificationLetter, from the customer's templates).
        /// </summary>
        private void NotifyAccess(PasswordsEntity entity, string what)
        {
            if (entity.NotifyOnAccess != true || entity.CreatedBy == _security.UserId)
                return;
            var recipients = Access.AccessItemsController.Authorizers(_db, entity.UserId, UserSettings.DOCUMENTATION_AUTHORIZER_PEER).Append(entity.CreatedBy).Where(id => id != _security.UserId).ToList();
            var emails = _db.Users.AsNoTracking().Where(u => recipients.Contains(u.UserID) && u.Email != null && u.Email != "").Select(u => u.Email).Distinct().ToList();
            if (emails.Count == 0)
                return;
            var reader = _db.Users.AsNoTracking().Where(u => u.UserID == _security.UserId).Select(u => u.Username).FirstOrDefault() ?? "";
            var date = $"{DateTime.UtcNow:u}";
            Users.MailTemplateLetters.Send(_db, _system, entity.UserId, "DocumentationPasswordAccessNotificationLetter", string.Join(";", emails), new Dictionary<string, string?>
            {
                ["ItemName"] = entity.Description, ["AccessedBy"] = reader, ["Accessed"] = what, ["Date"] = date,
            }, "Password accessed", $"{reader} read {what} of the password \"{entity.Description}\" at {date}.", false);
        }

        private void Log(int passwordId, string comment) =>
            _db.PasswordsLog.Add(new PasswordsLogEntity { PasswordId = passwordId, UserId = _security.UserId, CreatedDate = DateTime.UtcNow, Comment = comment });

        private (DeviceEntity Device, int OwnerId) Device(Guid deviceId)
        {
            var device = _db.Device.AsNoTracking().FirstOrDefault(d => d.Guid == deviceId && !d.Deleted)
                         ?? throw new KeyNotFoundException($"Device {deviceId} is not known.");
            var ownerId = (from item in _db.ServiceItems
                           join package in _db.Packages on item.PackageID equals package.PackageID
                           where item.ItemID == device.ItemID
                           select (int?)package.UserID).FirstOrDefault()
                          ?? throw new KeyNotFoundException($"The organization of device {deviceId} is not known.");
            // The agent's own calls carry its device's token and no user: they act for the organization's owner.
            if (!_security.IsAuthenticated && _db.Users.FirstOrDefault(u => u.UserID == ownerId) is { } owner)
                _security.SetUser(ownerId, ownerId, (UserRole)owner.RoleID, false, owner.Username);
            _security.CheckUserAccess(_db, ownerId);
            return (device, ownerId);
        }

        private IQueryable<int> DevicePasswordIds(int deviceRowId, string? description) =>
            _db.Passwords
                .Where(p => (description == null || p.Description == description)
                            && _db.TaggedItems.Any(t => t.LinkedItemType == (int)LinkedItemType.Password && t.LinkedItemId == p.ID
                                                        && t.TagType == (int)TagType.Device && t.TagTypeId == deviceRowId))
                .Select(p => p.ID);

        private static string RandomPassword(int length)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789!#$%&*+-=?@";
            return RandomNumberGenerator.GetString(chars, length);
        }

        private static byte[] Base32(string text)
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var bytes = new List<byte>();
            int buffer = 0, bits = 0;
            foreach (var c in text.TrimEnd('=').ToUpperInvariant())
            {
                var value = alphabet.IndexOf(c);
                if (value < 0)
                    throw new FormatException("The MFA secret key is not Base32 text.");
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bytes.Add((byte)(buffer >> (bits - 8)));
                    bits -= 8;
                }
            }
            return bytes.ToArray();
        }
    }
}
