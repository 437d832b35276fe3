/*
 * Renders a demo page with a Panel that wraps a SimpleTable of Person rows. GetPeopleAsync
 * supplies the rows, and SimpleTable calls it through a delegate. An actions bar holds a
 * person-type Dropdown that reads _personTypes and two-way binds _selectedPersonType; both fields
 * are declared in the other part of this partial class. Four columns sort by Person expressions. A
 * fifth column shows, for each row, four SimpleAsyncArea blocks, and each of these loads a
 * PersonResult for its row through the cancellable proxy over the injected controller.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Demo;
using TalleRex.Core.WebPortal.Dto.Demo;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo
{   
    public partial class DataTableDemoNew : ComponentBase
    {
        /// <summary>
        /// The framework sets this from dependency injection before BuildRenderTree runs.
        /// GetPeopleAsync and DataTableDemoProxy both read this one instance.
        /// </summary>
        [Inject]
        private IDataTableDemoController DataTableDemoController { get; set; }

        /// <summary>
        /// The cast only succeeds if the injected controller instance also implements
        /// ICancellableProxy; otherwise every icon cell throws InvalidCastException when its data
        /// is requested.
        /// </summary>
        private ICancellableProxy<IDataTableDemoController> DataTableDemoProxy =>
            (ICancellableProxy<IDataTableDemoController>)DataTableDemoController;
        
        /// <summary>
        /// Loads every person in one call; paging and sorting happen client-side in SimpleTable
        /// over this array.
        /// </summary>
        private async Task<Person[]> GetPeopleAsync()
        {
            // The argument 0 is passed as-is; result.Data is returned without a null check, so a
            // null result throws here.
            var result = await DataTableDemoController.GetPeopleAll(0);
            return result.Data;
        }

        /// <summary>
        /// Sequence numbers must stay constant per source position so the diff algorithm can match
        /// frames between renders; renumbering or reusing them across branches causes needless
        /// re-creation of components.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // This is the outermost frame, so it opens first and its CloseComponent is the last
            // call in the method. The Title attribute is the fixed text "Title".
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Panel>(0);
            __builder.AddAttribute(1, "Title", "Title");
            // The lambda does not run here; it runs whenever Panel renders its ChildContent, and
            // it writes into that builder (__builder2) rather than the outer one.
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<global::TalleRex.Core.WebPortal.Dto.Demo.Person>>(3);
                __builder2.AddComponentParameter(4, "ShowInPanel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                // The icon class is computed again on every render from a constant in the
                // statically imported Control class.
                __builder2.AddComponentParameter(5, "IconClass", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(global::TalleRex.Core.WebPortal.Client.Helpers.IconsHelper.Class(global::TalleRex.Core.WebPortal.Shared.Consts.Control.UserCustomers_Index.Icon)));
                // The parameter type is nullable, so the enum value is typed as
                // SimpleTablePageSize? to pass the TypeCheck.
                __builder2.AddComponentParameter(6, "DefaultPageSize", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTablePageSize?>(global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTablePageSize.PS10));
                __builder2.AddComponentParameter(7, "Selectable", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                // A delegate is passed rather than data, so SimpleTable decides when to fetch;
                // each invocation re-queries the server.
                __builder2.AddComponentParameter(8, "Data", (Func<Task<Person[]>>)(() => GetPeopleAsync()));
                // The ActionsBar fragment holds only a span with the ml-1 class around the
                // Dropdown, so the dropdown is the span's single child component.
                __builder2.AddAttribute(9, "ActionsBar", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenElement(10, "span");
                    __builder3.AddAttribute(11, "class", "ml-1");
                    // The capture is registered on the span, so _personTypeDropdown refers to the
                    // wrapping span element, not the Dropdown component.
                    __builder3.AddElementReferenceCapture(12, (__value) => {
                        _personTypeDropdown = __value;
                    }
                    );
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.Dropdown<global::System.Nullable<System.Int32>>>(13);
                    // ToDropDownItems is called on every render of this fragment. It turns the
                    // three key/text pairs into Dropdown items keyed by int?.
                    __builder3.AddComponentParameter(14, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownItem<global::System.Nullable<System.Int32>>>>(_personTypes.ToDropDownItems()));
                    // The current value is passed each render. It is 0 at first, which is the
                    // placeholder entry of _personTypes.
                    __builder3.AddComponentParameter(15, "SelectedKey", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(_selectedPersonType));
                    // Two-way binding: the callback writes the new key back into
                    // _selectedPersonType and, being created with this as receiver, triggers a
                    // re-render of this page.
                    __builder3.AddComponentParameter(16, "SelectedKeyChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.Int32>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<System.Int32>>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _selectedPersonType = __value, _selectedPersonType))));
                    // Closes must mirror the opens in reverse: first the Dropdown component, then
                    // the span that wraps it.
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
                ));
                // The Columns fragment adds five SimpleColumn children in order. The whitespace
                // markup frames between them carry their own sequence numbers.
                __builder2.AddAttribute(17, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<SimpleColumn<Person>>(18);
                    // HeaderModel is set to null on purpose, and the sort expression that follows
                    // defines the column's sortable key.
                    __builder3.AddComponentParameter(19, nameof(SimpleColumn<Person>.HeaderModel), null);
                    // The sort expression is boxed to object, so value-type keys such as Salary
                    // are compared through their boxed form.
                    __builder3.AddComponentParameter(20, nameof(SimpleColumn<Person>.HeaderSortCondition), (Expression<Func<Person, object>>)(x => x.Name));
                    __builder3.AddComponentParameter(21, nameof(SimpleColumn<Person>.HeaderSortByRankEnabled), true);
                    __builder3.AddComponentParameter(22, nameof(SimpleColumn<Person>.HeaderSortByDirectionEnabled), true);
                    // SimpleTable calls this fragment once per row with that row's Person as
                    // context. Sequence numbers start again at 0 because each nested fragment
                    // writes to its own builder.
                    __builder3.AddComponentParameter(23, nameof(SimpleColumn<Person>.ChildContent), (Microsoft.AspNetCore.Components.RenderFragment<Person>)((context) => (__builder4) => {
                        __builder4.OpenComponent<PersonName>(0);
                        __builder4.AddComponentParameter(1, "Model", context);
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();

                    __builder3.AddMarkupContent(25, "\r\n            ");
                    __builder3.OpenComponent<SimpleColumn<Person>>(26);
                    __builder3.AddComponentParameter(27, nameof(SimpleColumn<Person>.HeaderModel), null);
                    // This column sorts by Position and has both rank and direction sorting
                    // enabled, like the Name column, but it sets no ChildContent.
                    __builder3.AddComponentParameter(28, nameof(SimpleColumn<Person>.HeaderSortCondition), (Expression<Func<Person, object>>)(x => x.Position));
                    __builder3.AddComponentParameter(29, nameof(SimpleColumn<Person>.HeaderSortByRankEnabled), true);
                    __builder3.AddComponentParameter(30, nameof(SimpleColumn<Person>.HeaderSortByDirectionEnabled), true);
                    __builder3.CloseComponent();

                    __builder3.AddMarkupContent(31, "\r\n            ");
                    __builder3.OpenComponent<SimpleColumn<Person>>(32);
                    __builder3.AddComponentParameter(33, nameof(SimpleColumn<Person>.HeaderModel), null);
                    // The Office column has the same setup as Position: a sort expression plus
                    // both sort flags, and no custom cell content.
                    __builder3.AddComponentParameter(34, nameof(SimpleColumn<Person>.HeaderSortCondition), (Expression<Func<Person, object>>)(x => x.Office));
                    __builder3.AddComponentParameter(35, nameof(SimpleColumn<Person>.HeaderSortByRankEnabled), true);
                    __builder3.AddComponentParameter(36, nameof(SimpleColumn<Person>.HeaderSortByDirectionEnabled), true);
                    __builder3.CloseComponent();

                    __builder3.AddMarkupContent(37, "\r\n            ");
                    __builder3.OpenComponent<SimpleColumn<Person>>(38);
                    __builder3.AddComponentParameter(39, nameof(SimpleColumn<Person>.HeaderModel), null);
                    // Only rank sorting is enabled here; direction sorting is left at the column's
                    // default.
                    __builder3.AddComponentParameter(40, nameof(SimpleColumn<Person>.HeaderSortCondition), (Expression<Func<Person, object>>)(x => x.Salary));
                    __builder3.AddComponentParameter(41, nameof(SimpleColumn<Person>.HeaderSortByRankEnabled), true);
                    __builder3.CloseComponent();

                    __builder3.AddMarkupContent(42, "\r\n            ");
                    // This column has no HeaderSortCondition, so it cannot be sorted.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<global::TalleRex.Core.WebPortal.Dto.Demo.Person>>(43);
                    // Each row's cell gets four SimpleAsyncArea children. Three call GetAppleIcon
                    // and one calls GetSmileIcon, so one row starts four separate requests. Each
                    // lambda captures that row's context, so every request is tied to its own
                    // Person.
                    __builder3.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Demo.Person>)((context) => (__builder4) => {
                        __builder4.OpenComponent<SimpleAsyncArea<PersonResult>>(0);
                        // Each row issues its own request per area; the token lets SimpleAsyncArea
                        // cancel it, for example when the row leaves the page.
                        __builder4.AddComponentParameter(1, "Data", (Func<CancellationToken, Task<PersonResult>>)((CancellationToken token) => DataTableDemoProxy.Cancellable(x => x.GetAppleIcon(context), token)));
                        __builder4.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<PersonResult>)((personResult) => (__builder5) => {
                            __builder5.OpenElement(0, "span");
                            // personResult may be null while loading or on failure, so the
                            // null-conditional leaves the title attribute empty instead of
                            // throwing.
                            __builder5.AddAttribute(1, "title", personResult?.Name);
                            // The apple icon markup is fixed, so only the span's title depends on
                            // the loaded result.
                            __builder5.AddMarkupContent(2, "<i class=\'fas fa-apple-alt fa-1x\'></i>");
                            __builder5.CloseElement();
                            // A non-breaking space after the span separates this icon from the
                            // next area in the same cell.
                            __builder5.AddMarkupContent(3, "&nbsp;\r\n                ");
                        }
                        ));
                        __builder4.CloseComponent();

                        __builder4.AddMarkupContent(3, "\r\n                ");
                        // The second area differs from the apple areas because it has a
                        // HideWhenAll predicate and renders SmileIcon instead of a span.
                        __builder4.OpenComponent<SimpleAsyncArea<PersonResult>>(4);
                        // int.Parse throws on a null or non-numeric Id; for numeric Ids odd values
                        // hide the area, e.g. Id "3" gives 3 % 2 = 1, hidden, while "4" is shown.
                        __builder4.AddComponentParameter(5, "HideWhenAll", (Func<PersonResult, bool>)(x => int.Parse(x.Id) % 2 > 0));
                        // The smile icon uses GetSmileIcon, the only call of that controller
                        // method in this page; it is made for the same captured row.
                        __builder4.AddComponentParameter(6, "Data", (Func<CancellationToken, Task<PersonResult>>)((CancellationToken token) => DataTableDemoProxy.Cancellable(x => x.GetSmileIcon(context), token)));
                        __builder4.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<PersonResult>)((personResult) => (__builder5) => {
                            __builder5.OpenComponent<SmileIcon>(0);
                            // personResult goes straight to SmileIcon as Model, so how a missing
                            // result is shown is up to SmileIcon.
                            __builder5.AddComponentParameter(1, "Model", personResult);
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();

                        __builder4.AddMarkupContent(8, "\r\n                ");
                        // The third area repeats the first: it makes the same GetAppleIcon request
                        // for the same row and renders the same title span.
                        __builder4.OpenComponent<SimpleAsyncArea<PersonResult>>(9);
                        __builder4.AddComponentParameter(10, "Data", (Func<CancellationToken, Task<PersonResult>>)((CancellationToken token) => DataTableDemoProxy.Cancellable(x => x.GetAppleIcon(context), token)));
                        __builder4.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<PersonResult>)((personResult) => (__builder5) => {
                            __builder5.OpenElement(0, "span");
                            // This is the same null-conditional title as in the first apple area,
                            // so an absent result leaves the title empty.
                            __builder5.AddAttribute(1, "title", personResult?.Name);
                            __builder5.AddMarkupContent(2, "<i class=\'fas fa-apple-alt fa-1x\'></i>");
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(3, "&nbsp;\r\n                ");
                        }
                        ));
                        __builder4.CloseComponent();

                        __builder4.AddMarkupContent(12, "\r\n                ");
                        // The fourth area is a third copy of the apple area, so GetAppleIcon runs
                        // three times per row.
                        __builder4.OpenComponent<SimpleAsyncArea<PersonResult>>(13);
                        __builder4.AddComponentParameter(14, "Data", (Func<CancellationToken, Task<PersonResult>>)((CancellationToken token) => DataTableDemoProxy.Cancellable(x => x.GetAppleIcon(context), token)));
                        __builder4.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<PersonResult>)((personResult) => (__builder5) => {
                            __builder5.OpenElement(0, "span");
                            __builder5.AddAttribute(1, "title", personResult?.Name);
                            __builder5.AddMarkupContent(2, "<i class=\'fas fa-apple-alt fa-1x\'></i>");
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(3, "&nbsp;\r\n                ");
                        }
                        ));
                        // Closing the last SimpleAsyncArea ends the cell fragment. The sequence
                        // numbers 0 to 15 are scoped to this fragment's builder.
                        __builder4.CloseComponent();
                    }
                    ));
                    // This closes the fifth SimpleColumn, which has no HeaderSortCondition, after
                    // its ChildContent fragment is attached.
                    __builder3.CloseComponent();
                }
                ));
                // This closes the SimpleTable inside the Panel's ChildContent fragment, after its
                // Data, ActionsBar and Columns parameters are set.
                __builder2.CloseComponent();
            }
            ));
            // This closes the Panel opened at sequence 0 and ends the page's single top-level
            // frame.
            __builder.CloseComponent();
        }
    }
}
