/*
 * Validates a new SQL database entry (Id 0) by loading the user's database name policy and passing
 * its settings to a chained policy settings validator. The custom step picks the MsSql or MySql
 * policy and writes its fields into the root context data, and only then does the chained
 * validator run on the same name.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Validators.Shared;
using FluentValidation;

namespace TalleRex.Core.WebPortal.Validators.Database;

public class SqlDatabaseValidator : AbstractValidator<SqlDatabaseUi>
{
    public SqlDatabaseValidator(IDatabasePoliciesController databasePoliciesController,
        PolicySettingsValidator policySettingsValidator)
    {
        When(sqlDatabase => sqlDatabase.Id == 0, () =>
        {
            RuleFor(sqlDatabase => sqlDatabase.Name)
                .CustomAsync(async (databaseName, context, cancellation) =>
                {
                    var resourceGroup = context.InstanceToValidate.ResourceGroup;
                    var userId = context.InstanceToValidate.UserId;

                    // The MsSql settings are used only when the resource group's text starts with
                    // "mssql" in any case, e.g. "MsSql-East". A null resource group or any other
                    // text falls through to MySql.
                    var databasePolicySettings = resourceGroup?.ToString()?.StartsWith("mssql", StringComparison.OrdinalIgnoreCase) == true
                        ? await databasePoliciesController.GetMsSqlPolicySettings(userId)
                        : await databasePoliciesController.GetMySqlPolicySettings(userId);

                    var databaseNamePolicy = databasePolicySettings.DatabaseNamePolicy;

                    context.RootContextData["Enabled"] = databaseNamePolicy.Enabled;
                    context.RootContextData["AllowedSymbols"] = databaseNamePolicy.AllowedSymbols;
                    context.RootContextData["MinLength"] = databaseNamePolicy.MinLength;
                    context.RootContextData["MaxLength"] = databaseNamePolicy.MaxLength;
                })
                .SetValidator(policySettingsValidator);
        });
    }
}
