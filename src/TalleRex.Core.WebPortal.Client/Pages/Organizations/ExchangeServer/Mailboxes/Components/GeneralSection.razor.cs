using System.Text;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

/// <summary>
/// The new mailbox user's general section: the names (which make the display name, as on the create-user page),
/// the sign-in name (account name at a domain of the organization), Microsoft 365 and the password. Written from
/// its caller, NewUserSection, which has it write the sign-in name into the model with PopulateModel before the
/// form validates, and reloads the groups when the Microsoft 365 flag changes.
/// </summary>
public partial class GeneralSection
{
    private OrganizationDomainNameUi _domain = new();

    [Parameter, EditorRequired] public OrgUserCreationModel Model { get; set; } = null!;

    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    [Parameter, EditorRequired] public int PackageId { get; set; }

    /// <summary>
    /// The Microsoft 365 flag, each time it changes.
    /// </summary>
    [Parameter] public EventCallback<bool> O365UserChanged { get; set; }

    /// <summary>
    /// Writes the sign-in name (account@domain) into the model.
    /// </summary>
    public void PopulateModel()
    {
        Model.UserPrincipalName = $"{Model.AccountName}@{Model.DomainName}";
    }

    private void OnAccountNameChanged(ChangeEventArgs args)
    {
        Model.AccountName = args.Value?.ToString()?.Trim();
        PopulateModel();
    }

    private void OnDomainChanged(OrganizationDomainNameUi domain)
    {
        _domain = domain;
        Model.DomainName = domain.DomainName;
        PopulateModel();
    }

    private async Task OnIsO365UserChanged(bool isO365User)
    {
        Model.IsO365User = isO365User;
        await O365UserChanged.InvokeAsync(isO365User);
    }

    private void UpdateFirstName(string value)
    {
        Model.FirstName = value;
        UpdateDisplayName();
    }

    private void UpdateInitials(string value)
    {
        Model.Initials = value;
        UpdateDisplayName();
    }

    private void UpdateLastName(string value)
    {
        Model.LastName = value;
        UpdateDisplayName();
    }

    /// <summary>
    /// The display name is the non-blank name parts, trimmed and joined by spaces.
    /// </summary>
    private void UpdateDisplayName()
    {
        var displayName = new StringBuilder();
        foreach (var part in new[] { Model.FirstName, Model.Initials, Model.LastName })
        {
            if (!string.IsNullOrWhiteSpace(part))
            {
                displayName.Append(displayName.Length > 0 ? " " : "").Append(part.Trim());
            }
        }

        Model.DisplayName = displayName.ToString();
    }
}
