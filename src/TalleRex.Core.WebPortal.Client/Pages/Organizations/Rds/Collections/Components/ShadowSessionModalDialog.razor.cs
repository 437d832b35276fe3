/*
 * Shows a modal that displays a shadowing command line for one user session and offers to copy it.
 * Nothing is sent to a server: OpenDialog(session, control) builds the command with
 * BuildShadowCommand, stores the user name and the view-or-control choice, asks for a re-render
 * and then opens the modal. The render uses _control to pick the title icon and the title text
 * key, and shows _command both as code and in a copy-to-clipboard control. _modal is assigned by
 * the reference capture during rendering, so OpenDialog does nothing before the first render.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;

public class ShadowSessionModalDialog : ComponentBase
{
    [Inject]
    private IconsService Icons { get; set; }

    /// <summary>
    /// Null until the reference capture at the end of BuildRenderTree runs.
    /// </summary>
    private ModalDialog _modal;

    /// <summary>
    /// The same string is shown in the code element and passed to CopyToClipboard, so the displayed
    /// text and the copied text always match.
    /// </summary>
    private string _command = string.Empty;
    private string _userName = string.Empty;
    /// <summary>
    /// True selects the control icon and the Label_ControlTitle key, false selects the view icon
    /// and Label_ViewTitle.
    /// </summary>
    private bool _control;

    /// <summary>
    /// Static and free of component state, so it can be called without an instance. For example
    /// ("rdsh01", "3", true) gives "mstsc /shadow:3 /v:rdsh01 /control", and with false the
    /// trailing " /control" is omitted; a null host or session id becomes empty text in the
    /// interpolation.
    /// </summary>
    public static string BuildShadowCommand(string hostServer, string sessionId, bool control)
        => $"mstsc /shadow:{sessionId} /v:{hostServer}{(control ? " /control" : string.Empty)}";

    public async Task OpenDialog(RdsUserSessionUi session, bool control)
    {
        // Before the first render this returns without changing any state.
        if (_modal is null) return;

        _control = control;
        // A null user name becomes empty, so the formatted title gets an empty argument instead of
        // null.
        _userName = session.UserName ?? string.Empty;
        _command = BuildShadowCommand(session.HostServer, session.UnifiedSessionId, control);

        // Requests a re-render so the new title, icon and command appear before the modal is
        // shown.
        StateHasChanged();

        await _modal.OpenDialog();
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(0);
        // The icon follows _control, so it changes with the mode passed to the last OpenDialog
        // call.
        __builder.AddComponentParameter(1, "TitleIconClass", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)Icons.Class((TalleRex.Core.WebPortal.Dto.Common.IconUi?)(_control ? TalleRex.Core.WebPortal.Dto.Common.IconUi.DesktopScreen : TalleRex.Core.WebPortal.Dto.Common.IconUi.View), global::TalleRex.Core.WebPortal.Dto.Common.IconSize.Large)));
        // The title key depends on _control and is formatted with _userName as its only argument.
        __builder.AddComponentParameter(2, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.LocalizeFormat<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.ShadowSessionModalDialog>(this, _control ? "Label_ControlTitle" : "Label_ViewTitle", new object[] {
          _userName
        }
        )));
        __builder.AddComponentParameter(3, "Centered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(4, "ShowMessageBox", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(5, "ShowOkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        // Only the built-in Cancel button is shown, relabeled as Close with the secondary style,
        // so closing is the only action the dialog offers.
        __builder.AddComponentParameter(6, "ShowCancelButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(7, "CancelButtonCaption", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.ShadowSessionModalDialog>(this, "Button_Close", (string)null)));
        __builder.AddComponentParameter(8, "CancelButtonStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
        __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "ssm-modal");
            __builder2.AddAttribute(12, "b-td8w8boa9x");
            __builder2.OpenElement(13, "p");
            __builder2.AddAttribute(14, "class", "ssm-hint");
            __builder2.AddAttribute(15, "b-td8w8boa9x");
            __builder2.AddContent(16, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.ShadowSessionModalDialog>(this, "Label_RunCommand", (string)null));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(17, "\r\n\r\n        ");
            __builder2.OpenElement(18, "div");
            __builder2.AddAttribute(19, "class", "form-control ssm-command");
            __builder2.AddAttribute(20, "b-td8w8boa9x");
            __builder2.OpenElement(21, "code");
            __builder2.AddAttribute(22, "b-td8w8boa9x");
            // The command is rendered as text content inside a code element.
            __builder2.AddContent(23, _command);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(24, "\r\n            ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CopyToClipboard>(25);
                __builder2.AddComponentParameter(26, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.ShadowSessionModalDialog>(this, "Label_Copy", (string)null)));
                // Receives the same _command value that is displayed above.
                __builder2.AddComponentParameter(27, "TextToCopy", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_command));
                __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(28, "\r\n\r\n        ");
            __builder2.OpenElement(29, "p");
            __builder2.AddAttribute(30, "class", "ssm-hint");
            __builder2.AddAttribute(31, "b-td8w8boa9x");
            // A second localized hint placed below the command box.
            __builder2.AddContent(32, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.ShadowSessionModalDialog>(this, "Label_Requirements", (string)null));
            __builder2.CloseElement();
            __builder2.CloseElement();
        }

        ));
        // Stores the rendered ModalDialog instance that OpenDialog relies on.
        __builder.AddComponentReferenceCapture(33, (object __value) => {
            _modal = (TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
        }
        );
        __builder.CloseComponent();
    }
}
