/*
 * Base for components that need Radzen's stylesheet and script: initialization imports both
 * through CommonJS, then sets Loaded, which derived components can check before rendering Radzen
 * content.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class RadzenBase : ComponentBase
    {
        [Inject] protected CommonJS CommonJs { get; set; } = default!;

        protected bool Loaded { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await CommonJs.ImportCss("./_content/Radzen.Blazor/css/material-base.css");
            // The script URL carries the Radzen assembly version as a query value, so a new
            // package version yields a new URL.
            await CommonJs.ImportJs($"./_content/Radzen.Blazor/Radzen.Blazor.js?v={typeof(global::Radzen.Colors).Assembly.GetName().Version}", "Radzen.createEditor");

            await base.OnInitializedAsync();

            Loaded = true;
        }
    }
}
