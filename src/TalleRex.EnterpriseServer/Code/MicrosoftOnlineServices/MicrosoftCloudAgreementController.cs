using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The Microsoft Customer Agreement that a customer's contact accepts for its tenant. The panel sends the contact a
/// link whose code is the acceptance's id (CloudAgreementAcceptances); the anonymous page reads and accepts it by
/// that code and its anti-forgery key, and the acceptance is then filed with Partner Center through the provider.
/// </summary>
public class MicrosoftCloudAgreementController : MicrosoftOnlineSatelliteBase, IMicrosoftCloudAgreementController
{
    internal const string AgreementUrl = "https://www.microsoft.com/licensing/docs/customeragreement";
    internal static readonly TimeSpan LinkLifetime = TimeSpan.FromDays(30);
    internal const string AttestationPending = "Pending";
    internal const string AttestationCompleted = "Completed";
    internal const string AttestationNotStarted = "NotStarted";

    private readonly Tasks.ITaskManager _taskManager;
    private readonly System.ISystemController _system;

    public MicrosoftCloudAgreementController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, System.ISystemController system) : base(db, security, orgs)
    {
        _taskManager = taskManager;
        _system = system;
    }

    /// <summary>The acceptance of a link code, while its link lives; no sign-in is needed (the code is the secret).</summary>
    private CloudAgreementAcceptancesEntity? Find(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            return null;
        var row = Db.CloudAgreementAcceptances.FirstOrDefault(a => a.Id == id);
        if (row == null)
            return null;
        var started = row.LastDispayTime == default ? DateTime.UtcNow : row.LastDispayTime;
        return !row.Accepted && started.AddSeconds(row.PeriodOfDisplayingInSec) < DateTime.UtcNow ? null : row;
    }

    private static CloudAgreementAcceptance ToAcceptance(CloudAgreementAcceptancesEntity r) => new()
    {
        Id = r.Id,
        Accepted = r.Accepted,
        FirstName = r.FirstName,
        LastName = r.LastName,
        Email = r.Email,
        Phone = r.Phone,
        Ip = r.Ip,
        DateAgreedUtc = r.DateAgreedUtc,
    };

    private string OrganizationName(int itemId) => Db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault() ?? "";

    private CloudAgreementModel ToModel(CloudAgreementAcceptancesEntity row)
    {
        row.QuantityOfAgreementDisplay++;
        Db.SaveChanges();
        return new CloudAgreementModel
        {
            AntiForgeryKey = row.AntiForgeryKey,
            AgreementMessage = $"{OrganizationName(row.OrganizationId)} is asked to accept the Microsoft Customer Agreement.",
            AgreementPdfUrl = row.AgreementUrl,
            Acceptance = ToAcceptance(row),
        };
    }

    /// <summary>The agreement's record as a plain text document: the agreement, the organization and who accepted it when.</summary>
    private byte[] Document(CloudAgreementAcceptancesEntity row)
    {
        var text = new StringBuilder()
            .AppendLine("Microsoft Customer Agreement")
            .AppendLine($"Agreement: {row.AgreementUrl}")
            .AppendLine($"Organization: {OrganizationName(row.OrganizationId)}")
            .AppendLine($"Accepted: {(row.Accepted ? "yes" : "no")}");
        if (row.Accepted)
            text.AppendLine($"By: {row.FirstName} {row.LastName} <{row.Email}> {row.Phone}")
                .AppendLine($"On (UTC): {row.DateAgreedUtc:yyyy-MM-dd HH:mm:ss} from {row.Ip}");
        if (row.AttestationId != null)
            text.AppendLine($"Attestation: {row.AttestationId}");
        return Encoding.UTF8.GetBytes(text.ToString());
    }

    public byte[] GetMSCloudAgreementForm(string acceptanceId)
    {
        var row = Find(acceptanceId);
        return row == null ? null! : Document(row);
    }

    public CloudAgreementModel GetMSCloudAgreementModel(string acceptanceId)
    {
        var row = Find(acceptanceId);
        return row == null ? null! : ToModel(row);
    }

    public CloudAgreementModel GetMSCloudAgreementModelByCode(string linkCode) => GetMSCloudAgreementModel(linkCode);

    public byte[] GetCloudAgreementPdf(string id) => GetMSCloudAgreementForm(id);

    /// <summary>Accepted once, with the page's anti-forgery key and a named contact; filed with Partner Center for the tenant.</summary>
    public byte[] AcceptCloudAgreement(CloudAgreementAcceptance acceptance) => Accept(acceptance, null);

    private byte[] Accept(CloudAgreementAcceptance acceptance, Guid? attestationId)
    {
        ArgumentNullException.ThrowIfNull(acceptance);
        var row = Find(acceptance.Id) ?? throw new InvalidOperationException("The agreement link is not valid.");
        if (row.Accepted)
            throw new InvalidOperationException("The agreement is accepted already.");
        if (string.IsNullOrWhiteSpace(acceptance.FirstName) || string.IsNullOrWhiteSpace(acceptance.LastName) || string.IsNullOrWhiteSpace(acceptance.Email))
            throw new ArgumentException("The contact's first and last name and email address are required.", nameof(acceptance));
        var item = Db.ServiceItems.AsNoTracking().First(i => i.ItemID == row.OrganizationId);
        // The link's contact is not signed in (the code is the secret): the tenant is read without the caller's access check.
        var settings = global::System.Text.Json.JsonSerializer.Deserialize<global::TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings>(Db.ExchangeOrganizationSettings.AsNoTracking()
            .Where(s => s.ItemID == row.OrganizationId && s.SettingsName == OrganizationController.O365SettingsName).Select(s => s.Xml).FirstOrDefault() ?? "{}")!;
        var now = DateTime.UtcNow;
        PackageProxy(item.PackageID ?? 0).CreateCustomerAgreement(settings.TenantId?.ToString() ?? throw new InvalidOperationException("The organization has no tenant."),
            acceptance.FirstName.Trim(), acceptance.LastName.Trim(), acceptance.Email.Trim(), acceptance.Phone, now, attestationId ?? row.AttestationId);
        row.Accepted = true;
        row.FirstName = acceptance.FirstName.Trim();
        row.LastName = acceptance.LastName.Trim();
        row.Email = acceptance.Email.Trim();
        row.Phone = acceptance.Phone;
        row.Ip = acceptance.Ip;
        row.DateAgreedUtc = now;
        row.AttestationId = attestationId ?? row.AttestationId;
        Db.SaveChanges();
        _taskManager.WriteInfo(AuditSource, "ACCEPT_CLOUD_AGREEMENT", row.Email, $"ItemId: {row.OrganizationId}, Ip: {row.Ip}");
        // The contact that accepted gets the agreement's record.
        var document = Document(row);
        var sent = Users.MailTemplateLetters.Send(Db, _system, Users.MailTemplateLetters.ItemOwner(Db, row.OrganizationId), "MSCloudAgreementAcceptedLetter", row.Email,
            new Dictionary<string, string?> { ["OrganizationName"] = OrganizationName(row.OrganizationId), ["FirstName"] = row.FirstName, ["LastName"] = row.LastName, ["Email"] = row.Email },
            "Microsoft Customer Agreement accepted", Encoding.UTF8.GetString(document), false,
            new[] { new Base.EmailAttachment { FileName = "MicrosoftCustomerAgreement.txt", ContentType = "text/plain", Content = document } });
        _taskManager.WriteInfo(AuditSource, "SEND_CLOUD_AGREEMENT_ACCEPTED", row.Email, $"ItemId: {row.OrganizationId}, Sent: {sent}");
        return document;
    }

    public Guid CreateEnhancedAttestation(string acceptanceId, string firstName, string lastName, string email, string phoneNumber)
    {
        var row = Find(acceptanceId) ?? throw new InvalidOperationException("The agreement link is not valid.");
        var item = Db.ServiceItems.AsNoTracking().First(i => i.ItemID == row.OrganizationId);
        var settings = _system.GetSystemSettings(Base.System.SystemSettings.Country);
        var attestation = PackageProxy(item.PackageID ?? 0).CreateEnhancedAttestation(settings?[Base.System.SystemSettings.Country] ?? "US",
            settings?[Base.System.SystemSettings.Language] ?? "en", OrganizationName(row.OrganizationId), firstName, lastName, email, phoneNumber);
        row.AttestationId = attestation;
        Db.SaveChanges();
        return attestation;
    }

    public string GetEnhancedAttestationStatus(string acceptanceId)
    {
        var row = Find(acceptanceId);
        if (row?.AttestationId == null)
            return AttestationNotStarted;
        if (row.Accepted)
            return AttestationCompleted;
        var item = Db.ServiceItems.AsNoTracking().First(i => i.ItemID == row.OrganizationId);
        return PackageProxy(item.PackageID ?? 0).GetEnhancedAttestationStatus(row.AttestationId.Value) ?? AttestationPending;
    }

    public byte[] FinalizeEnhancedAttestation(CloudAgreementAcceptance acceptance)
    {
        var row = Find(acceptance?.Id!) ?? throw new InvalidOperationException("The agreement link is not valid.");
        if (row.AttestationId == null)
            throw new InvalidOperationException("No attestation was started for the agreement.");
        return Accept(acceptance!, row.AttestationId);
    }

    public CloudAgreementAcceptance GetCloudAgreementAcceptanceForOrganization(int itemId)
    {
        OrgItem(itemId);
        var row = Db.CloudAgreementAcceptances.AsNoTracking().Where(a => a.OrganizationId == itemId)
            .OrderByDescending(a => a.Accepted).ThenByDescending(a => a.LastDispayTime).FirstOrDefault();
        return row == null ? null! : ToAcceptance(row);
    }

    public void ResetCloudAgreementAcceptance(int itemId)
    {
        OrgItem(itemId);
        Db.CloudAgreementAcceptances.RemoveRange(Db.CloudAgreementAcceptances.Where(a => a.OrganizationId == itemId));
        Db.SaveChanges();
    }

    /// <summary>An acceptance kept here, or one that Partner Center holds for the tenant.</summary>
    public bool CheckCustomerAgreementsExistanse(int itemId)
    {
        OrgItem(itemId);
        if (Db.CloudAgreementAcceptances.Any(a => a.OrganizationId == itemId && a.Accepted))
            return true;
        var tenant = O365Settings(itemId).TenantId;
        return tenant != null && Proxy(itemId).CheckCustomerAgreementsExistanse(tenant.Value.ToString());
    }

    /// <summary>A new link (an acceptance to fill) mailed to the contact.</summary>
    public void SendMSCloudAgreementMessages(int itemId, string webPortalUrl, string email)
    {
        var item = OrgItem(itemId);
        if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
            throw new ArgumentException("The contact's email address is required.", nameof(email));
        if (string.IsNullOrWhiteSpace(webPortalUrl))
            throw new ArgumentException("The portal address is required.", nameof(webPortalUrl));
        var row = new CloudAgreementAcceptancesEntity
        {
            Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
            OrganizationId = itemId,
            Email = email.Trim(),
            AntiForgeryKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
            AgreementUrl = AgreementUrl,
            LastDispayTime = DateTime.UtcNow,
            PeriodOfDisplayingInSec = (int)LinkLifetime.TotalSeconds,
            FirstName = "", LastName = "", Phone = "", Ip = "",
        };
        Db.CloudAgreementAcceptances.Add(row);
        // The portal's public link page (/x/{code}) opens the agreement by its public link row.
        var link = webPortalUrl.TrimEnd('/') + "/x/" + row.Id;
        Db.PublicLinks.Add(new PublicLinksEntity { UserId = Db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).First(),
            Link = link, LinkHash = PublicLinks.PublicLinksController.HashLink(row.Id), LinkType = (int)Base.PublicLinks.PublicLinkType.CloudAgreement,
            CreatedDate = DateTimeOffset.UtcNow, ExpirationDate = DateTimeOffset.UtcNow.Add(LinkLifetime) });
        Db.SaveChanges();
        var sent = Users.MailTemplateLetters.Send(Db, _system, Users.MailTemplateLetters.ItemOwner(Db, itemId), "MSCloudAgreementLetter", row.Email,
            new Dictionary<string, string?> { ["OrganizationName"] = OrganizationName(itemId), ["Link"] = link, ["Email"] = row.Email },
            "Microsoft Customer Agreement", $"<p>{OrganizationName(itemId)} is asked to accept the Microsoft Customer Agreement.</p><p><a href=\"{link}\">{link}</a></p>", true);
        _taskManager.WriteInfo(AuditSource, "SEND_CLOUD_AGREEMENT", row.Email, $"ItemId: {itemId}, Sent: {sent}");
    }
}
