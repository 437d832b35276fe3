using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Contains data model of the content row <typeparamref name="TInput"/> and <typeparamref name="TContent"/>
/// </summary>
/// <typeparam name="TInput">Type of the main row model.
/// Each row of the table will be represented with model of this type</typeparam>
/// <typeparam name="TContent">Type of the async callback element model.
/// Each of the component'll rendered by this data table which will be rendered asynchronously
/// before the sending it to the client-side will be represented with the model of this type</typeparam>
public class GetAsyncContentCallbackArgs<TInput, TContent>
{
    /// <summary>
    /// Row model in serialized form, matching what is sent for server rendering.
    /// </summary>
    public string ModelJson { get; set; }   

    /// <summary>
    /// Markup returned for the asynchronous content.
    /// </summary>
    public string ResultContent { get; set; }

    public TInput Model { get; set; }

    public TContent AsyncContentModel { get; set; }
}
