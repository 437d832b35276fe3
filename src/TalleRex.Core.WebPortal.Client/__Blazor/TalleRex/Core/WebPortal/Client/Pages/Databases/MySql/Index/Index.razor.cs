/*
 * Provides static generic helpers that open a generic component, set its parameters in a fixed
 * order and close it. Because the component type is built from T, C# infers T from the argument
 * values at each call site, so it never has to be written out. Each helper takes the builder, a
 * sequence number for the component frame and one sequence number per parameter, so every frame
 * keeps the number the caller chose. Some pairs, such as CreateTab_1 and CreateTab_2, have
 * identical bodies and differ only in name.
 */
#pragma warning disable 1591
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Databases.MySql.Index
{
    /// <summary>
    /// Internal, so these helpers can be called only from inside this assembly.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// T is inferred from __arg1, the selected tab id. For example, an enum value makes T that
        /// enum and opens Tabs of that enum. EnableMobileMode is a nullable bool, so null may be
        /// passed.
        /// </summary>
        public static void CreateTabs_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::TalleRex.Core.WebPortal.Components.Tabs.TabsRenderMode __arg0, int __seq1, T __arg1, int __seq2, string __arg2, int __seq3, 
#nullable restore
#line 36 "E:\TalleRex\TalleRex.Core.WebPortal\TalleRex.Core.WebPortal.Client\Pages\Databases\MySql\Index\Index.razor"
global::System.Nullable<bool>

#line default
#line hidden
#nullable disable
         __arg3, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment __arg4, int __seq5, global::Microsoft.AspNetCore.Components.RenderFragment __arg5)
        {
        // Each parameter frame must follow the open frame directly, before any non-attribute child
        // frame, or the builder throws.
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tabs<T>>(seq);
        __builder.AddComponentParameter(__seq0, "RenderMode", __arg0);
        __builder.AddComponentParameter(__seq1, "SelectedTabId", __arg1);
        __builder.AddComponentParameter(__seq2, "ContentClass", __arg2);
        __builder.AddComponentParameter(__seq3, "EnableMobileMode", __arg3);
        __builder.AddComponentParameter(__seq4, "Items", __arg4);
        __builder.AddComponentParameter(__seq5, "Content", __arg5);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
        /// <summary>
        /// T comes from __arg0, the tab id. Clicked is an EventCallback of MouseEventArgs, so it
        /// carries mouse event data and no value of type T.
        /// </summary>
        public static void CreateTab_1<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tab<T>>(seq);
        __builder.AddComponentParameter(__seq0, "TabId", __arg0);
        __builder.AddComponentParameter(__seq1, "Clicked", __arg1);
        __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
        /// <summary>
        /// Same body as CreateTab_1. The separate name lets it be called with a different T.
        /// </summary>
        public static void CreateTab_2<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs> __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.Tab<T>>(seq);
        __builder.AddComponentParameter(__seq0, "TabId", __arg0);
        __builder.AddComponentParameter(__seq1, "Clicked", __arg1);
        __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
        /// <summary>
        /// Opens TabPanel&lt;T&gt; with T taken from the TabId argument and sets its child content.
        /// CreateTabPanel_4 has the same body.
        /// </summary>
        public static void CreateTabPanel_3<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.TabPanel<T>>(seq);
        __builder.AddComponentParameter(__seq0, "TabId", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
        public static void CreateTabPanel_4<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.Tabs.TabPanel<T>>(seq);
        __builder.AddComponentParameter(__seq0, "TabId", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.BackupDatabase
{
    internal static class TypeInference
    {
        /// <summary>
        /// Value and ValueChanged both use T, so C# must find one T that fits both arguments. A
        /// string Value with an EventCallback&lt;string&gt; gives TextInput&lt;string&gt;;
        /// mismatched types do not compile.
        /// </summary>
        public static void CreateTextInput_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Databases.Shared.AddEditUser
{
    internal static class TypeInference
    {
        /// <summary>
        /// T is inferred from the expression's return type. For example, () =&gt; model.Name with a
        /// string Name opens EditorWithLabelFor&lt;string&gt;. The expression is passed as the For
        /// parameter and is not evaluated here.
        /// </summary>
        public static void CreateEditorWithLabelFor_0<T>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<T>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<T>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        #line default
        #line hidden
    }
}
#pragma warning restore 1591
