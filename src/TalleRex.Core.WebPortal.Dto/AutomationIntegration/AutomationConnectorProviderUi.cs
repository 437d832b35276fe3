/*
 * The two automation connector providers; PowerAutomate is 0.
 */
namespace TalleRex.Core.WebPortal.Dto.AutomationIntegration;

public enum AutomationConnectorProviderUi
{
    PowerAutomate,
    Zapier
}
