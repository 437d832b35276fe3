/*
 * Shows the last-backup state of a SQL resource as a collapsible panel of five read-only labelled
 * rows, followed by a table of its individual backups. BuildRenderTree builds the panel and form
 * by hand and creates each row through CreateEditorWithLabelFor. The table is a SimpleTable fed
 * from Properties.Backups, with two columns chosen by property expressions. Both parts read
 * Properties when their fragments run, not when the delegates are created.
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

public class SQL : ComponentBase
{
    [Parameter] public SqlPropertiesUi Properties { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
            header.AddContent(2, LocalizationHelper.Localize<SQL>(this, "LastBackup"))));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<EditForm>(4);
            body.AddComponentParameter(5, "Model", Properties);
            body.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => fields =>
            {
                // Each call uses sequence through sequence + 4, so a stride of 7 (7, 14, 21, 28,
                // 35) keeps the rows' sequence ranges disjoint.
                CreateEditorWithLabelFor(fields, 7, () => Properties.Status,
                    control => control.AddContent(0, Properties.Status));
                CreateEditorWithLabelFor(fields, 14, () => Properties.LastBackupTime,
                    control => control.AddContent(0, Properties.LastBackupTime));
                CreateEditorWithLabelFor(fields, 21, () => Properties.RetentionDays,
                    control => control.AddContent(0, Properties.RetentionDays));
                CreateEditorWithLabelFor(fields, 28, () => Properties.EarliestRestoreDate,
                    control => control.AddContent(0, Properties.EarliestRestoreDate));
                // The boolean is shown as a localized Yes or No instead of True or False, with
                // Properties passed as the localization context.
                CreateEditorWithLabelFor(fields, 35, () => Properties.IsReplica,
                    control => control.AddContent(0, Properties.IsReplica
                        ? LocalizationHelper.Localize(Properties, "Yes")
                        : LocalizationHelper.Localize(Properties, "No")));
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();

        // The table's sequence numbers start at 42, above every number the form rows claim; the
        // last row uses 35–39.
        builder.OpenComponent<SimpleTable<SqlBackupUi>>(42);
        // The title is localized from the Backups property selector rather than from a literal
        // key.
        builder.AddComponentParameter(43, "Title", LocalizationHelper.Localize(Properties, x => x.Backups));
        // Data expects an asynchronous loader, so the already-loaded array is wrapped in
        // Task.FromResult and the table reads it without another fetch.
        builder.AddComponentParameter(44, "Data", (Func<Task<SqlBackupUi[]>>)(() => Task.FromResult(Properties.Backups)));
        builder.AddAttribute(45, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<SqlBackupUi>>(46);
            // Each column is chosen by an expression over SqlBackupUi cast to object, so columns
            // for properties of any type share one SimpleColumn type.
            columns.AddComponentParameter(47, "Field", (Expression<Func<SqlBackupUi, object>>)(x => x.BackupTime));
            columns.CloseComponent();
            columns.OpenComponent<SimpleColumn<SqlBackupUi>>(49);
            columns.AddComponentParameter(50, "Field", (Expression<Func<SqlBackupUi, object>>)(x => x.BackupExpirationTime));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Opens an EditorWithLabelFor typed by the field's value type and passes the expression as
    /// For. Inside it nests a FormControl whose child content is the value fragment. It claims
    /// sequence through sequence + 4, so callers must leave at least five numbers between calls.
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
