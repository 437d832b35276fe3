namespace TalleRex.Core.WebDavPortal.Server.Exceptions;

/// <summary>A signature add-in token request that is refused (malformed or with an invalid identity token).</summary>
public class SignatureAddinException : Exception
{
	public SignatureAddinException(string message) : base(message)
	{
	}
}
