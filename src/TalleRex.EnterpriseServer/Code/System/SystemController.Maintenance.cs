using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using ES.Core.ServiceResults;
using TalleRex.Base.Configuration;
using TalleRex.Base.OS;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Upgrade;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Core;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// Mail, versions and upgrades, the master key, password salting and the audit log's move. Work that the database
/// can't do (the installer on the servers, SQL Server's column encryption, a second database) is refused with the reason.
/// </summary>
public partial class SystemController
{
    public const int ErrorSmtpNotConfigured = -1901;
    public const int ErrorSmtpSendFailed = -1902;
    public const int ErrorMailTypeNotSmtp = -1903;
    public const int ErrorAuditLogMigrationNeedsSqlServer = -1951;

    private const int ServerAdminPackageId = 1;
    private const string MasterKeySettingsName = "MasterKeySettings";
    private const string AuditLogMigrationSettingsName = "AuditLogMigration";
    private const string AuditLogMigrationTaskName = "AUDIT_LOG_MIGRATION";
    private const string UpgradeTaskName = "UPGRADE";

    /// <summary>
    /// Sends through the SMTP server of the SMTP settings (plain SMTP type only: the OAuth, Graph and SendGrid types
    /// send through their providers' APIs).
    /// </summary>
    public int SendMail(string from, string to, string subject, string body, bool isHtml, EmailAttachment[] attachments, MailPriority priority = MailPriority.Normal)
    {
        var smtp = GetSystemSettingsActive(SystemSettings.SmtpSettings, true);
        var type = smtp.GetValueOrDefault(SystemSettings.SmtpEmailSettingsType, -1);
        // SystemSettingsEmailType Smtp (1) and SmtpSettings (5); no type is plain SMTP unless the OAuth flag is set.
        if (type is not (1 or 5) && !(type == -1 && !smtp.GetValueOrDefault(SystemSettings.SmtpOAuthEnabled, false)))
            return ErrorMailTypeNotSmtp;
        var host = smtp["SmtpServer"];
        if (string.IsNullOrWhiteSpace(host) || string.IsNullOrWhiteSpace(to))
            return ErrorSmtpNotConfigured;
        from = NonEmpty(from) ?? NonEmpty(smtp[SystemSettings.SmtpMailboxEmailAddress]) ?? NonEmpty(smtp["SmtpUsername"]);
        if (from == null)
            return ErrorSmtpNotConfigured;

        try
        {
            using var message = new MailMessage { From = new MailAddress(from), Subject = subject ?? string.Empty, Body = body ?? string.Empty, IsBodyHtml = isHtml, Priority = priority };
            foreach (var address in to.Split([';', ','], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                message.To.Add(address);
            foreach (var attachment in attachments ?? [])
            {
                if (attachment?.Content == null)
                    continue;
                message.Attachments.Add(new Attachment(new MemoryStream(attachment.Content), attachment.FileName ?? "attachment",
                    attachment.ContentType ?? "application/octet-stream"));
            }

            using var client = new SmtpClient(host.Trim(), smtp.GetValueOrDefault("SmtpPort", 25))
            {
                EnableSsl = smtp.GetValueOrDefault("SmtpEnableSsl", false),
                DeliveryMethod = SmtpDeliveryMethod.Network,
            };
            if (!string.IsNullOrEmpty(smtp["SmtpUsername"]))
                client.Credentials = new NetworkCredential(smtp["SmtpUsername"], smtp["SmtpPassword"]);
            client.Send(message);
            return 0;
        }
        catch (Exception e) when (e is SmtpException or FormatException or InvalidOperationException)
        {
            return ErrorSmtpSendFailed;
        }
    }

    /// <summary>How long a mailed password list lives when neither the sender nor the password manager policy gives a period (the documentation table's first choice).</summary>
    private const int PasswordsListDefaultHours = 8;

    /// <summary>
    /// Mails a public link (the portal's public link page, <paramref name="pageUrl"/>/{code}) to the user's passwords of
    /// the list: the link keeps the passwords and whether opening it needs a Microsoft sign-in, for the hours given.
    /// Answers the mail's result; a password that isn't the user's, or no address, is refused.
    /// </summary>
    public int SendPasswordsListViewEmail(int userId, List<int> passwordsIds, string sentToEmail, int senderUserId, string pageUrl, bool requiresAuthorization, int? expirationHours = null)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = (passwordsIds ?? []).Distinct().ToList();
        if (ids.Count == 0 || _db.Passwords.Count(p => ids.Contains(p.ID) && p.UserId == userId && p.DeletedAt == null) != ids.Count)
            throw new ArgumentException($"Not every password is one of user {userId}'s.", nameof(passwordsIds));
        if (string.IsNullOrWhiteSpace(sentToEmail) || !sentToEmail.Contains('@'))
            throw new ArgumentException("An e-mail address is required.", nameof(sentToEmail));
        var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        var link = (pageUrl ?? "").TrimEnd('/') + "/" + code;
        var now = DateTimeOffset.UtcNow;
        var policyHours = int.TryParse(Users.UserSettingsStore.Load(_db, userId, Base.Users.UserSettings.AZURE_KEY_VAULT_POLICY)[Base.Users.UserSettings.AZURE_KEY_VAULT_EXPIRATION_OF_PASSWORDS_LIST_VIEW_LINK_IN_HOURS],
            NumberStyles.Integer, CultureInfo.InvariantCulture, out var h) ? h : 0;
        var expires = now.AddHours(expirationHours is > 0 ? expirationHours.Value : policyHours > 0 ? policyHours : PasswordsListDefaultHours);
        _db.PublicLinks.Add(new PublicLinksEntity
        {
            UserId = userId, Link = link, LinkHash = PublicLinks.PublicLinksController.HashLink(code), LinkType = (int)Base.PublicLinks.PublicLinkType.PasswordView,
            CreatedDate = now, ExpirationDate = expires,
            DataJson = global::System.Text.Json.JsonSerializer.Serialize(new { AccessTokenGuid = Guid.NewGuid(), PasswordIds = ids, RequiresAuthorization = requiresAuthorization }),
        });
        _db.SaveChanges();
        var sender = _db.Users.Where(u => u.UserID == senderUserId).Select(u => u.Username).FirstOrDefault() ?? "";
        return Users.MailTemplateLetters.Send(_db, this, userId, "DocumentationsPasswordsListViewLetter", sentToEmail.Trim(),
            new Dictionary<string, string?>
            {
                ["Sender"] = WebUtility.HtmlEncode(sender), ["Link"] = link, ["Count"] = ids.Count.ToString(CultureInfo.InvariantCulture),
                ["ExpirationDate"] = expires.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
            },
            "Passwords shared with you", $"<p>{WebUtility.HtmlEncode(sender)} shares {ids.Count} password(s) with you.</p><p><a href=\"{link}\">{link}</a></p>" +
            $"<p>The link works until {expires:yyyy-MM-dd HH:mm} UTC.</p>", true);
    }

    /// <summary>The quotas of the server administrator's package (the licence's quotas).</summary>
    public List<QuotaInfo> GetQuotas() => PackageQuotas(ServerAdminPackageId);

    public List<QuotaInfo> GetAccountManagementQuotas(int? packageId = null) => PackageQuotas(packageId ?? ServerAdminPackageId);

    /// <summary>
    /// Where the releases are published is not readable from here: the answer is the code that the first-install
    /// wizard reads as "can't connect".
    /// </summary>
    public string GetLatestVersionNumber() => ((int)FollowingsServiceResults.UnableToConnect).ToString(CultureInfo.InvariantCulture);

    /// <summary>Whether the database was last brought to another version than the running program's.</summary>
    public bool AnyComponentDifferentVersion()
    {
        var database = GetDatabaseVersionNumber();
        return !string.IsNullOrEmpty(database) && Version.TryParse(database, out var version) && version != Runtime.AppVersion;
    }

    public DateTime? GetBuildDate(string version) =>
        _db.Versions.Where(v => v.DatabaseVersion == version).OrderByDescending(v => v.Version).Select(v => v.BuildDate).FirstOrDefault();

    public string GetDatabaseVersionNumber() =>
        _db.Versions.OrderByDescending(v => v.Version).Select(v => v.DatabaseVersion).FirstOrDefault() ?? string.Empty;

    /// <summary>The build date recorded for the running version, else the date of the program's own file.</summary>
    public DateTime GetCurrentBuildDate()
    {
        var version = Runtime.AppVersion?.ToString();
        var recorded = version == null ? null : GetBuildDate(version);
        return recorded ?? File.GetLastWriteTimeUtc(typeof(SystemController).Assembly.Location);
    }

    /// <summary>
    /// The portal's machine and the servers that the database holds; a server's components and version are read
    /// by the installer through its agent, so each is marked as not updatable from here.
    /// </summary>
    public ServerMachine[] GetServerMachines(ServerMachine portal)
    {
        var machines = new List<ServerMachine>();
        if (portal != null)
            machines.Add(portal);
        machines.AddRange(_db.Servers.OrderBy(s => s.ServerID).Select(s => s.ServerID).ToList()
            .Select(id => new ServerMachine { PrimaryServerId = id, UpdateUnavailable = true, Error = "The installer service that updates servers is not configured." }));
        return machines.ToArray();
    }

    public void Upgrade(string serverIds, bool autoDisableMaintenance)
    {
        RequireAdministrator();
        throw new InvalidOperationException("An upgrade runs through the installer service on each server, which is not configured.");
    }

    /// <summary>Upgrades never start here (see <see cref="Upgrade"/>), so there is none to stop.</summary>
    public void ForceStop() => RequireAdministrator();

    /// <summary>The audit log records of the last upgrade run.</summary>
    public TaskLogDetails[] GetLastUpdateLog() =>
        _db.AuditLog.Where(a => a.TaskName == UpgradeTaskName).OrderByDescending(a => a.Id).Take(1).ToList()
            .Select(a => new TaskLogDetails { StartDate = a.StartDate.UtcDateTime, PreText = a.ItemName, ExecutionLog = a.ExecutionLog == null ? null : Encoding.UTF8.GetString(a.ExecutionLog) })
            .ToArray();

    public InstallerLogEntry GetInstallationLog(int serverId) =>
        throw new InvalidOperationException("The installation log is kept by the installer service on the server, which is not configured.");

    /// <summary>
    /// Whether the configured CryptoKey (the one that the stored secrets are encrypted under) was set, not left at its
    /// shipped default, so that an upgrade can still read them.
    /// </summary>
    public bool CheckHasCryptoKeyForUpgrade()
    {
        var key = Settings.Security.CryptoKey;
        return !string.IsNullOrEmpty(key) && key != "1234567890";
    }

    public bool MasterKeyExists() => !string.IsNullOrEmpty(Value(MasterKeySettingsName, "KeyByRecovery"));

    public bool IsMasterKeyEncryptedByServer() => ServerMasterKey() != null;

    /// <summary>
    /// SQL Server's column encryption (the context's OpenCryptoKey and CYNEDEX functions) runs on SQL Server only: on
    /// this database no column is converted.
    /// </summary>
    public bool IsSQLEncryptionConverted() => false;

    /// <summary>
    /// Makes the master key: a random key kept twice, under the server's CryptoKey and under the recovery password
    /// (at least 8 characters of 3 of the 4 kinds, as SQL Server asks of a master key password).
    /// </summary>
    public void CreateMasterKey(string password)
    {
        RequireAdministrator();
        if (MasterKeyExists())
            throw new InvalidOperationException("A master key exists already.");
        CheckRecoveryPassword(password);
        StoreMasterKey(RandomNumberGenerator.GetBytes(32), password);
    }

    public void ConvertEncrypteds() => throw SqlServerOnly();

    /// <summary>Writes the master key, under the given password, to a file on this server.</summary>
    public void BackupMasterKey(string fileName, string password)
    {
        RequireAdministrator();
        var key = ServerMasterKey() ?? throw new InvalidOperationException("There is no master key to back up.");
        if (string.IsNullOrEmpty(password))
            throw new ArgumentException("A password is required to protect the backup.", nameof(password));
        File.WriteAllText(fileName, Wrap(key, password));
    }

    public void RestoreMasterKey(string fileName, string decryptPassword, string newRecoveryPassword)
    {
        RequireAdministrator();
        var key = Unwrap(File.ReadAllText(fileName), decryptPassword) ?? throw new CryptographicException("The password does not open the master key backup.");
        CheckRecoveryPassword(newRecoveryPassword);
        StoreMasterKey(key, newRecoveryPassword);
    }

    /// <summary>Opens the master key with the recovery password and puts it under the server's key again.</summary>
    public void RestoreMasterKeyWithPassword(string password)
    {
        RequireAdministrator();
        var key = Unwrap(Value(MasterKeySettingsName, "KeyByRecovery"), password) ?? throw new CryptographicException("The recovery password is wrong.");
        WriteValue(MasterKeySettingsName, "KeyByServer", CryptoUtils.EncryptForAgent(Convert.ToBase64String(key)));
    }

    public void ResetRecoveryPassword(string oldPassword, string newPassword)
    {
        RequireAdministrator();
        var key = Unwrap(Value(MasterKeySettingsName, "KeyByRecovery"), oldPassword) ?? throw new CryptographicException("The recovery password is wrong.");
        CheckRecoveryPassword(newPassword);
        WriteValue(MasterKeySettingsName, "KeyByRecovery", Wrap(key, newPassword));
    }

    public bool IsMoreFieldsEncrypted() => false;

    public void EncryptMoreFields() => throw SqlServerOnly();

    /// <summary>The encryption of more fields never starts on this database (see <see cref="EncryptMoreFields"/>).</summary>
    public bool IsEncryptMoreFieldsRunning() => false;

    /// <summary>Whether every user with a password has it stored hashed under a salt.</summary>
    public bool AreAllPasswordsSalted() =>
        !_db.Users.Any(u => u.Password != null && u.Password != "" && (u.Salt == null || u.Salt == ""));

    /// <summary>
    /// Hashes each password stored without a salt (kept in clear by the older scheme) under a new salt, as
    /// CryptoUtils.HashPassword stores it.
    /// </summary>
    public void SaltAllPasswords()
    {
        RequireAdministrator();
        foreach (var user in _db.Users.Where(u => u.Password != null && u.Password != "" && (u.Salt == null || u.Salt == "")).ToList())
        {
            user.Salt = CryptoUtils.NewSalt();
            user.Password = CryptoUtils.HashPassword(user.Password, user.Salt);
        }
        _db.SaveChanges();
    }

    public void SyncAuditLogTaskParameters(string dbSuffix, int batchSize, int batchPauseMs)
    {
        RequireAdministrator();
        WriteValue(SystemSettings.AuditLogSettings, SystemSettings.AuditLogDbSuffix, dbSuffix ?? string.Empty);
        WriteValue(SystemSettings.AuditLogSettings, SystemSettings.AuditLogBatchSize, batchSize.ToString(CultureInfo.InvariantCulture));
        WriteValue(SystemSettings.AuditLogSettings, SystemSettings.AuditLogBatchPauseMs, batchPauseMs.ToString(CultureInfo.InvariantCulture));
    }

    public AuditLogMigrationStateDto GetAuditLogMigrationState()
    {
        long.TryParse(Value(AuditLogMigrationSettingsName, "LastCopiedAuditLogId"), out var lastCopied);
        return new AuditLogMigrationStateDto
        {
            State = NonEmpty(Value(AuditLogMigrationSettingsName, "State")) ?? "NotStarted",
            AuditLogDbName = NonEmpty(Value(SystemSettings.AuditLogSettings, SystemSettings.AuditLogDbSuffix)) ?? "_AuditLog",
            LastCopiedAuditLogId = lastCopied,
            AuditLogRowsRemaining = _db.AuditLog.LongCount(a => a.Id > lastCopied),
            StartedUtc = Date(Value(AuditLogMigrationSettingsName, "StartedUtc")),
            CompletedUtc = Date(Value(AuditLogMigrationSettingsName, "CompletedUtc")),
            LastErrorUtc = Date(Value(AuditLogMigrationSettingsName, "LastErrorUtc")),
            LastErrorMessage = Value(AuditLogMigrationSettingsName, "LastErrorMessage"),
        };
    }

    public AuditLogMigrationLastRunInfoDto GetAuditLogMigrationLastRun() =>
        _db.AuditLog.Where(a => a.TaskName == AuditLogMigrationTaskName).OrderByDescending(a => a.Id).Take(1).ToList()
            .Select(a => new AuditLogMigrationLastRunInfoDto { Id = a.Id, StartDate = a.StartDate.UtcDateTime, SeverityId = a.SeverityId })
            .FirstOrDefault();

    /// <summary>
    /// The move copies the audit log into a database of its own beside this one, which SQLite has not: refused with
    /// its code, and the refusal kept as the migration's last error.
    /// </summary>
    public int StartAuditLogMigration(string dbSuffix, int batchSize, int batchPauseMs)
    {
        if (!_security.IsAdministrator)
            return ErrorNotAdministrator;
        SyncAuditLogTaskParameters(dbSuffix, batchSize, batchPauseMs);
        WriteValue(AuditLogMigrationSettingsName, "LastErrorUtc", DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture));
        WriteValue(AuditLogMigrationSettingsName, "LastErrorMessage", "The audit log database is made on SQL Server only.");
        return ErrorAuditLogMigrationNeedsSqlServer;
    }

    private List<QuotaInfo> PackageQuotas(int packageId) =>
        _db.PackageQuotas.Where(q => q.PackageID == packageId).OrderBy(q => q.QuotaID).ToList()
            .Select(q => new QuotaInfo { QuotaId = q.QuotaID, QuotaValue = q.QuotaValue })
            .ToList();

    private void StoreMasterKey(byte[] key, string recoveryPassword)
    {
        WriteValue(MasterKeySettingsName, "KeyByRecovery", Wrap(key, recoveryPassword));
        WriteValue(MasterKeySettingsName, "KeyByServer", CryptoUtils.EncryptForAgent(Convert.ToBase64String(key)));
    }

    private byte[] ServerMasterKey()
    {
        var stored = _db.SystemSettings.Where(s => s.SettingsName == MasterKeySettingsName && s.PropertyName == "KeyByServer")
            .Select(s => s.PropertyValue).FirstOrDefault();
        if (string.IsNullOrEmpty(stored))
            return null;
        try
        {
            return Convert.FromBase64String(CryptoUtils.DecryptForAgent(stored));
        }
        catch (Exception e) when (e is CryptographicException or FormatException)
        {
            return null;
        }
    }

    /// <summary>The front end matches this message's start to show its password-complexity text.</summary>
    private static void CheckRecoveryPassword(string password)
    {
        var kinds = password == null ? 0 : new[] { password.Any(char.IsUpper), password.Any(char.IsLower), password.Any(char.IsDigit), password.Any(c => !char.IsLetterOrDigit(c)) }.Count(k => k);
        if (password == null || password.Length < 8 || kinds < 3)
            throw new ArgumentException("Password validation failed: use at least 8 characters of three kinds (upper case, lower case, digits, symbols).");
    }

    /// <summary>AES-GCM under a PBKDF2 key of the password: salt, nonce, tag and cipher text in Base64.</summary>
    private static string Wrap(byte[] key, string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var nonce = RandomNumberGenerator.GetBytes(12);
        var tag = new byte[16];
        var cipher = new byte[key.Length];
        using var aes = new AesGcm(PasswordKey(password, salt), 16);
        aes.Encrypt(nonce, key, cipher, tag);
        return Convert.ToBase64String([.. salt, .. nonce, .. tag, .. cipher]);
    }

    /// <summary>The key, or null where the password is wrong or the value isn't a wrapped key.</summary>
    private static byte[] Unwrap(string wrapped, string password)
    {
        if (string.IsNullOrEmpty(wrapped))
            return null;
        try
        {
            var data = Convert.FromBase64String(wrapped.Trim());
            if (data.Length <= 44)
                return null;
            var key = new byte[data.Length - 44];
            using var aes = new AesGcm(PasswordKey(password, data[..16]), 16);
            aes.Decrypt(data.AsSpan(16, 12), data.AsSpan(44), data.AsSpan(28, 16), key);
            return key;
        }
        catch (Exception e) when (e is CryptographicException or FormatException)
        {
            return null;
        }
    }

    private static byte[] PasswordKey(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, 100_000, HashAlgorithmName.SHA256, 32);

    private static DateTime? Date(string value) =>
        DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date) ? date : null;

    private static NotSupportedException SqlServerOnly() =>
        new("Column encryption runs through the context's OpenCryptoKey and CYNEDEX functions, on SQL Server only; this database is SQLite.");
}
