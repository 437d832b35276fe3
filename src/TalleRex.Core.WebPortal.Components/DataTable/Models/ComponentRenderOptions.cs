/*
 * ContentRenderService posts this as JSON: assembly-qualified component and model type names, plus
 * the model's JSON.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

public class ComponentRenderOptions
{
    public string ComponentType { get; set; }
    public string ModelType { get; set; }
    public Dictionary<string, string> Parameters { get; set; }
}
