/*
 * Model kinds: Completion (0) or Embedding (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.AgentModels;
public enum AgentModelType 
{
	Completion = 0,
	Embedding = 1,
}
