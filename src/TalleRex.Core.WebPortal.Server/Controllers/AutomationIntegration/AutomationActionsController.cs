/*
 * Accepts automation requests to create, update or disable organization users and forwards each
 * one to the automation actions proxy. It also answers two read-only lookups for the Create User
 * flow (required fields and auto-approve) through the organizations proxy. The three user actions
 * end in HandleResult, which turns the proxy's Result into a wrapped HTTP response and logs the
 * outcome together with the caller's token claims. The two lookups do not pass through
 * HandleResult: they return a success wrapper directly.
 */
using System.Net.Mime;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;
using Swashbuckle.AspNetCore.Annotations;

namespace TalleRex.Core.WebPortal.Server.Controllers.AutomationIntegration;

[ApiController]
[ApiExplorerSettings(GroupName = "automation")]
[Authorize(AuthenticationSchemes = "Bearer")]
[Route("api/automation")]
[Produces(MediaTypeNames.Application.Json)]
public class AutomationActionsController : ControllerBase
{
    /// <summary>
    /// Every endpoint goes through this provider: user actions use its AutomationIntegrationActions
    /// member and the lookups use its Organizations member.
    /// </summary>
    private readonly IProxyProvider _proxies;
    private readonly ILogger<AutomationActionsController> _logger;

    /*
        IMPORTANT: the endpoints in this controller require
        - Content-Type: application/json
        * ex:
        curl.exe -X POST "http://localhost:3005/api/automation/users/create" ^
          -H "Authorization: Bearer <token>" ^
          -H "Content-Type: application/json" ^
          -d @"data.json"
    */
    public AutomationActionsController(IProxyProvider proxyProvider, ILogger<AutomationActionsController> logger)
    {
        _proxies = proxyProvider;
        _logger = logger;
    }

    /// <summary>
    /// The organization id passed to HandleResult is used only for the log line;
    /// `data?.OrganizationId ?? 0` keeps logging from dereferencing a null body and records 0 in
    /// that case, while the proxy still receives `data` exactly as bound.
    /// </summary>
    [HttpPost("users/create")]
    [Consumes(MediaTypeNames.Application.Json)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status403Forbidden)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status500InternalServerError)]
    [SwaggerOperation(
        Summary = "Add a request to create a new organization user"
    )]
    public async Task<IActionResult> AddCreateUserRequest(
        CreateActiveUserRequestData data)
    {
        // The proxy's Result value is what HandleResult logs as the request id and returns as Data
        // on success.
        var result = await _proxies.AutomationIntegrationActions.AddCreateUserRequestAsync(data);
        return HandleResult(result, action: "create user", organizationId: data?.OrganizationId ?? 0);
    }

    /// <summary>
    /// Follows the same path as create: forward to the proxy, then map the Result through
    /// HandleResult.
    /// </summary>
    [HttpPost("users/update")]
    [Consumes(MediaTypeNames.Application.Json)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status403Forbidden)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status500InternalServerError)]
    [SwaggerOperation(
        Summary = "Add a request to update organization user"
    )]
    public async Task<IActionResult> AddUpdateUserRequest(UpdateActiveUserRequestData data)
    {
        var result = await _proxies.AutomationIntegrationActions.AddUpdateUserRequestAsync(data);
        return HandleResult(result, action: "update user", organizationId: data?.OrganizationId ?? 0);
    }

    /// <summary>
    /// Follows the same path as create and update, differing only in the proxy call and the action
    /// label in the log.
    /// </summary>
    [HttpPost("users/disable")]
    [Consumes(MediaTypeNames.Application.Json)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status403Forbidden)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status500InternalServerError)]
    [SwaggerOperation(
        Summary = "Add a request to disable organization user"
    )]
    public async Task<IActionResult> AddDisableUserRequest(DisableActiveUserRequestData data)
    {
        var result = await _proxies.AutomationIntegrationActions.AddDisableUserRequestAsync(data);
        return HandleResult(result, action: "disable user", organizationId: data?.OrganizationId ?? 0);
    }

    // Returns the resolved required-fields configuration for the Create User dialog:
    // the organization's own customization if there is one, otherwise the global policy.
    [HttpGet("users/create/required-fields")]
    [ProducesResponseType(typeof(ApiResponseDto<CreateUserAutomationIntegrationRequiredFields>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status403Forbidden)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status500InternalServerError)]
    [SwaggerOperation(
        Summary = "Get the resolved Create User required-fields configuration for an organization (customer override or global policy)"
    )]
    public async Task<IActionResult> GetCreateUserRequiredFields([FromQuery] int orgId)
    {
        // No Result mapping happens here, so the response always reports IsSuccess = true when the
        // call returns; an absent orgId query value binds as 0 and is passed on unchanged.
        var data = await _proxies.Organizations.GetCreateUserAutomationIntegrationRequiredFieldsAsync(orgId);
        return Ok(new ApiResponseDto<CreateUserAutomationIntegrationRequiredFields> { IsSuccess = true, Data = data });
    }

    // Whether Create User requests for the organization are auto-approved
    // (customer override or global policy).
    [HttpGet("users/create/auto-approve")]
    [ProducesResponseType(typeof(ApiResponseDto<bool>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status401Unauthorized)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status403Forbidden)]
    [ProducesResponseType(typeof(ApiResponseDto<object>), StatusCodes.Status500InternalServerError)]
    [SwaggerOperation(
        Summary = "Get whether Create User requests are auto-approved for an organization (customer override or global policy)"
    )]
    public async Task<IActionResult> GetCreateUserAutoApprove([FromQuery] int orgId)
    {
        // Like the required-fields lookup, this wraps the proxy's value directly and has no
        // failure branch of its own.
        var value = await _proxies.Organizations.GetCreateUserAutoApproveAsync(orgId);
        return Ok(new ApiResponseDto<bool> { IsSuccess = true, Data = value });
    }

    // Who called this action, for the logs below: the client id and the user claims
    // carried by the token.
    private string CallerDescription
    {
        get
        {
            // The client id has a single claim type, so it uses the "(none)" fallback inline
            // instead of FirstClaim.
            string clientId = User.FindFirst("clientId")?.Value ?? "(none)";
            // The long-form claim type is tried before the short "sub" type; a token carrying only
            // "sub" still yields its value.
            string userId = FirstClaim(
                "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier",
                "sub");
            string userName = FirstClaim(
                "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name",
                "name");

            return $"client_id={clientId} user_id={userId} username={userName}";
        }
    }

    // Returns the value of the first of the given claim types that is present,
    // or "(none)".
    private string FirstClaim(params string[] claimTypes)
    {
        foreach (string claimType in claimTypes)
        {
            string value = User.FindFirst(claimType)?.Value;
            // An empty claim value counts as missing, so the loop moves on to the next claim type
            // rather than returning "".
            if (!string.IsNullOrEmpty(value))
                return value;
        }

        return "(none)";
    }

    // Returns Ok(value) on success. On failure, maps the Result error type to the most
    // appropriate HTTP status code and an ApiResponseDto wrapper. Every acceptance and
    // rejection is logged together with the caller.
    private IActionResult HandleResult<T>(
        Result<T> result,
        string action,
        int organizationId)
    {
        // The wrapper shares the Result's type parameter, so Data carries the success value with
        // its own type.
        var resp = new ApiResponseDto<T>();

        if (result.IsSuccess)
        {
            resp.IsSuccess = true;
            resp.Data = result.Value;
            _logger.LogInformation(
                "Automation {Action} accepted for organization {OrganizationId} by {Caller}. Request id: {RequestId}.",
                action,
                organizationId,
                CallerDescription,
                result.Value);
            // The success path returns before any error handling, so Message and Errors stay unset
            // on a 200.
            return Ok(resp);
        }

        resp.IsSuccess = false;

        // Only the first error decides the status code and the Message text; every error's
        // description still goes into Errors.
        var firstError = result.Errors.FirstOrDefault();
        // A failed Result with no errors leaves Message and Errors unset, and the switch below
        // then falls to its default arm and returns 500.
        if (firstError != null)
        {
            resp.Message = firstError.Description;
            resp.Errors = result.Errors.Select(e => e.Description).ToArray();
        }

        // Errors are joined with " | " so the whole list fits in one log field, for example "Name
        // required | Email invalid".
        _logger.LogWarning(
            "Automation {Action} rejected for organization {OrganizationId} by {Caller}. Error type: {ErrorType}. Errors: {Errors}",
            action,
            organizationId,
            CallerDescription,
            firstError?.Type.ToString() ?? "(none)",
            resp.Errors == null ? "(none)" : string.Join(" | ", resp.Errors));

        // Validation and BusinessRule both map to 400, so a client cannot tell them apart by
        // status code alone. For example, a first error of type NotFound gives 404 with the same
        // wrapper body.
        return firstError?.Type switch
        {
            ResultErrorType.Validation => BadRequest(resp),
            ResultErrorType.BusinessRule => BadRequest(resp), 
            ResultErrorType.NotFound => NotFound(resp),
            ResultErrorType.Conflict => Conflict(resp),
            ResultErrorType.NotAuthorized => Unauthorized(resp),
            ResultErrorType.Forbidden => StatusCode(StatusCodes.Status403Forbidden, resp),
            _ => StatusCode(StatusCodes.Status500InternalServerError, resp)
        };
    }
}
