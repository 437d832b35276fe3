using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

/// <summary>
/// Represents the EmailSecurityPanel component, which manages and displays email security settings for a specific domain.
/// </summary>
public partial class EmailSecurityPanel
{
    /// <summary>
    /// Gets or sets the localization service.
    /// </summary>
    [Inject]
    protected IStringLocalizer<EmailSecurityPanel> Loc { get; set; } = null!;

    /// <summary>
    /// Gets or sets the domain controller.
    /// </summary>
    [Inject]
    protected IDomainController DomainController { get; set; } = null!;

    /// <summary>
    /// Gets or sets the email security controller.
    /// </summary>
    [Inject]
    protected IEmailSecurityController EmailSecurityController { get; set; } = null!;

    /// <summary>
    /// Gets or sets the JavaScript runtime.
    /// </summary>
    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Gets or sets the icons service.
    /// </summary>
    [Inject]
    private IconsService Icons { get; set; } = null!;

    /// <summary>
    /// Gets or sets the domain.
    /// </summary>
    [Parameter, EditorRequired]
    public DomainUi Domain { get; set; } = null!;

    /// <summary>
    /// Gets or sets the package identifier.
    /// </summary>
    [Parameter, EditorRequired]
    public int?     PackageId { get; set; }

    #region List Definitions
    private readonly List<DropdownSelectorItem<int?>> _emailSecurityRoutesList = new ();
    #endregion

    protected override async Task OnInitializedAsync()
    {
        await FetchEmailSecurityRoutesAsync();
    }

    private async Task FetchEmailSecurityRoutesAsync()
    {
        // Without a package there is nothing to fetch; the list stays empty and the stored route
        // id is left untouched.
        if (!PackageId.HasValue) return;

        var routes = await EmailSecurityController.GetEmailSecurityRoutesByPackageId(PackageId.Value);
        // Clear before refilling so a repeated fetch does not duplicate entries.
        _emailSecurityRoutesList.Clear();

        foreach (var route in routes)
        {
            // A route with no name still gets an entry, shown with an empty label.
            _emailSecurityRoutesList.Add(new DropdownSelectorItem<int?>(route.Id, route.Name ?? string.Empty));
        }

        // Reset the stored route when it is not among this package's routes, so the dropdown never
        // holds a value it cannot show. A null route id is never a key either, so it stays null.
        if (_emailSecurityRoutesList.All(i => i.Key != Domain.EmailSecurityRouteId))
        {
            Domain.EmailSecurityRouteId = null;
        }
    }

    private async Task ChangePasswordAsync()
    {
        var password = Domain.EmailSecurityPassword;
        // A blank or whitespace-only password is ignored without a message, so no request is sent.
        if (string.IsNullOrWhiteSpace(password)) return;

        try
        {
            await DomainController.ChangeEmailSecurityPassword(Domain.Id, password);
            await JS.ToastSuccess(Loc["PasswordChangedMessage"]);
            // The field is cleared only on success; after an API error the typed password stays
            // for a retry.
            Domain.EmailSecurityPassword = string.Empty; // Clear the password field after successful change
        }
        catch (ApiException ex)
        {
            await JS.ToastError(ex);
        }
    }
}
