/*
 * A tabbed page, open only to signed-in users, for browsing PAM access history. A Tabs component
 * over PamViewTab gets two tab items, request history and user actions history, each titled by its
 * localized enum value. The selected tab is bound both ways to ActiveTab, and the Content fragment
 * uses ActiveTab to pick which grid to render. The userId query value is read from the URL and
 * passed only to the request history grid.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory
{
    using global::Microsoft.AspNetCore.Components;
    using global::Microsoft.Extensions.Localization;
    using static global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

    [Microsoft.AspNetCore.Authorization.Authorize]
    [Microsoft.AspNetCore.Components.Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Microsoft.AspNetCore.Components.Route("/documentation/pam-access-history/index")]
    public class Index : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The integer sequence numbers mark each position in the render tree so Blazor can
            // compare renders. They must stay fixed and increasing per position, so do not
            // renumber them when editing.
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tabs<PamViewTab>>(0);
            __builder.AddComponentParameter(1, "SelectedTabId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<PamViewTab>(ActiveTab));
            // This is a two-way binding. When Tabs raises SelectedTabIdChanged, the callback
            // stores the new id in ActiveTab. Because the callback is created with this as the
            // receiver, the page re-renders afterwards and Content shows the matching grid.
            __builder.AddComponentParameter(2, "SelectedTabIdChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<PamViewTab>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<PamViewTab>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ActiveTab = __value, ActiveTab))));
            __builder.AddAttribute(3, "Items", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The helper infers the TabItem type argument from the enum value passed as the
                // tab id. The caller's sequence numbers are passed through so they stay part of
                // this frame.
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Index.TypeInference.CreateTab_0(__builder2, 4, 5, PamViewTab.RequestsHistory, 6, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(7, PamViewTab.RequestsHistory.Localize());
                }
                ));
                __builder2.AddMarkupContent(8, "\r\n        ");
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Index.TypeInference.CreateTab_1(__builder2, 9, 10, PamViewTab.UsersActionsHistory, 11, (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(12, PamViewTab.UsersActionsHistory.Localize());
                }
                ));
            }
            ));
            __builder.AddAttribute(13, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // If ActiveTab matches neither case, no grid is rendered.
                switch (ActiveTab)
                {
                    case PamViewTab.RequestsHistory:
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Components.PamRequestHistoryGrid>(14);
                        // The grid receives whatever userId came from the query string. When the
                        // parameter is absent, this stays 0.
                        __builder2.AddComponentParameter(15, "UserId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(UserId));
                        __builder2.CloseComponent();
                        break;
                    case PamViewTab.UsersActionsHistory:
                        __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Components.PamUserActionsHistoryGrid>(16);
                        __builder2.CloseComponent();
                        break;
                }
            }
            ));
            __builder.CloseComponent();
        }

        /// <summary>
        /// The value is bound from the query-string key "userId" when the page is reached through
        /// its route.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// This has no initializer, so the first render shows the tab for the enum's default value
        /// until the Tabs component reports a change.
        /// </summary>
        private PamViewTab ActiveTab { get; set; }

        [Inject]
        private IStringLocalizer<Index> Loc { get; set; }
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Index
{
    /// <summary>
    /// Generic helpers let the TabItem type argument come from the TId argument instead of being
    /// written out at each use.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens TabItem&lt;TTabId&gt; and sets its Id and TitleTemplate at the caller's sequence
        /// positions, then closes it. TId is type-checked against TTabId, so the id's type decides
        /// the tab type.
        /// </summary>
        public static void CreateTab_0<TTabId>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TTabId TId, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment TitleTemplate)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.TabItem<TTabId>>(seq);
            __builder.AddComponentParameter(__seq0, "Id", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TTabId>(TId));
            __builder.AddComponentParameter(__seq1, "TitleTemplate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RenderFragment>(TitleTemplate));
            __builder.CloseComponent();
        }

        /// <summary>
        /// This matches CreateTab_0 but serves the second call site, so each tab item has its own
        /// helper.
        /// </summary>
        public static void CreateTab_1<TTabId>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TTabId TId, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment TitleTemplate)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.TabItem<TTabId>>(seq);
            __builder.AddComponentParameter(__seq0, "Id", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TTabId>(TId));
            __builder.AddComponentParameter(__seq1, "TitleTemplate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.RenderFragment>(TitleTemplate));
            __builder.CloseComponent();
        }
    }
}
