/*
 * Renders the demo entry for the inline numeric editor: BuildRenderTree wraps everything in a
 * ShowcaseSection, giving it a fixed subtitle and BuildBody as the body fragment. BuildBody lays
 * out two sections, types and states, and each is a grid of swatches built by the generic
 * AddSwatch helper. Every swatch two-way binds one private field through Value and a ValueChanged
 * callback that writes the field back, so edits survive re-renders. Optional arguments to
 * AddSwatch turn on reset support or set one boolean state parameter on the editor.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases
{
    #region Using Directives

    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using TalleRex.Core.WebPortal.Components.FormControls;
    #endregion

    public class EditNumberInputShowcase : ComponentBase
    {
        #region Constants

        /// <summary>
        /// Attribute name, with no value, put on every element and markup tag emitted here so that
        /// styles scoped to this component match them.
        /// </summary>
        private const string ScopeAttribute = "b-c78adqxipz";
        /// <summary>
        /// Whitespace-only markup between neighbouring swatches; SectionSeparator does the same
        /// between the two sections.
        /// </summary>
        private const string SwatchSeparator = "\r\n\r\n                ";
        private const string SectionSeparator = "\r\n\r\n        ";
        #endregion

        #region Fields

        private int _intValue = 42;
        private decimal _decimalValue = 19.99m;

        /// <summary>
        /// Reset baseline for the IsChanged swatch: its editor starts at 150, and the reset
        /// callback sets _changedValue back to 100 whatever was typed in between.
        /// </summary>
        private int _originalValue = 100;
        private int _changedValue = 150;

        /// <summary>
        /// The three state swatches share the start value 7, so the Disabled or Readonly flag is
        /// the only difference between them.
        /// </summary>
        private int _stateEnabled = 7;
        private int _stateDisabled = 7;
        private int _stateReadonly = 7;
        #endregion

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShowcaseSection>(0);
            builder.AddComponentParameter(1, "Id", "edit-number-input");
            builder.AddComponentParameter(2, "Title", "EditNumberInput");
            builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle => subtitle.AddMarkupContent(0,
                "\r\n                Inline-editable numeric field. Shows a read-only value with an edit button;\r\n                clicking it switches to an input with confirm/cancel actions.\r\n                Supports reset to original value and disabled/read-only states.\r\n            ")));
            // BuildBody is passed as a method-group RenderFragment, so it runs when the section
            // renders its body and reads the fields at that moment.
            builder.AddComponentParameter(4, "Body", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "demo-section");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, SectionHeader("Types", "Integer, decimal (currency), and long"));
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "demo-edit-number-grid");
            builder.AddAttribute(6, ScopeAttribute);
            // Each lambda writes the edited value back into its field; TValue is inferred from the
            // field, int here and decimal for the next swatch.
            AddSwatch(builder, 7, "Integer", _intValue, v => _intValue = v);
            builder.AddMarkupContent(8, SwatchSeparator);
            AddSwatch(builder, 9, "Decimal (currency)", _decimalValue, v => _decimalValue = v);
            builder.AddMarkupContent(10, SwatchSeparator);
            // Supplying onReset makes AddSwatch also send IsChanged and OnReset to this editor.
            AddSwatch(builder, 11, "With reset (IsChanged)", _changedValue, v => _changedValue = v,
                onReset: () => _changedValue = _originalValue);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(12, SectionSeparator);

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "demo-section");
            builder.AddAttribute(15, ScopeAttribute);
            builder.AddMarkupContent(16, SectionHeader("States", "Enabled, disabled, and read-only"));
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "demo-edit-number-grid");
            builder.AddAttribute(19, ScopeAttribute);
            AddSwatch(builder, 20, "Enabled", _stateEnabled, v => _stateEnabled = v);
            builder.AddMarkupContent(21, SwatchSeparator);
            // flag is used as a parameter name, so this sets Disabled to true on the editor; the
            // read-only swatch does the same with Readonly.
            AddSwatch(builder, 22, "Disabled", _stateDisabled, v => _stateDisabled = v, flag: "Disabled");
            builder.AddMarkupContent(23, SwatchSeparator);
            AddSwatch(builder, 24, "Read-only", _stateReadonly, v => _stateReadonly = v, flag: "Readonly");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits one labelled article that holds an EditNumberInput&lt;TValue&gt;; the INumber
        /// constraint lets one helper serve both the int and decimal fields.
        /// </summary>
        private void AddSwatch<TValue>(RenderTreeBuilder builder, int sequence, string label, TValue value,
            Action<TValue> setValue, string? flag = null, Action? onReset = null) where TValue : System.Numerics.INumber<TValue>
        {
            // The region gives the helper its own sequence-number space, so the numbers 0 to 9
            // inside it repeat safely across calls, and the caller's sequence argument tells the
            // swatches apart.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "article");
            builder.AddAttribute(1, "class", "demo-swatch");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, $"<span class=\"demo-swatch-label\" {ScopeAttribute}>{label}</span>\r\n                    ");
            builder.OpenComponent<EditNumberInput<TValue>>(4);

            // IsChanged is sent as a constant true whenever a reset action is given; with this as
            // receiver, the showcase re-renders after the reset runs, so the editor receives the
            // restored value.
            if (onReset != null)
            {
                builder.AddComponentParameter(5, "IsChanged", true);
                builder.AddComponentParameter(6, "OnReset", EventCallback.Factory.Create(this, onReset));
            }

            // At most one state parameter is set per swatch; when flag is null no state parameter
            // is sent and the editor keeps its defaults.
            if (flag != null)
            {
                builder.AddComponentParameter(7, flag, true);
            }

            builder.AddComponentParameter(8, "Value", value);
            // With this as receiver, invoking ValueChanged runs setValue and then re-renders this
            // component, which sends the updated field back as Value.
            builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the section header as raw markup, with title and description inserted verbatim
        /// into the string.
        /// </summary>
        private static string SectionHeader(string title, string description)
        {
            return $"<div class=\"demo-section-header\" {ScopeAttribute}><h3 {ScopeAttribute}>{title}</h3>\r\n                <span {ScopeAttribute}>{description}</span></div>\r\n\r\n            ";
        }
        #endregion
    }
}
