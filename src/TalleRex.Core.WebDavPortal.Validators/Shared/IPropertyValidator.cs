namespace TalleRex.Core.WebDavPortal.Validators.Shared;

/// <summary>
/// Marks a validator of a single value (such as a password string) that other validators use
/// through SetValidator; AddValidators registers it by its own type only, not as IValidator of its
/// value type.
/// </summary>
public interface IPropertyValidator
{
}
