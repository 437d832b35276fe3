namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class DeviceTrends
{
}
