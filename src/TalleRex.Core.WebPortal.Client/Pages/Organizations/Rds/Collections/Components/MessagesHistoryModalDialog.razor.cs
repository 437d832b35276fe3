/*
 * Shows a modal dialog that holds a read-only table of the messages sent to one Rds collection.
 * BuildRenderTree declares the ModalDialog, puts a SimpleTable of RdsMessageUi rows inside it, and
 * gives the table a Data delegate that calls the injected controller with the current
 * CollectionId. Rendering fills the _modal and _table fields through reference captures, and
 * OpenDialog reads both. So OpenDialog only has an effect after the component has rendered once,
 * and when it runs it reloads the table before the dialog is opened.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;

/// <summary>
/// Modal listing past messages sent to one collection; the table fetches its rows only through the
/// Data delegate, so nothing is loaded until the table asks for it.
/// </summary>
public class MessagesHistoryModalDialog : ComponentBase
{
    /// <summary>
    /// Used only inside the table's Data delegate, so the controller is called only when the table
    /// asks for rows.
    /// </summary>
    [Inject]
    protected IRdsCollectionController Controller { get; set; }

    /// <summary>
    /// If the parent never sets this, it keeps the int default of 0, and the Data delegate requests
    /// the messages of collection 0.
    /// </summary>
    [Parameter]
    public int CollectionId { get; set; }

    /// <summary>
    /// Set by a reference capture during rendering; OpenDialog reads it.
    /// </summary>
    private ModalDialog _modal;
    /// <summary>
    /// Stays null until the modal has rendered its child content, which can be later than _modal is
    /// set.
    /// </summary>
    private SimpleTable<RdsMessageUi> _table;

    /// <summary>
    /// Does nothing until the modal reference has been captured by a first render, so calling it
    /// before then never opens the dialog.
    /// </summary>
    public async Task OpenDialog()
    {
        if (_modal is null) return;
        // The table reference can still be null on the first open; in that case the table loads on
        // its own when it first renders.
        if (_table is not null)
            await _table.Reload(true);
        // Because the reload is awaited first, the table's data call finishes before the modal is
        // asked to open.
        await _modal.OpenDialog();
    }

    /// <summary>
    /// Every integer passed to the builder is a sequence number that Blazor uses to match frames
    /// between renders, so each one must stay a fixed literal at its position.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.ModalDialog>(0);
        // The title text comes from LocalizationHelper, keyed on this component type and the
        // resource key "Label_ModalTitle".
        __builder.AddComponentParameter(1, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.MessagesHistoryModalDialog>(this, "Label_ModalTitle", (string)null)));
        // Width is passed as a CSS length string, not a number.
        __builder.AddComponentParameter(2, "Width", (object)"800px");
        __builder.AddComponentParameter(3, "Centered", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddComponentParameter(4, "ShowMessageBox", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        // With the OK button and the message box turned off, the cancel button below is the only
        // footer button these parameters enable.
        __builder.AddComponentParameter(5, "ShowOkButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
        __builder.AddComponentParameter(6, "CancelButtonStyle", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
        __builder.AddComponentParameter(7, "ShowCancelButton", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        // The cancel caption is localized the same way as the title, under "Button_Cancel".
        __builder.AddComponentParameter(8, "CancelButtonCaption", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.MessagesHistoryModalDialog>(this, "Button_Cancel", (string)null)));
        // This fragment runs when ModalDialog renders its child content, so the table inside it,
        // and its reference capture, depend on the modal rendering that content.
        __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "rhm-table");
            __builder2.AddAttribute(12, "b-z0g7ftrvo5");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>>(13);
                // The delegate reads CollectionId at call time, so a reload after the parameter
                // changes fetches the new collection's messages.
                __builder2.AddComponentParameter(14, "Data", (object)new Func<Task<RdsMessageUi[]>>(async () => await Controller.GetRdsMessagesByCollectionId(CollectionId)));
                // Newest messages come first by default.
                __builder2.AddComponentParameter(15, "DefaultOrderByDesc", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi, object>>>((System.Linq.Expressions.Expression<Func<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi, object>>)(x => x.Date)));
                // These three flags turn off the column-visibility, panel and page-size controls,
                // so the table shows only its rows.
                __builder2.AddComponentParameter(16, "ShowColumnVisibility", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder2.AddComponentParameter(17, "ShowInPanel", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                __builder2.AddComponentParameter(18, "ShowPageSize", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
                // This fragment declares the three columns in display order: message text, user
                // name, then date.
                __builder2.AddAttribute(19, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 => {
                // Column widths are 55, 20 and 25 percent, summing to 100 so the three columns
                // fill the table.
                __builder3.OpenComponent<SimpleColumn<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>>(20);
                // None of the three columns is sortable or searchable, so users cannot change the
                // date-descending default order.
                __builder3.AddComponentParameter(21, "For", (System.Linq.Expressions.Expression<Func<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi, object>>)(x => x.MessageText));
                __builder3.AddComponentParameter(22, "Sortable", false);
                __builder3.AddComponentParameter(23, "Searchable", false);
                __builder3.AddComponentParameter(24, "Width", (int?)55);
                __builder3.AddComponentParameter(25, "WidthUnit", global::TalleRex.Core.WebPortal.Components.SimpleTable.SizeUnit.Percent);
                // For each row, the cell content comes from this template, with context bound to
                // that row's RdsMessageUi.
                __builder3.AddComponentParameter(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>)((context) => (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenElement(27, "span");
                        __builder4.AddAttribute(28, "class", "rhm-message");
                        __builder4.AddAttribute(29, "b-z0g7ftrvo5");
            // AddContent with a string renders it as encoded text, so markup in a message appears
            // literally rather than being parsed.
            __builder4.AddContent(30, context.MessageText);
            __builder4.CloseElement();
        }
        ));
                __builder3.CloseComponent();
                // Only whitespace between the column components; it has no effect on layout.
                __builder3.AddMarkupContent(31, "\r\n                ");
                __builder3.OpenComponent<SimpleColumn<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>>(32);
                // This second column shows the name of the user who sent each message.
                __builder3.AddComponentParameter(33, "For", (System.Linq.Expressions.Expression<Func<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi, object>>)(x => x.UserName));
                __builder3.AddComponentParameter(34, "Sortable", false);
                __builder3.AddComponentParameter(35, "Searchable", false);
                __builder3.AddComponentParameter(36, "Width", (int?)20);
                __builder3.AddComponentParameter(37, "WidthUnit", global::TalleRex.Core.WebPortal.Components.SimpleTable.SizeUnit.Percent);
                __builder3.AddComponentParameter(38, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>)((context) => (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenElement(39, "span");
                        __builder4.AddAttribute(40, "class", "rhm-user");
                        __builder4.AddAttribute(41, "b-z0g7ftrvo5");
            __builder4.AddContent(42, context.UserName);
            __builder4.CloseElement();
        }
        ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(43, "\r\n                ");
                __builder3.OpenComponent<SimpleColumn<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>>(44);
                // The date column is the same field that DefaultOrderByDesc uses, so the newest
                // dates appear at the top.
                __builder3.AddComponentParameter(45, "For", (System.Linq.Expressions.Expression<Func<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi, object>>)(x => x.Date));
                __builder3.AddComponentParameter(46, "Sortable", false);
                __builder3.AddComponentParameter(47, "Searchable", false);
                __builder3.AddComponentParameter(48, "Width", (int?)25);
                __builder3.AddComponentParameter(49, "WidthUnit", global::TalleRex.Core.WebPortal.Components.SimpleTable.SizeUnit.Percent);
                // Of the three columns, only this one sets an explicit Title, localized under
                // "Column_Date".
                __builder3.AddComponentParameter(50, "Title", global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components.MessagesHistoryModalDialog>(this, "Column_Date", (string)null));
                __builder3.AddComponentParameter(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>)((context) => (Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenElement(52, "span");
                        __builder4.AddAttribute(53, "class", "rhm-date");
                        __builder4.AddAttribute(54, "b-z0g7ftrvo5");
            // "g" is the general short date and time pattern of the current culture, so the shown
            // text varies with the user's locale.
            __builder4.AddContent(55, context.Date.ToString("g"));
            __builder4.CloseElement();
        }
        ));
                __builder3.CloseComponent();
            }
            
            ));
                // This capture is what makes _table non-null; it only runs after the modal has
                // rendered its child content.
                __builder2.AddComponentReferenceCapture(56, (object __value) => {
                // The captured object is cast to the exact generic table type, so any change to
                // the row type here must also change the type of _table.
                _table = (TalleRex.Core.WebPortal.Components.SimpleTable.SimpleTable<TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection.RdsMessageUi>)__value;
            }
            );
                // Closes the SimpleTable only after its reference capture, because Blazor requires
                // captures to come after a component's attributes and before it is closed.
                __builder2.CloseComponent();
            __builder2.CloseElement();
        }
        ));
        // _modal is set here on first render; OpenDialog relies on it and returns early while it
        // is still null.
        __builder.AddComponentReferenceCapture(57, (object __value) => {
            // The cast must match the component type opened above, which is the non-generic
            // ModalDialog.
            _modal = (TalleRex.Core.WebPortal.Components.FormControls.ModalDialog)__value;
        }
        );
        // Closes the ModalDialog, whose parameters, child content and reference capture were all
        // added in the order the builder requires.
        __builder.CloseComponent();
    }
}
