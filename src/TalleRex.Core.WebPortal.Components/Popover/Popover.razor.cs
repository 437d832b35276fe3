/*
 * Sets up a popover around ChildContent. BuildRenderTree emits a hidden div holding
 * PopoverContent, captures that div as ContentElement, and then renders ChildContent after it.
 * OnParametersSet fills in a default trigger before each render. After rendering, the component
 * passes the captured element and its settings to the injected script helper's initPopover.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.Popover
{
    /// <summary>
    /// Renders a bootstrap popover.
    /// </summary>
    public class Popover : ComponentBase
    {
        [Inject]
        private IInnerJS<Popover> PopoverJs { [return: NotNull] get; set; }

        [Parameter]
        public PopoverPlacement Placement { get; set; } = PopoverPlacement.Top;

        [Parameter]
        public int Delay { get; set; }

        [Parameter]
        public string Selector { get; set; }

        [Parameter]
        public string Container { get; set; }

        [Parameter]
        public string PopoverTitle { get; set; }

        [Parameter]
        public bool IsHtml { get; set; }

        [Parameter] 
        public bool RenderInComponent { get; set; }

        [Parameter]
        public string? Trigger { get; set; }

        [Parameter]
        public string MaxWidth { get; set; }

        [Parameter]
        public RenderFragment PopoverContent { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// A Placement equal to the enum default gives null, which is sent as an empty string;
        /// other values are converted through EnumHelper.GetText.
        /// </summary>
        protected string? PlacementString => Placement == default ? null : EnumHelper.GetText(Placement);

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree and passed as the first argument to
        /// initPopover.
        /// </summary>
        private ElementReference? ContentElement { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "display: none");
            builder.AddElementReferenceCapture(2, reference => ContentElement = reference);
            builder.AddContent(3, PopoverContent);
            builder.CloseElement();
            builder.AddContent(4, ChildContent);
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // A null Trigger, whether unset or passed as null, becomes "focus hover".
            Trigger ??= "focus hover";
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // This runs after every render, because firstRender is not checked. Null title,
            // selector, placement and trigger are sent as empty strings, while MaxWidth is passed
            // unchanged.
            await PopoverJs.InnerInvokeVoidAsync("initPopover", ContentElement, PopoverTitle ?? string.Empty, Selector ?? string.Empty, PlacementString ?? string.Empty, Trigger ?? string.Empty, IsHtml, Delay, MaxWidth, RenderInComponent);
        }
    }
}
