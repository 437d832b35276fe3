namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.ServerAdmin
{
    #pragma warning disable 1591

    // disable -> Uninitialized variable.
    #pragma warning disable 8618
    // disable -> Could be null.
    #pragma warning disable 8605

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/ServerAdmin.asmx")]
    public class ServerInfoArrayResult {
        private bool resultField;
        private int resultCodeField;
        private string messageField;
        private ServerInfo[] serversField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.resultCodeField;
            }
            set {
                this.resultCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ServerInfo[] Servers {
            get {
                return this.serversField;
            }
            set {
                this.serversField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/ServerAdmin.asmx")]
    public class ServerInfo {
        private int serverIDField;
        private string ipField;
        private string nameField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ServerID {
            get {
                return this.serverIDField;
            }
            set {
                this.serverIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string IP {
            get {
                return this.ipField;
            }
            set {
                this.ipField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/ServerAdmin.asmx")]
    public class GenericResult {
        private bool resultField;
        private int resultCodeField;
        private string messageField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.resultCodeField;
            }
            set {
                this.resultCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.smartertools.com/smarterstats/ServerAdmin.asmx")]
    public class GlobalDefaultsResult {
        private bool resultField;
        private int resultCodeField;
        private string messageField;
        private string smarterStatsAdminField;
        private string smarterStatsPasswordField;
        private int defaultMaxMonthsHistoryField;
        private int defaultMaxSpaceMegsField;
        private string defaultSMTPServerField;
        private int defaultCustomReportItemLimitField;
        private int defaultStandardReportDayRangeField;
        private int defaultCustomReportDayRangeField;
        private string fromEmailAddressField;
        private object[] pageExtensionsField;
        private object[] dynamicPageExtensionsField;
        private object[] downloadExtensionsField;
        private object[] documentExtensionsField;
        private object[] hackAttemptExtensionsField;
        private object[] imageExtensionsField;
        private int standardFontSizeField;
        private int defaultLogFileDaysField;
        private int defaultSmarterLogFileMonthsField;
        private int defaultNumberOfIPToResolveField;
        private int defaultNumberOfMiliSecondsToTryResolveIPField;
        private int maxThreadsToResolveAtOnceField;
        private int defaultLengthToKeepDNSCacheField;
        private int emailReportsSleepTimeField;
        private int emailReportsSendIntervalField;
        private bool emailReportsSendErrorEmailsField;
        private bool emailReportsSendOverTimeEmailField;
        private string emailReportsTotalTimeToProcessField;
        private int emailReportsThreadsToRunAtOnceField;
        private int emailReportsMaxRowsToReturnField;
        private string problemEmailAddressField;
        private string problemSMTPServerField;
        private string rowOptionsListField;
        private string licenseKeyField;
        private string activationKeyField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int ResultCode {
            get {
                return this.resultCodeField;
            }
            set {
                this.resultCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string SmarterStatsAdmin {
            get {
                return this.smarterStatsAdminField;
            }
            set {
                this.smarterStatsAdminField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string SmarterStatsPassword {
            get {
                return this.smarterStatsPasswordField;
            }
            set {
                this.smarterStatsPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int DefaultMaxMonthsHistory {
            get {
                return this.defaultMaxMonthsHistoryField;
            }
            set {
                this.defaultMaxMonthsHistoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int DefaultMaxSpaceMegs {
            get {
                return this.defaultMaxSpaceMegsField;
            }
            set {
                this.defaultMaxSpaceMegsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string DefaultSMTPServer {
            get {
                return this.defaultSMTPServerField;
            }
            set {
                this.defaultSMTPServerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public int DefaultCustomReportItemLimit {
            get {
                return this.defaultCustomReportItemLimitField;
            }
            set {
                this.defaultCustomReportItemLimitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public int DefaultStandardReportDayRange {
            get {
                return this.defaultStandardReportDayRangeField;
            }
            set {
                this.defaultStandardReportDayRangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int DefaultCustomReportDayRange {
            get {
                return this.defaultCustomReportDayRangeField;
            }
            set {
                this.defaultCustomReportDayRangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string FromEmailAddress {
            get {
                return this.fromEmailAddressField;
            }
            set {
                this.fromEmailAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=12)]
        public object[] PageExtensions {
            get {
                return this.pageExtensionsField;
            }
            set {
                this.pageExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=13)]
        public object[] DynamicPageExtensions {
            get {
                return this.dynamicPageExtensionsField;
            }
            set {
                this.dynamicPageExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=14)]
        public object[] DownloadExtensions {
            get {
                return this.downloadExtensionsField;
            }
            set {
                this.downloadExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=15)]
        public object[] DocumentExtensions {
            get {
                return this.documentExtensionsField;
            }
            set {
                this.documentExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=16)]
        public object[] HackAttemptExtensions {
            get {
                return this.hackAttemptExtensionsField;
            }
            set {
                this.hackAttemptExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Order=17)]
        public object[] ImageExtensions {
            get {
                return this.imageExtensionsField;
            }
            set {
                this.imageExtensionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public int StandardFontSize {
            get {
                return this.standardFontSizeField;
            }
            set {
                this.standardFontSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public int DefaultLogFileDays {
            get {
                return this.defaultLogFileDaysField;
            }
            set {
                this.defaultLogFileDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public int DefaultSmarterLogFileMonths {
            get {
                return this.defaultSmarterLogFileMonthsField;
            }
            set {
                this.defaultSmarterLogFileMonthsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public int DefaultNumberOfIPToResolve {
            get {
                return this.defaultNumberOfIPToResolveField;
            }
            set {
                this.defaultNumberOfIPToResolveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public int DefaultNumberOfMiliSecondsToTryResolveIP {
            get {
                return this.defaultNumberOfMiliSecondsToTryResolveIPField;
            }
            set {
                this.defaultNumberOfMiliSecondsToTryResolveIPField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public int MaxThreadsToResolveAtOnce {
            get {
                return this.maxThreadsToResolveAtOnceField;
            }
            set {
                this.maxThreadsToResolveAtOnceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=24)]
        public int DefaultLengthToKeepDNSCache {
            get {
                return this.defaultLengthToKeepDNSCacheField;
            }
            set {
                this.defaultLengthToKeepDNSCacheField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=25)]
        public int EmailReportsSleepTime {
            get {
                return this.emailReportsSleepTimeField;
            }
            set {
                this.emailReportsSleepTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=26)]
        public int EmailReportsSendInterval {
            get {
                return this.emailReportsSendIntervalField;
            }
            set {
                this.emailReportsSendIntervalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=27)]
        public bool EmailReportsSendErrorEmails {
            get {
                return this.emailReportsSendErrorEmailsField;
            }
            set {
                this.emailReportsSendErrorEmailsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=28)]
        public bool EmailReportsSendOverTimeEmail {
            get {
                return this.emailReportsSendOverTimeEmailField;
            }
            set {
                this.emailReportsSendOverTimeEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=29)]
        public string EmailReportsTotalTimeToProcess {
            get {
                return this.emailReportsTotalTimeToProcessField;
            }
            set {
                this.emailReportsTotalTimeToProcessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=30)]
        public int EmailReportsThreadsToRunAtOnce {
            get {
                return this.emailReportsThreadsToRunAtOnceField;
            }
            set {
                this.emailReportsThreadsToRunAtOnceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=31)]
        public int EmailReportsMaxRowsToReturn {
            get {
                return this.emailReportsMaxRowsToReturnField;
            }
            set {
                this.emailReportsMaxRowsToReturnField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=32)]
        public string ProblemEmailAddress {
            get {
                return this.problemEmailAddressField;
            }
            set {
                this.problemEmailAddressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=33)]
        public string ProblemSMTPServer {
            get {
                return this.problemSMTPServerField;
            }
            set {
                this.problemSMTPServerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=34)]
        public string RowOptionsList {
            get {
                return this.rowOptionsListField;
            }
            set {
                this.rowOptionsListField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=35)]
        public string LicenseKey {
            get {
                return this.licenseKeyField;
            }
            set {
                this.licenseKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=36)]
        public string ActivationKey {
            get {
                return this.activationKeyField;
            }
            set {
                this.activationKeyField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.smartertools.com/smarterstats/ServerAdmin.asmx", ConfigurationName="TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.ServerAdmin.ServerAdminSoap")]
    internal interface ServerAdminSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/GetServers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        ServerInfoArrayResult GetServers(string authUserName, string authPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/GetServers", ReplyAction="*")]
        System.Threading.Tasks.Task<ServerInfoArrayResult> GetServersAsync(string authUserName, string authPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/GetGlobalDefaults", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        GlobalDefaultsResult GetGlobalDefaults(string authUserName, string authPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/GetGlobalDefaults", ReplyAction="*")]
        System.Threading.Tasks.Task<GlobalDefaultsResult> GetGlobalDefaultsAsync(string authUserName, string authPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/PingServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        GenericResult PingServer(string authUserName, string authPassword, int ServerID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/PingServer", ReplyAction="*")]
        System.Threading.Tasks.Task<GenericResult> PingServerAsync(string authUserName, string authPassword, int ServerID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/AddServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        GenericResult AddServer(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/AddServer", ReplyAction="*")]
        System.Threading.Tasks.Task<GenericResult> AddServerAsync(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/DeleteServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        GenericResult DeleteServer(string authUserName, string authPassword, int ServerID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/DeleteServer", ReplyAction="*")]
        System.Threading.Tasks.Task<GenericResult> DeleteServerAsync(string authUserName, string authPassword, int ServerID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/UpdateServer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        GenericResult UpdateServer(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.smartertools.com/smarterstats/ServerAdmin.asmx/UpdateServer", ReplyAction="*")]
        System.Threading.Tasks.Task<GenericResult> UpdateServerAsync(string authUserName, string authPassword, int ServerID, string ServerIP, string ServerName);
    }

    #pragma warning restore 1591
}
