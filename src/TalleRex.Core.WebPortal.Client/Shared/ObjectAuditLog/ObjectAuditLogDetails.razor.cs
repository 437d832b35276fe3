/*
 * Shows the differences between two JSON snapshots of an audited object as a table of property,
 * old value and new value. A parent supplies the snapshots through SetDetails, and until then only
 * a spinner renders. When the table asks for data, GetRows parses both snapshots and CompareTokens
 * walks them side by side, adding a row for each changed, added or removed property. Changes
 * inside a nested object are folded into one row for that object. Names and enum values are
 * localized using TObjectType's properties, and values are HTML-encoded so they can be rendered as
 * markup.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.WebPortal.Client.Shared.ObjectAuditLog;

public class ObjectAuditLogDetails<TObjectType> : ComponentBase
{
    /// <summary>
    /// One table line. Prev and Current hold HTML-encoded text that may contain &lt;br/&gt;
    /// separators, which is why the value columns render them as MarkupString, while Name is shown
    /// through the column's For expression.
    /// </summary>
    class Row
    {
        public string Name { get; set; }
        public string Prev { get; set; }
        public string Current { get; set; }
    }

    /// <summary>
    /// Null until SetDetails is called; while it is null, BuildRenderTree shows the spinner instead
    /// of the table.
    /// </summary>
    private ObjectAuditLogDetailedUi _details;
    private ISimpleTable _table = null!;
    [Parameter] public string Title { get; set; }
    
    /// <summary>
    /// Not used for Table name, but can for example be used for generalizing between multiple object-audit-log tables
    /// </summary>
    [Parameter, EditorRequired] public ObjectAuditLogObjectTypeUi ObjectType { get; set; }

    [Inject] private IObjectAuditLogController objectAuditLog { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_details == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "audit-log-details-container table-view");
        builder.OpenComponent<SimpleTable<Row>>(3);
        builder.AddComponentParameter(4, "ShowInPanel", false);
        builder.AddComponentParameter(5, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size25);
        builder.AddComponentParameter(6, "Title", Title ?? LocalizationHelper.Localize(this, "Title"));
        // GetRows runs each time the table invokes this delegate, so the rows reflect the _details
        // current at that moment.
        builder.AddComponentParameter(7, "Data", new Func<Task<Row[]>>(() => SimpleTableDataHelper.ForSimpleTable(GetRows())));
        builder.AddAttribute(8, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<Row>>(9);
            columns.AddComponentParameter(10, "Title", LocalizationHelper.Localize(this, "Property"));
            columns.AddComponentParameter(11, "Sortable", true);
            columns.AddComponentParameter(12, "Filterable", true);
            columns.AddComponentParameter(13, "For", (Expression<Func<Row, object>>)(x => x.Name));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<Row>>(14);
            columns.AddComponentParameter(15, "Title", LocalizationHelper.Localize(this, "OldValue"));
            columns.AddComponentParameter(16, "Sortable", true);
            columns.AddComponentParameter(17, "Filterable", true);
            columns.AddComponentParameter(18, "For", (Expression<Func<Row, object>>)(x => x.Prev));
            columns.AddComponentParameter(19, "Template", (RenderFragment<Row>)(context => cell =>
            {
                // The value was already encoded by LocalizeValue, so the raw markup here is only
                // the <br/> that joins nested sub-rows; a null renders as nothing.
                cell.AddContent(20, (MarkupString)(context.Prev ?? string.Empty));
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<Row>>(21);
            columns.AddComponentParameter(22, "Title", LocalizationHelper.Localize(this, "NewValue"));
            columns.AddComponentParameter(23, "Sortable", true);
            columns.AddComponentParameter(24, "Filterable", true);
            columns.AddComponentParameter(25, "For", (Expression<Func<Row, object>>)(x => x.Current));
            columns.AddComponentParameter(26, "Template", (RenderFragment<Row>)(context => cell =>
            {
                cell.AddContent(27, (MarkupString)(context.Current ?? string.Empty));
            }));
            columns.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(28, value => _table = (SimpleTable<Row>)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// On the first call _table is still null because only the spinner has rendered, so the reset
    /// is skipped; later calls reset the existing table before StateHasChanged re-renders with the
    /// new details.
    /// </summary>
    public async Task SetDetails(ObjectAuditLogDetailedUi details)
    {
        _details = details;
        if (_table != null)
            await _table.Reset();
        StateHasChanged();
    }

    private Row[] GetRows()
    {
        // A missing or empty snapshot counts as an empty object, so with no PrevContent every
        // property of Content is listed as added with an empty old value, and the reverse holds
        // for an empty Content.
        var content = string.IsNullOrEmpty(_details?.Content) ? "{}" : _details.Content;
        var prevContent = string.IsNullOrEmpty(_details?.PrevContent) ? "{}" : _details.PrevContent;

        var token = JsonConvert.DeserializeObject<JToken>(content) ?? throw new Exception("Failed to Deserialize Content");
        var prevToken = JsonConvert.DeserializeObject<JToken>(prevContent) ?? throw new Exception("Failed to Deserialize PrevContent");
        var rows = new List<Row>();

        // Only TObjectType's public properties are used, and the same array goes into nested
        // comparisons, so nested JSON names are matched against TObjectType's own property names.
        var properties = typeof(TObjectType).GetProperties();
        CompareTokens(token, prevToken, rows, properties);

        return rows.ToArray();
    }

    /// <summary>
    /// Rows come only from a pair of JSON objects; any other pair, such as two arrays, adds
    /// nothing. With parentName empty, each changed leaf becomes its own row; with parentName set,
    /// changes are gathered as "Label: value" lines and emitted at the end as one row named
    /// parentName.
    /// </summary>
    private void CompareTokens(JToken current, JToken prev, List<Row> rows, PropertyInfo[] properties, string parentName = "")
    {
        if (current.Type == JTokenType.Object && prev.Type == JTokenType.Object)
        {
            var curObj = (JObject)current;
            var prevObj = (JObject)prev;

            var subRowsCurrent = new List<string>();
            var subRowsPrev = new List<string>();

            foreach (var property in curObj.Properties())
            {
                var localized = GetPropertyName(property.Name);

                if (prevObj.TryGetValue(property.Name, out var prevProp))
                {
                    // Example: current {"Address":{"City":"B","Zip":"1"}} and prev
                    // {"Address":{"City":"A","Zip":"1"}} recurse with Address's localized name as
                    // parentName; Zip is equal and skipped, giving one row with Current "City: B"
                    // and Prev "City: A".
                    if (property.Value.Type == JTokenType.Object && prevProp.Type == JTokenType.Object)
                    {
                        CompareTokens(property.Value, prevProp, rows, properties, localized);
                    }
                    else
                    {
                        // This is the standard Property
                        var currentV = LocalizeValue(property.Name, property.Value.ToString(), properties);
                        var prevV = LocalizeValue(property.Name, prevProp.ToString(), properties);
                        // Equality is checked on the localized, encoded text, so an enum value
                        // stored once as a number and once as its member name counts as unchanged.
                        if (currentV != prevV)
                        {
                            if (string.IsNullOrEmpty(parentName))
                            {
                                rows.Add(new Row
                                {
                                    Name = localized,
                                    Current = currentV,
                                    Prev = prevV
                                });
                            }
                            else
                            {
                                subRowsCurrent.Add($"{Encode(localized)}: {currentV}");
                                subRowsPrev.Add($"{Encode(localized)}: {prevV}");
                            }
                        }
                    }
                }
                else
                {
                    // The name is absent from the previous snapshot, so it is recorded as added; a
                    // nested object here is not walked, and its whole JSON text becomes the value.
                    var currentV = LocalizeValue(property.Name, property.Value.ToString(), properties);
                    if (string.IsNullOrEmpty(parentName))
                    {
                        rows.Add(new Row
                        {
                            Name = localized,
                            Current = currentV,
                            Prev = string.Empty
                        });
                    }
                    else
                    {
                        subRowsCurrent.Add($"{Encode(localized)}: {currentV}");
                    }
                }
            }

            // Handle properties that exist in prev but not in current
            foreach (var property in prevObj.Properties())
            {
                // Names present in both snapshots were handled by the first loop, so this pass
                // only records names that were removed, with an empty new value.
                if (!curObj.TryGetValue(property.Name, out _))
                {
                    var localized = GetPropertyName(property.Name);

                    var prevValue = LocalizeValue(property.Name, property.Value.ToString(), properties);
                    if (string.IsNullOrEmpty(parentName))
                    {
                        rows.Add(new Row
                        {
                            Name = localized,
                            Current = string.Empty,
                            Prev = prevValue
                        });
                    }
                    else
                    {
                        subRowsPrev.Add($"{Encode(localized)}: {prevValue}");
                    }
                }
            }

            // if row has subrows then create a single row for it
            if (subRowsCurrent.Any() || subRowsPrev.Any())
            {
                // Appended after any rows added by deeper recursion; objects nested further down
                // get their own rows, named by their own property, instead of being merged here.
                rows.Add(new Row
                {
                    Name = parentName,
                    Current = string.Join("<br/>", subRowsCurrent),
                    Prev = string.Join("<br/>", subRowsPrev)
                });
            }

        }
    }

    private static string GetPropertyName(string propertyName)
    {
        // Colons are stripped from the label, so the only colon in a sub-row line is the ": "
        // separator that CompareTokens adds.
        return LocalizationHelper.Localize(typeof(TObjectType), propertyName).Replace(":", string.Empty, StringComparison.InvariantCultureIgnoreCase);
    }

    private static string Encode(string value)
    {
        return WebUtility.HtmlEncode(value ?? string.Empty);
    }

    private static string LocalizeValue(string propertyName, string propertyValue, PropertyInfo[] properties)
    {
        return Encode(LocalizeValueText(propertyName, propertyValue, properties));
    }

    private static string LocalizeValueText(string propertyName, string propertyValue, PropertyInfo[] properties)
    {
        // The match is exact and case-sensitive; an unmatched name, an empty value, or a property
        // that is neither an enum nor a nullable enum returns the value unchanged.
        var property = Array.Find(properties, p => p.Name.Equals(propertyName, StringComparison.InvariantCulture));
        if (property == null || string.IsNullOrEmpty(propertyValue))
            return propertyValue;

        if (property.PropertyType.IsEnum)
        {
            return LocalizeEnum(property.PropertyType, propertyValue);
        }
        else if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) && property.PropertyType.GetGenericArguments().First().IsEnum)
        {
            var x = LocalizeEnum(property.PropertyType.GetGenericArguments().First(), propertyValue);
            return x;
        }

        return propertyValue;
    }

    /// <summary>
    /// Example: for "2", the name of the member whose numeric value is 2 is localized; if no member
    /// has that value, "2" itself goes to localization, and non-numeric text is localized as given.
    /// </summary>
    private static string LocalizeEnum(Type enumType, string propertyValue)
    {
        if (int.TryParse(propertyValue, out var index))
        {
            propertyValue = Enum.GetName(enumType, index) ?? propertyValue;
        }

        return LocalizationHelper.Localize(enumType, propertyValue);
    }
}
