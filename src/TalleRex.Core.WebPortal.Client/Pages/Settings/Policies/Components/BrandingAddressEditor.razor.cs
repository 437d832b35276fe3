/*
 * Renders a branding address as a read-only preview followed by a grid of labelled text inputs,
 * both driven by the one Model parameter. The preview passes each Model field through
 * ReplaceIfNeed, so a null or empty field shows its #Name# token instead. Each input's
 * ValueChanged callback assigns the new text straight onto the matching Model property. Because
 * that callback's receiver is this component, Blazor re-renders it afterwards and the preview
 * shows the change. The TypeInference helpers open the EditorWithLabelFor and TextInput components
 * and let C# infer their generic type, string here, from the arguments.
 */
#nullable disable
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components
{
    /// <summary>
    /// Holds no state apart from the Model parameter, so everything shown is read from Model on
    /// every render and edits live only in the Model object the parent passed in.
    /// </summary>
    public class BrandingAddressEditor : Microsoft.AspNetCore.Components.ComponentBase
    {
        #region Fields

        /// <summary>
        /// Literal tokens shown in the preview when the matching Model field is null or empty; they
        /// are display text only and nothing here replaces them later. There are nine tokens for
        /// nine fields, and each is used by exactly one preview line in BuildRenderTree.
        /// </summary>
        private const string PLACEHOLDER_COMPANY_NAME = "#CompanyName#";
        private const string PLACEHOLDER_ADDRESS_1 = "#Address1#";
        private const string PLACEHOLDER_ADDRESS_2 = "#Address2#";
        private const string PLACEHOLDER_CITY = "#City#";
        private const string PLACEHOLDER_STATE = "#State#";
        private const string PLACEHOLDER_ZIPCODE = "#Zipcode#";
        private const string PLACEHOLDER_COUNTRY = "#Country#";
        private const string PLACEHOLDER_PHONE = "#Phone#";
        private const string PLACEHOLDER_FAX = "#Fax#";

        #endregion

        #region Methods

        /// <summary>
        /// Picks the field value when it has any characters and the token otherwise.
        /// ReplaceIfNeed("#City#", null) and ReplaceIfNeed("#City#", "") both give "#City#", while
        /// ReplaceIfNeed("#City#", "Leeds") gives "Leeds". A whitespace-only value such as "  " is
        /// not empty, so it is shown as is and that part of the preview looks blank instead of
        /// showing the token. The token comes first and the value second.
        /// </summary>
        private string ReplaceIfNeed(string oldValue, string newValue)
        {
            if (!string.IsNullOrEmpty(newValue)) return newValue;
            return oldValue;
        }
        /// <summary>
        /// Builds the preview FormGroup first and then the editor row div as its sibling. The
        /// integer given to each builder call is a sequence number that Blazor's diff uses to match
        /// frames between renders. Each must stay a fixed literal tied to its position, so a newly
        /// inserted frame needs its own unused number; these numbers are never computed.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(0);
            // The address element lives inside the FormGroup's ChildContent fragment, so it is
            // built when FormGroup renders that fragment and reads Model at that moment.
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(2, "address");
                __builder2.OpenElement(3, "strong");
                // Model?. yields null when no Model has been supplied, and ReplaceIfNeed turns
                // that null into the token, so the preview alone copes with a null Model; the
                // editor row below does not.
                __builder2.AddContent(4, ReplaceIfNeed(PLACEHOLDER_COMPANY_NAME, Model?.CompanyName));
                __builder2.CloseElement();
                // AddMarkupContent writes raw HTML, which is how the <br> line breaks get in.
                // AddContent encodes its text, so markup typed into a field appears literally in
                // the preview instead of being interpreted.
                __builder2.AddMarkupContent(5, "\r\n        <br>\r\n        ");
                __builder2.AddContent(6, ReplaceIfNeed(PLACEHOLDER_ADDRESS_1, Model?.Address1));
                __builder2.AddMarkupContent(7, "\r\n        <br>\r\n        ");
                __builder2.AddContent(8, ReplaceIfNeed(PLACEHOLDER_ADDRESS_2, Model?.Address2));
                __builder2.AddMarkupContent(9, "\r\n        <br>\r\n        ");
                // City, state and zip share one line separated by single spaces, then a comma
                // before the country. With all four empty the line reads "#City# #State#
                // #Zipcode#, #Country#", and with values it reads like "Leeds WY LS1, UK". The
                // spaces and the comma are fixed text, printed whatever the fields hold.
                __builder2.AddContent(10, ReplaceIfNeed(PLACEHOLDER_CITY, Model?.City));
                __builder2.AddContent(11, " ");
                __builder2.AddContent(12, ReplaceIfNeed(PLACEHOLDER_STATE, Model?.State));
                __builder2.AddContent(13, " ");
                __builder2.AddContent(14, ReplaceIfNeed(PLACEHOLDER_ZIPCODE, Model?.Zip));
                __builder2.AddContent(15, ", ");
                __builder2.AddContent(16, ReplaceIfNeed(PLACEHOLDER_COUNTRY, Model?.Country));
                __builder2.AddMarkupContent(17, "\r\n        <br>\r\n        ");
                // The P: and F: labels are fixed markup, so they appear even when the phone or fax
                // is empty, followed by that field's token.
                __builder2.AddMarkupContent(18, "<abbr title=\'Phone\'>P:</abbr> ");
                __builder2.AddContent(19, ReplaceIfNeed(PLACEHOLDER_PHONE, Model?.Phone));
                __builder2.AddMarkupContent(20, "\r\n        <br>\r\n        ");
                __builder2.AddMarkupContent(21, "<abbr title=\'Fax\'>F:</abbr> ");
                __builder2.AddContent(22, ReplaceIfNeed(PLACEHOLDER_FAX, Model?.Fax));
                __builder2.CloseElement();
            }
            ));
            // Closes the FormGroup so that the editor row is its sibling and not part of the
            // preview group.
            __builder.CloseComponent();
            __builder.AddMarkupContent(23, "\r\n\r\n");
            // The row holds nine editors, each with class col-md-4, a third of a twelve-column
            // row, so they fall into three lines of three on medium and wider screens.
            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "class", "row");
            // For receives the lambda as an Expression<Func<string>> instead of its value, so
            // EditorWithLabelFor gets the member access Model.CompanyName itself and not only the
            // current text.
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_0(__builder, 26, 27, () => Model.CompanyName, 28, "col-md-4", 29, (__builder2) => {
                // Value and ValueChanged together form a two-way binding: TextInput shows
                // Model.CompanyName, and when it raises ValueChanged the setter lambda writes the
                // new string onto Model. The trailing Model.CompanyName argument only fixes the
                // callback's type as string. Model is read here with no null check, so a null
                // Model throws during render, and the parent must supply Model before this
                // component first renders.
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_1(__builder2, 30, 31, Model.CompanyName, 32, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.CompanyName = __value, Model.CompanyName)));
            }
            );
            __builder.AddMarkupContent(33, "\r\n\r\n    ");
            // Address1 and Address2 get separate editors, matching the two separate preview lines
            // above.
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_2(__builder, 34, 35, () => Model.Address1, 36, "col-md-4", 37, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_3(__builder2, 38, 39, Model.Address1, 40, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Address1 = __value, Model.Address1)));
            }
            );
            __builder.AddMarkupContent(41, "\r\n\r\n    ");
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_4(__builder, 42, 43, () => Model.Address2, 44, "col-md-4", 45, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_5(__builder2, 46, 47, Model.Address2, 48, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Address2 = __value, Model.Address2)));
            }
            );
            __builder.AddMarkupContent(49, "\r\n\r\n    ");
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_6(__builder, 50, 51, () => Model.City, 52, "col-md-4", 53, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_7(__builder2, 54, 55, Model.City, 56, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.City = __value, Model.City)));
            }
            );
            __builder.AddMarkupContent(57, "\r\n\r\n    ");
            // Country is placed before State and Zip here, while in the preview it comes last. The
            // order of these calls alone sets the row layout, so moving a field's block moves its
            // editor, and its sequence numbers go with it.
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_8(__builder, 58, 59, () => Model.Country, 60, "col-md-4", 61, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_9(__builder2, 62, 63, Model.Country, 64, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Country = __value, Model.Country)));
            }
            );
            __builder.AddMarkupContent(65, "\r\n\r\n    ");
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_10(__builder, 66, 67, () => Model.State, 68, "col-md-4", 69, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_11(__builder2, 70, 71, Model.State, 72, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.State = __value, Model.State)));
            }
            );
            __builder.AddMarkupContent(73, "\r\n    ");
            // Binds Model.Zip, whose preview token is #Zipcode#; the property name and the token
            // name differ.
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_12(__builder, 74, 75, () => Model.Zip, 76, "col-md-4", 77, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_13(__builder2, 78, 79, Model.Zip, 80, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Zip = __value, Model.Zip)));
            }
            );
            __builder.AddMarkupContent(81, "\r\n\r\n    ");
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_14(__builder, 82, 83, () => Model.Phone, 84, "col-md-4", 85, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_15(__builder2, 86, 87, Model.Phone, 88, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Phone = __value, Model.Phone)));
            }
            );
            __builder.AddMarkupContent(89, "\r\n\r\n    ");
            // Fax is the ninth and last editor in the row.
            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateEditorWithLabelFor_16(__builder, 90, 91, () => Model.Fax, 92, "col-md-4", 93, (__builder2) => {
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor.TypeInference.CreateTextInput_17(__builder2, 94, 95, Model.Fax, 96, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.Fax = __value, Model.Fax)));
            }
            );
            // Closes the row div; every OpenElement and OpenComponent needs exactly one matching
            // close, in nesting order, for the tree to be well formed.
            __builder.CloseElement();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Supplied by the parent. The inputs change this object's properties in place and the
        /// component has no ModelChanged callback, so the parent sees edits only through the shared
        /// reference it passed in; if it passes a copy, the edits go to the copy.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.ParameterAttribute] public TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.BrandingAddressUi Model { get; set; }
        #endregion
    }
}

namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components.BrandingAddressEditor
{
    /// <summary>
    /// Holds nine EditorWithLabelFor helpers and nine TextInput helpers, one pair per field,
    /// identical except for the sequence numbers their callers pass. Because each helper is
    /// generic, C# infers TValue from the For expression or the Value argument, string in every
    /// call here, so the component type is never named by hand.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Opens EditorWithLabelFor&lt;TValue&gt; at seq and attaches For, Class and ChildContent
        /// at the three numbers that follow. The caller's fragment, here one TextInput, becomes the
        /// editor's ChildContent.
        /// </summary>
        public static void CreateEditorWithLabelFor_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Opens TextInput&lt;TValue&gt; with Value and ValueChanged. Both share TValue, so the
        /// value and its callback must agree in type, and the caller's EventCallback&lt;string&gt;
        /// makes them agree.
        /// </summary>
        public static void CreateTextInput_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_4<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_5<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_6<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Serves the City field. Odd-numbered helpers open TextInputs and even-numbered ones open
        /// EditorWithLabelFor, with each pair numbered in the order its field appears in the row.
        /// </summary>
        public static void CreateTextInput_7<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_8<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_9<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_10<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_11<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_12<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_13<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_14<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_15<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_16<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, System.String __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "Class", __arg1);
        __builder.AddAttribute(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Used only by the Fax field, the last pair; each helper here has exactly one caller.
        /// </summary>
        public static void CreateTextInput_17<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
