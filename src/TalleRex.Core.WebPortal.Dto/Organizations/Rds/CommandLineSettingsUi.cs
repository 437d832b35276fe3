/*
 * Command-line setting: Allow (0), DoNotAllow (1) or Require (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

public enum CommandLineSettingsUi
{
    Allow, DoNotAllow, Require
}
