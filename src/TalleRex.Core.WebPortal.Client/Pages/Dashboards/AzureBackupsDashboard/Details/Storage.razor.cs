/*
 * Shows a storage account's blob backup state as a collapsible panel of two read-only labelled
 * rows, followed by a table of its restorable time ranges. BuildRenderTree builds the panel and
 * form by hand and creates each row through CreateEditorWithLabelFor. The table is a SimpleTable
 * fed from Properties.RestorableTimeRanges, with start and end columns chosen by property
 * expressions.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details;

public class Storage : ComponentBase
{
    [Parameter] public StoragePropertiesUi Properties { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
            header.AddContent(2, LocalizationHelper.Localize<Storage>(this, "Blob Backup"))));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<EditForm>(4);
            body.AddComponentParameter(5, "Model", Properties);
            body.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => fields =>
            {
                // Both statuses go through the one-argument Localize overload, so each row shows
                // translated text rather than the raw value.
                CreateEditorWithLabelFor(fields, 7, () => Properties.ProvisioningStatus,
                    control => control.AddContent(0, LocalizationHelper.Localize(Properties.ProvisioningStatus)));
                CreateEditorWithLabelFor(fields, 14, () => Properties.ProtectionStatus,
                    control => control.AddContent(0, LocalizationHelper.Localize(Properties.ProtectionStatus)));
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        // The table numbering starts at 21, above the two form rows' ranges of 7–11 and 14–18.
        builder.OpenComponent<SimpleTable<StorageRestorableTimeRangeUi>>(21);
        builder.AddComponentParameter(22, "Title", LocalizationHelper.Localize(Properties, x => x.RestorableTimeRanges));
        // The already-loaded array is wrapped in Task.FromResult to satisfy the asynchronous Data
        // loader, so the table reads it without another fetch.
        builder.AddComponentParameter(23, "Data",
            (Func<Task<StorageRestorableTimeRangeUi[]>>)(() => Task.FromResult(Properties.RestorableTimeRanges)));
        builder.AddAttribute(24, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<StorageRestorableTimeRangeUi>>(25);
            // Each column is picked by an expression cast to object, so the start and end columns
            // share one SimpleColumn type whatever their property types.
            columns.AddComponentParameter(26, "Field", (Expression<Func<StorageRestorableTimeRangeUi, object>>)(x => x.StartTime));
            columns.CloseComponent();
            columns.OpenComponent<SimpleColumn<StorageRestorableTimeRangeUi>>(28);
            columns.AddComponentParameter(29, "Field", (Expression<Func<StorageRestorableTimeRangeUi, object>>)(x => x.EndTime));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Opens an EditorWithLabelFor typed by the field's value type, with the expression as For, and
    /// nests a FormControl holding content. It uses sequence through sequence + 4, which is why the
    /// rows are spaced seven numbers apart.
    /// </summary>
    private static void CreateEditorWithLabelFor<TValue>(RenderTreeBuilder builder, int sequence,
        Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<FormControl>(sequence + 3);
            editor.AddComponentParameter(sequence + 4, "ChildContent", content);
            editor.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
