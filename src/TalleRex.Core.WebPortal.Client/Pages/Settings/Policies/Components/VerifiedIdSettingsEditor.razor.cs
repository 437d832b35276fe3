using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

/// <summary>
/// Partial-class backing for
/// <c>VerifiedIdSettingsEditor</c>, a component that renders an
/// inline editor for the Microsoft Entra Verified ID policy — a
/// master <c>Enabled</c> toggle plus an expandable set of
/// fields (tenant / client identifiers, client secret, issuer DID,
/// credential type, manifest URL, callback base URL and a
/// face-check opt-out) once the toggle is set.
/// </summary>
/// <remarks>
/// Binds directly to a
/// <see cref="TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.VerifiedIdSettingsUi"/>
/// owned by the parent. The fields are
/// only rendered while <see cref="Model"/>.<c>Enabled</c> is
/// true.
/// </remarks>
public partial class VerifiedIdSettingsEditor : ComponentBase
{
    /// <summary>Credential type seeded when the model has no value.</summary>
    private const string DefaultCredentialType = "TalleRexVerifiedUser";

    /// <summary>
    /// Verified ID-policy slice of the parent's settings snapshot.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = false)]
    public VerifiedIdSettingsUi? Model { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IStringLocalizer<VerifiedIdSettingsUi> L { get; set; } = default!;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        if (Model is null)
        {
            return;
        }

        // Runs on every parameter update and writes into the parent's model, so a blank or
        // whitespace credential type is replaced before display.
        if (string.IsNullOrWhiteSpace(Model.CredentialType))
        {
            Model.CredentialType = DefaultCredentialType;
        }

        // An address already entered is kept; seeding only fills a blank value.
        if (!string.IsNullOrWhiteSpace(Model.CallbackBaseUrl))
        {
            return;
        }

        string baseUri = NavigationManager.BaseUri;

        // A loopback base address is never stored, so a portal opened on the local machine leaves
        // the callback blank rather than saving an address only that machine can reach.
        if (Uri.TryCreate(baseUri, UriKind.Absolute, out var baseUriResult)
            && !baseUriResult.IsLoopback)
        {
            Model.CallbackBaseUrl = baseUri.TrimEnd('/');
        }
    }
}
