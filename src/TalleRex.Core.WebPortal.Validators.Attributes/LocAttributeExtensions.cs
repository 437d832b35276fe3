/*
 * Resolves localized validation text from embedded .resources files named after a type, falling
 * back to the raw key when no resource or entry is found. Member names are looked up in the
 * validated object's resources. Error messages are looked up in the object's resources first, then
 * in the attribute type's own resources.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Resources;

namespace TalleRex.Core.WebPortal.Validators.Attributes;

public static class LocAttributeExtensions
{
    /// <summary>
    /// Key used when an attribute has no ErrorMessage set, and also the final fallback text.
    /// </summary>
    public const string DefaultErrorMessage = "ErrorMessage";

    public static string LocalizeMemberName(this ValidationContext validationContext, string memberName)
    {
        return CreateResourceManager(validationContext?.ObjectType)?.GetString(memberName) ??
               memberName;
    }

    public static string LocalizeErrorMessage(this ValidationContext validationContext, Type type, string errorMessage)
    {
        ResourceManager objectResourceManager = CreateResourceManager(validationContext?.ObjectType);
        ResourceManager attributeTypeResourceManager = CreateResourceManager(type);

        if (errorMessage != null)
        {
            // Example: for LocEmailAttribute with message "Invalid", the keys tried are
            // "LocEmailAttribute.Invalid" and then "Invalid" in the object's resources, then
            // "Invalid" in the attribute's resources.
            return objectResourceManager?.GetString($"{type.Name}.{errorMessage}") ??
                   objectResourceManager?.GetString(errorMessage) ?? attributeTypeResourceManager?.GetString(errorMessage) ?? errorMessage;
        }

        return objectResourceManager?.GetString($"{type.Name}.{DefaultErrorMessage}") ??
               attributeTypeResourceManager?.GetString(DefaultErrorMessage) ?? DefaultErrorMessage;
    }

    private static ResourceManager CreateResourceManager(Type type)
    {
        if (type is null)
            return null;

        var resourceName = type.FullName + ".resources";

        // Returning null here lets callers fall through with ?. instead of getting a
        // ResourceManager whose lookups would throw MissingManifestResourceException.
        if (!type.Assembly.GetManifestResourceNames().Contains(resourceName))
        {
            return null;
        }

        return new ResourceManager(type.FullName, type.Assembly);
    }
}
