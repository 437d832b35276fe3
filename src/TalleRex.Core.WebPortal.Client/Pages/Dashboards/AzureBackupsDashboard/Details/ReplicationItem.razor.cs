/*
 * Renders a replication item's details as a collapsible panel whose body is a form of seven
 * read-only labelled rows. BuildRenderTree builds the panel, the form and each row by hand. It
 * hands each row to CreateEditorWithLabelFor, which wraps a value fragment in an
 * EditorWithLabelFor and a FormControl. The label is driven by the property expression passed as
 * For, and the row shows the value as plain text rather than an input.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details;

public class ReplicationItem : ComponentBase
{
    /// <summary>
    /// The row lambdas read this property when they run rather than copying values up front, so a
    /// replaced Properties object shows on the next render.
    /// </summary>
    [Parameter] public ReplicationItemPropertiesUi Properties { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
            header.AddContent(2, LocalizationHelper.Localize<ReplicationItem>(this, "Replication Item Details"))));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<EditForm>(4);
            body.AddComponentParameter(5, "Model", Properties);
            // The EditContext the form supplies goes unused; every row takes its value straight
            // from Properties.
            body.AddAttribute(6, "ChildContent", (RenderFragment<EditContext>)(context => fields =>
            {
                // Rows start at sequence 7 and step by 7 because each helper call claims five
                // consecutive numbers (7–11, then 14–18), so the ranges never overlap.
                CreateEditorWithLabelFor(fields, 7, () => Properties.LastHeartbeat,
                    control => control.AddContent(0, Properties.LastHeartbeat));
                // Health goes through the one-argument Localize overload, so its text is
                // translated, while the other rows show their values as they are.
                CreateEditorWithLabelFor(fields, 14, () => Properties.ReplicationHealth,
                    control => control.AddContent(0, LocalizationHelper.Localize(Properties.ReplicationHealth)));
                CreateEditorWithLabelFor(fields, 21, () => Properties.RpoInSeconds,
                    control => control.AddContent(0, Properties.RpoInSeconds));
                CreateEditorWithLabelFor(fields, 28, () => Properties.LastRpoCalculatedTime,
                    control => control.AddContent(0, Properties.LastRpoCalculatedTime));
                CreateEditorWithLabelFor(fields, 35, () => Properties.ErrorMessage,
                    control => control.AddContent(0, Properties.ErrorMessage));
                CreateEditorWithLabelFor(fields, 42, () => Properties.PossibleCauses,
                    control => control.AddContent(0, Properties.PossibleCauses));
                CreateEditorWithLabelFor(fields, 49, () => Properties.RecommendedAction,
                    control => control.AddContent(0, Properties.RecommendedAction));
            }));
            body.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Opens an editor typed by the field's value type and passes the expression as For. Inside it
    /// nests a FormControl holding content, using sequence through sequence + 4.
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
