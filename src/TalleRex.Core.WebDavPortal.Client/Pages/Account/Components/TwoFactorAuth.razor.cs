/*
 * Renders a collapsible panel with a drop-down for choosing the two-factor provider, and reports
 * each choice to the parent through TwoFactorChanged. A MessageBox captured during rendering is
 * hidden after each render. It is shown again with a warning while one-time password is selected
 * and HasAuthOtpSecret is false, so the parent must keep that parameter current for the warning to
 * follow it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Account.Components;

public class TwoFactorAuth : ComponentBase
{
    private MessageBox _messageBox;

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    private IStringLocalizer<TwoFactorProviderUi> ProviderLoc { get; set; }

    [Parameter]
    public TwoFactorProviderUi? TwoFactor { get; set; }

    [Parameter]
    public EventCallback<TwoFactorProviderUi?> TwoFactorChanged { get; set; }

    [Parameter]
    public bool HasAuthOtpSecret { get; set; }

    /// <summary>
    /// This runs after every render, not only the first, so the warning always matches the current
    /// TwoFactor and HasAuthOtpSecret. The null checks guard against _messageBox not having been
    /// assigned by the reference capture.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        _messageBox?.Hide();

        if (TwoFactor == TwoFactorProviderUi.OneTimePassword && !HasAuthOtpSecret)
        {
            _messageBox?.ShowMessage(MessageBoxType.Warning, LocalizationHelper.Localize<TwoFactorAuth>(this, "AuthOtpIsRequired"));
        }
    }

    /// <summary>
    /// Each option's Value is the enum member name, which ProviderSelected parses back. Text is the
    /// localized string stored under that same name, and sorting uses the current culture so the
    /// order follows the displayed language.
    /// </summary>
    private IEnumerable<(string Value, string Text)> ProviderOptions => Enum.GetValues<TwoFactorProviderUi>()
        .Select(provider => (Value: provider.ToString(), Text: ProviderLoc[provider.ToString()].Value))
        .OrderBy(option => option.Text, StringComparer.CurrentCulture);

    /// <summary>
    /// A null TwoFactor is shown as default(TwoFactorProviderUi), because GetValueOrDefault
    /// replaces null with the enum's default.
    /// </summary>
    private string SelectedProvider => TwoFactor.GetValueOrDefault().ToString();

    /// <summary>
    /// A value that does not parse as a member name becomes null instead of throwing.
    /// </summary>
    private Task ProviderSelected(string value) =>
        SelectedTwoFactorChanged(Enum.TryParse<TwoFactorProviderUi>(value, out var provider) ? provider : null);

    private async Task SelectedTwoFactorChanged(TwoFactorProviderUi? value)
    {
        TwoFactor = value;
        await TwoFactorChanged.InvokeAsync(TwoFactor);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
        {
            header.AddContent(2, LocalizationHelper.Localize<TwoFactorAuth>(this, "TwoFactorAuthentication"));
        }));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<MessageBox>(4);
            body.AddComponentParameter(5, "Class", "mb-1");
            body.AddComponentParameter(6, "Visible", true);
            body.AddComponentReferenceCapture(7, component => _messageBox = (MessageBox)component);
            body.CloseComponent();

            body.OpenElement(9, "select");
            body.AddAttribute(10, "class", "vw-select two-factor-select");
            body.AddAttribute(11, "aria-label", LocalizationHelper.Localize<TwoFactorAuth>(this, "TwoFactorAuthentication"));
            body.AddAttribute(12, "value", BindConverter.FormatValue(SelectedProvider));
            body.AddAttribute(13, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => ProviderSelected(args.Value?.ToString())));
            // This marks value as changed by the onchange handler, so the renderer's diff accounts
            // for the browser having already updated it.
            body.SetUpdatesAttributeName("value");

            foreach (var option in ProviderOptions)
            {
                body.OpenElement(15, "option");
                body.AddAttribute(16, "value", option.Value);
                body.AddContent(18, option.Text);
                body.CloseElement();
            }

            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
