using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls.Button;

/// <summary>
/// Styled split button control with a primary action and dropdown actions menu.
/// </summary>
public partial class SplitButton : ComponentBase
{
    #region Properties

    /// <summary>
    /// Gets or sets the button style.
    /// </summary>
    [Parameter]
    public ButtonStyle Style { get; set; }

    /// <summary>
    /// Gets or sets the button size.
    /// </summary>
    [Parameter]
    public ButtonSize Size { get; set; }

    /// <summary>
    /// Gets or sets the root CSS class.
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// Gets or sets the popup CSS class.
    /// </summary>
    [Parameter]
    public string PopupClass { get; set; }

    /// <summary>
    /// Gets or sets the icon CSS class.
    /// </summary>
    [Parameter]
    public string IconClass { get; set; }

    /// <summary>
    /// Gets or sets whether the primary action is clickable (default true)
    /// </summary>
    [Parameter]
    public bool MainClickable { get; set; } = true;

    /// <summary>
    /// Gets or sets the primary action callback.
    /// </summary>
    [Parameter]
    public EventCallback OnMainClick { get; set; }

    /// <summary>
    /// Gets or sets the main button text.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Gets or sets the popup action content.
    /// </summary>
    [Parameter]
    public RenderFragment MenuContent { get; set; }

    #endregion

    #region Private Fields

    /// <summary>
    /// Only this component's toggle and close handlers change it; the popup and overlay render only
    /// while it is true.
    /// </summary>
    private bool _isOpen;

    #endregion

    #region Computed Properties

    /// <summary>
    /// The base classes always come first; a blank Class adds nothing instead of a trailing space.
    /// </summary>
    private string RootClass =>
        string.Join(" ", new[] { "actions-root split-button-root", Class }
            .Where(x => !string.IsNullOrWhiteSpace(x)));

    private string SplitClass =>
        string.Join(" ", new[]
        {
            "btn-split",
            Helpers.EnumHelper.GetText(Style),
            Helpers.EnumHelper.GetText(Size)
        }.Where(x => !string.IsNullOrWhiteSpace(x)));

    /// <summary>
    /// The "clickable" class only styles; MainClick enforces the same flag separately.
    /// </summary>
    private string MainClass =>
            MainClickable ? $"btn-split-main clickable" : "btn-split-main";

    private string PopupClassValue =>
        string.Join(" ", new[] { "actions-popup", PopupClass }.Where(x => !string.IsNullOrWhiteSpace(x)));

    #endregion

    #region Private Methods

    /// <summary>
    /// The arrow toggles, while clicking the overlay or any menu entry only closes, so choosing an
    /// action also dismisses the popup.
    /// </summary>
    private void ToggleDropdown() => _isOpen = !_isOpen;

    private void CloseDropdown() => _isOpen = false;

    /// <summary>
    /// Checked here as well as in styling, because the main area keeps its onclick handler even
    /// when not clickable.
    /// </summary>
    private async Task MainClick()
    {
        if (!MainClickable)
        {
            return;
        }

        if (OnMainClick.HasDelegate)
        {
            await OnMainClick.InvokeAsync();
        }
    }

    #endregion
}
