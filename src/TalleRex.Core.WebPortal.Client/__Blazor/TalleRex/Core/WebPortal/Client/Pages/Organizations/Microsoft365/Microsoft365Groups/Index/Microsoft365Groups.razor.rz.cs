/*
 * Static helpers for adding a SimpleColumn<TData> to a render tree, with TData taken from the type
 * of the first value argument. That argument is used only for the inference and is never passed to
 * the component. CreateSimpleColumn_0 opens the column at seq, adds Width, Class and ChildContent
 * at their own sequence numbers and closes it. The CaptureParameters variant hands its inputs back
 * through out parameters, so a caller can evaluate them once while keeping their inferred types.
 */
#pragma warning disable 1591

namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Groups.Index
{
    #line hidden
    internal static class TypeInference
    {
        public static void CreateSimpleColumn_0<TData>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, TData __syntheticArg0, global::System.Int32 __seq0, global::System.Nullable<global::System.Int32> __arg0, global::System.Int32 __seq1, global::System.String __arg1, global::System.Int32 __seq2, global::Microsoft.AspNetCore.Components.RenderFragment<TData> __arg2)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<TData>>(seq);
            __builder.AddComponentParameter(__seq0, "Width", __arg0);
            __builder.AddComponentParameter(__seq1, "Class", __arg1);
            __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
            // Closing ends this column's frame, so the next content the builder adds becomes a
            // sibling rather than a child.
            __builder.CloseComponent();
        }
        public static void CreateSimpleColumn_0_CaptureParameters<TData>(TData __syntheticArg0, out TData __syntheticArg0_out, global::System.Nullable<global::System.Int32> __arg0, out global::System.Nullable<global::System.Int32> __arg0_out, global::System.String __arg1, out global::System.String __arg1_out)
        {
            __syntheticArg0_out = __syntheticArg0;
            __arg0_out = __arg0;
            __arg1_out = __arg1;
        }
    }
}
#pragma warning restore 1591
