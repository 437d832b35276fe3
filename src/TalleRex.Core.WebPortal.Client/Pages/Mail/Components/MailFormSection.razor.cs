using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Components;

/// <summary>
/// Секция формы с заголовком и отступом содержимого.
/// </summary>
public partial class MailFormSection : ComponentBase
{
    [Parameter] [EditorRequired] public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Only sets the panel's collapsed state; the grid of child content is still rendered inside
    /// the panel body.
    /// </summary>
    [Parameter] public bool Collapsed { get; set; }

    [Parameter] public RenderFragment? ChildContent { get; set; }
}
