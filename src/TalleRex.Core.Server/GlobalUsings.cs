// The part's files name the log as Log.Log (BasicAuthenticationHandler, AutoDiscoveryHelper) from
// namespaces that hold no Log of their own: the alias of the assembly's start.
global using Log = TalleRex.Base.Log;
