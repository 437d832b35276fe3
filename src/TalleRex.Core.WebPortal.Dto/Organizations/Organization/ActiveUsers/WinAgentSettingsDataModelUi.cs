/*
 * Names one WinAgent settings entry by its numeric id.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class WinAgentSettingsDataModelUi
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
