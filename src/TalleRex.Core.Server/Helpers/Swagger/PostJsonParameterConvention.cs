using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace TalleRex.Core.Server.Helpers.Swagger;

/// <summary>
/// Every action parameter is read by PostJsonModelBinder from the posted JSON. Marked as a custom source,
/// the API explorer takes each one whole instead of walking its model's properties as query values, a walk
/// that doesn't end on the deep Microsoft Online models.
/// </summary>
public class PostJsonParameterConvention : IParameterModelConvention
{
    public void Apply(ParameterModel parameter)
    {
        parameter.BindingInfo ??= new BindingInfo { BindingSource = BindingSource.Custom };
    }
}
