using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Documentation.Certificates;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Documentation.Certificate;

/// <summary>
/// Exports stored certificates as one zip: per certificate and format asked, a .crt (the certificate, PEM), a .key (its
/// private key, unencrypted PKCS#8 PEM, when the file holds one) and a .pem (certificate, chain and key). Only
/// certificates the caller may read are exported, and each export is logged on the certificate.
/// </summary>
public class CertificateExportController : ICertificateExportController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public CertificateExportController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public byte[] ExportCertificates(int[] ids, CertificatesExportTypes[] types)
    {
        var formats = (types ?? []).Distinct().ToList();
        if (formats.Count == 0)
            throw new ArgumentException("Choose at least one export format.", nameof(types));
        var wanted = (ids ?? []).Distinct().ToList();
        var rows = _db.Certificates.AsNoTracking().Where(c => wanted.Contains(c.ID)).ToList();
        if (rows.Count != wanted.Count)
            throw new KeyNotFoundException("A certificate to export does not exist.");

        using var buffer = new MemoryStream();
        using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var row in rows)
            {
                _security.CheckUserAccess(_db, row.UserId);
                if (!CertificatesController.CanRead(_db, _security, row))
                    throw new UnauthorizedAccessException($"Certificate {row.ID} requires authorization.");
                var file = CertificatesController.ReadFile(_db, row.ObjectName, row.Version);
                var password = CertificatesController.PasswordOf(_db, row, row.Version);
                using var certificate = CertificatesController.Parse(file, password);
                var chain = ChainOf(file, password, certificate);
                var key = PrivateKeyPem(certificate);
                var name = UniqueName(used, FileName(row.Description, row.ID));

                foreach (var format in formats)
                {
                    switch (format)
                    {
                        case CertificatesExportTypes.CrtFile:
                            Add(zip, name + ".crt", certificate.ExportCertificatePem() + "\n");
                            break;
                        case CertificatesExportTypes.KeyFile when key != null:
                            Add(zip, name + ".key", key + "\n");
                            break;
                        case CertificatesExportTypes.PemFile:
                            var pem = new StringBuilder(certificate.ExportCertificatePem()).Append('\n');
                            foreach (var other in chain)
                                pem.Append(other.ExportCertificatePem()).Append('\n');
                            if (key != null)
                                pem.Append(key).Append('\n');
                            Add(zip, name + ".pem", pem.ToString());
                            break;
                    }
                }
                foreach (var other in chain)
                    other.Dispose();
                CertificatesController.Log(_db, _security, row.ID, $"Certificate exported ({string.Join(", ", formats)})");
            }
        }
        _db.SaveChanges();
        return buffer.ToArray();
    }

    /// <summary>
    /// The other certificates a PKCS#12 file carries (the issuers), in file order.
    /// </summary>
    private static List<X509Certificate2> ChainOf(byte[] file, string? password, X509Certificate2 leaf)
    {
        if (X509Certificate2.GetCertContentType(file) != X509ContentType.Pkcs12)
            return [];
        var all = X509CertificateLoader.LoadPkcs12Collection(file, string.IsNullOrEmpty(password) ? null : password);
        var others = all.Where(c => c.Thumbprint != leaf.Thumbprint).ToList();
        foreach (var same in all.Where(c => c.Thumbprint == leaf.Thumbprint))
            same.Dispose();
        return others;
    }

    private static string? PrivateKeyPem(X509Certificate2 certificate)
    {
        if (!certificate.HasPrivateKey)
            return null;
        using AsymmetricAlgorithm? key = (AsymmetricAlgorithm?)certificate.GetRSAPrivateKey() ?? (AsymmetricAlgorithm?)certificate.GetECDsaPrivateKey() ?? certificate.GetDSAPrivateKey();
        return key?.ExportPkcs8PrivateKeyPem();
    }

    private static void Add(ZipArchive zip, string name, string text)
    {
        using var stream = zip.CreateEntry(name, CompressionLevel.Optimal).Open();
        var bytes = Encoding.ASCII.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    private static string FileName(string? description, int id)
    {
        var invalid = Path.GetInvalidFileNameChars();
        var clean = new string((description ?? "").Select(c => invalid.Contains(c) || char.IsWhiteSpace(c) ? '_' : c).ToArray()).Trim('_', '.');
        return string.IsNullOrEmpty(clean) ? $"certificate-{id}" : clean;
    }

    private static string UniqueName(HashSet<string> used, string name)
    {
        var candidate = name;
        for (var i = 2; !used.Add(candidate); i++)
            candidate = $"{name}-{i}";
        return candidate;
    }
}
