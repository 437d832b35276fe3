using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.SimpleTable;

namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy.Components.InvitationList;

/// <summary>
/// The column helpers that the invitation list's render code (Razor's output of another build) calls: each
/// CaptureParameters passes its arguments through (the row argument only names the row type), and each
/// CreateSimpleColumn_N draws one SimpleColumn with them, opened at the row argument's sequence.
/// Their parameters are the column's Field, Title, ChildContent and flags; a column's two flags are
/// Sortable then Filterable (as the ticket column's names them), a single flag is Sortable.
/// </summary>
internal static class TypeInference
{
    public static void CreateSimpleColumn_0_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_0<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title)
        => Column(builder, seq0, seq1, field, seq2, title);

    public static void CreateSimpleColumn_1_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_1<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq3: seq3, childContent: childContent);

    public static void CreateSimpleColumn_2_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_2<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq3: seq3, childContent: childContent);

    public static void CreateSimpleColumn_3_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_3<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq3: seq3, childContent: childContent);

    public static void CreateSimpleColumn_4_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_4<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq3: seq3, childContent: childContent);

    public static void CreateSimpleColumn_5_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_5<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title)
        => Column(builder, seq0, seq1, field, seq2, title);

    public static void CreateSimpleColumn_6_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, bool sortable, out bool sortableOut, bool filterable, out bool filterableOut)
        => (rowOut, fieldOut, sortableOut, filterableOut) = (row, field, sortable, filterable);

    public static void CreateSimpleColumn_6<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, bool sortable, int seq3, bool filterable)
        => Column(builder, seq0, seq1, field, seqSortable: seq2, sortable: sortable, seqFilterable: seq3, filterable: filterable);

    public static void CreateSimpleColumn_7_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut, bool sortable, out bool sortableOut, bool filterable, out bool filterableOut)
        => (rowOut, fieldOut, titleOut, sortableOut, filterableOut) = (row, field, title, sortable, filterable);

    public static void CreateSimpleColumn_7<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, bool sortable, int seq4, bool filterable)
        => Column(builder, seq0, seq1, field, seq2, title, seqSortable: seq3, sortable: sortable, seqFilterable: seq4, filterable: filterable);

    public static void CreateSimpleColumn_8_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut, bool sortable, out bool sortableOut)
        => (rowOut, fieldOut, titleOut, sortableOut) = (row, field, title, sortable);

    public static void CreateSimpleColumn_8<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, bool sortable, int seq4, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq4, childContent, seqSortable: seq3, sortable: sortable);

    public static void CreateSimpleColumn_9_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut)
        => (rowOut, fieldOut, titleOut) = (row, field, title);

    public static void CreateSimpleColumn_9<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq3: seq3, childContent: childContent);

    public static void CreateSimpleColumn_10_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, bool sortable, out bool sortableOut)
        => (rowOut, fieldOut, sortableOut) = (row, field, sortable);

    public static void CreateSimpleColumn_10<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, bool sortable)
        => Column(builder, seq0, seq1, field, seqSortable: seq2, sortable: sortable);

    public static void CreateSimpleColumn_11_CaptureParameters<TItem>(TItem row, out TItem rowOut, Expression<Func<TItem, object>> field, out Expression<Func<TItem, object>> fieldOut, string title, out string titleOut, bool sortable, out bool sortableOut)
        => (rowOut, fieldOut, titleOut, sortableOut) = (row, field, title, sortable);

    public static void CreateSimpleColumn_11<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, Expression<Func<TItem, object>> field, int seq2, string title, int seq3, bool sortable, int seq4, RenderFragment<TItem> childContent)
        => Column(builder, seq0, seq1, field, seq2, title, seq4, childContent, seqSortable: seq3, sortable: sortable);

    public static void CreateSimpleColumn_12_CaptureParameters<TItem>(TItem row, out TItem rowOut, string title, out string titleOut)
        => (rowOut, titleOut) = (row, title);

    public static void CreateSimpleColumn_12<TItem>(RenderTreeBuilder builder, int seq0, TItem row, int seq1, string title, int seq2, RenderFragment<TItem> childContent)
        => Column<TItem>(builder, seq0, 0, null, seq1, title, seq2, childContent);

    /// <summary>
    /// One column; the parameters that a helper doesn't take are left unset (a null field or title is not passed).
    /// </summary>
    private static void Column<TItem>(RenderTreeBuilder builder, int seq0, int seq1, Expression<Func<TItem, object>> field,
        int seq2 = 0, string title = null, int seq3 = 0, RenderFragment<TItem> childContent = null,
        int seqSortable = 0, bool? sortable = null, int seqFilterable = 0, bool? filterable = null)
    {
        builder.OpenComponent<SimpleColumn<TItem>>(seq0);
        if (field != null)
            builder.AddComponentParameter(seq1, nameof(SimpleColumn<TItem>.Field), field);
        if (title != null)
            builder.AddComponentParameter(seq2, nameof(SimpleColumn<TItem>.Title), title);
        if (sortable.HasValue)
            builder.AddComponentParameter(seqSortable, nameof(SimpleColumn<TItem>.Sortable), sortable.Value);
        if (filterable.HasValue)
            builder.AddComponentParameter(seqFilterable, nameof(SimpleColumn<TItem>.Filterable), filterable.Value);
        if (childContent != null)
            builder.AddComponentParameter(seq3, nameof(SimpleColumn<TItem>.ChildContent), childContent);
        builder.CloseComponent();
    }
}
