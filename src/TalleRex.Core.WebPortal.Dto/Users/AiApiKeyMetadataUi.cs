/*
 * Describes an API key by its prefix and optional creation, expiry and last-use times, without
 * holding the key itself.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Users
{
	  public class AiApiKeyMetadataUi
	  {
		    public string Prefix { get; set; } = string.Empty;
		    public DateTime? CreatedAt { get; set; }
		    public DateTime? ValidTo { get; set; }
		    public DateTime? LastUsedAt { get; set; }
	  }
}
