namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.ServerAdmin {
    #pragma warning disable 1591

    // disable -> Uninitialized variable.
    #pragma warning disable 8618
    // disable -> Could be null.
    #pragma warning disable 8605

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal partial class ServerAdminSoapClient : System.ServiceModel.ClientBase<ServerAdminSoap>, ServerAdminSoap {
        
        /// <summary>
        /// Implement this partial method to configure the service endpoint.
        /// </summary>
        /// <param name="serviceEndpoint">The endpoint to configure</param>
        /// <param name="clientCredentials">The client credentials</param>
        partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public ServerAdminSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(ServerAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), ServerAdminSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ServerAdminSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ServerAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ServerAdminSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ServerAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public ServerAdminSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ServerInfoArrayResult GetServers(string authUserName, string authPassword) {
            return base.Channel.GetServers(authUserName, authPassword);
        }
        
        public System.Threading.Tasks.Task<ServerInfoArrayResult> GetServersAsync(string authUserName, string authPassword) {
            return base.Channel.GetServersAsync(authUserName, authPassword);
        }
        
        public GlobalDefaultsResult GetGlobalDefaults(string authUserName, string authPassword) {
            return base.Channel.GetGlobalDefaults(authUserName, authPassword);
        }
        
        public System.Threading.Tasks.Task<GlobalDefaultsResult> GetGlobalDefaultsAsync(string authUserName, string authPassword) {
            return base.Channel.GetGlobalDefaultsAsync(authUserName, authPassword);
        }
        
        public GenericResult PingServer(string authUserName, string authPassword, int ServerID) {
            return base.Channel.PingServer(authUserName, authPassword, ServerID);
        }
        
        public System.Threading.Tasks.Task<GenericResult> PingServerAsync(string authUserName, string authPassword, int ServerID) {
            return base.Channel.PingServerAsync(authUserName, authPassword, ServerID);
        }
        
        public GenericResult AddServer(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName) {
            return base.Channel.AddServer(authUserName, authPassword, ServerID, ServerIP, ServerName);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddServerAsync(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName) {
            return base.Channel.AddServerAsync(authUserName, authPassword, ServerID, ServerIP, ServerName);
        }
        
        public GenericResult DeleteServer(string authUserName, string authPassword, int ServerID) {
            return base.Channel.DeleteServer(authUserName, authPassword, ServerID);
        }
        
        public System.Threading.Tasks.Task<GenericResult> DeleteServerAsync(string authUserName, string authPassword, int ServerID) {
            return base.Channel.DeleteServerAsync(authUserName, authPassword, ServerID);
        }
        
        public GenericResult UpdateServer(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName) {
            return base.Channel.UpdateServer(authUserName, authPassword, ServerID, ServerIP, ServerName);
        }
        
        public System.Threading.Tasks.Task<GenericResult> UpdateServerAsync(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName) {
            return base.Channel.UpdateServerAsync(authUserName, authPassword, ServerID, ServerIP, ServerName);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServerAdminSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.ServerAdminSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServerAdminSoap)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:9999/Services/ServerAdmin.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.ServerAdminSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:9999/Services/ServerAdmin.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            ServerAdminSoap,
            
            ServerAdminSoap12,
        }
    }
    #pragma warning restore 1591
}
