/*
 * Renders a nested, clickable legend from up to three cost datasets. The first dataset's labels
 * are the top-level categories. The second dataset's labels are indented under the one category
 * equal to its ParentLabel. The third dataset's labels appear under the one matching group as
 * plain entries that cannot be clicked. Clicking a category or group stores its label in
 * _resourceForLoading, which puts a spinner in place of its color dot, and raises
 * OnResourceChanged with the category and group joined by "; ". The marker is cleared after every
 * render, so the spinner only lasts until the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Dto.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts.Legends
{
    public class AzureCostByResourcesLegend : ComponentBase
    {
        #region Parameters 

        /// <summary>Gets or sets the data to be displayed in the legend chart.</summary>
        [Parameter]
        public List<ResourcesDatasetChartUi> Datasets { get; set; }

        /// <summary>Gets or sets the event callback triggered when the selected resource changes.</summary>
        [Parameter]
        public EventCallback<string> OnResourceChanged { get; set; }

        #endregion

        /// <summary>Gets the lazily created sanitizer for the legend titles.</summary>
        private DefaultHtmlSanitizer DefaultHtmlSanitizer => _defaultHtmlSanitizer ??= new DefaultHtmlSanitizer();

        /// <summary>
        /// Label of the entry clicked last, compared with category and group labels while
        /// rendering; null means no entry shows a spinner.
        /// </summary>
        private string _resourceForLoading;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // If Datasets is null or empty, or its first Labels is null, the lifted comparison
            // with a null int? is false and nothing renders. Titles and backgroundColor are read
            // with the same index, so they must be at least as long as Labels.
            for (int categoryIndex = 0; categoryIndex < Datasets?.FirstOrDefault()?.Labels?.Length; categoryIndex++)
            {
                // Titles are sanitized before being wrapped in MarkupString, which Blazor emits as
                // raw markup rather than encoded text.
                MarkupString categoryTitle = new(DefaultHtmlSanitizer.Sanitize(Datasets[0].Titles[categoryIndex]));
                string categoryColor = Datasets[0].backgroundColor[categoryIndex];
                string category = Datasets[0].Labels[categoryIndex];

                // Sequence numbers are tied to source positions and repeat on every loop
                // iteration, which is the form Blazor's render-tree diffing expects.
                builder.OpenElement(0, "div");
                if (_resourceForLoading == category)
                {
                    builder.OpenComponent<Spinner>(1);
                    builder.AddComponentParameter(2, "IconClass", "fa-xs mr-1");
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenElement(3, "i");
                    builder.AddAttribute(4, "class", "fas fa-circle fa-xs mr-2");
                    builder.AddAttribute(5, "style", "color: " + categoryColor + ";");
                    builder.CloseElement();
                }
                builder.OpenComponent<LinkButton>(6);
                // The lambda captures the per-iteration local category, so each button reports its
                // own label.
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, () => RebuildLegend(category)));
                builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(9, categoryTitle)));
                builder.CloseComponent();
                builder.CloseElement();

                // Only the category equal to Datasets[1].ParentLabel is expanded. For example,
                // with ParentLabel "Compute", group rows follow only the "Compute" row.
                if (Datasets.Count <= 1 || category != Datasets[1].ParentLabel)
                {
                    continue;
                }

                for (int groupIndex = 0; groupIndex < Datasets[1].Labels.Length; groupIndex++)
                {
                    MarkupString groupTitle = new(DefaultHtmlSanitizer.Sanitize(Datasets[1].Titles[groupIndex]));
                    string groupColor = Datasets[1].backgroundColor[groupIndex];
                    string group = Datasets[1].Labels[groupIndex];

                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "ml-2");
                    if (_resourceForLoading == group)
                    {
                        builder.OpenComponent<Spinner>(12);
                        builder.AddComponentParameter(13, "IconClass", "fa-xs mr-1");
                        builder.CloseComponent();
                    }
                    else
                    {
                        builder.OpenElement(14, "i");
                        builder.AddAttribute(15, "class", "fas fa-circle fa-xs mr-2");
                        builder.AddAttribute(16, "style", "color: " + groupColor + ";");
                        builder.CloseElement();
                    }
                    builder.OpenComponent<LinkButton>(17);
                    // A group click passes both labels, e.g. ("Compute", "rg1"), which gives
                    // "Compute; rg1". A category click leaves group null, and string.Join treats
                    // the null as empty, giving "Compute; ".
                    builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, () => RebuildLegend(category, group)));
                    builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(childBuilder => childBuilder.AddContent(20, groupTitle)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    // The third level is expanded only under the group equal to
                    // Datasets[2].ParentLabel.
                    if (Datasets.Count <= 2 || group != Datasets[2].ParentLabel)
                    {
                        continue;
                    }

                    for (int resourceIndex = 0; resourceIndex < Datasets[2].Labels.Length; resourceIndex++)
                    {
                        MarkupString resourceTitle = new(DefaultHtmlSanitizer.Sanitize(Datasets[2].Titles[resourceIndex]));
                        string resourceColor = Datasets[2].backgroundColor[resourceIndex];

                        // Resource rows get no LinkButton and no spinner check, so they show a
                        // color dot and title only.
                        builder.OpenElement(21, "div");
                        builder.AddAttribute(22, "class", "ml-3");
                        builder.OpenElement(23, "i");
                        builder.AddAttribute(24, "class", "fas fa-circle fa-xs mr-1");
                        builder.AddAttribute(25, "style", "color: " + resourceColor + ";");
                        builder.CloseElement();
                        builder.AddMarkupContent(26, " ");
                        builder.AddContent(27, resourceTitle);
                        builder.CloseElement();
                    }
                }
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Cleared without requesting another render, so a spinner drawn in the render after a
            // click disappears the next time the legend renders.
            _resourceForLoading = null;

            await base.OnAfterRenderAsync(firstRender);
        }

        private void RebuildLegend(string category, string group = null)
        {
            // The group label takes precedence, so the spinner shows on the clicked row and not on
            // its parent category.
            _resourceForLoading = group ?? category;

            OnResourceChanged.InvokeAsync(string.Join("; ", [category, group]));
        }

        /// <summary>
        /// Backing field for the DefaultHtmlSanitizer property, which creates it on first access
        /// and reuses it for every later title.
        /// </summary>
        private DefaultHtmlSanitizer _defaultHtmlSanitizer;
    }
}
