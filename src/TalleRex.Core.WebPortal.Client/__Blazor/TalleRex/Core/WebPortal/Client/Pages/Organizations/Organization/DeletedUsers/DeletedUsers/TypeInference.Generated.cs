/*
 * Static helpers that add a SimpleColumn<T1> component to a RenderTreeBuilder, taking T1 from the
 * type of the first value argument so the caller need not name the row type. Each helper passes
 * its builder, its starting sequence number and its alternating value and sequence arguments
 * unchanged to CreateComponent<SimpleColumn<T1>>. The helpers differ only in parameter shape, and
 * several share the same shape under different names.
 */
#pragma warning disable 1591
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers.DeletedUsers
{
    #line hidden
    internal static class TypeInference
    {
        /// <summary>
        /// Signature shared with _3 and _4: the row value, the field expression, a nullable int and
        /// two bools, each followed by its sequence number, then an optional
        /// RenderFragment&lt;T1&gt;.
        /// </summary>
        public static void CreateSimpleColumn_0<T1>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, T1 __arg0, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T1, object>> __arg1, int __seq1, global::System.Nullable<int> __arg2, int __seq2, bool __arg3, int __seq3, bool __arg4, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment<T1>? __arg5) => __builder.CreateComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<T1>>(seq, __arg0, __seq0, __arg1, __seq1, __arg2, __seq2, __arg3, __seq3, __arg4, __seq4, __arg5);
        /// <summary>
        /// Like _0, but the third value is a bool instead of a nullable int, giving three bools
        /// before the row template.
        /// </summary>
        public static void CreateSimpleColumn_1<T1>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, T1 __arg0, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T1, object>> __arg1, int __seq1, bool __arg2, int __seq2, bool __arg3, int __seq3, bool __arg4, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment<T1>? __arg5) => __builder.CreateComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<T1>>(seq, __arg0, __seq0, __arg1, __seq1, __arg2, __seq2, __arg3, __seq3, __arg4, __seq4, __arg5);
        /// <summary>
        /// Shorter shape shared with _5: the row value, the field expression and two bools, each
        /// with its sequence number, then the optional row template as the fifth value.
        /// </summary>
        public static void CreateSimpleColumn_2<T1>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, T1 __arg0, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T1, object>> __arg1, int __seq1, bool __arg2, int __seq2, bool __arg3, int __seq3, global::Microsoft.AspNetCore.Components.RenderFragment<T1>? __arg4) => __builder.CreateComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<T1>>(seq, __arg0, __seq0, __arg1, __seq1, __arg2, __seq2, __arg3, __seq3, __arg4);
        public static void CreateSimpleColumn_3<T1>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, T1 __arg0, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T1, object>> __arg1, int __seq1, global::System.Nullable<int> __arg2, int __seq2, bool __arg3, int __seq3, bool __arg4, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment<T1>? __arg5) => __builder.CreateComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<T1>>(seq, __arg0, __seq0, __arg1, __seq1, __arg2, __seq2, __arg3, __seq3, __arg4, __seq4, __arg5);
        public static void CreateSimpleColumn_4<T1>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, T1 __arg0, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T1, object>> __arg1, int __seq1, global::System.Nullable<int> __arg2, int __seq2, bool __arg3, int __seq3, bool __arg4, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment<T1>? __arg5) => __builder.CreateComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<T1>>(seq, __arg0, __seq0, __arg1, __seq1, __arg2, __seq2, __arg3, __seq3, __arg4, __seq4, __arg5);
        public static void CreateSimpleColumn_5<T1>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, T1 __arg0, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T1, object>> __arg1, int __seq1, bool __arg2, int __seq2, bool __arg3, int __seq3, global::Microsoft.AspNetCore.Components.RenderFragment<T1>? __arg4) => __builder.CreateComponent<global::TalleRex.Core.WebPortal.Components.SimpleTable.SimpleColumn<T1>>(seq, __arg0, __seq0, __arg1, __seq1, __arg2, __seq2, __arg3, __seq3, __arg4);
    }
}
#pragma warning restore 1591
