using System.Collections.Generic;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.FtpServers;
using TalleRex.EnterpriseServer.Code.MailServers;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.EnterpriseServer.Code.Packages;

/// <summary>
/// A space made with its first resources, and the summary letters of an account and of a space: their text filled in
/// from the records, sent through the system's mail settings.
/// </summary>
public partial class PackageController
{
    /// <summary>
    /// The space on the plan and, with <paramref name="createResources"/>, its first resources, each made by the
    /// service that makes it: the domain (with its web site where <paramref name="createWebSite"/>, for
    /// <paramref name="hostName"/> where given), an FTP account (<paramref name="ftpAccountName"/>, else the owner's
    /// name) and a mail account of the owner's name in the domain, both with a generated password. A resource that
    /// its service refuses leaves the space, with the refusal in the task log.
    /// </summary>
    public PackageResult AddPackageWithResources(int userId, int planId, string spaceName, int statusId, bool sendLetter, bool createResources, string domainName, bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount, string hostName)
    {
        var result = AddPackage(userId, planId, spaceName, null!, statusId, DateTime.UtcNow);
        if (result.Result > 0 && createResources && _services != null)
            AddResources(result.Result, (domainName ?? "").Trim().ToLowerInvariant(), createWebSite, createFtpAccount, ftpAccountName, createMailAccount, hostName);
        if (result.Result > 0 && sendLetter)
        {
            var email = _db.Users.Where(u => u.UserID == userId).Select(u => u.Email).FirstOrDefault();
            if (!string.IsNullOrEmpty(email))
                SendPackageSummaryLetter(result.Result, email, null!);
        }
        return result;
    }

    private void AddResources(int packageId, string domainName, bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount, string hostName)
    {
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Join(_db.Users, p => p.UserID, u => u.UserID, (p, u) => u.Username).First();
        var tasks = _services!.GetRequiredService<ITaskManager>();
        void Refused(string resource, int code) =>
            tasks.WriteWarning("HOSTING_SPACE", "ADD_RESOURCES", owner, $"The {resource} was not made: {BusinessErrorCodes.Localize(code)}", packageId.ToString());
        if (domainName.Length > 0)
        {
            var domain = _services!.GetRequiredService<IServerController>().AddDomainWithProvisioning(packageId, domainName, DomainType.Domain,
                createWebSite, false, 0, 0, true, false, hostName, false, false, false, false, false, false, false, false, false, false);
            if (domain < 0)
                Refused("domain " + domainName, domain);
            else if (createMailAccount)
            {
                var mail = _services!.GetRequiredService<IMailServerController>().AddMailAccount(new MailAccount
                {
                    PackageId = packageId, Name = $"{owner}@{domainName}", Password = GeneratedPassword(), Enabled = true,
                });
                if (mail < 0)
                    Refused("mail account", mail);
            }
        }
        if (createFtpAccount)
        {
            var ftp = _services!.GetRequiredService<IFtpServerController>().AddFtpAccount(new FtpAccount
            {
                PackageId = packageId, Name = string.IsNullOrWhiteSpace(ftpAccountName) ? owner : ftpAccountName.Trim(),
                Password = GeneratedPassword(), CanRead = true, CanWrite = true,
            });
            if (ftp < 0)
                Refused("FTP account", ftp);
        }
    }

    internal static string GeneratedPassword() =>
        RandomNumberGenerator.GetString("abcdefghijkmnpqrstuvwxyz", 6) + RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZ", 3)
        + RandomNumberGenerator.GetString("23456789", 2) + RandomNumberGenerator.GetString("#$%&*+", 1);

    /// <summary>Replaces the [Name] fields of the template with the user's and the space's values.</summary>
    public string EvaluateUserPackageTempate(int userId, int packageId, string template)
    {
        if (string.IsNullOrEmpty(template))
            return template;
        _security.CheckUserAccess(_db, userId);
        var text = new StringBuilder(template);
        foreach (var (name, value) in LetterFields(userId, packageId))
            text.Replace($"[{name}]", value ?? "");
        return text.ToString();
    }

    /// <summary>The [Name] fields of the user's and the space's letters.</summary>
    private Dictionary<string, string?> LetterFields(int userId, int packageId)
    {
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        var package = packageId > 0 ? ReadPackage(packageId) : null;
        var planName = package == null ? null : _db.HostingPlans.Where(p => p.PlanID == package.PlanID).Select(p => p.PlanName).FirstOrDefault();
        return new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase)
        {
            ["Username"] = user?.Username, ["FirstName"] = user?.FirstName, ["LastName"] = user?.LastName, ["FullName"] = FullName(user),
            ["Email"] = user?.Email, ["CompanyName"] = user?.CompanyName, ["PackageId"] = package?.PackageID.ToString(),
            ["PackageName"] = package?.PackageName, ["PlanName"] = planName, ["PurchaseDate"] = package?.PurchaseDate?.ToString("d"),
        };
    }

    public string GetEvaluatedAccountTemplateBody(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var user = _db.Users.FirstOrDefault(u => u.UserID == userId);
        if (user == null)
            return null!;
        var text = new StringBuilder();
        text.AppendLine($"Account: {user.Username} ({FullName(user)})");
        text.AppendLine($"E-mail: {user.Email}");
        foreach (var package in _db.Packages.Where(p => p.UserID == userId).OrderBy(p => p.PackageID).ToList())
            text.AppendLine().Append(PackageSummary(package));
        return text.ToString();
    }

    public string GetEvaluatedPackageTemplateBody(int packageId)
    {
        var package = ReadPackage(packageId);
        return package == null ? null! : PackageSummary(package);
    }

    private string PackageSummary(Data.Entity.Entities.PackagesEntity package)
    {
        var context = GetPackageContext(package.PackageID, true);
        var text = new StringBuilder();
        text.AppendLine($"Space: {package.PackageName} (plan {context.PlanName}), status {(PackageStatus)package.StatusID}");
        foreach (var quota in context.QuotasArray.Where(q => q.QuotaAllocatedValue != 0))
            text.AppendLine($"  {quota.QuotaDescription ?? quota.QuotaName}: {quota.QuotaUsedValue} of {(quota.QuotaAllocatedValue == -1 ? "unlimited" : quota.QuotaAllocatedValue.ToString())}");
        return text.ToString();
    }

    public int SendAccountSummaryLetter(int userId, string to, string cc) =>
        SendLetter(userId, "AccountSummaryLetter", "Account summary", GetEvaluatedAccountTemplateBody(userId), to, cc, null);

    public int SendPackageSummaryLetter(int packageId, string to, string cc) =>
        SendLetter(ReadPackage(packageId)?.UserID ?? 0, "PackageSummaryLetter", "Hosting space summary", GetEvaluatedPackageTemplateBody(packageId), to, cc, packageId);

    /// <summary>
    /// The letter of the mail template (<see cref="Users.MailTemplateLetters"/>, from the account's owner chain), its
    /// [Name] fields the account's and the space's (<see cref="EvaluateUserPackageTempate"/>) and [Summary] the summary;
    /// where the template is unset, the subject and summary given.
    /// </summary>
    private int SendLetter(int userId, string template, string subject, string? body, string to, string cc, int? packageId)
    {
        if (body == null)
            return ErrorPackageNotFound;
        var values = LetterFields(userId, packageId ?? 0);
        values["Summary"] = body;
        var result = Users.MailTemplateLetters.Send(_db, _systemController, userId, template, to, values, subject, body, false);
        if (result >= 0 && !string.IsNullOrWhiteSpace(cc))
            result = Users.MailTemplateLetters.Send(_db, _systemController, userId, template, cc, values, subject, body, false);
        return result;
    }
}
