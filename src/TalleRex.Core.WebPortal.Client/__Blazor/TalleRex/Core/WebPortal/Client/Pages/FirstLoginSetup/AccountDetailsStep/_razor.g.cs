#pragma warning disable 1591
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.AccountDetailsStep
{
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CSharp", "CA1050:Declare types in namespaces", Justification = "Required for conditional support.")]
    internal static class TypeInference
    {
        // CreateEditorWithLabelFor_0
        public static void CreateEditorWithLabelFor_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateTextInput_1
        public static void CreateTextInput_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_2
        public static void CreateEditorWithLabelFor_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_3
        public static void CreateEditorWithLabelFor_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateTextInput_4
        public static void CreateTextInput_4<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_5
        public static void CreateEditorWithLabelFor_5<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateTextInput_6
        public static void CreateTextInput_6<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_7
        public static void CreateEditorWithLabelFor_7<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateTextInput_8
        public static void CreateTextInput_8<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_9
        public static void CreateEditorWithLabelFor_9<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateTextInput_10
        public static void CreateTextInput_10<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_11
        public static void CreateEditorWithLabelFor_11<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateTextInput_12
        public static void CreateTextInput_12<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
            __builder.AddComponentParameter(__seq0, "Value", __arg0);
            __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_13
        public static void CreateEditorWithLabelFor_13<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateCheckBoxWithValidatorFor_14
        public static void CreateCheckBoxWithValidatorFor_14<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, bool __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<bool> __arg2)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxWithValidatorFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "Checked", __arg1);
            __builder.AddComponentParameter(__seq2, "CheckedChanged", __arg2);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_15
        public static void CreateEditorWithLabelFor_15<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }

        // CreateEditorWithLabelFor_16
        public static void CreateEditorWithLabelFor_16<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
            __builder.AddComponentParameter(__seq0, "For", __arg0);
            __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
            __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
