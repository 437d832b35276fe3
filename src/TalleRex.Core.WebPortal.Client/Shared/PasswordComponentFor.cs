/*
 * Renders a password field with an optional confirm field and an optional generate button, all
 * bound two-way to the parent through the Changed callbacks. Generating a password, on a button
 * click or at initialization, fetches one for the user and policy. It writes the result to
 * Password, and also to ConfirmPassword when a confirm expression is given, and raises the
 * matching callbacks. A generated password is revealed once on the next focus of the main field
 * and hidden when focus leaves; the reference captured during rendering lets the focus handlers do
 * this.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Shared;
public class PasswordComponentFor : ComponentBase
{
    [Parameter]
    public string Password { get; set; } = default!;

    [Parameter]
    public EventCallback<string> PasswordChanged { get; set; }

    [Parameter]
    public Expression<Func<string>> PasswordExpression { get; set; } = default!;

    [Parameter]
    public string? ConfirmPassword { get; set; }

    [Parameter]
    public EventCallback<string> ConfirmPasswordChanged { get; set; }

    [Parameter]
    public Expression<Func<string>>? ConfirmPasswordExpression { get; set; }

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public bool IsPasswordGenerate { get; set; } = false;

    [Parameter]
    public AuthAccessType? GeneratePasswordAccess { get; set; }

    [Parameter]
    public bool GeneratePasswordOnInitialization { get; set; } = false;

    [Parameter, EditorRequired]
    public PasswordPolicyType PasswordPolicyType { get; set; } = default;

    [Parameter]
    public bool Disabled { get; set; } = false;

    [Parameter]
    public RenderFragment ActionsContent { get; set; } = default!;

    [Parameter]
    public ButtonStyle GeneratePasswordButtonStyle { get; set; } = ButtonStyle.Primary;

    [Parameter]
    public string? GeneratePasswordIconClass { get; set; } = "far fa-arrow-alt-square-up";

    [Inject]
    private IStringLocalizer<PasswordComponentFor> Loc { get; set; } = default!;

    [Inject]
    private PasswordGenerator PasswordGenerator { get; set; } = default!;

    /// <summary>
    /// True while a generation request is in flight; it drives the button's loading state.
    /// </summary>
    private bool _isGenerating = false;

    /// <summary>
    /// Set after a generation and cleared by the next focus, so the generated value is revealed
    /// only that one time.
    /// </summary>
    private bool _isGenerated = false;

    /// <summary>
    /// Assigned by the reference capture during rendering and null until then, hence the
    /// null-conditional calls in the focus handlers.
    /// </summary>
    private TextInput<string> _textInput = default!;

    protected override async Task OnInitializedAsync()
    {
        // Lets the parent receive a generated password without any click.
        if (GeneratePasswordOnInitialization) await GeneratePassword();
        await base.OnInitializedAsync();
    }

    private async Task GeneratePassword()
    {
        this._isGenerating = true;

        try
        {
            // Password is a parameter, so this local assignment would be replaced on the parent's
            // next render; raising PasswordChanged below is what carries the value into the
            // parent.
            this.Password = await this.PasswordGenerator.GeneratedPassword(this.UserId, this.PasswordPolicyType);
            
            this._isGenerated = true;

            await this.PasswordChanged.InvokeAsync(this.Password);

            // The confirm field is only rendered when its expression is set, so it is only filled
            // in that case.
            if (this.ConfirmPasswordExpression is not null)
            {
                this.ConfirmPassword = this.Password;

                await this.ConfirmPasswordChanged.InvokeAsync(this.Password);
            }
        }
        finally
        {
            // Reset in finally so a failing generator does not leave the button stuck in its
            // loading state.
            this._isGenerating = false;
        }
    }

    protected void OnFocus(FocusEventArgs args)
    {
        // Only the first focus after a generation reveals the password; later focuses do nothing
        // here.
        if (this._isGenerated)
        {
            this._isGenerated = false;
            this._textInput?.ShowPassword();
        }
    }

    /// <summary>
    /// Hides the password whenever focus leaves, including one that OnFocus revealed.
    /// </summary>
    protected void OnFocusOut(FocusEventArgs args)
    {
        this._textInput?.HidePassword();
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "password-for");

        builder.OpenComponent<EditorWithLabelFor<string>>(2);
        builder.AddComponentParameter(3, "For", this.PasswordExpression);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(5);
            content.AddComponentParameter(6, "Value", this.Password);
            content.AddComponentParameter(7, "Type", TextInputType.Password);
            // Typing is forwarded straight to the parent's callback; this component keeps no copy
            // of the typed text.
            content.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, this.PasswordChanged));
            content.AddComponentParameter(9, "ShowPasswordToggle", true);
            content.AddComponentParameter(10, "Autocomplete", Autocomplete.NewPassword);
            content.AddComponentParameter(11, "OnFocus", EventCallback.Factory.Create<FocusEventArgs>(this, this.OnFocus));
            content.AddComponentParameter(12, "OnFocusOut", EventCallback.Factory.Create<FocusEventArgs>(this, this.OnFocusOut));
            content.AddComponentParameter(13, "Disabled", this.Disabled);
            content.AddComponentReferenceCapture(14, value => this._textInput = (TextInput<string>)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        if (this.ConfirmPasswordExpression is not null)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(15);
            builder.AddComponentParameter(16, "For", this.ConfirmPasswordExpression);
            builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<TextInput<string>>(18);
                content.AddComponentParameter(19, "Type", TextInputType.Password);
                content.AddComponentParameter(20, "Value", this.ConfirmPassword);
                content.AddComponentParameter(21, "ValueChanged", EventCallback.Factory.Create<string>(this, this.ConfirmPasswordChanged));
                content.AddComponentParameter(22, "ShowPasswordToggle", true);
                content.AddComponentParameter(23, "Autocomplete", Autocomplete.NewPassword);
                content.AddComponentParameter(24, "Disabled", this.Disabled);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // The actions row appears when generation is enabled or the parent supplies extra actions;
        // supplied content follows the generate button.
        if (this.IsPasswordGenerate || this.ActionsContent is not null)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "text-right password-for-actions");

            if (this.IsPasswordGenerate)
            {
                builder.OpenComponent<Button>(27);
                builder.AddComponentParameter(28, "IsLoading", this._isGenerating);
                builder.AddComponentParameter(29, "IconClass", this.GeneratePasswordIconClass);
                // Created with this component as receiver, so it re-renders after the handler and
                // the button's loading state updates.
                builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(this.GeneratePassword)));
                builder.AddComponentParameter(31, "Style", this.GeneratePasswordButtonStyle);
                builder.AddComponentParameter(32, "Disabled", this.Disabled);
                builder.AddComponentParameter(33, "Access", this.GeneratePasswordAccess);
                builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(35, (string)this.Loc["GeneratePassword"]);
                }));
                builder.CloseComponent();
            }

            builder.AddContent(36, this.ActionsContent);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
