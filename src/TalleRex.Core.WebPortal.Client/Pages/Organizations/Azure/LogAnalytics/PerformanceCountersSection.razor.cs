/*
 * Blazor component that edits a performance-counter configuration: a sampling frequency, four
 * standard counter checkboxes and a custom counter list typed as lines of text. The frequency and
 * standard flags are written straight into the bound model as the user edits them. The custom text
 * stays in a private field until the parent calls PopulateModel, which parses it into the model.
 * Choosing custom counters clears every standard flag and disables the standard checkboxes, so the
 * two modes exclude each other. The markup is built by hand as a CollapsedPanel with a header
 * fragment and a body fragment.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

public class PerformanceCountersSection : ComponentBase
{
    /// <summary>
    /// Used when the model's frequency is 0, which InitializeFromModel treats as unset.
    /// </summary>
    private const int DefaultFrequencyInSeconds = 60;

    /// <summary>
    /// Holds the instance last loaded into local state, so the component can tell a new model from
    /// a re-render that passes the same object.
    /// </summary>
    private PerformanceCountersUi? _lastPerformanceCounters;
    /// <summary>
    /// Raw textarea text joined by Environment.NewLine; it reaches the model only through
    /// PopulateModel.
    /// </summary>
    private string _customData = string.Empty;
    private bool _customChecked;

    [Parameter]
    public PerformanceCountersUi PerformanceCounters { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    protected override void OnParametersSet()
    {
        if (PerformanceCounters == null)
        {
            PerformanceCounters = new PerformanceCountersUi();
        }
        // A new instance reloads local state, while the same instance keeps in-progress custom
        // text and the checkbox state. A null parameter is replaced by a fresh object above, which
        // never matches the stored reference and so is always initialized.
        if (!ReferenceEquals(_lastPerformanceCounters, PerformanceCounters))
        {
            _lastPerformanceCounters = PerformanceCounters;
            InitializeFromModel(PerformanceCounters);
        }
        base.OnParametersSet();
    }

    /// <summary>
    /// Returns the bound instance itself, mutated, so the caller sees the same object it passed in.
    /// Example: with custom checked and text "A\r\n\r\n B ", Custom becomes ["A", "B"].
    /// </summary>
    public PerformanceCountersUi PopulateModel()
    {
        if (PerformanceCounters == null)
        {
            return new PerformanceCountersUi();
        }
        if (_customChecked)
        {
            PerformanceCounters.Custom = ParseCustomLines(_customData);
            // Standard flags are cleared again on save, so a saved custom configuration never
            // carries standard counters.
            ClearStandardCounters();
        }
        else
        {
            PerformanceCounters.Custom = Array.Empty<string>();
        }
        return PerformanceCounters;
    }

    private void InitializeFromModel(PerformanceCountersUi model)
    {
        // This writes the default back into the parent's model object, not into a copy.
        if (model.SamplingFrequencyInSeconds == 0)
        {
            model.SamplingFrequencyInSeconds = DefaultFrequencyInSeconds;
        }

        // Null, empty and whitespace-only entries are dropped and the rest are trimmed. Example:
        // [" A ", " ", "B"] gives ["A", "B"], turns custom mode on and sets the text to "A",
        // newline, "B".
        var custom = (model.Custom ?? Array.Empty<string>())
            .Where(value => !string.IsNullOrWhiteSpace(value))
            .Select(value => value.Trim())
            .ToArray();

        _customChecked = custom.Length > 0;
        _customData = string.Join(Environment.NewLine, custom);

        // A model that already has custom counters loses any standard flags here, which keeps the
        // two modes exclusive.
        if (_customChecked)
        {
            ClearStandardCounters();
        }
    }

    /// <summary>
    /// Checking custom clears the standard flags at once, and unchecking it later does not restore
    /// them. Unchecking throws away the typed text and the model's custom list, so checking it
    /// again starts from an empty editor.
    /// </summary>
    private void OnCustomSelectionChanged(bool selected)
    {
        _customChecked = selected;
        if (selected)
        {
            ClearStandardCounters();
        }
        else
        {
            _customData = string.Empty;
            if (PerformanceCounters != null)
            {
                PerformanceCounters.Custom = Array.Empty<string>();
            }
        }
    }

    /// <summary>
    /// Also clears the system and process flags, which have no checkbox in this section.
    /// </summary>
    private void ClearStandardCounters()
    {
        if (PerformanceCounters == null)
        {
            return;
        }
        PerformanceCounters.IncludeCpuData = false;
        PerformanceCounters.IncludeMemoryData = false;
        PerformanceCounters.IncludeDiskData = false;
        PerformanceCounters.IncludeNetworkData = false;
        PerformanceCounters.IncludeSystemData = false;
        PerformanceCounters.IncludeProcessData = false;
    }

    private static string[] ParseCustomLines(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return Array.Empty<string>();
        }
        // Handles CRLF, CR and LF line endings. Entries are trimmed before empty entries are
        // removed, so whitespace-only lines are dropped too.
        return value.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    /// <summary>
    /// Looks up a localized string by key for this component.
    /// </summary>
    private string Text(string key)
    {
        return LocalizationHelper.Localize(this, key, null);
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the diff engine can match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "performance-counters-section");
        builder.OpenComponent<CollapsedPanel>(2);
        builder.AddComponentParameter(3, "Class", "monitor-config-panel");
        builder.AddComponentParameter(4, "BodyClass", "monitor-config-body");
        builder.AddComponentParameter(5, "Bordered", false);
        builder.AddComponentParameter(6, "Header", (RenderFragment)BuildHeader);
        builder.AddComponentParameter(7, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "monitor-config-heading");
        builder.AddMarkupContent(2, "<i class=\"brilalin-statistic\" aria-hidden=\"true\"></i>");
        builder.OpenElement(3, "span");
        builder.AddContent(4, Text("Title"));
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        if (PerformanceCounters == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "monitor-config-content");

        builder.OpenComponent<EditorWithLabelFor<int>>(2);
        // Gives the label wrapper an expression that points at the bound frequency property.
        builder.AddComponentParameter(3, "For", (Expression<Func<int>>)(() => PerformanceCounters.SamplingFrequencyInSeconds));
        builder.AddComponentParameter(4, "ForAttr", "azure-monitor-sampling-frequency");
        builder.AddComponentParameter(5, "Class", "pc-frequency-field");
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildFrequencyInput);
        builder.CloseComponent();

        builder.OpenElement(7, "div");
        // Appending null adds nothing, so an inactive card gets the class string
        // "monitor-source-card " with a trailing space.
        builder.AddAttribute(8, "class", "monitor-source-card " + (_customChecked ? "is-disabled" : null));
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "monitor-source-card-title");
        builder.AddContent(11, Text("Standard.Title"));
        builder.CloseElement();
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "monitor-source-card-description");
        builder.AddContent(14, Text("Standard.Description"));
        builder.CloseElement();
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "pc-options-grid");
        // The setter lambdas write directly into the model, so a checkbox change needs no save
        // step.
        AddStandardCheckBox(builder, 17, "Checkbox.CPU", PerformanceCounters.IncludeCpuData, value => PerformanceCounters.IncludeCpuData = value);
        AddStandardCheckBox(builder, 18, "Checkbox.Memory", PerformanceCounters.IncludeMemoryData, value => PerformanceCounters.IncludeMemoryData = value);
        AddStandardCheckBox(builder, 19, "Checkbox.Disk", PerformanceCounters.IncludeDiskData, value => PerformanceCounters.IncludeDiskData = value);
        AddStandardCheckBox(builder, 20, "Checkbox.Network", PerformanceCounters.IncludeNetworkData, value => PerformanceCounters.IncludeNetworkData = value);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "monitor-custom-card " + (_customChecked ? "is-active" : null));
        builder.OpenComponent<CheckBox>(23);
        builder.AddComponentParameter(24, "Checked", _customChecked);
        builder.AddComponentParameter(25, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnCustomSelectionChanged));
        builder.AddComponentParameter(26, "Label", Text("Custom.Title"));
        // The custom checkbox follows only the section-wide Disabled flag. It stays usable in both
        // modes so the user can switch between them.
        builder.AddComponentParameter(27, "Disabled", Disabled);
        builder.CloseComponent();
        builder.OpenElement(28, "p");
        builder.AddContent(29, Text("Custom.Description"));
        builder.CloseElement();
        // The textarea exists only in custom mode, so unchecking removes it from the tree along
        // with its text.
        if (_customChecked)
        {
            builder.OpenComponent<EditorWithLabel>(30);
            builder.AddComponentParameter(31, "Label", Text("Label.Custom"));
            builder.AddComponentParameter(32, "ForAttr", "azure-monitor-custom-counters");
            builder.AddComponentParameter(33, "Class", "monitor-custom-editor");
            builder.AddComponentParameter(34, "ChildContent", (RenderFragment)BuildCustomInput);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private void BuildFrequencyInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<NumberInput<int>>(0);
        builder.AddComponentParameter(1, "id", "azure-monitor-sampling-frequency");
        builder.AddComponentParameter(2, "Disabled", Disabled);
        builder.AddComponentParameter(3, "Value", PerformanceCounters.SamplingFrequencyInSeconds);
        // Each change goes straight into the model, including 0 or negative values, because
        // nothing here validates the input.
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) =>
        {
            PerformanceCounters.SamplingFrequencyInSeconds = value;
        }));
        builder.CloseComponent();
    }

    private void BuildCustomInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextAreaInput>(0);
        builder.AddComponentParameter(1, "id", "azure-monitor-custom-counters");
        builder.AddComponentParameter(2, "Rows", (int?)5);
        builder.AddComponentParameter(3, "Disabled", Disabled);
        builder.AddComponentParameter(4, "Placeholder", Text("Custom.Placeholder"));
        builder.AddComponentParameter(5, "Value", _customData);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
        {
            // Only local state changes here. The model's Custom list stays stale until
            // PopulateModel runs.
            _customData = value;
        }));
        builder.CloseComponent();
    }

    private void AddStandardCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue)
    {
        // The region gives each checkbox its own sequence scope, so the inner numbers 0–4 can
        // repeat across the four calls without clashing.
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBox>(0);
        builder.AddComponentParameter(1, "Label", Text(labelKey));
        // Standard boxes are locked while custom mode is active or when the whole section is
        // disabled.
        builder.AddComponentParameter(2, "Disabled", _customChecked || Disabled);
        builder.AddComponentParameter(3, "Checked", value);
        builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
