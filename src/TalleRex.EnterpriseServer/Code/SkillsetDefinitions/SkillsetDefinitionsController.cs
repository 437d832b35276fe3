using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Documents;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

namespace TalleRex.EnterpriseServer.Code.SkillsetDefinitions;

/// <summary>
/// The skillsets and certifications an account (userId, the owner of the policy) defines, and its people's levels in
/// them. A person is named by an identifier: a peer of the account by its user name (as ConnectWise members are),
/// anyone else (a ConnectWise member without a peer) by the identifier the page gives. Certifications grant skill
/// levels; peers ask for changes (update requests and self-assessments) that an authorizer approves or rejects.
/// </summary>
public partial class SkillsetDefinitionsController : ISkillsetDefinitionsController
{
    private const string StatusPending = "Pending";
    private const string StatusApproved = "Approved";
    private const string StatusRejected = "Rejected";

    /// <summary>The team channel folder that holds the proof files, one sub-folder per request.</summary>
    private const string ProofFolder = "Skillset proofs";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IUserController _users;
    private readonly IServiceProvider _services;

    public SkillsetDefinitionsController(EnterpriseServerContext db, SecurityContext security, IUserController users, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _users = users;
        _services = services;
    }

    #region Definitions

    public Task<SkillsetDefinitionLite> AddSkillsetDefinition(int userId, SkillsetDefinitionExt skillsetDefinition)
    {
        _security.CheckUserAccess(_db, userId);
        var name = RequireName(skillsetDefinition.Name, "skillset");
        if (_db.SkillsetDefinitions.Any(d => d.UserID == userId && d.Name == name))
            throw new ArgumentException($"A skillset named '{name}' already exists.");
        var row = new SkillsetDefinitionsEntity { UserID = userId };
        Apply(row, skillsetDefinition, name);
        _db.SkillsetDefinitions.Add(row);
        _db.SaveChanges();
        return Task.FromResult(new SkillsetDefinitionLite { SkillsetDefinitionId = row.SkillsetDefinitionId, Name = row.Name, Description = row.Description });
    }

    public Task UpdateSkillsetDefinition(int userId, SkillsetDefinitionExt skillsetDefinition)
    {
        var row = Definition(userId, skillsetDefinition.SkillsetDefinitionId);
        var name = RequireName(skillsetDefinition.Name, "skillset");
        if (_db.SkillsetDefinitions.Any(d => d.UserID == userId && d.Name == name && d.SkillsetDefinitionId != row.SkillsetDefinitionId))
            throw new ArgumentException($"A skillset named '{name}' already exists.");
        Apply(row, skillsetDefinition, name);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    /// <summary>Removes the skillset with the levels people hold in it and the levels certifications grant in it.</summary>
    public Task DeleteSkillsetDefinition(int userId, int skillsetDefinitionId)
    {
        var row = Definition(userId, skillsetDefinitionId);
        _db.UserSkillAssignments.RemoveRange(_db.UserSkillAssignments.Where(a => a.SkillsetDefinitionId == skillsetDefinitionId));
        _db.CertificationSkillsetAssignments.RemoveRange(_db.CertificationSkillsetAssignments.Where(a => a.SkillsetDefinitionId == skillsetDefinitionId));
        _db.SkillsetDefinitions.Remove(row);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task<SkillsetDefinitionExt> GetSkillsetDefinition(int userId, int skillsetDefinitionId)
    {
        var row = Definition(userId, skillsetDefinitionId);
        return Task.FromResult(new SkillsetDefinitionExt
        {
            SkillsetDefinitionId = row.SkillsetDefinitionId,
            Name = row.Name,
            Description = row.Description,
            BeginnerDescription = row.BeginnerDescription,
            IntermediateDescription = row.IntermediateDescription,
            AdvancedDescription = row.AdvancedDescription,
            ExpertDescription = row.ExpertDescription,
        });
    }

    public List<SkillsetDefinitionLite> GetSkillsetDefinitions(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SkillsetDefinitions.Where(d => d.UserID == userId).OrderBy(d => d.Name)
            .Select(d => new SkillsetDefinitionLite { SkillsetDefinitionId = d.SkillsetDefinitionId, Name = d.Name, Description = d.Description })
            .ToList();
    }

    public Task<int> GetSkillsetAssignmentCount(int userId, int skillsetDefinitionId)
    {
        Definition(userId, skillsetDefinitionId);
        return Task.FromResult(_db.UserSkillAssignments.Count(a => a.UserID == userId && a.SkillsetDefinitionId == skillsetDefinitionId
            && a.Level > (int)SkillLevel.NoKnowledge));
    }

    private SkillsetDefinitionsEntity Definition(int userId, int id)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SkillsetDefinitions.FirstOrDefault(d => d.SkillsetDefinitionId == id && d.UserID == userId)
            ?? throw new ArgumentException($"Skillset {id} was not found.");
    }

    private static void Apply(SkillsetDefinitionsEntity row, SkillsetDefinitionExt d, string name)
    {
        row.Name = name;
        row.Description = d.Description?.Trim() ?? "";
        row.BeginnerDescription = d.BeginnerDescription?.Trim() ?? "";
        row.IntermediateDescription = d.IntermediateDescription?.Trim() ?? "";
        row.AdvancedDescription = d.AdvancedDescription?.Trim() ?? "";
        row.ExpertDescription = d.ExpertDescription?.Trim() ?? "";
    }

    private static string RequireName(string? name, string what) =>
        string.IsNullOrWhiteSpace(name) ? throw new ArgumentException($"The {what} needs a name.") : name.Trim();

    #endregion

    #region People's skills

    public Task<List<UserSkills>> GetUserSkills(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var peers = Peers(userId);
        var assigned = _db.UserSkillAssignments.Where(a => a.UserID == userId && a.UserIdentifier != null)
            .Select(a => a.UserIdentifier!).Distinct().ToList();
        var identifiers = peers.Select(p => p.Username!)
            .Concat(assigned.Where(i => !peers.Any(p => string.Equals(p.Username, i, StringComparison.OrdinalIgnoreCase))))
            .ToList();
        return Task.FromResult(identifiers.Select(i => Skills(userId, i, peers)).OrderBy(s => s.LastName).ThenBy(s => s.FirstName).ThenBy(s => s.Identifier).ToList());
    }

    /// <summary>Someone with no skills yet reads as a person with an empty list, as the group member pages ask for anyone.</summary>
    public Task<UserSkills> GetUserSkillsByMemberIdentifier(int userId, string userIdentifier)
    {
        _security.CheckUserAccess(_db, userId);
        return Task.FromResult(Skills(userId, RequireIdentifier(userIdentifier), Peers(userId)));
    }

    /// <summary>The given assignments are the person's whole set: those left out are removed.</summary>
    public Task UpdateUserSkills(int userId, string userIdentifier, UserSkillAssignment[] skills)
    {
        _security.CheckUserAccess(_db, userId);
        var identifier = RequireIdentifier(userIdentifier);
        var definitions = _db.SkillsetDefinitions.Where(d => d.UserID == userId).Select(d => d.SkillsetDefinitionId).ToHashSet();
        var given = (skills ?? Array.Empty<UserSkillAssignment>()).Where(s => s.Level > SkillLevel.NoKnowledge)
            .GroupBy(s => s.SkillsetDefinitionId).Select(g => g.Last()).ToList();
        var unknown = given.FirstOrDefault(s => !definitions.Contains(s.SkillsetDefinitionId));
        if (unknown != null)
            throw new ArgumentException($"Skillset {unknown.SkillsetDefinitionId} was not found.");

        var rows = Assignments(userId, identifier);
        _db.UserSkillAssignments.RemoveRange(rows.Where(r => !given.Any(s => s.SkillsetDefinitionId == r.SkillsetDefinitionId)));
        foreach (var s in given)
        {
            var row = Upsert(rows, userId, identifier, s.SkillsetDefinitionId);
            row.Level = (int)s.Level;
            row.Source = (int)s.Source;
            row.CertificationId = s.CertificationId;
            row.IsCertificateOverrided = s.IsCertificateOverrided;
        }
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task DeleteUserSkills(int userId, string userIdentifier)
    {
        _security.CheckUserAccess(_db, userId);
        var identifier = RequireIdentifier(userIdentifier);
        _db.UserSkillAssignments.RemoveRange(Assignments(userId, identifier));
        _db.UserSkillCertificationAssignments.RemoveRange(_db.UserSkillCertificationAssignments.Where(a => a.UserID == userId && a.UserIdentifier == identifier));
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    /// <summary>A level set by hand; one a certification granted is marked as overridden. No knowledge removes it.</summary>
    public Task SetUserSkillLevel(int userId, string userIdentifier, int skillsetDefinitionId, SkillLevel level)
    {
        Definition(userId, skillsetDefinitionId);
        var identifier = RequireIdentifier(userIdentifier);
        SetLevel(userId, identifier, skillsetDefinitionId, level);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    private void SetLevel(int userId, string identifier, int skillsetDefinitionId, SkillLevel level)
    {
        var rows = Assignments(userId, identifier);
        var existing = rows.FirstOrDefault(r => r.SkillsetDefinitionId == skillsetDefinitionId);
        if (level <= SkillLevel.NoKnowledge)
        {
            if (existing != null)
                _db.UserSkillAssignments.Remove(existing);
            return;
        }
        var row = Upsert(rows, userId, identifier, skillsetDefinitionId);
        if (row.CertificationId != null && row.Level != (int)level)
            row.IsCertificateOverrided = true;
        else if (row.CertificationId == null)
            row.Source = (int)SkillSourceType.Manual;
        row.Level = (int)level;
    }

    private List<UserSkillAssignmentsEntity> Assignments(int userId, string identifier) =>
        _db.UserSkillAssignments.Where(a => a.UserID == userId && a.UserIdentifier == identifier).ToList();

    private UserSkillAssignmentsEntity Upsert(List<UserSkillAssignmentsEntity> rows, int userId, string identifier, int definitionId)
    {
        var row = rows.FirstOrDefault(r => r.SkillsetDefinitionId == definitionId);
        var now = DateTime.UtcNow;
        if (row == null)
        {
            row = new UserSkillAssignmentsEntity { UserID = userId, UserIdentifier = identifier, SkillsetDefinitionId = definitionId, CreatedDate = now };
            _db.UserSkillAssignments.Add(row);
            rows.Add(row);
        }
        row.LastModifiedDate = now;
        return row;
    }

    private List<UsersEntity> Peers(int userId) =>
        _db.Users.Where(u => u.OwnerID == userId && u.IsPeer && u.Username != null).OrderBy(u => u.Username).ToList();

    private UserSkills Skills(int userId, string identifier, List<UsersEntity> peers)
    {
        var peer = peers.FirstOrDefault(p => string.Equals(p.Username, identifier, StringComparison.OrdinalIgnoreCase));
        var definitions = _db.SkillsetDefinitions.Where(d => d.UserID == userId).ToDictionary(d => d.SkillsetDefinitionId, d => d.Name);
        var certificates = _db.SkillCertifications.Where(c => c.UserID == userId).ToDictionary(c => c.CertificationId, c => c.Name);
        var rows = _db.UserSkillAssignments.Where(a => a.UserID == userId && a.UserIdentifier == identifier).ToList();
        var skills = rows.Where(r => definitions.ContainsKey(r.SkillsetDefinitionId))
            .OrderBy(r => definitions[r.SkillsetDefinitionId])
            .Select(r => new UserSkillAssignment
            {
                UserIdentifier = identifier,
                SkillsetDefinitionId = r.SkillsetDefinitionId,
                SkillsetName = definitions[r.SkillsetDefinitionId],
                Level = (SkillLevel)r.Level,
                Source = (SkillSourceType)r.Source,
                CertificationId = r.CertificationId,
                CertificationName = r.CertificationId is { } c && certificates.TryGetValue(c, out var n) ? n : null,
                IsCertificateOverrided = r.IsCertificateOverrided,
            }).ToArray();
        return new UserSkills
        {
            Identifier = peer?.Username ?? identifier,
            Email = peer?.Email ?? "",
            FirstName = peer?.FirstName ?? "",
            LastName = peer?.LastName ?? "",
            Skills = skills,
            SkillsSummary = string.Join(", ", skills.Select(s => $"{s.SkillsetName} ({s.Level})")),
            BeginnerCount = skills.Count(s => s.Level == SkillLevel.Beginner),
            IntermediateCount = skills.Count(s => s.Level == SkillLevel.Intermediate),
            AdvancedCount = skills.Count(s => s.Level == SkillLevel.Advanced),
            ExpertCount = skills.Count(s => s.Level == SkillLevel.Expert),
            Version = Version(rows.Select(r => r.LastModifiedDate)),
        };
    }

    /// <summary>A number that changes whenever one of the rows does, so a page can tell its copy went stale.</summary>
    private static int Version(IEnumerable<DateTime> modified) =>
        modified.Select(d => d.Ticks).DefaultIfEmpty(0).Aggregate(17L, (h, t) => unchecked(h * 31 + t)).GetHashCode();

    private static string RequireIdentifier(string? identifier) =>
        string.IsNullOrWhiteSpace(identifier) ? throw new ArgumentException("No person was named.") : identifier.Trim();

    #endregion

    #region Certifications

    public List<Certification> GetCertifications(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SkillCertifications.Where(c => c.UserID == userId).OrderBy(c => c.Name).ToList().Select(ToCertification).ToList();
    }

    public Task<Certification> GetCertification(int userId, int certificationId) =>
        Task.FromResult(ToCertification(CertificationRow(userId, certificationId)));

    public Task<Certification> AddCertification(int userId, Certification certification)
    {
        _security.CheckUserAccess(_db, userId);
        var now = DateTime.UtcNow;
        var row = new SkillCertificationsEntity { UserID = userId, CreatedDate = now };
        ApplyCertification(userId, row, certification, now);
        _db.SkillCertifications.Add(row);
        _db.SaveChanges();
        SetGrants(userId, row.CertificationId, certification.SkillsetAssignments, now);
        _db.SaveChanges();
        return Task.FromResult(ToCertification(row));
    }

    public Task UpdateCertification(int userId, Certification certification)
    {
        var row = CertificationRow(userId, certification.CertificationId);
        var now = DateTime.UtcNow;
        ApplyCertification(userId, row, certification, now);
        SetGrants(userId, row.CertificationId, certification.SkillsetAssignments, now);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    /// <summary>Removes the certification from everyone who holds it, and the levels it granted them.</summary>
    public Task DeleteCertification(int userId, int certificationId)
    {
        var row = CertificationRow(userId, certificationId);
        _db.CertificationSkillsetAssignments.RemoveRange(_db.CertificationSkillsetAssignments.Where(a => a.CertificationId == certificationId));
        var holders = _db.UserSkillCertificationAssignments.Where(a => a.CertificationId == certificationId).ToList();
        _db.UserSkillCertificationAssignments.RemoveRange(holders);
        DropGranted(certificationId, null);
        _db.SkillCertifications.Remove(row);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    public Task<List<UserCertificationAssignment>> GetUserCertifications(int userId, string userIdentifier)
    {
        _security.CheckUserAccess(_db, userId);
        var identifier = RequireIdentifier(userIdentifier);
        var held = _db.UserSkillCertificationAssignments.Where(a => a.UserID == userId && a.UserIdentifier == identifier).ToList();
        var ids = held.Select(h => h.CertificationId).ToList();
        var certifications = _db.SkillCertifications.Where(c => ids.Contains(c.CertificationId)).ToList().ToDictionary(c => c.CertificationId, ToCertification);
        return Task.FromResult(held.Where(h => certifications.ContainsKey(h.CertificationId)).Select(h =>
        {
            var c = certifications[h.CertificationId];
            return new UserCertificationAssignment
            {
                UserIdentifier = identifier,
                CertificationId = c.CertificationId,
                CertificationName = c.Name,
                CertificationCode = c.Code,
                SkillsetAssignments = c.SkillsetAssignments,
                AssignedDate = h.AssignedDate,
                EarnedDate = h.AssignedDate,
                DateCreatedUtc = h.CreatedDate,
                DateModifiedUtc = h.LastModifiedDate,
                GrantedSkillLevel = c.SkillsetAssignments.Select(s => s.GrantedSkillLevel).DefaultIfEmpty(SkillLevel.NoKnowledge).Max(),
            };
        }).OrderBy(a => a.CertificationName).ToList());
    }

    /// <summary>The holder's levels rise to what the certification grants; a higher level they hold already stays.</summary>
    public Task AssignCertificationToUser(int userId, string userIdentifier, int certificationId)
    {
        CertificationRow(userId, certificationId);
        var identifier = RequireIdentifier(userIdentifier);
        Grant(userId, identifier, certificationId);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    /// <summary>The levels the certification granted go with it, unless set by hand since; other held certifications grant theirs again.</summary>
    public Task RemoveCertificationFromUser(int userId, string userIdentifier, int certificationId)
    {
        CertificationRow(userId, certificationId);
        var identifier = RequireIdentifier(userIdentifier);
        _db.UserSkillCertificationAssignments.RemoveRange(_db.UserSkillCertificationAssignments
            .Where(a => a.UserID == userId && a.UserIdentifier == identifier && a.CertificationId == certificationId));
        DropGranted(certificationId, identifier);
        _db.SaveChanges();
        foreach (var other in _db.UserSkillCertificationAssignments.Where(a => a.UserID == userId && a.UserIdentifier == identifier)
            .Select(a => a.CertificationId).ToList())
            Grant(userId, identifier, other);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    private void Grant(int userId, string identifier, int certificationId)
    {
        var now = DateTime.UtcNow;
        if (!_db.UserSkillCertificationAssignments.Any(a => a.UserID == userId && a.UserIdentifier == identifier && a.CertificationId == certificationId))
            _db.UserSkillCertificationAssignments.Add(new UserSkillCertificationAssignmentsEntity
            {
                UserID = userId, UserIdentifier = identifier, CertificationId = certificationId, AssignedDate = now, CreatedDate = now, LastModifiedDate = now,
            });
        var rows = Assignments(userId, identifier);
        foreach (var grant in _db.CertificationSkillsetAssignments.Where(g => g.CertificationId == certificationId).ToList())
        {
            var existing = rows.FirstOrDefault(r => r.SkillsetDefinitionId == grant.SkillsetDefinitionId);
            if (existing != null && (existing.Level >= grant.GrantedSkillLevel || existing.IsCertificateOverrided))
                continue;
            var row = Upsert(rows, userId, identifier, grant.SkillsetDefinitionId);
            row.Level = grant.GrantedSkillLevel;
            row.Source = (int)SkillSourceType.Certification;
            row.CertificationId = certificationId;
            row.IsCertificateOverrided = false;
        }
    }

    private void DropGranted(int certificationId, string? identifier) =>
        _db.UserSkillAssignments.RemoveRange(_db.UserSkillAssignments.Where(a => a.CertificationId == certificationId
            && !a.IsCertificateOverrided && (identifier == null || a.UserIdentifier == identifier)));

    private SkillCertificationsEntity CertificationRow(int userId, int certificationId)
    {
        _security.CheckUserAccess(_db, userId);
        return _db.SkillCertifications.FirstOrDefault(c => c.CertificationId == certificationId && c.UserID == userId)
            ?? throw new ArgumentException($"Certification {certificationId} was not found.");
    }

    private void ApplyCertification(int userId, SkillCertificationsEntity row, Certification c, DateTime now)
    {
        var name = RequireName(c.Name, "certification");
        if (_db.SkillCertifications.Any(x => x.UserID == userId && x.Name == name && x.CertificationId != row.CertificationId))
            throw new ArgumentException($"A certification named '{name}' already exists.");
        if (c.MinimumQuantity < 0)
            throw new ArgumentException("The minimum quantity can't be negative.");
        row.Name = name;
        row.Code = c.Code?.Trim() ?? "";
        row.Description = c.Description?.Trim() ?? "";
        row.MinimumQuantity = c.MinimumQuantity;
        row.LastModifiedDate = now;
    }

    /// <summary>The levels a certification grants, replaced whole; every skillset is one of the account's.</summary>
    private void SetGrants(int userId, int certificationId, CertificationSkillsetAssignment[]? grants, DateTime now)
    {
        var definitions = _db.SkillsetDefinitions.Where(d => d.UserID == userId).Select(d => d.SkillsetDefinitionId).ToHashSet();
        var wanted = (grants ?? Array.Empty<CertificationSkillsetAssignment>()).Where(g => g.GrantedSkillLevel > SkillLevel.NoKnowledge)
            .GroupBy(g => g.SkillsetDefinitionId).Select(g => g.Last()).ToList();
        if (wanted.FirstOrDefault(g => !definitions.Contains(g.SkillsetDefinitionId)) is { } unknown)
            throw new ArgumentException($"Skillset {unknown.SkillsetDefinitionId} was not found.");
        var rows = _db.CertificationSkillsetAssignments.Where(a => a.CertificationId == certificationId).ToList();
        _db.CertificationSkillsetAssignments.RemoveRange(rows.Where(r => !wanted.Any(w => w.SkillsetDefinitionId == r.SkillsetDefinitionId)));
        foreach (var w in wanted)
        {
            var row = rows.FirstOrDefault(r => r.SkillsetDefinitionId == w.SkillsetDefinitionId);
            if (row == null)
                _db.CertificationSkillsetAssignments.Add(row = new CertificationSkillsetAssignmentsEntity
                {
                    CertificationId = certificationId, SkillsetDefinitionId = w.SkillsetDefinitionId, CreatedDate = now,
                });
            row.GrantedSkillLevel = (int)w.GrantedSkillLevel;
            row.LastModifiedDate = now;
        }
    }

    private Certification ToCertification(SkillCertificationsEntity c)
    {
        var grants = (from g in _db.CertificationSkillsetAssignments
                      join d in _db.SkillsetDefinitions on g.SkillsetDefinitionId equals d.SkillsetDefinitionId
                      where g.CertificationId == c.CertificationId
                      orderby d.Name
                      select new CertificationSkillsetAssignment
                      {
                          CertificationSkillsetAssignmentId = g.CertificationSkillsetAssignmentId,
                          CertificationId = g.CertificationId,
                          SkillsetDefinitionId = g.SkillsetDefinitionId,
                          SkillsetName = d.Name,
                          GrantedSkillLevel = (SkillLevel)g.GrantedSkillLevel,
                      }).ToArray();
        return new Certification
        {
            CertificationId = c.CertificationId,
            Name = c.Name,
            Code = c.Code ?? "",
            Description = c.Description ?? "",
            MinimumQuantity = c.MinimumQuantity,
            SkillsetAssignments = grants,
            DateCreatedUtc = c.CreatedDate,
            DateModifiedUtc = c.LastModifiedDate,
        };
    }

    #endregion
}
