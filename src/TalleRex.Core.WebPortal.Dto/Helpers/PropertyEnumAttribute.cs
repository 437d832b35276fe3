/*
 * Generic attribute that attaches one enum value to a property; AllowMultiple is false, so a
 * property holds at most one, and Enum is fixed by the constructor.
 */
namespace TalleRex.Core.WebPortal.Dto.Helpers;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class PropertyEnumAttribute<TEnum> : Attribute
    where TEnum : Enum
{
    public PropertyEnumAttribute(TEnum @enum)
    {
        Enum = @enum;
    }

    public TEnum Enum { get; }
}
