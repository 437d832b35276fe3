/*
 * Validates every non-null action argument before the action runs, first with DataAnnotations
 * attributes and then with any FluentValidation validator the factory returns for its runtime
 * type. Failures from all arguments are pooled. With none, the action proceeds; otherwise it is
 * skipped, and a 400 response groups the messages by property name and carries an audit reference
 * id.
 */
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Validators.DependencyInjection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace TalleRex.Core.WebPortal.Server.Filters;

public class ApiValidationFilter : IAsyncActionFilter
{
	private readonly IFluentValidatorFactory _validatorFactory;

	private readonly IProxyProvider _proxies;

	public ApiValidationFilter(IFluentValidatorFactory validatorFactory, IProxyProvider proxies)
	{
		_validatorFactory = validatorFactory;
		_proxies = proxies;
	}

	public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
	{
		if (!context.ActionArguments.Any())
		{
			await next();
			return;
		}
		List<ValidationFailure> validationFailures = new List<ValidationFailure>();
		foreach (object item in context.ActionArguments.Select((KeyValuePair<string, object> x) => x.Value))
		{
			if (item != null)
			{
				validationFailures.AddRange(ValidateDataAnnotations(item));
				validationFailures.AddRange(await ValidateFluent(item));
			}
		}
		if (!validationFailures.Any())
		{
			await next();
			return;
		}
		BadRequest responseModel = GetResponseModel(validationFailures);
		responseModel.RefId = _proxies.WriteAuditLogError(responseModel.ToString());
		context.Result = new ObjectResult(responseModel)
		{
			StatusCode = 400,
		};
	}

	private async Task<IEnumerable<ValidationFailure>> ValidateFluent(object value)
	{
		IValidator validatorInstance = _validatorFactory.GetValidatorFor(value.GetType());
		if (validatorInstance == null)
		{
			return Enumerable.Empty<ValidationFailure>();
		}
		// IncludeAllRuleSets runs every rule set on the validator, not only the default rules.
		return (await validatorInstance.ValidateAsync(ValidationContext<object>.CreateWithOptions(value, delegate(ValidationStrategy<object> strategy)
		{
			strategy.IncludeAllRuleSets();
		}))).Errors ?? Enumerable.Empty<ValidationFailure>();
	}

	private static IEnumerable<ValidationFailure> ValidateDataAnnotations(object value)
	{
		ValidationContext context = new ValidationContext(value);
		List<System.ComponentModel.DataAnnotations.ValidationResult> validationResults = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
		// Passing true checks every property attribute, not only Required ones; the bool result is
		// ignored because the collected results carry the outcome.
		Validator.TryValidateObject(value, context, validationResults, true);
		// A result with two member names becomes two failures with the same message, and one with
		// no member names yields none.
		return from o in validationResults
			from member in o.MemberNames
			select new ValidationFailure(member, o.ErrorMessage);
	}

	private static BadRequest GetResponseModel(IEnumerable<ValidationFailure> validationFailures)
	{
		// Failures are keyed by property, so two failures on Email become one Email entry holding
		// both messages in order.
		return new BadRequest
		{
			Title = "One or more validation errors occurred.",
			Errors = validationFailures.GroupBy((ValidationFailure x) => x.PropertyName).ToDictionary((IGrouping<string, ValidationFailure> x) => x.Key, (IGrouping<string, ValidationFailure> x) => (from y in x
				select y.ErrorMessage).ToArray())
		};
	}
}
