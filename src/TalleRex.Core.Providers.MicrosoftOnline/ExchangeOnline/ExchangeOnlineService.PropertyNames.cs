using System;
using System.Linq.Expressions;
using TalleRex.Providers.Base.Common.Runspace.Actions;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService
{
    /// <summary>
    /// The cmdlet parameter named like the model's property, e.g. GetPropertyName&lt;Rule&gt;(p => p.Name) gives "Name".
    /// </summary>
    private static string GetPropertyName<TModel>(Expression<Func<TModel, object>> property)
    {
        return PropertyName.Of(property);
    }
}
