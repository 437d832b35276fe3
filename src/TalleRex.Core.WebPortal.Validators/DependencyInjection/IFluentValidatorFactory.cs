/*
 * Resolves a non-generic FluentValidation validator for a runtime type.
 */
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.DependencyInjection;

public interface IFluentValidatorFactory
{
	IValidator GetValidatorFor(Type type);
}
