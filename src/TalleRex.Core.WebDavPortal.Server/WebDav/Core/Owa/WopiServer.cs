namespace TalleRex.WebDav.Core.Owa;

// The WOPI host that the Wopi controllers take; they read none of its members, so it holds none.
public class WopiServer : TalleRex.Core.WebDavPortal.Server.Services.ISingletonService
{
}
