/*
 * Shows a password entry block whose limits come from the password policy of the given user. The
 * policy is fetched once in OnInitializedAsync. Until it arrives, every limit is passed as null
 * and no breach check is offered. The render that follows initialization then passes the loaded
 * values.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class UserPasswordBlock : ComponentBase
{
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public string Value { get; set; } = string.Empty;
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Inject]
    private IUsersController UsersController { get; set; } = default!;

    [Inject]
    private IAuthController AuthController { get; set; } = default!;

    private PasswordPolicy PasswordPolicy { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PasswordBlock>(0);
        builder.AddComponentParameter(1, "Value", Value);
        builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
        builder.AddComponentParameter(3, "MinLength", PasswordPolicy?.MinLength);
        builder.AddComponentParameter(4, "MaxLength", PasswordPolicy?.MaxLength);
        builder.AddComponentParameter(5, "MinUpperCase", PasswordPolicy?.MinUpperCase);
        builder.AddComponentParameter(6, "MinSymbols", PasswordPolicy?.MinSymbols);
        builder.AddComponentParameter(7, "MinNumbers", PasswordPolicy?.MinNumbers);
        // The breach check is handed to the block only when the policy sets a tolerance; otherwise
        // null is passed.
        builder.AddComponentParameter(8, "IsCompromised",
            PasswordPolicy?.BreachTolerance.HasValue == true ? new Func<string, Task<bool>>(IsCompromised) : null);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Fetched for the UserId present at initialization; a later change of UserId does not
        // fetch it again.
        PasswordPolicy = await UsersController.GetPasswordPolicy(UserId);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Checks the tolerance again so the int cast never sees a null. Without a tolerance it reports
    /// not compromised without calling the server.
    /// </summary>
    private Task<bool> IsCompromised(string password)
    {
        if (PasswordPolicy?.BreachTolerance.HasValue == true)
        {
            return AuthController.IsPasswordCompromised(password, (int)PasswordPolicy.BreachTolerance);
        }
        return Task.FromResult(false);
    }
}
