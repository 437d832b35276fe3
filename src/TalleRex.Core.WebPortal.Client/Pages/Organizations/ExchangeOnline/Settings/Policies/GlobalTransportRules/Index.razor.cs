/*
 * Shows global transport rule templates in a sortable, filterable table, with an edit link per
 * row, a delete action per row and a button for adding a new template. The table fetches its rows
 * through the injected rules proxy and sorts them by name by default. While rendering, the page
 * stores the table instance in _table. Delete uses that stored instance to reload the rows after a
 * deletion succeeds, so it works only after the first render. Delete asks for confirmation in
 * JavaScript, shows a spinner while the proxy call runs, then shows a success or error toast.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Settings.Policies.GlobalTransportRules
{
    /// <summary>
    /// Both attributes apply: the user must be signed in and must also satisfy the
    /// "AccessToPolicies" policy.
    /// </summary>
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/global-transport-rules/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree and null until the table has
        /// rendered once; Delete calls Reload on it.
        /// </summary>
        private ISimpleTable _table;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SimpleTable<GlobalExchangeOnlineTransportRuleTemplateUi>>(0);
            // Data receives a delegate rather than rows, so the table runs the proxy call itself
            // whenever it asks for data, and each call turns the result into a new array.
            __builder.AddComponentParameter(1, "Title", (object)(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Index>(this, "Title"))); __builder.AddComponentParameter(2, "IconClass", (object)(IconsHelper.Class(Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRules.Icon))); __builder.AddComponentParameter(3, "Data", (object)(new Func<Task<GlobalExchangeOnlineTransportRuleTemplateUi[]>>(async () => (await RulesProxy.GetGlobalTransportRuleTemplates()).ToArray()))); __builder.AddComponentParameter(4, "DefaultOrderByAsc", (object)((Expression<Func<GlobalExchangeOnlineTransportRuleTemplateUi, object>>)(x => x.Name))); __builder.AddAttribute(5, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<SimpleColumn<GlobalExchangeOnlineTransportRuleTemplateUi>>(6);
                __builder2.AddComponentParameter(7, "Field", (object)((Expression<Func<GlobalExchangeOnlineTransportRuleTemplateUi, object>>)(x => x.Name)));
                __builder2.AddComponentParameter(8, "Sortable", (object)(true));
                __builder2.AddComponentParameter(9, "Filterable", (object)(true));
                // Each row's name is a link to that template's edit page, built from its
                // TemplateId.
                __builder2.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GlobalExchangeOnlineTransportRuleTemplateUi>)((context) => (__builder3) => {
    __builder3.OpenComponent<LinkButton>(11);
    __builder3.AddComponentParameter(12, "Url", (object)(BuildEditUrl(context.TemplateId)));
    __builder3.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
        // The name is read through the row cast to ExchangeOnlineTransportRuleUi; the Field
        // expression above reads Name on the template type directly.
        __builder4.AddContent(14, ((ExchangeOnlineTransportRuleUi)context).Name);
    }
    ));
    __builder3.CloseComponent();
}
));
                __builder2.CloseComponent(); __builder2.AddMarkupContent(15, "\r\n        ");
                __builder2.OpenComponent<SimpleColumn<GlobalExchangeOnlineTransportRuleTemplateUi>>(16);
                __builder2.AddComponentParameter(17, "Field", (object)((Expression<Func<GlobalExchangeOnlineTransportRuleTemplateUi, object>>)(x => x.Enabled)));
                __builder2.AddComponentParameter(18, "Sortable", (object)(true));
                __builder2.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GlobalExchangeOnlineTransportRuleTemplateUi>)((context) => (__builder3) => {
    // The checkbox is disabled, so it only shows the Enabled flag and cannot change it from this
    // list.
    __builder3.OpenComponent<CheckBox>(20);
    __builder3.AddComponentParameter(21, "Checked", (object)(((ExchangeOnlineTransportRuleUi)context).Enabled));
    __builder3.AddComponentParameter(22, "Disabled", (object)(true));
    __builder3.CloseComponent();
}
));
                __builder2.CloseComponent(); __builder2.AddMarkupContent(23, "\r\n        ");
                __builder2.OpenComponent<SimpleColumn<GlobalExchangeOnlineTransportRuleTemplateUi>>(24);
                __builder2.AddComponentParameter(25, "Field", (object)((Expression<Func<GlobalExchangeOnlineTransportRuleTemplateUi, object>>)(x => x.UseAsDefaultForCustomers)));
                __builder2.AddComponentParameter(26, "Sortable", (object)(true));
                __builder2.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GlobalExchangeOnlineTransportRuleTemplateUi>)((context) => (__builder3) => {
    // Same read-only checkbox pattern, showing whether the template is used as the default for
    // customers.
    __builder3.OpenComponent<CheckBox>(28);
    __builder3.AddComponentParameter(29, "Checked", (object)(context.UseAsDefaultForCustomers));
    __builder3.AddComponentParameter(30, "Disabled", (object)(true));
    __builder3.CloseComponent();
}
));
                __builder2.CloseComponent(); __builder2.AddMarkupContent(31, "\r\n        ");
                // This column has no Field, Sortable or Filterable parameter; it only holds the
                // delete link.
                __builder2.OpenComponent<SimpleColumn<GlobalExchangeOnlineTransportRuleTemplateUi>>(32);
                __builder2.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<GlobalExchangeOnlineTransportRuleTemplateUi>)((context) => (__builder3) => {
    __builder3.OpenComponent<LinkButton>(34);
    __builder3.AddComponentParameter(35, "IconClass", (object)("far fa-trash-alt fa-lg"));
    __builder3.AddComponentParameter(36, "Title", (object)(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Index>(this, "Delete")));
    // The callback captures the row's TemplateId and Name. Creating it with this as the receiver
    // lets the page re-render after Delete completes.
    __builder3.AddComponentParameter(37, "OnClick", (object)(EventCallback.Factory.Create(this, () => Delete(context.TemplateId, ((ExchangeOnlineTransportRuleUi)context).Name))));
    __builder3.CloseComponent();
}
));
                __builder2.CloseComponent();
            }
            )); __builder.AddAttribute(38, "ActionsBar", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Button>(39);
                __builder2.AddComponentParameter(40, "Class", (object)("mr-1"));
                __builder2.AddComponentParameter(41, "IconClass", (object)("fas fa-plus"));
                // The add button navigates to the add page; no template is created here.
                __builder2.AddComponentParameter(42, "NavigateUrl", (object)(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRulesAdd)));
                __builder2.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(44, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Index>(this, "AddNew"));
                }
                ));
                __builder2.CloseComponent();
            }
            )); __builder.AddComponentReferenceCapture(45, (__value) => {
                // Stores the table instance so Delete can reload it after removing a row.
                _table = (SimpleTable<GlobalExchangeOnlineTransportRuleTemplateUi>)__value;
            }
            ); __builder.CloseComponent();
        }

        /// <summary>
        /// Builds the edit URL with the id as the Id query parameter; for example, id 42 adds Id
        /// with the value "42".
        /// </summary>
        private string BuildEditUrl(int id)
        {
            return UrlInfo.BuildUrl(Control.UserAccountPolicySettings_GlobalExchangeOnlineTransportRulesEdit, queryParams: new QueryParams() { { QueryParam.Id, $"{id}" } });
        }

        /// <summary>
        /// Runs only when the user confirms. A failure in the proxy call, the toast or the reload
        /// is shown as an error toast and is not rethrown.
        /// </summary>
        private async Task Delete(int id, string name)
        {
            // A null name shows "-" in the prompt. If the user declines, nothing is called and the
            // table is left unchanged.
            if (await JsHelper.Confirm(Js, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", name ?? "-")))
            {
                try
                {
                    // The await using disposes the spinner when this block ends, including when a
                    // call throws, so the spinner is gone before the catch shows the error.
                    await using var spinner = await JsHelper.ShowSpinner(Js);
                    {
                        // If this call throws, neither the success toast nor the reload runs.
                        await RulesProxy.DeleteGlobalTransportRuleTemplate(id);

                        await JsHelper.ToastSuccess(Js);

                        // Reloading makes the table fetch through the Data delegate again, so the
                        // deleted row disappears from the list.
                        await _table.Reload();
                    }
                }
                catch (Exception exc)
                {
                    await ErrorHelper.ToastError(Js, exc);
                }
            }
        }

        /// <summary>
        /// Used by every JsHelper and ErrorHelper call for confirmations, spinners and toasts.
        /// </summary>
        [Inject] private IJSRuntime Js { get; set; }
        /// <summary>
        /// Supplies both the table's rows and the delete call.
        /// </summary>
        [Inject] private IExchangeOnlineTransportRuleController RulesProxy { get; set; }
    }
}
