/*
 * Takes readiness, failure and layout flags from the host page and turns them into a status-state
 * flag and the wrapper's CSS class, alongside error text, back text and retry/back callbacks.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

/// <summary>
/// Тонкая оболочка страницы редактирования MAIL.
/// Предоставляет специализированные статусы загрузки и ошибки.
/// </summary>
public partial class MailEditShell : ComponentBase
{
    [Parameter] [EditorRequired] public Control Control { get; set; }

    [Parameter] [EditorRequired] public Control AccessControl { get; set; }

    [Parameter] public bool Ready { get; set; }

    [Parameter] public bool Failed { get; set; }

    [Parameter] public bool FormLayout { get; set; }

    [Parameter] public string? ErrorTitle { get; set; }

    [Parameter] public string? ErrorMessage { get; set; }

    [Parameter] public string? BackText { get; set; }

    [Parameter] public EventCallback OnRetry { get; set; }

    [Parameter] public EventCallback OnBack { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Inject] private IconsService Icons { get; set; } = null!;

    /// <summary>
    /// A failure forces the status state even when Ready is true, so Ready=true with Failed=true
    /// still counts as a status state.
    /// </summary>
    private bool IsStatusState => Failed || !Ready;

    private bool IsFlush => IsStatusState || FormLayout;

    /// <summary>
    /// The flush modifier is added in the status state or with FormLayout; only Ready=true,
    /// Failed=false and FormLayout=false give the plain "mail-edit-shell" class.
    /// </summary>
    private string ShellClass => IsFlush
        ? "mail-edit-shell mail-edit-shell--flush"
        : "mail-edit-shell";
}
