using System.ComponentModel.DataAnnotations;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;
using TalleRex.Core.WebDavPortal.Validators.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Server.Filters;

/// <summary>
/// Validates every action argument by its data annotations and its registered FluentValidation validator (all rule
/// sets) before the action runs; on failures the action is skipped and a 400 with a BadRequest body (errors grouped by
/// property, RefId of the audit record) is returned.
/// </summary>
public class ApiValidationFilter : IAsyncActionFilter
{
	private readonly IFluentValidatorFactory _validatorFactory;

	public ApiValidationFilter(IFluentValidatorFactory validatorFactory)
	{
		_validatorFactory = validatorFactory;
	}

	public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next)
	{
		var failures = new List<ValidationFailure>();
		foreach (object? argument in context.ActionArguments.Values)
		{
			if (argument != null)
			{
				failures.AddRange(ValidateDataAnnotations(argument));
				failures.AddRange(await ValidateFluent(argument));
			}
		}

		if (failures.Count == 0)
		{
			await next();
			return;
		}

		var response = new BadRequest
		{
			Title = "One or more validation errors occurred.",
			Errors = failures.GroupBy(x => x.PropertyName).ToDictionary(x => x.Key, x => x.Select(y => y.ErrorMessage).ToArray())
		};
		response.RefId = AuditLogHelper.WriteAuditLogError(response.ToString());
		context.Result = new ObjectResult(response) { StatusCode = 400 };
	}

	private async Task<IEnumerable<ValidationFailure>> ValidateFluent(object value)
	{
		IValidator? validator = _validatorFactory.GetValidatorFor(value.GetType());
		if (validator == null)
		{
			return [];
		}

		var result = await validator.ValidateAsync(ValidationContext<object>.CreateWithOptions(value, o => o.IncludeAllRuleSets()));
		return result.Errors ?? [];
	}

	private static IEnumerable<ValidationFailure> ValidateDataAnnotations(object value)
	{
		var results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
		Validator.TryValidateObject(value, new ValidationContext(value), results, true);
		return from result in results
			from member in result.MemberNames
			select new ValidationFailure(member, result.ErrorMessage);
	}
}
