/*
 * Select list of one user's passwords. On initialization it picks a singular or plural placeholder
 * based on Multiple, fetches one page of up to 999 passwords for UserId, and lists only rows with
 * Show access, each using its Id as text and its description as the label.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
 using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;

public class PasswordsSelector : Select2Base<Select2Item, int>
{
    [Inject] private IDocPasswordsController Passwords { get; set; }
    [Parameter] public int UserId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        InnerPlaceHolder = LocalizationHelper.Localize<PasswordsSelector>(this, $"{(Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One")}");

        // Only the first page is requested, so passwords after the 999th are never offered.
        var passwordsFilter = new DocPasswordTablePagedFilter
        {
            UserId = UserId,
            PageIndex = 0,
            PageSize = 999,
        };
        var passwords = await Passwords.GetPasswords(passwordsFilter);
        // Rows with any access value other than Show are dropped.
        InnerItems = passwords.Data.Where(item => item.Access == Dto.Documentation.DocRowAccessType.Show).Select(item => new Select2Item
        {
            Id = item.Id.ToString(),
            Text = item.Description,
        }).ToArray();
    }
}
