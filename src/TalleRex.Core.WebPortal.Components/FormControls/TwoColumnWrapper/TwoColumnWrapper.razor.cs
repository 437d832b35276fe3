/*
 * Lays out two content fragments side by side. The left column defaults to Half width, and to Full
 * width in mobile view.
 */
namespace TalleRex.Core.WebPortal.Components.FormControls.TwoColumnWrapper
{
    public partial class TwoColumnWrapper : ComponentBase
    {
        [Parameter]
        public TwoColumnWrapperColumnWidth LeftColumnWidth { get; set; } = TwoColumnWrapperColumnWidth.Half;

        [Parameter]
        public TwoColumnWrapperColumnWidth LeftColumnWidthMobileView { get; set; } = TwoColumnWrapperColumnWidth.Full;

        [Parameter]
        public RenderFragment? LeftColumnContent { get; set; }

        [Parameter]
        public RenderFragment? RightColumnContent { get; set; }
    }
}
