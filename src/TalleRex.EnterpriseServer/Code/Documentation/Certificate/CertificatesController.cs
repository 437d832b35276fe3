using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using CertificateModel = TalleRex.EnterpriseServer.Base.Documentation.Certificates.Certificate;

namespace TalleRex.EnterpriseServer.Code.Documentation.Certificate;

/// <summary>
/// Certificates of a customer's documentation. The file (PKCS#12, DER or PEM) and its password live in the local vault
/// (DocumentationSecrets) as the passwords do, both under one version so every earlier version reads back whole; the
/// row keeps what the file says (subject, alternative names, expiry) for the lists. Reads of the file or password are
/// logged.
/// </summary>
public class CertificatesController : ICertificatesController
{
    /// <summary>What the edit page sends back for a password it did not change.</summary>
    internal const string PasswordMask = "********";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public CertificatesController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public CertificatesPaged GetCertificatesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, TaggedItem[] tags, bool showDeleted, bool fillUserAccess)
    {
        _security.CheckUserAccess(_db, userId);
        var ids = TaggedItemsController.WithAllTags(_db, _db.Certificates.Where(c => c.UserId == userId).Select(c => c.ID), LinkedItemType.Certificate, tags);
        var query = _db.Certificates.Where(c => ids.Contains(c.ID));
        if (!showDeleted)
            query = query.Where(c => c.DeletedAt == null);
        query = PasswordsController.FilterAndSort(query, filterColumn, filterValue, sortColumn,
            (column, value, q) => column.Equals("CreatedBy", StringComparison.OrdinalIgnoreCase)
                ? q.Where(c => _db.Users.Any(u => u.UserID == c.CreatedBy && u.Username!.Contains(value)))
                : q.Where(c => c.Description.Contains(value) || c.Subject.Contains(value) || c.SubjectAlternativeNames.Contains(value)
                               || _db.TaggedItems.Any(t => t.LinkedItemType == (int)LinkedItemType.Certificate && t.LinkedItemId == c.ID && t.TagTypeName.Contains(value))),
            (column, descending, q) => column.ToLowerInvariant() switch
            {
                "expires" => descending ? q.OrderByDescending(c => c.Expires) : q.OrderBy(c => c.Expires),
                "subject" => descending ? q.OrderByDescending(c => c.Subject) : q.OrderBy(c => c.Subject),
                "createddate" => descending ? q.OrderByDescending(c => c.CreatedDate) : q.OrderBy(c => c.CreatedDate),
                "updateddate" => descending ? q.OrderByDescending(c => c.UpdatedDate) : q.OrderBy(c => c.UpdatedDate),
                _ => descending ? q.OrderByDescending(c => c.Description).ThenBy(c => c.ID) : q.OrderBy(c => c.Description).ThenBy(c => c.ID),
            });
        var count = query.Count();
        var rows = PasswordsController.Window(query, startRow, maximumRows).AsNoTracking().ToList();
        return new CertificatesPaged { Count = count, Items = ToModels(rows) };
    }

    public Task<int> GetActiveCertificatesCountByUserId(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.Certificates.CountAsync(c => c.UserId == userId && c.DeletedAt == null);
    }

    public int AddCertificate(string description, bool isPrivate, int userId, TagItemModel[] tagTypes, LinkedItemType linkedItemType, DateTime createdDate, DateTime updatedDate, int createdBy, int updatedBy, byte[] cert, string password)
    {
        _security.CheckUserAccess(_db, userId);
        PasswordsController.RequireName(description);
        if (cert == null || cert.Length == 0)
            throw new ArgumentException("The certificate file is required.", nameof(cert));
        using var parsed = Parse(cert, password);

        var entity = new CertificatesEntity
        {
            UserId = userId,
            Description = description.Trim(),
            IsPrivate = isPrivate,
            CreatedDate = PasswordsController.ValidDate(createdDate),
            UpdatedDate = PasswordsController.ValidDate(updatedDate),
            CreatedBy = createdBy > 0 ? createdBy : _security.UserId,
            UpdatedBy = updatedBy > 0 ? updatedBy : _security.UserId,
            ObjectName = $"certificate-{Guid.NewGuid():N}",
        };
        entity.PasswordName = entity.ObjectName + "-password";
        Describe(entity, parsed);
        entity.Version = PutVersion(entity, cert, password);
        using var transaction = _db.Database.BeginTransaction();
        _db.Certificates.Add(entity);
        _db.SaveChanges();
        TaggedItemsController.ReplaceTags(_db, userId, LinkedItemType.Certificate, entity.ID, tagTypes);
        Log(entity.ID, "Certificate created");
        _db.SaveChanges();
        transaction.Commit();
        return entity.ID;
    }

    public void DeleteCertificate(int id)
    {
        var entity = Load(id);
        using var transaction = _db.Database.BeginTransaction();
        _db.TaggedItems.Where(t => t.LinkedItemType == (int)LinkedItemType.Certificate && t.LinkedItemId == id).ExecuteDelete();
        _db.AccessItems.Where(a => a.LinkedItemType == (int)LinkedItemType.Certificate && a.LinkedItemId == id).ExecuteDelete();
        _db.DocumentationSecrets.Where(s => s.ObjectName == entity.ObjectName || s.ObjectName == entity.PasswordName).ExecuteDelete();
        _db.CertificatesHistory.Where(h => h.CertificateId == id).ExecuteDelete();
        _db.CertificatesLog.Where(l => l.CertificateId == id).ExecuteDelete();
        _db.Certificates.Where(c => c.ID == id).ExecuteDelete();
        transaction.Commit();
    }

    public void DisableCertificate(int id) => SetDeleted(id, DateTime.UtcNow, "Certificate disabled");

    public void EnableCertificate(int id) => SetDeleted(id, null, "Certificate enabled");

    /// <summary>
    /// The certificate with its file when the caller may read it; its password is read on its own (and logged).
    /// </summary>
    public CertificateModel GetCertificateById(int id)
    {
        var entity = Load(id);
        var model = ToModels([entity]).Single();
        if (CanRead(entity))
            model.Cert = ReadFile(entity.ObjectName, entity.Version);
        return model;
    }

    public CertificateHistory[] GetCertificatesHistory(int id)
    {
        var entity = Load(id);
        var versions = _db.DocumentationSecrets.AsNoTracking().Where(s => s.ObjectName == entity.ObjectName)
            .OrderByDescending(s => s.CreatedDate).ThenByDescending(s => s.ID).ToList();
        var readable = CanRead(entity);
        return versions.Select(s =>
        {
            var history = new CertificateHistory { Version = s.Version, Created = s.CreatedDate, Updated = s.CreatedDate, Enabled = s.Enabled, RecoveryLevel = "Local" };
            if (readable)
            {
                try
                {
                    using var parsed = Parse(ReadFile(entity.ObjectName, s.Version), PasswordOf(entity, s.Version));
                    history.NotBefore = parsed.NotBefore.ToUniversalTime();
                    history.Expires = parsed.NotAfter.ToUniversalTime();
                }
                catch (CryptographicException)
                {
                    // A version that no longer opens shows without its dates.
                }
            }
            return history;
        }).ToArray();
    }

    public void UpdateCertificate(int certificateId, string description, bool isPrivate, int userId, DateTime createdDate, DateTime updatedDate, int updatedBy, byte[] cert, string password)
    {
        var entity = Load(certificateId);
        if (userId > 0 && userId != entity.UserId)
        {
            _security.CheckUserAccess(_db, userId);
            entity.UserId = userId;
        }
        Update(entity, description, isPrivate, null, updatedBy, cert, password);
    }

    public void UpdateCertificateWithTags(int certificateId, string description, bool isPrivate, TagItemModel[] selectedTags, int updatedBy, byte[] cert, string password) =>
        Update(Load(certificateId), description, isPrivate, selectedTags ?? [], updatedBy, cert, password);

    public byte[] GetCertificateValueById(int id)
    {
        var entity = LoadReadable(id);
        Log(id, "Certificate file read");
        _db.SaveChanges();
        return ReadFile(entity.ObjectName, entity.Version);
    }

    public string GetPasswordValueById(int id, PasswordRequestType passwordRequestType)
    {
        var entity = LoadReadable(id);
        Log(id, $"Certificate password read ({passwordRequestType})");
        _db.SaveChanges();
        return PasswordOf(entity, entity.Version) ?? "";
    }

    public byte[] GetCertificateValueByIdVersion(int id, string version)
    {
        var entity = LoadReadable(id);
        var file = ReadFile(entity.ObjectName, version);
        Log(id, $"Certificate file of version {version} read");
        _db.SaveChanges();
        return file;
    }

    public void SetRequiresAuthorization(List<int> ids, bool required)
    {
        foreach (var entity in _db.Certificates.Where(c => ids.Contains(c.ID)).ToList())
        {
            _security.CheckUserAccess(_db, entity.UserId);
            CheckRead(entity);
            entity.IsPrivate = required;
            entity.UpdatedDate = DateTime.UtcNow;
            entity.UpdatedBy = _security.UserId;
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// Whether every named certificate exists and the caller may read its file (the export's precondition).
    /// </summary>
    public bool CheckCertificatesAccess(int[] ids)
    {
        var wanted = (ids ?? []).Distinct().ToList();
        var rows = _db.Certificates.AsNoTracking().Where(c => wanted.Contains(c.ID)).ToList();
        return rows.Count == wanted.Count && rows.All(c => _security.CanAccessUser(_db, c.UserId) && CanRead(c));
    }

    // ---- shared with the export ----

    /// <summary>
    /// Opens a certificate file: PKCS#12 with its password (keys exportable), else a DER or PEM certificate, a PEM that
    /// holds a private key too giving the pair.
    /// </summary>
    internal static X509Certificate2 Parse(byte[] data, string? password)
    {
        try
        {
            if (X509Certificate2.GetCertContentType(data) == X509ContentType.Pkcs12)
                return X509CertificateLoader.LoadPkcs12(data, string.IsNullOrEmpty(password) ? null : password, X509KeyStorageFlags.Exportable);
        }
        catch (CryptographicException e)
        {
            throw new ArgumentException("The certificate file does not open with the given password.", nameof(password), e);
        }
        var text = Encoding.ASCII.GetString(data);
        try
        {
            if (text.Contains("-----BEGIN") && text.Contains("PRIVATE KEY-----"))
                return text.Contains("ENCRYPTED PRIVATE KEY") ? X509Certificate2.CreateFromEncryptedPem(text, text, password ?? "") : X509Certificate2.CreateFromPem(text, text);
            return X509CertificateLoader.LoadCertificate(data);
        }
        catch (CryptographicException e)
        {
            throw new ArgumentException("The file is not a certificate.", nameof(data), e);
        }
    }

    internal static byte[] ReadFile(EnterpriseServerContext db, string objectName, string version) =>
        Convert.FromBase64String(PasswordsController.GetSecret(db, objectName, version));

    internal static string? PasswordOf(EnterpriseServerContext db, CertificatesEntity entity, string version)
    {
        var stored = db.DocumentationSecrets.AsNoTracking().Where(s => s.ObjectName == entity.PasswordName && s.Version == version).Select(s => s.Value).FirstOrDefault();
        return stored == null ? null : CryptoUtils.DecryptForAgent(stored);
    }

    internal static bool CanRead(EnterpriseServerContext db, SecurityContext security, CertificatesEntity entity) =>
        PasswordsController.CanReadItem(db, security, LinkedItemType.Certificate, entity.ID, entity.IsPrivate, entity.CreatedBy);

    internal static void Log(EnterpriseServerContext db, SecurityContext security, int certificateId, string comment) =>
        db.CertificatesLog.Add(new CertificatesLogEntity { CertificateId = certificateId, UserId = security.UserId, CreatedDate = DateTime.UtcNow, Comment = comment });

    // ---- private ----

    private void Update(CertificatesEntity entity, string description, bool isPrivate, TagItemModel[]? tags, int updatedBy, byte[]? cert, string? password)
    {
        PasswordsController.RequireName(description);
        CheckRead(entity);
        var keepPassword = password == PasswordMask;
        var newFile = cert is { Length: > 0 } ? cert : ReadFile(entity.ObjectName, entity.Version);
        var newPassword = keepPassword ? PasswordOf(entity, entity.Version) : password;
        var changed = !newFile.AsSpan().SequenceEqual(ReadFile(entity.ObjectName, entity.Version)) || newPassword != PasswordOf(entity, entity.Version);
        using var parsed = Parse(newFile, newPassword);

        using var transaction = _db.Database.BeginTransaction();
        _db.CertificatesHistory.Add(new CertificatesHistoryEntity
        {
            CertificateId = entity.ID,
            HistoryCreatedDate = DateTime.UtcNow,
            UserId = entity.UserId,
            Description = entity.Description,
            CreatedDate = entity.CreatedDate,
            UpdatedDate = entity.UpdatedDate,
            IsPrivate = entity.IsPrivate,
            UpdatedBy = entity.UpdatedBy,
            CreatedBy = entity.CreatedBy,
            Version = entity.Version,
        });
        if (changed)
        {
            entity.Version = PutVersion(entity, newFile, newPassword);
            Describe(entity, parsed);
        }
        entity.Description = description.Trim();
        entity.IsPrivate = isPrivate;
        entity.UpdatedBy = updatedBy > 0 ? updatedBy : _security.UserId;
        entity.UpdatedDate = DateTime.UtcNow;
        if (tags != null)
            TaggedItemsController.ReplaceTags(_db, entity.UserId, LinkedItemType.Certificate, entity.ID, tags);
        Log(entity.ID, changed ? "Certificate file changed" : "Certificate updated");
        _db.SaveChanges();
        transaction.Commit();
    }

    /// <summary>
    /// Stores the file and its password as one new version (the same version name under both objects).
    /// </summary>
    private string PutVersion(CertificatesEntity entity, byte[] file, string? password)
    {
        var version = Guid.NewGuid().ToString("N");
        var now = DateTime.UtcNow;
        _db.DocumentationSecrets.Add(new DocumentationSecretsEntity { ObjectName = entity.ObjectName, Version = version, Value = CryptoUtils.EncryptForAgent(Convert.ToBase64String(file)), CreatedDate = now });
        _db.DocumentationSecrets.Add(new DocumentationSecretsEntity { ObjectName = entity.PasswordName, Version = version, Value = CryptoUtils.EncryptForAgent(password ?? ""), CreatedDate = now });
        return version;
    }

    private static void Describe(CertificatesEntity entity, X509Certificate2 certificate)
    {
        entity.Subject = certificate.Subject;
        entity.Expires = certificate.NotAfter.ToUniversalTime();
        var names = certificate.Extensions.OfType<X509SubjectAlternativeNameExtension>().FirstOrDefault();
        entity.SubjectAlternativeNames = names == null
            ? ""
            : string.Join(", ", names.EnumerateDnsNames().Concat(names.EnumerateIPAddresses().Select(a => a.ToString())));
    }

    private byte[] ReadFile(string objectName, string version) => ReadFile(_db, objectName, version);

    private string? PasswordOf(CertificatesEntity entity, string version) => PasswordOf(_db, entity, version);

    private CertificateModel[] ToModels(List<CertificatesEntity> rows)
    {
        var ids = rows.Select(r => r.ID).ToList();
        var userIds = rows.SelectMany(r => new[] { r.CreatedBy, r.UpdatedBy }).Distinct().ToList();
        var names = _db.Users.AsNoTracking().Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID, u => u.Username);
        var tags = TaggedItemsController.TagModels(_db, LinkedItemType.Certificate, ids);
        return rows.Select(r => new CertificateModel
        {
            Id = r.ID,
            UserId = r.UserId,
            Description = r.Description,
            Subject = r.Subject,
            SubjectAlternativeNames = r.SubjectAlternativeNames,
            Expires = r.Expires,
            IsPrivate = r.IsPrivate,
            TagItemModels = tags.GetValueOrDefault(r.ID) ?? [],
            CreatedDate = r.CreatedDate,
            UpdatedDate = r.UpdatedDate,
            DeletedAt = r.DeletedAt,
            CreatedByUsername = names.GetValueOrDefault(r.CreatedBy)!,
            UpdatedByUsername = names.GetValueOrDefault(r.UpdatedBy)!,
        }).ToArray();
    }

    private CertificatesEntity Load(int id)
    {
        var entity = _db.Certificates.FirstOrDefault(c => c.ID == id) ?? throw new KeyNotFoundException($"Certificate {id} does not exist.");
        _security.CheckUserAccess(_db, entity.UserId);
        return entity;
    }

    private CertificatesEntity LoadReadable(int id)
    {
        var entity = Load(id);
        CheckRead(entity);
        return entity;
    }

    private bool CanRead(CertificatesEntity entity) => CanRead(_db, _security, entity);

    private void CheckRead(CertificatesEntity entity)
    {
        if (!CanRead(entity))
            throw new UnauthorizedAccessException($"Certificate {entity.ID} requires authorization.");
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

    private void Log(int certificateId, string comment) => Log(_db, _security, certificateId, comment);
}
