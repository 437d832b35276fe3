using System;
using System.Linq.Expressions;
using System.Resources;

namespace TalleRex.Core.WebPortal.Components.FormGroups
{
    /// <summary>
    /// Class helping the editors get display names based on resources.
    /// </summary>
    public static class EditorHelper
    {
        public static string GetDisplayName<T>(this Expression<Func<T>> @for)
        {
            if (@for == null)
            {
                return string.Empty;
            }

            // The cast assumes the lambda body is a member access such as () => Model.Name; any
            // other body throws InvalidCastException.
            var memberExpression = (MemberExpression)@for.Body;
            var propertyName     = memberExpression.Member.Name;
            var resourceType     = memberExpression.Member.DeclaringType;
            
            // Check if resourceType or resourceType.FullName is null before proceeding
            if (resourceType?.FullName == null)
            {
                return propertyName; // Fallback to property name if resource information is unavailable
            }

            // The resource base name is the full name of the type that declares the member, so
            // only properties declared on a resource-backed type get a translated label; otherwise
            // the property name is shown.
            var resourceManager = new ResourceManager(resourceType.FullName, resourceType.Assembly);
            try
            {
                return resourceManager.GetString(propertyName) ?? propertyName; // return the resource or property name if null
            }
            catch (MissingManifestResourceException)
            {
                return propertyName;
            }
        }
    }
}
