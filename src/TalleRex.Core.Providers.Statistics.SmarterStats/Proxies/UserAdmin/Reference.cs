namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    internal class UserAdminSoapClient : System.ServiceModel.ClientBase<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserAdminSoap>, TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserAdminSoap {
        
        public UserAdminSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(UserAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), UserAdminSoapClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public UserAdminSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(UserAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public UserAdminSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(UserAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public UserAdminSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult AddUser(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin) {
            return base.Channel.AddUser(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult> AddUserAsync(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin) {
            return base.Channel.AddUserAsync(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult UpdateUser(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin) {
            return base.Channel.UpdateUser(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult> UpdateUserAsync(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin) {
            return base.Channel.UpdateUserAsync(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult AddUser2(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties) {
            return base.Channel.AddUser2(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin, properties);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult> AddUser2Async(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties) {
            return base.Channel.AddUser2Async(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin, properties);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult UpdateUser2(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties) {
            return base.Channel.UpdateUser2(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin, properties);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult> UpdateUser2Async(string authUserName, string authPassword, int SiteID, string UserName, string Password, string FirstName, string LastName, bool IsAdmin, string[] properties) {
            return base.Channel.UpdateUser2Async(authUserName, authPassword, SiteID, UserName, Password, FirstName, LastName, IsAdmin, properties);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult DeleteUser(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.DeleteUser(authUserName, authPassword, SiteID, UserName);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult> DeleteUserAsync(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.DeleteUserAsync(authUserName, authPassword, SiteID, UserName);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResult GetUser(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.GetUser(authUserName, authPassword, SiteID, UserName);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResult> GetUserAsync(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.GetUserAsync(authUserName, authPassword, SiteID, UserName);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResult2 GetUser2(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.GetUser2(authUserName, authPassword, SiteID, UserName);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResult2> GetUser2Async(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.GetUser2Async(authUserName, authPassword, SiteID, UserName);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResultArray GetUsers(string authUserName, string authPassword, int SiteID) {
            return base.Channel.GetUsers(authUserName, authPassword, SiteID);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResultArray> GetUsersAsync(string authUserName, string authPassword, int SiteID) {
            return base.Channel.GetUsersAsync(authUserName, authPassword, SiteID);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResultArray2 GetUsers2(string authUserName, string authPassword, int SiteID) {
            return base.Channel.GetUsers2(authUserName, authPassword, SiteID);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.UserInfoResultArray2> GetUsers2Async(string authUserName, string authPassword, int SiteID) {
            return base.Channel.GetUsers2Async(authUserName, authPassword, SiteID);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult SetSiteOwner(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.SetSiteOwner(authUserName, authPassword, SiteID, UserName);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.GenericResult> SetSiteOwnerAsync(string authUserName, string authPassword, int SiteID, string UserName) {
            return base.Channel.SetSiteOwnerAsync(authUserName, authPassword, SiteID, UserName);
        }
        
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.LoginResult ValidateLogin(string authUserName, string authPassword, int SiteID, string UserName, string Password) {
            return base.Channel.ValidateLogin(authUserName, authPassword, SiteID, UserName, Password);
        }
        
        public System.Threading.Tasks.Task<TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin.LoginResult> ValidateLoginAsync(string authUserName, string authPassword, int SiteID, string UserName, string Password) {
            return base.Channel.ValidateLoginAsync(authUserName, authPassword, SiteID, UserName, Password);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.UserAdminSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.UserAdminSoap12)) {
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
            if ((endpointConfiguration == EndpointConfiguration.UserAdminSoap)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:9999/Services/UserAdmin.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.UserAdminSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:9999/Services/UserAdmin.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            UserAdminSoap,
            
            UserAdminSoap12,
        }
    }
}

namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class GenericResult {
        
        private bool ResultField;
        
        private int ResultCodeField;
        
        private string MessageField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.ResultField;
            }
            set {
                this.ResultField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class SiteSettingInfoResult {
        
        private bool ResultField;
        
        private int ResultCodeField;
        
        private string MessageField;
        
        private TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfo SiteField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.ResultField;
            }
            set {
                this.ResultField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfo Site {
            get {
                return this.SiteField;
            }
            set {
                this.SiteField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class SiteSettingInfo {
        
        private int ServerIDField;
        
        private int SiteIDField;
        
        private string DomainNameField;
        
        private string LogFormatField;
        
        private string SmarterLogDirectoryField;
        
        private int SmarterLogMonthsBeforeDeleteField;
        
        private string ExportPathField;
        
        private string ExportPathURLField;
        
        private int TimeZoneIndexField;
        
        private TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocationsField;
        
        private string SiteStatusField;
        
        private bool ftp_EnabledField;
        
        private string ftp_ServerField;
        
        private int ftp_portField;
        
        private string ftp_UsernameField;
        
        private string ftp_PasswordField;

        private int ftp_IntervalField;

        private string ftp_DirectoryField;

        private string ftp_LogWildcardField;

        private int ftp_LogMaxDaysField;
        
        private string ftp_ProxyTypeField;
        
        private string ftp_ProxyAddressField;
        
        private int ftp_ProxyPortField;
        
        private string ftp_ProxyUsernameField;
        
        private string ftp_ProxyPasswordField;
        
        private string authenticationTypeField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ServerID {
            get {
                return this.ServerIDField;
            }
            set {
                this.ServerIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int SiteID {
            get {
                return this.SiteIDField;
            }
            set {
                this.SiteIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string DomainName {
            get {
                return this.DomainNameField;
            }
            set {
                this.DomainNameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string LogFormat {
            get {
                return this.LogFormatField;
            }
            set {
                this.LogFormatField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string SmarterLogDirectory {
            get {
                return this.SmarterLogDirectoryField;
            }
            set {
                this.SmarterLogDirectoryField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int SmarterLogMonthsBeforeDelete {
            get {
                return this.SmarterLogMonthsBeforeDeleteField;
            }
            set {
                this.SmarterLogMonthsBeforeDeleteField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string ExportPath {
            get {
                return this.ExportPathField;
            }
            set {
                this.ExportPathField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string ExportPathURL {
            get {
                return this.ExportPathURLField;
            }
            set {
                this.ExportPathURLField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int TimeZoneIndex {
            get {
                return this.TimeZoneIndexField;
            }
            set {
                this.TimeZoneIndexField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlArrayAttribute(Order=9)]
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.ConfigLogLocation[] LogLocations {
            get {
                return this.LogLocationsField;
            }
            set {
                this.LogLocationsField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string SiteStatus {
            get {
                return this.SiteStatusField;
            }
            set {
                this.SiteStatusField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool ftp_Enabled {
            get {
                return this.ftp_EnabledField;
            }
            set {
                this.ftp_EnabledField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string ftp_Server {
            get {
                return this.ftp_ServerField;
            }
            set {
                this.ftp_ServerField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int ftp_port {
            get {
                return this.ftp_portField;
            }
            set {
                this.ftp_portField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string ftp_Username {
            get {
                return this.ftp_UsernameField;
            }
            set {
                this.ftp_UsernameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string ftp_Password {
            get {
                return this.ftp_PasswordField;
            }
            set {
                this.ftp_PasswordField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public int ftp_Interval {
            get {
                return this.ftp_IntervalField;
            }
            set {
                this.ftp_IntervalField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string ftp_Directory {
            get {
                return this.ftp_DirectoryField;
            }
            set {
                this.ftp_DirectoryField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public string ftp_LogWildcard {
            get {
                return this.ftp_LogWildcardField;
            }
            set {
                this.ftp_LogWildcardField = value;
            }
        }

        [global::System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int ftp_LogMaxDays {
            get {
                return this.ftp_LogMaxDaysField;
            }
            set {
                this.ftp_LogMaxDaysField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string ftp_ProxyType {
            get {
                return this.ftp_ProxyTypeField;
            }
            set {
                this.ftp_ProxyTypeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string ftp_ProxyAddress {
            get {
                return this.ftp_ProxyAddressField;
            }
            set {
                this.ftp_ProxyAddressField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public int ftp_ProxyPort {
            get {
                return this.ftp_ProxyPortField;
            }
            set {
                this.ftp_ProxyPortField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string ftp_ProxyUsername {
            get {
                return this.ftp_ProxyUsernameField;
            }
            set {
                this.ftp_ProxyUsernameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string ftp_ProxyPassword {
            get {
                return this.ftp_ProxyPasswordField;
            }
            set {
                this.ftp_ProxyPasswordField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string authenticationType {
            get {
                return this.authenticationTypeField;
            }
            set {
                this.authenticationTypeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class ConfigLogLocation {
        
        private string LocationGuidField;
        
        private string FileWildcardField;
        
        private int MaxDaysField;
        
        private int CompressDaysField;
        
        private bool IncludeArchiveFilesField;
        
        private bool IncludeSubdirectoriesField;
        
        private string FilePathField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string LocationGuid {
            get {
                return this.LocationGuidField;
            }
            set {
                this.LocationGuidField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string FileWildcard {
            get {
                return this.FileWildcardField;
            }
            set {
                this.FileWildcardField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int MaxDays {
            get {
                return this.MaxDaysField;
            }
            set {
                this.MaxDaysField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int CompressDays {
            get {
                return this.CompressDaysField;
            }
            set {
                this.CompressDaysField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool IncludeArchiveFiles {
            get {
                return this.IncludeArchiveFilesField;
            }
            set {
                this.IncludeArchiveFilesField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool IncludeSubdirectories {
            get {
                return this.IncludeSubdirectoriesField;
            }
            set {
                this.IncludeSubdirectoriesField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string FilePath {
            get {
                return this.FilePathField;
            }
            set {
                this.FilePathField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class SiteInfoResult {
        
        private bool ResultField;
        
        private int ResultCodeField;
        
        private string MessageField;
        
        private TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfo SiteField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.ResultField;
            }
            set {
                this.ResultField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfo Site {
            get {
                return this.SiteField;
            }
            set {
                this.SiteField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class SiteInfo {
        
        private int ServerIDField;
        
        private int SiteIDField;
        
        private string DomainNameField;
        
        private string LogDirectoryField;
        
        private string LogFormatField;
        
        private string LogWildcardField;
        
        private int LogDaysBeforeDeleteField;
        
        private string SmarterLogDirectoryField;
        
        private int SmarterLogMonthsBeforeDeleteField;
        
        private string ExportPathField;
        
        private string ExportPathURLField;
        
        private int TimeZoneIndexField;
        
        private string SiteStatusField;
        
        private bool ftp_EnabledField;
        
        private string ftp_ServerField;
        
        private int ftp_portField;
        
        private string ftp_UsernameField;
        
        private string ftp_PasswordField;
        
        private int ftp_IntervalField;
        
        private string ftp_DirectoryField;
        
        private string ftp_ProxyTypeField;
        
        private string ftp_ProxyAddressField;
        
        private int ftp_ProxyPortField;
        
        private string ftp_ProxyUsernameField;
        
        private string ftp_ProxyPasswordField;
        
        private string AuthenticationTypeField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ServerID {
            get {
                return this.ServerIDField;
            }
            set {
                this.ServerIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int SiteID {
            get {
                return this.SiteIDField;
            }
            set {
                this.SiteIDField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string DomainName {
            get {
                return this.DomainNameField;
            }
            set {
                this.DomainNameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string LogDirectory {
            get {
                return this.LogDirectoryField;
            }
            set {
                this.LogDirectoryField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string LogFormat {
            get {
                return this.LogFormatField;
            }
            set {
                this.LogFormatField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string LogWildcard {
            get {
                return this.LogWildcardField;
            }
            set {
                this.LogWildcardField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int LogDaysBeforeDelete {
            get {
                return this.LogDaysBeforeDeleteField;
            }
            set {
                this.LogDaysBeforeDeleteField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string SmarterLogDirectory {
            get {
                return this.SmarterLogDirectoryField;
            }
            set {
                this.SmarterLogDirectoryField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int SmarterLogMonthsBeforeDelete {
            get {
                return this.SmarterLogMonthsBeforeDeleteField;
            }
            set {
                this.SmarterLogMonthsBeforeDeleteField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string ExportPath {
            get {
                return this.ExportPathField;
            }
            set {
                this.ExportPathField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string ExportPathURL {
            get {
                return this.ExportPathURLField;
            }
            set {
                this.ExportPathURLField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public int TimeZoneIndex {
            get {
                return this.TimeZoneIndexField;
            }
            set {
                this.TimeZoneIndexField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string SiteStatus {
            get {
                return this.SiteStatusField;
            }
            set {
                this.SiteStatusField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool ftp_Enabled {
            get {
                return this.ftp_EnabledField;
            }
            set {
                this.ftp_EnabledField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string ftp_Server {
            get {
                return this.ftp_ServerField;
            }
            set {
                this.ftp_ServerField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public int ftp_port {
            get {
                return this.ftp_portField;
            }
            set {
                this.ftp_portField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string ftp_Username {
            get {
                return this.ftp_UsernameField;
            }
            set {
                this.ftp_UsernameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string ftp_Password {
            get {
                return this.ftp_PasswordField;
            }
            set {
                this.ftp_PasswordField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public int ftp_Interval {
            get {
                return this.ftp_IntervalField;
            }
            set {
                this.ftp_IntervalField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public string ftp_Directory {
            get {
                return this.ftp_DirectoryField;
            }
            set {
                this.ftp_DirectoryField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string ftp_ProxyType {
            get {
                return this.ftp_ProxyTypeField;
            }
            set {
                this.ftp_ProxyTypeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public string ftp_ProxyAddress {
            get {
                return this.ftp_ProxyAddressField;
            }
            set {
                this.ftp_ProxyAddressField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public int ftp_ProxyPort {
            get {
                return this.ftp_ProxyPortField;
            }
            set {
                this.ftp_ProxyPortField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public string ftp_ProxyUsername {
            get {
                return this.ftp_ProxyUsernameField;
            }
            set {
                this.ftp_ProxyUsernameField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public string ftp_ProxyPassword {
            get {
                return this.ftp_ProxyPasswordField;
            }
            set {
                this.ftp_ProxyPasswordField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public string AuthenticationType {
            get {
                return this.AuthenticationTypeField;
            }
            set {
                this.AuthenticationTypeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class SiteSettingInfoArrayResult {
        
        private bool ResultField;
        
        private int ResultCodeField;
        
        private string MessageField;
        
        private TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfo[] SitesField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.ResultField;
            }
            set {
                this.ResultField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteSettingInfo[] Sites {
            get {
                return this.SitesField;
            }
            set {
                this.SitesField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx")]
    public class SiteInfoArrayResult {
        
        private bool ResultField;
        
        private int ResultCodeField;
        
        private string MessageField;
        
        private TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfo[] SitesField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.ResultField;
            }
            set {
                this.ResultField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
        
        [global::System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin.SiteInfo[] Sites {
            get {
                return this.SitesField;
            }
            set {
                this.SitesField = value;
            }
        }
    }
    
}
