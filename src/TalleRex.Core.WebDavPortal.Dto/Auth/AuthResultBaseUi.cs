/*
 * Generic wrapper adding reCAPTCHA and lock flags to a result that may be null.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public class AuthResultBaseUi<T>
	{
		public T? Result { get; set; }
		public bool IsRecaptchaRequired { get; set; }
		public bool IsLocked { get; set; }
	}
}
