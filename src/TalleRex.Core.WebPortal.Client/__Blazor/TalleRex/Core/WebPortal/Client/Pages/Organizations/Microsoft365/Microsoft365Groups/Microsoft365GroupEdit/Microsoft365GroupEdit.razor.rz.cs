/*
 * Static helpers that add form components to a render tree with their generic type T inferred from
 * a typed argument: EditorWithLabelFor<T> takes T from its For expression, and TextInput<T> takes
 * it from Value and the matching ValueChanged callback. Each helper opens one component at the
 * given seq, adds its parameters in a fixed order at the caller's own sequence numbers, and closes
 * it, so every call leaves the builder balanced. The helpers share no state, and their numeric
 * suffixes distinguish helpers whose bodies are in several cases identical.
 */
#pragma warning disable 1591

namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Groups.Microsoft365GroupEdit
{
    #line hidden
    internal static class TypeInference
    {
        /// <summary>
        /// T comes from the Func&lt;T&gt; inside For, so the label editor is typed to the bound
        /// member's type; ChildContent is a plain RenderFragment with no context value.
        /// </summary>
        public static void CreateEditorWithLabelFor_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            // For is passed as the expression object, so the component receives the expression
            // tree rather than the value it yields.
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// T is fixed by both Value and the EventCallback&lt;T&gt;, which keeps the value and its
        /// change handler on one type.
        /// </summary>
        public static void CreateTextInput_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, T __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            // No other TextInput parameters are set here, so any others the component has keep
            // their defaults.
            __builder.CloseComponent();
        }
        /// <summary>
        /// Same steps as CreateEditorWithLabelFor_0; the separate name gives this use its own
        /// helper.
        /// </summary>
        public static void CreateEditorWithLabelFor_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Same as CreateTextInput_1, setting only Value and ValueChanged.
        /// </summary>
        public static void CreateTextInput_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, T __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Identical to the other EditorWithLabelFor helpers: For at __seq0, ChildContent at
        /// __seq1.
        /// </summary>
        public static void CreateEditorWithLabelFor_4<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Unlike CreateTextInput_1 and _3, this one also sets Disabled, a plain bool that takes no
        /// part in inferring T.
        /// </summary>
        public static void CreateTextInput_5<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Boolean __arg0, global::System.Int32 __seq1, T __arg1, global::System.Int32 __seq2, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg2)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            // Disabled is added first, before Value and ValueChanged, each at its own caller-given
            // sequence number.
            __builder.AddComponentParameter(__seq0, "Disabled", __arg0);
            __builder.AddComponentParameter(__seq1, "Value", __arg1);
            __builder.AddComponentParameter(__seq2, "ValueChanged", __arg2);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Same body as _0, _2 and _4.
        /// </summary>
        public static void CreateEditorWithLabelFor_6<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Identical again; taking T from For lets each label editor be bound to a member of a
        /// different type.
        /// </summary>
        public static void CreateEditorWithLabelFor_7<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
        /// <summary>
        /// Last of the EditorWithLabelFor helpers, with the same open, two parameters, close
        /// sequence as the rest.
        /// </summary>
        public static void CreateEditorWithLabelFor_8<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, global::System.Int32 seq, global::System.Int32 __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, global::System.Int32 __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            // CloseComponent pairs with the OpenComponent above; without it the frame would stay
            // open and later content would nest inside this component.
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
