using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

/// <summary>
/// Edits a list of e-mail addresses (a mail list's members, an account's forwarding addresses):
/// one box per address, a blank box to add one; a cleared box removes its address.
/// </summary>
public partial class EmailsList : ComponentBase
{
    [Parameter] public string? Class { get; set; }

    /// <summary>The bound property, whose validation messages are shown under the list.</summary>
    [Parameter] public Expression<Func<string[]>>? For { get; set; }

    [Parameter] public string[]? Emails { get; set; }

    [Parameter] public EventCallback<string[]> EmailsChanged { get; set; }

    private List<string> _emails = new();

    private string _newEmail = string.Empty;

    protected override void OnParametersSet()
    {
        _emails = Emails?.ToList() ?? new List<string>();
    }

    private Task AddEmailAsync(string? email)
    {
        email = email?.Trim();
        _newEmail = string.Empty;
        if (string.IsNullOrEmpty(email) || _emails.Contains(email, StringComparer.OrdinalIgnoreCase))
            return Task.CompletedTask;

        _emails.Add(email);
        return NotifyAsync();
    }

    private Task SetEmailAsync(int index, string? email)
    {
        email = email?.Trim();
        if (string.IsNullOrEmpty(email))
            return RemoveEmailAsync(index);

        _emails[index] = email;
        return NotifyAsync();
    }

    private Task RemoveEmailAsync(int index)
    {
        _emails.RemoveAt(index);
        return NotifyAsync();
    }

    private Task NotifyAsync()
    {
        Emails = _emails.ToArray();
        return EmailsChanged.InvokeAsync(Emails);
    }
}
