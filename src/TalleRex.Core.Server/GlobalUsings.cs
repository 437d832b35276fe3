// The part's files name the log as Log.Log (BasicAuthenticationHandler, AutoDiscoveryHelper) from
// namespaces that hold no Log of their own: the alias of the assembly's start.
global using Log = TalleRex.Base.Log;
// AutoDiscoveryController and ServerInfoController name the OS layer as OS.Runtime.
global using OS = TalleRex.Base.OS;
// ExchangeController names the Exchange model's sub-namespaces the way IExchangeServer does (Journaling.X, SbrAgent.X).
global using Journaling = TalleRex.Providers.Base.HostedSolution.Journaling;
global using SbrAgent = TalleRex.Providers.Base.HostedSolution.SbrAgent;
// AutoDiscoveryHelper reads its appSettings through System.Configuration (the Web SDK also imports
// Microsoft.Extensions.Configuration, which has a ConfigurationManager of its own).
global using ConfigurationManager = System.Configuration.ConfigurationManager;
