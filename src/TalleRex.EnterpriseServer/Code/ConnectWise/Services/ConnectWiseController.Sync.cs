using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>A company's contacts and sites, as the ConnectWise sync task (ConnectWiseSyncTask) keeps them.</summary>
public partial class ConnectWiseController
{
    /// <summary>
    /// The users that the company has no contact of (by e-mail) are added as its contacts; with markNotMatchedInactive
    /// its active contacts that match no user are made inactive. Returns a line for each change (made or, in test mode, to make).
    /// </summary>
    public async Task<IList<string>> SyncCompanyContacts(int companyId, IList<(string Email, string FirstName, string LastName)> users, bool markNotMatchedInactive, bool testMode)
    {
        var contacts = await Api.All<CwContact>("company/contacts", "company/id=" + companyId);
        var known = contacts.SelectMany(c => c.Emails.Select(e => (Email: e, Contact: c))).ToLookup(x => x.Email, x => x.Contact, StringComparer.OrdinalIgnoreCase);
        var lines = new List<string>();
        foreach (var user in users.Where(u => !known.Contains(u.Email)))
        {
            if (!testMode)
                await Api.Post<CwContact>("company/contacts", new
                {
                    firstName = user.FirstName, lastName = user.LastName, company = new { id = companyId },
                    communicationItems = new[] { new { type = new { name = "Email" }, communicationType = "Email", value = user.Email, defaultFlag = true } },
                });
            lines.Add($"contact {user.Email} {(testMode ? "would be added" : "added")}");
        }
        if (!markNotMatchedInactive)
            return lines;
        var emails = users.Select(u => u.Email).ToHashSet(StringComparer.OrdinalIgnoreCase);
        foreach (var contact in contacts.Where(c => c.InactiveFlag != true && !c.Emails.Any(emails.Contains)))
        {
            if (!testMode)
                await Api.Patch<CwContact>($"company/contacts/{contact.Id}", ("inactiveFlag", true));
            lines.Add($"contact {contact.FirstName} {contact.LastName} ({string.Join(", ", contact.Emails)}) {(testMode ? "would be made" : "made")} inactive");
        }
        return lines;
    }

    /// <summary>The company's sites; withActiveContactOnly keeps those that an active contact of the company is at.</summary>
    public async Task<IList<ConnectWiseApiReference>> GetCompanySites(int companyId, bool withActiveContactOnly)
    {
        var sites = await Api.All<CwRef>($"company/companies/{companyId}/sites");
        if (withActiveContactOnly)
        {
            var used = (await Api.All<CwContact>("company/contacts", ConnectWiseApi.And("company/id=" + companyId, "inactiveFlag=false")))
                .Where(c => c.Site != null).Select(c => c.Site.Id).ToHashSet();
            sites = sites.Where(s => used.Contains(s.Id)).ToList();
        }
        return sites.Select(s => new ConnectWiseApiReference { Id = s.Id, Name = s.Name }).ToList();
    }
}

internal sealed class CwContact
{
    public int Id { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public bool? InactiveFlag { get; set; }
    public CwRef Site { get; set; }
    public List<CwCommunicationItem> CommunicationItems { get; set; }

    public IEnumerable<string> Emails => (CommunicationItems ?? []).Where(i => string.Equals(i.CommunicationType, "Email", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(i.Value)).Select(i => i.Value.Trim());
}

internal sealed class CwCommunicationItem
{
    public string CommunicationType { get; set; }
    public string Value { get; set; }
}
