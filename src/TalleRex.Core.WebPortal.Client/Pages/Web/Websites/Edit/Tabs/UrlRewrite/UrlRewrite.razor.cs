/*
 * Gives the rewrite rule array and its change callback, the parameter pair that Blazor's two-way
 * @bind-UrlRewriteRules syntax expects.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite
{
    public partial class UrlRewrite : ComponentBase
    {
        [Parameter]
        public UrlRewriteRuleUi[] UrlRewriteRules { get; set; }

        /// <summary>
        /// The Changed suffix makes Blazor pair this callback with UrlRewriteRules.
        /// </summary>
        [Parameter]
        public EventCallback<UrlRewriteRuleUi[]> UrlRewriteRulesChanged { get; set; }

    }
}
