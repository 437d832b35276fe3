using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// Mail templates are user settings named after the template: each part (Subject, HtmlBody, TextBody, SmsBody,
/// Template, AipLabelId, the Enable switch, Priority, NotificationDays, ...) is one property. A part the user leaves unset is inherited from the nearest owner that
/// sets it; that inherited text is the template's default for the user.
/// </summary>
public partial class UserController
{
    private const string MtSubject = MailTemplateLetters.Subject;
    private const string MtHtmlBody = MailTemplateLetters.HtmlBody;
    private const string MtTextBody = MailTemplateLetters.TextBody;
    private const string MtSmsBody = MailTemplateLetters.SmsBody;
    private const string MtTemplate = MailTemplateLetters.Template;
    private const string MtAipLabelId = MailTemplateLetters.AipLabelId;
    private const string MtFrom = MailTemplateLetters.From;
    private const string MtCC = MailTemplateLetters.CC;
    private const string MtEnabled = MailTemplateLetters.Enabled;
    private const string MtPriority = MailTemplateLetters.Priority;
    private const string MtNotificationDays = MailTemplateLetters.NotificationDays;

    private static readonly string[] MtParts = MailTemplateLetters.Parts;

    private static readonly Regex MtVariable = new(@"\[[A-Za-z][A-Za-z0-9_.]*\]", RegexOptions.Compiled);

    public MailTemplateItem GetMailTemplate(int userId, string name)
    {
        _security.CheckUserAccess(_db, userId);
        return string.IsNullOrWhiteSpace(name) ? null : MtBuild(name, MtEffectiveParts(PeerOwnerChain(userId), name));
    }

    public MailTemplateItem GetDefaultMailTemplate(int userId, string name)
    {
        _security.CheckUserAccess(_db, userId);
        return string.IsNullOrWhiteSpace(name) ? null : MtBuild(name, MtEffectiveParts(PeerOwnerChain(userId).Skip(1).ToList(), name));
    }

    public List<string> GetMailTemplateVariables(int userId, string name)
    {
        var template = GetMailTemplate(userId, name);
        var variables = new List<string>(MailTemplateLetters.KnownVariables.TryGetValue(name ?? "", out var known) ? known : Array.Empty<string>());
        foreach (var text in new[] { template?.Subject, template?.HtmlBody, template?.TextBody })
        {
            if (string.IsNullOrEmpty(text))
                continue;
            foreach (Match match in MtVariable.Matches(text))
            {
                if (!variables.Contains(match.Value, StringComparer.OrdinalIgnoreCase))
                    variables.Add(match.Value);
            }
        }
        return variables;
    }

    /// <summary>
    /// A part equal to the inherited one is not stored, so the template stays "not customised" for it.
    /// </summary>
    public int SetMailTemplate(int userId, MailTemplateItem template)
    {
        ArgumentNullException.ThrowIfNull(template);
        _security.CheckUserAccess(_db, userId);
        if (string.IsNullOrWhiteSpace(template.Name))
            throw new ArgumentException("The template name is required.", nameof(template));

        var inherited = MtEffectiveParts(PeerOwnerChain(userId).Skip(1).ToList(), template.Name);
        var values = new Dictionary<string, string>
        {
            [MtSubject] = template.Subject,
            [MtHtmlBody] = template.HtmlBody,
            [MtTextBody] = template.TextBody,
            [MtAipLabelId] = template.IsDocumentProtected && string.IsNullOrEmpty(template.AipLabelId) ? "Protect" : template.AipLabelId,
            [MtFrom] = template.From,
            [MtCC] = template.CC,
            [MtEnabled] = template.Enable.ToString(),
            [MtPriority] = template.Priority?.ToString(),
            [MtSmsBody] = template.SmsBody,
            [MtNotificationDays] = template.NoitificationDays
        };
        // The editor never carries Template back, so it is only written when given.
        if (template.Template != null)
            values[MtTemplate] = template.Template;

        var own = _db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == template.Name).ToList();
        foreach (var (part, value) in values)
        {
            var row = own.FirstOrDefault(s => s.PropertyName == part);
            var same = (inherited.TryGetValue(part, out var parent) ? parent ?? "" : "") == (value ?? "");
            if (same)
            {
                if (row != null)
                    _db.UserSettings.Remove(row);
            }
            else if (row == null)
                _db.UserSettings.Add(new UserSettingsEntity { UserID = userId, SettingsName = template.Name, PropertyName = part, PropertyValue = value });
            else
                row.PropertyValue = value;
        }
        _db.SaveChanges();
        return 0;
    }

    public int ResetMailTemplate(int userId, string name)
    {
        _security.CheckUserAccess(_db, userId);
        _db.UserSettings.RemoveRange(_db.UserSettings.Where(s => s.UserID == userId && s.SettingsName == name && MtParts.Contains(s.PropertyName)));
        _db.SaveChanges();
        return 0;
    }

    public int ResetAllMailTemplates(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var names = MtOwnTemplateNames(userId);
        _db.UserSettings.RemoveRange(_db.UserSettings.Where(s => s.UserID == userId && names.Contains(s.SettingsName) && MtParts.Contains(s.PropertyName)));
        _db.SaveChanges();
        return 0;
    }

    public List<MailTemplateCustomisationStatus> GetMailTemplatesCustomisationStatus(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var names = MtOwnTemplateNames(userId);
        var rows = _db.UserSettings.Where(s => s.UserID == userId && names.Contains(s.SettingsName) && MtParts.Contains(s.PropertyName)).ToList();
        return rows.GroupBy(r => r.SettingsName).OrderBy(g => g.Key).Select(g => new MailTemplateCustomisationStatus
        {
            Name = g.Key,
            IsSubjectCustomised = g.Any(r => r.PropertyName == MtSubject),
            IsHtmlCustomised = g.Any(r => r.PropertyName == MtHtmlBody),
            IsTextCustomised = g.Any(r => r.PropertyName == MtTextBody),
            IsSmsCustomised = g.Any(r => r.PropertyName == MtSmsBody)
        }).ToList();
    }

    public List<string> GetProtectedMailTemplates(int userId, List<string> names)
    {
        _security.CheckUserAccess(_db, userId);
        var chain = PeerOwnerChain(userId);
        return (names ?? new List<string>()).Where(n => !string.IsNullOrEmpty(n))
            .Where(n => MtEffectiveParts(chain, n).TryGetValue(MtAipLabelId, out var label) && !string.IsNullOrEmpty(label))
            .ToList();
    }

    /// <summary>
    /// Sends a letter from the template that the user sees (its own or inherited), its [Name] variables filled in
    /// (<see cref="MailTemplateLetters"/>). A template nobody has written yet goes out as its variables, one per line, so
    /// the message still carries them.
    /// </summary>
    private int SendPeerTemplateLetter(UsersEntity user, string templateName, string to, IDictionary<string, string> values)
    {
        var listing = string.Join(Environment.NewLine, values.Where(v => !string.IsNullOrEmpty(v.Value)).Select(v => $"{v.Key}: {v.Value}"));
        var result = MailTemplateLetters.Send(_db, _systemController, user.UserID, templateName, to, values.ToDictionary(v => v.Key, v => (string?)v.Value),
            templateName, listing, false, null, user.HtmlMail ?? true);
        if (result < 0)
            _taskManager.WriteWarning("USER", "SEND_LETTER", user.Username, $"{templateName} to {to} was not sent ({result}).", null);
        return result;
    }

    private Dictionary<string, string> MtEffectiveParts(List<int> chain, string name) => MailTemplateLetters.EffectiveParts(_db, chain, name);

    private static MailTemplateItem MtBuild(string name, Dictionary<string, string> parts) => new()
    {
        Name = name,
        Subject = parts.GetValueOrDefault(MtSubject),
        HtmlBody = parts.GetValueOrDefault(MtHtmlBody),
        TextBody = parts.GetValueOrDefault(MtTextBody),
        Template = parts.GetValueOrDefault(MtTemplate),
        AipLabelId = parts.GetValueOrDefault(MtAipLabelId),
        From = parts.GetValueOrDefault(MtFrom),
        CC = parts.GetValueOrDefault(MtCC),
        Enable = bool.TryParse(parts.GetValueOrDefault(MtEnabled), out var enabled) && enabled,
        Priority = Enum.TryParse(parts.GetValueOrDefault(MtPriority), out MailPriority priority) ? priority : null,
        SmsBody = parts.GetValueOrDefault(MtSmsBody),
        NoitificationDays = parts.GetValueOrDefault(MtNotificationDays),
        IsDocumentProtected = !string.IsNullOrEmpty(parts.GetValueOrDefault(MtAipLabelId))
    };

    /// <summary>
    /// The settings names of the user that hold a template body or subject: those are mail templates.
    /// </summary>
    private List<string> MtOwnTemplateNames(int userId)
        => _db.UserSettings.Where(s => s.UserID == userId && (s.PropertyName == MtSubject || s.PropertyName == MtHtmlBody || s.PropertyName == MtTextBody || s.PropertyName == MtSmsBody))
            .Select(s => s.SettingsName).Distinct().ToList();
}
