using Microsoft.AspNetCore.Components;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Settings of the <see cref="DataTable"/> which may be setted but DataTable on initialization
/// </summary>
public class DataTableParameters
{
    /// <summary>
    /// Table data source
    /// </summary>
    public string DataSourceUrl { get; set; }

    /// <summary>
    /// Number of rows shown on one page of the table.
    /// </summary>
    public int PageLength
    {
        get;
        set;
    }

    /// <summary>
    /// Unique id field name of the item used for iteration of data table items
    /// </summary>
    public string IdDataField
    {
        get;
        set;
    }

    /// <summary>
    /// Name of the row field that is checked against NotSelectValue.
    /// </summary>
    public string NotSelectField
    {
        get;
        set;
    }

    /// <summary>
    /// Value of NotSelectField that is paired with that field.
    /// </summary>
    public string NotSelectValue
    {
        get;
        set;
    }

    /// <summary>
    /// Name of the css class of the table element
    /// </summary>
    public string ClassName
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates whether table will be created in the client-side or in the server-side connection
    /// </summary>
    public bool ServerSide
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates it the tools of the table may be viewing
    /// </summary>
    public bool HideTools
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if header with each column the filter button will be shown or not
    /// </summary>
    public bool ShowHeaderFilters
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if while processing the client-side data, table will be hidden from the user viewing for close time
    /// </summary>
    public bool ProcessingEnable
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if while server-side connection request is processing, table will be hide from the user viewing for close time
    /// </summary>
    public bool LoadingEnable
    {
        get;
        set;
    }

    /// <summary>
    /// Method name which is pointed on data source url for backend database connection
    /// For client-side table connection should be 'GET'
    /// For server-side table connection should be 'POST'
    /// </summary>
    public string DataSourceMethod
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates which icon will be used for 'Refresh' table button
    /// </summary>
    public string RefreshButtonIcon
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates which icon will be used for 'Search' table button
    /// </summary>
    public string SearchButtonIcon
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if user can select the rows of the table or not
    /// </summary>
    public bool SelectableRows
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates which icon will be used for the 'Selected' state of table rows
    /// </summary>
    public string SelectedRowIcon
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates which icon will be used for the 'Unselected' state of table rows
    /// </summary>
    public string UnselectedRowIcon
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates which icon will be used for the 'Exists Selected rows' button of table
    /// </summary>
    public string ExistsSelectedRowsIcon
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if user can add new row in the table
    /// </summary>
    public bool AddRowEnabled
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if user can delete the data table rows
    /// </summary>
    public bool DeleteRowEnabled
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if user can edit the data table rows
    /// </summary>
    public bool EditRowEnabled
    {
        get;
        set;
    }

    /// <summary>
    /// Indicates if empty label for the data table will be shown or not
    /// </summary>
    public bool DisplayEmptyTableLabel
    {
        get;
        set;
    }

    /// <summary>
    /// Count of asynchronous requests number per time
    /// </summary>
    public int AsyncRequestsNumberPerTime
    {
        // Upper bound of asynchronous content requests issued at the same time.
        get;
        set;
    }

    /// <summary>
    /// The sets of the strings values where the key is locale identifier of the Language culture
    /// and value is a sets of the term where the key is a const term identifier in the Language string resource file
    /// and the value is a locaized representation of the key term
    /// </summary>
    public Dictionary<string, string> Localizations
    {
        // Flat map of term to text, so only one culture is held per instance, despite the
        // per-locale description above.
        get;
        set;
    }

    /// <summary>
    /// Indicates if the tools bar of the table should has a thin view or not
    /// </summary>
    public bool ThinToolsPanel
    {
        get;
        set;
    }
}
