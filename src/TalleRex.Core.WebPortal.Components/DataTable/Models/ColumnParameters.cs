using Microsoft.AspNetCore.Components;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;
public class ColumnParameters
{
    /// <summary>
    /// The displayed header name of the column of the table.
    /// If header is not set, then it will be binded together with name of the header column of avilable language culture
    /// which may be set in the localizations dictionary with the <see cref="HeaderColumn.ModelProperty"/> key
    /// </summary>
    public string Header
    {
        get;
        set;
    }

    /// <summary>
    /// Name of the main model's property
    /// for which the column is created
    /// </summary>
    public string ModelProperty { get; set; }

    /// <summary>
    /// Indicates if the element of the column can be sorted
    /// </summary>
    public bool Sortable
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if the element of the table can be found with this column
    /// </summary>
    public bool Searchable
    {
        get;
        set;
    }

    /// <summary>
    /// Name of the column's css class
    /// </summary>
    public string ClassName
    {
        get;
        set;
    }

    /// <summary>
    /// Type of the column editing form control
    /// </summary>
    public string Type
    {
        get;
        set;
    }

    /// <summary>
    /// Message of the column element's hover
    /// </summary>
    public string HoverMsg
    {
        get;
        set;
    }

    /// <summary>
    /// Pattern of the column type 'text' for validation of the entering values
    /// </summary>
    public string Pattern
    {
        get;
        set;
    }

    /// <summary>
    /// Message error which is shown when validation error of the entering values of the
    /// column type 'text' on the regex of the <see cref="Pattern"/>
    /// </summary>
    public string Msg
    {
        get;
        set;
    }

    /// <summary>
    /// Maximally available symbols for the defined table column type 'text'
    /// </summary>
    public int MaxLength
    {
        get;
        set;
    }

    /// <summary>
    /// Fixed set of values offered for the column; an empty or null array means no options are
    /// given.
    /// </summary>
    public string[] Options
    { get; set; }

    /// <summary>
    /// Value of the column will be validated on it's uniquess in it's table
    /// </summary>
    public bool Unique
    {
        get;
        set;
    }

    /// <summary>
    /// Validation message of the column's value if it's found as not unique in the database
    /// </summary>
    public string UniqueMsg
    {
        get;
        set;
    }

    /// <summary>
    /// Enum vlaues for enumerable property <see cref="FilterType"/> and <see cref="SortType"/> if the second columnType is Enum.
    /// Values of these enums will be calculated in the constructor of the <see cref="DataTable"/>
    /// </summary>
    public IDictionary<string, FormEnum> ColumnEnumValues
    {
        get;
        set;
    }

    /// <summary>
    /// Type of columns value settings when it will be filtering or when filter entering form will be created.
    /// Available types are <see cref="ColumnFilterType"/> in string representation
    /// </summary>
    public string FilterType
    {
        get;
        set;
    }

    /// <summary>
    /// Value for <see cref="FilterType"/> filter setting
    /// </summary>
    public string FilterValue
    {
        get;
        set;
    }

    /// <summary>
    /// Type of columns value settings when it will be sorting.
    /// Available types are <see cref="ColumnSortType"/> in string representation
    /// </summary>
    public string SortType
    {
        get;
        set;
    }

    /// <summary>
    /// Value for <see cref="ColumnFilterType"/> default setting
    /// </summary>
    public string DefaultValue
    { get; set; }

    /// <summary>
    /// Value of the width
    /// </summary>
    public string Width { get; set; }

    /// <summary>
    /// Marks a column whose asynchronous content is requested when the table begins loading.
    /// </summary>
    public bool AsyncContentOnBegin { get; set; }
}
