/*
 * Renders a Spinner in place of the wrapped child content while IsLoading is true, passing on its
 * styling and label parameters, and renders the child content itself once loading is false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class SpinnerWrapper : ComponentBase
    {
        #region Properties

        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string IconClass { get; set; }

        [Parameter]
        public bool DisplayLabel { get; set; }

        [Parameter]
        public string CustomLabel { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        #endregion

        #region Renders

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While loading, only the spinner renders and ChildContent is not rendered at all, so
            // child components are disposed and lose their state until loading ends.
            if (IsLoading)
            {
                // The sequence numbers are fixed literals tied to each source position so Blazor's
                // diff can match frames across renders, so keep them constant and unique when
                // adding parameters.
                builder.OpenComponent<Spinner>(0);
                builder.AddComponentParameter(1, "Class", Class);
                // Skipping the parameter when IconClass is null leaves Spinner's IconClass unset
                // rather than overwriting it with null.
                if (IconClass != null)
                    builder.AddComponentParameter(2, "IconClass", IconClass);
                builder.AddComponentParameter(3, "DisplayLabel", DisplayLabel);
                builder.AddComponentParameter(4, "CustomLabel", CustomLabel);
                builder.CloseComponent();
                return;
            }

            // Sequence 5 differs from every number used in the spinner branch, so switching
            // between branches is diffed as different content.
            builder.AddContent(5, ChildContent);
        }

        #endregion
    }
}
