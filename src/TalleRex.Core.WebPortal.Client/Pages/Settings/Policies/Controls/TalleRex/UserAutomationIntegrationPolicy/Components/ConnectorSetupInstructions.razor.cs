/*
 * Shows a collapsible panel of instructions for connecting an external automation connector to
 * this portal: numbered localized steps, endpoint values with copy buttons, the client id, and a
 * closing warning and notes. The endpoint addresses are built from the portal's own base URI at
 * render time. The Provider parameter chooses both the step texts and whether a refresh URL row
 * appears. Steps and Values build new lists on each read, so every render reflects the current
 * parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.AutomationIntegration;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.UserAutomationIntegrationPolicy.Components;

public class ConnectorSetupInstructions : ComponentBase
{
    [Inject] private NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// Only Zapier gets the Zapier steps and only PowerAutomate gets the refresh URL row, so any
    /// other value shows the Power Automate steps without that row.
    /// </summary>
    [Parameter] public AutomationConnectorProviderUi Provider { get; set; }
    /// <summary>
    /// A null or blank value shows a not-set note instead of a copyable value.
    /// </summary>
    [Parameter] public string? ClientId { get; set; }

    /// <summary>
    /// The base URI from NavigationManager ends with a slash; trimming it keeps the joined paths to
    /// a single slash, for example a base of X/ gives X/automation/token.
    /// </summary>
    private string PortalBaseUrl => Navigation.BaseUri.TrimEnd('/');

    private IReadOnlyList<string> Steps
    {
        get
        {
            // Any provider other than Zapier, PowerAutomate included, falls through to the Power
            // Automate step keys.
            if (Provider != AutomationConnectorProviderUi.Zapier)
            {
                return
                [
                    LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "PowerAutomate_Step1"),
                    LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "PowerAutomate_Step2"),
                    LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "PowerAutomate_Step3"),
                    LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "PowerAutomate_Step4"),
                    LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "PowerAutomate_Step5"),
                    LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "PowerAutomate_Step6"),
                ];
            }

            return
            [
                LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Zapier_Step1"),
                LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Zapier_Step2"),
                LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Zapier_Step3"),
                LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Zapier_Step4"),
                LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Zapier_Step5"),
                LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Zapier_Step6"),
            ];
        }
    }

    private IReadOnlyList<CopyableValue> Values
    {
        get
        {
            // The list order is the display order: definition, authorization and token URLs first,
            // then the optional refresh URL and the scope.
            List<CopyableValue> values =
            [
                new CopyableValue(LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Label_DefinitionUrl"), $"{PortalBaseUrl}/swagger/automation/swagger.json"),
                new CopyableValue(LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Label_AuthorizationUrl"), $"{PortalBaseUrl}/automation/authorize"),
                new CopyableValue(LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Label_TokenUrl"), $"{PortalBaseUrl}/automation/token"),
            ];

            if (Provider == AutomationConnectorProviderUi.PowerAutomate)
            {
                // The refresh URL points at the same token endpoint, so Power Automate users see
                // the token address under two labels.
                values.Add(new CopyableValue(LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Label_RefreshUrl"), $"{PortalBaseUrl}/automation/token"));
            }

            // The scope row is always last and carries fixed text that does not depend on the base
            // URL.
            values.Add(new CopyableValue(LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Label_Scope"), "default"));

            return values;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        // Starts collapsed; the body fragment is handed to the panel, which decides when to render
        // it.
        builder.AddComponentParameter(1, "Collapsed", true);
        builder.AddComponentParameter(2, "Class", "mb-2");
        builder.AddAttribute(3, "Header", (RenderFragment)(header =>
            header.AddContent(4, LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Panel_Title"))));
        builder.AddAttribute(5, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder body)
    {
        body.OpenComponent<Note>(6);
        body.AddComponentParameter(7, "IsSmall", false);
        body.AddComponentParameter(8, "Text", LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Intro"));
        body.CloseComponent();

        body.OpenElement(10, "h6");
        body.AddContent(11, LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Steps_Title"));
        body.CloseElement();

        body.OpenElement(13, "ol");
        body.AddAttribute(14, "class", "pl-4");
        // Every loop iteration reuses the same sequence numbers, as the renderer expects for
        // repeated content; with no keys set, list items are matched by position.
        foreach (string step in Steps)
        {
            body.OpenElement(15, "li");
            body.AddAttribute(16, "class", "mb-1");
            body.AddContent(17, step);
            body.CloseElement();
        }
        body.CloseElement();

        body.OpenElement(19, "h6");
        body.AddContent(20, LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Values_Title"));
        body.CloseElement();

        // Each value becomes a row with a muted label column and a value column holding the text
        // and its copy button.
        foreach (CopyableValue item in Values)
        {
            body.OpenElement(21, "div");
            body.AddAttribute(22, "class", "row mb-1");

            body.OpenElement(23, "div");
            body.AddAttribute(24, "class", "col-4 text-muted");
            body.AddContent(25, item.Label);
            body.CloseElement();

            body.OpenElement(27, "div");
            body.AddAttribute(28, "class", "col-8");
            body.OpenElement(29, "span");
            body.AddAttribute(30, "class", "mr-2");
            body.AddContent(31, item.Value);
            body.CloseElement();
            body.OpenComponent<CopyToClipboard>(33);
            body.AddComponentParameter(34, "TextToCopy", item.Value);
            body.AddComponentParameter(35, "Title", LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Copy"));
            body.CloseComponent();
            body.CloseElement();

            body.CloseElement();
        }

        // The client id row is built outside the Values list because its value column changes
        // shape when the id is missing.
        body.OpenElement(36, "div");
        body.AddAttribute(37, "class", "row mb-1");

        body.OpenElement(38, "div");
        body.AddAttribute(39, "class", "col-4 text-muted");
        body.AddContent(40, LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Label_ClientId"));
        body.CloseElement();

        body.OpenElement(42, "div");
        body.AddAttribute(43, "class", "col-8");
        if (string.IsNullOrWhiteSpace(ClientId))
        {
            body.OpenComponent<Note>(44);
            body.AddComponentParameter(45, "Text", LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "ClientId_NotSet"));
            body.CloseComponent();
        }
        else
        {
            body.OpenElement(46, "span");
            body.AddAttribute(47, "class", "mr-2");
            body.AddContent(48, ClientId);
            body.CloseElement();
            body.OpenComponent<CopyToClipboard>(50);
            body.AddComponentParameter(51, "TextToCopy", ClientId);
            body.AddComponentParameter(52, "Title", LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Copy"));
            body.CloseComponent();
        }
        body.CloseElement();

        body.CloseElement();

        body.OpenComponent<Alert>(54);
        body.AddComponentParameter(55, "Style", AlertStyle.Warning);
        body.AddAttribute(56, "ChildContent", (RenderFragment)(alert =>
            alert.AddContent(57, LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Warning_RedirectUri"))));
        body.CloseComponent();

        body.OpenComponent<Note>(59);
        body.AddComponentParameter(60, "Text", LocalizationHelper.Localize<ConnectorSetupInstructions>(this, "Note_ClientSecret"));
        body.CloseComponent();

        body.OpenComponent<Note>(62);
        // The trimmed base URL is passed as the format argument, so the note names the same base
        // used for the endpoint values above.
        body.AddComponentParameter(63, "Text", LocalizationHelper.LocalizeFormat<ConnectorSetupInstructions>(this, "Note_PublicBaseUrl", new object[] { PortalBaseUrl }));
        body.CloseComponent();
    }

    /// <summary>
    /// Label and value for one row; Value is both displayed and copied.
    /// </summary>
    public sealed record CopyableValue(string Label, string Value);
}
