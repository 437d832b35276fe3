namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    internal class SiteAdminSoapClient : System.ServiceModel.ClientBase<SiteAdminSoap>, SiteAdminSoap
    {
        
        public SiteAdminSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(SiteAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), SiteAdminSoapClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public SiteAdminSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(SiteAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public SiteAdminSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(SiteAdminSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public SiteAdminSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        public GenericResult AddSite(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID)
        {
            return base.Channel.AddSite(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneID);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSiteAsync(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID)
        {
            return base.Channel.AddSiteAsync(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneID);
        }
        
        public GenericResult AddSite2(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.AddSite2(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSite2Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.AddSite2Async(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public GenericResult AddSite3(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.AddSite3(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSite3Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.AddSite3Async(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public GenericResult AddSite4(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.AddSite4(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, DomainUrl, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSite4Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.AddSite4Async(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, DomainUrl, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public GenericResult AddSite5(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod)
        {
            return base.Channel.AddSite5(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, DomainUrl, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, AuthenticationMethod);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSite5Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string DomainUrl, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod)
        {
            return base.Channel.AddSite5Async(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, DomainUrl, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, AuthenticationMethod);
        }
        
        public GenericResult AddSiteWithFTP(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours)
        {
            return base.Channel.AddSiteWithFTP(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneID, Directory, ProxyType, ProxyAddress, ProxyPort, ProxyUserName, ProxyPassword, Server, Port, Username, Password, IntervalHours);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSiteWithFTPAsync(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours)
        {
            return base.Channel.AddSiteWithFTPAsync(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneID, Directory, ProxyType, ProxyAddress, ProxyPort, ProxyUserName, ProxyPassword, Server, Port, Username, Password, IntervalHours);
        }
        
        public GenericResult AddSiteWithFTP2(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours)
        {
            return base.Channel.AddSiteWithFTP2(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, Directory, ProxyType, ProxyAddress, ProxyPort, ProxyUserName, ProxyPassword, Server, Port, Username, Password, IntervalHours);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSiteWithFTP2Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours)
        {
            return base.Channel.AddSiteWithFTP2Async(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, Directory, ProxyType, ProxyAddress, ProxyPort, ProxyUserName, ProxyPassword, Server, Port, Username, Password, IntervalHours);
        }
        
        public GenericResult AddSiteWithFTP3(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours, int AuthenticationMethod)
        {
            return base.Channel.AddSiteWithFTP3(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, Directory, ProxyType, ProxyAddress, ProxyPort, ProxyUserName, ProxyPassword, Server, Port, Username, Password, IntervalHours, AuthenticationMethod);
        }
        
        public System.Threading.Tasks.Task<GenericResult> AddSiteWithFTP3Async(string authUserName, string authPassword, string soUserName, string soPassword, string soFirstName, string soLastName, int ServerID, int SiteID, string DomainName, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, string Directory, string ProxyType, string ProxyAddress, int ProxyPort, string ProxyUserName, string ProxyPassword, string Server, int Port, string Username, string Password, int IntervalHours, int AuthenticationMethod)
        {
            return base.Channel.AddSiteWithFTP3Async(authUserName, authPassword, soUserName, soPassword, soFirstName, soLastName, ServerID, SiteID, DomainName, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, Directory, ProxyType, ProxyAddress, ProxyPort, ProxyUserName, ProxyPassword, Server, Port, Username, Password, IntervalHours, AuthenticationMethod);
        }
        
        public GenericResult DeleteSite(string authUserName, string authPassword, int SiteID, bool DeleteFiles)
        {
            return base.Channel.DeleteSite(authUserName, authPassword, SiteID, DeleteFiles);
        }
        
        public System.Threading.Tasks.Task<GenericResult> DeleteSiteAsync(string authUserName, string authPassword, int SiteID, bool DeleteFiles)
        {
            return base.Channel.DeleteSiteAsync(authUserName, authPassword, SiteID, DeleteFiles);
        }
        
        public GenericResult DeleteSiteByName(string authUserName, string authPassword, string SiteName, bool DeleteFiles)
        {
            return base.Channel.DeleteSiteByName(authUserName, authPassword, SiteName, DeleteFiles);
        }
        
        public System.Threading.Tasks.Task<GenericResult> DeleteSiteByNameAsync(string authUserName, string authPassword, string SiteName, bool DeleteFiles)
        {
            return base.Channel.DeleteSiteByNameAsync(authUserName, authPassword, SiteName, DeleteFiles);
        }
        
        public SiteInfoArrayResult GetAllSites(string authUserName, string authPassword, bool IncludeDetails)
        {
            return base.Channel.GetAllSites(authUserName, authPassword, IncludeDetails);
        }
        
        public System.Threading.Tasks.Task<SiteInfoArrayResult> GetAllSitesAsync(string authUserName, string authPassword, bool IncludeDetails)
        {
            return base.Channel.GetAllSitesAsync(authUserName, authPassword, IncludeDetails);
        }
        
        public SiteSettingInfoArrayResult GetAllSites2(string authUserName, string authPassword, bool IncludeDetails)
        {
            return base.Channel.GetAllSites2(authUserName, authPassword, IncludeDetails);
        }
        
        public System.Threading.Tasks.Task<SiteSettingInfoArrayResult> GetAllSites2Async(string authUserName, string authPassword, bool IncludeDetails)
        {
            return base.Channel.GetAllSites2Async(authUserName, authPassword, IncludeDetails);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRequestedSettingsResponse SiteAdminSoap.GetRequestedSettings(GetRequestedSettingsRequest request)
        {
            return base.Channel.GetRequestedSettings(request);
        }
        
        public GenericResult GetRequestedSettings(string authUserName, string authPassword, int SiteID, string[] keys, out string[] values)
        {
            GetRequestedSettingsRequest inValue = new GetRequestedSettingsRequest();
            inValue.authUserName = authUserName;
            inValue.authPassword = authPassword;
            inValue.SiteID = SiteID;
            inValue.keys = keys;
            GetRequestedSettingsResponse retVal = ((SiteAdminSoap)(this)).GetRequestedSettings(inValue);
            values = retVal.values;
            return retVal.GetRequestedSettingsResult;
        }
        
        public System.Threading.Tasks.Task<GetRequestedSettingsResponse> GetRequestedSettingsAsync(GetRequestedSettingsRequest request)
        {
            return base.Channel.GetRequestedSettingsAsync(request);
        }
        
        public SiteInfoResult GetSite(string authUserName, string authPassword, int SiteID)
        {
            return base.Channel.GetSite(authUserName, authPassword, SiteID);
        }
        
        public System.Threading.Tasks.Task<SiteInfoResult> GetSiteAsync(string authUserName, string authPassword, int SiteID)
        {
            return base.Channel.GetSiteAsync(authUserName, authPassword, SiteID);
        }
        
        public SiteSettingInfoResult GetSite2(string authUserName, string authPassword, int SiteID)
        {
            return base.Channel.GetSite2(authUserName, authPassword, SiteID);
        }
        
        public System.Threading.Tasks.Task<SiteSettingInfoResult> GetSite2Async(string authUserName, string authPassword, int SiteID)
        {
            return base.Channel.GetSite2Async(authUserName, authPassword, SiteID);
        }
        
        public SiteSettingInfoResult GetSiteByName(string authUserName, string authPassword, string siteName)
        {
            return base.Channel.GetSiteByName(authUserName, authPassword, siteName);
        }
        
        public System.Threading.Tasks.Task<SiteSettingInfoResult> GetSiteByNameAsync(string authUserName, string authPassword, string siteName)
        {
            return base.Channel.GetSiteByNameAsync(authUserName, authPassword, siteName);
        }
        
        public SiteInfoArrayResult GetSitesForServer(string authUserName, string authPassword, int ServerID, bool IncludeDetails)
        {
            return base.Channel.GetSitesForServer(authUserName, authPassword, ServerID, IncludeDetails);
        }
        
        public System.Threading.Tasks.Task<SiteInfoArrayResult> GetSitesForServerAsync(string authUserName, string authPassword, int ServerID, bool IncludeDetails)
        {
            return base.Channel.GetSitesForServerAsync(authUserName, authPassword, ServerID, IncludeDetails);
        }
        
        public SiteSettingInfoArrayResult GetSitesForServer2(string authUserName, string authPassword, int ServerID, bool IncludeDetails)
        {
            return base.Channel.GetSitesForServer2(authUserName, authPassword, ServerID, IncludeDetails);
        }
        
        public System.Threading.Tasks.Task<SiteSettingInfoArrayResult> GetSitesForServer2Async(string authUserName, string authPassword, int ServerID, bool IncludeDetails)
        {
            return base.Channel.GetSitesForServer2Async(authUserName, authPassword, ServerID, IncludeDetails);
        }
        
        public SiteInfoResult GetSiteStatus(string authUserName, string authPassword, int SiteID)
        {
            return base.Channel.GetSiteStatus(authUserName, authPassword, SiteID);
        }
        
        public System.Threading.Tasks.Task<SiteInfoResult> GetSiteStatusAsync(string authUserName, string authPassword, int SiteID)
        {
            return base.Channel.GetSiteStatusAsync(authUserName, authPassword, SiteID);
        }
        
        public GenericResult MoveSite(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, string DestLogFilePath, string DestExportPath, string DestExportPathURL, bool CopyFiles)
        {
            return base.Channel.MoveSite(authUserName, authPassword, SiteID, DestServerID, DestSmarterLogPath, DestLogFilePath, DestExportPath, DestExportPathURL, CopyFiles);
        }
        
        public System.Threading.Tasks.Task<GenericResult> MoveSiteAsync(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, string DestLogFilePath, string DestExportPath, string DestExportPathURL, bool CopyFiles)
        {
            return base.Channel.MoveSiteAsync(authUserName, authPassword, SiteID, DestServerID, DestSmarterLogPath, DestLogFilePath, DestExportPath, DestExportPathURL, CopyFiles);
        }
        
        public GenericResult MoveSite2(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, ConfigLogLocation[] DestConfigLogPaths, string DestExportPath, string DestExportPathURL, bool CopyFiles)
        {
            return base.Channel.MoveSite2(authUserName, authPassword, SiteID, DestServerID, DestSmarterLogPath, DestConfigLogPaths, DestExportPath, DestExportPathURL, CopyFiles);
        }
        
        public System.Threading.Tasks.Task<GenericResult> MoveSite2Async(string authUserName, string authPassword, int SiteID, int DestServerID, string DestSmarterLogPath, ConfigLogLocation[] DestConfigLogPaths, string DestExportPath, string DestExportPathURL, bool CopyFiles)
        {
            return base.Channel.MoveSite2Async(authUserName, authPassword, SiteID, DestServerID, DestSmarterLogPath, DestConfigLogPaths, DestExportPath, DestExportPathURL, CopyFiles);
        }
        
        public GenericResult SetRequestedSettings(string authUserName, string authPassword, int SiteID, string[] keyValuePairs)
        {
            return base.Channel.SetRequestedSettings(authUserName, authPassword, SiteID, keyValuePairs);
        }
        
        public System.Threading.Tasks.Task<GenericResult> SetRequestedSettingsAsync(string authUserName, string authPassword, int SiteID, string[] keyValuePairs)
        {
            return base.Channel.SetRequestedSettingsAsync(authUserName, authPassword, SiteID, keyValuePairs);
        }
        
        public GenericResult UpdateSite(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID)
        {
            return base.Channel.UpdateSite(authUserName, authPassword, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneID);
        }
        
        public System.Threading.Tasks.Task<GenericResult> UpdateSiteAsync(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneID)
        {
            return base.Channel.UpdateSiteAsync(authUserName, authPassword, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneID);
        }
        
        public GenericResult UpdateSite2(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.UpdateSite2(authUserName, authPassword, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public System.Threading.Tasks.Task<GenericResult> UpdateSite2Async(string authUserName, string authPassword, int SiteID, string DomainName, string LogDirectory, string LogFormat, string LogWildcard, int LogDaysBeforeDelete, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.UpdateSite2Async(authUserName, authPassword, SiteID, DomainName, LogDirectory, LogFormat, LogWildcard, LogDaysBeforeDelete, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public GenericResult UpdateSite3(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.UpdateSite3(authUserName, authPassword, SiteID, DomainName, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public System.Threading.Tasks.Task<GenericResult> UpdateSite3Async(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex)
        {
            return base.Channel.UpdateSite3Async(authUserName, authPassword, SiteID, DomainName, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex);
        }
        
        public GenericResult UpdateSite4(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod)
        {
            return base.Channel.UpdateSite4(authUserName, authPassword, SiteID, DomainName, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, AuthenticationMethod);
        }
        
        public System.Threading.Tasks.Task<GenericResult> UpdateSite4Async(string authUserName, string authPassword, int SiteID, string DomainName, string LogFormat, ConfigLogLocation[] LogLocations, string SmarterLogDirectory, int SmarterLogMonthsBeforeDelete, string ExportPath, string ExportPathURL, int TimeZoneIndex, int AuthenticationMethod)
        {
            return base.Channel.UpdateSite4Async(authUserName, authPassword, SiteID, DomainName, LogFormat, LogLocations, SmarterLogDirectory, SmarterLogMonthsBeforeDelete, ExportPath, ExportPathURL, TimeZoneIndex, AuthenticationMethod);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.SiteAdminSoap))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.SiteAdminSoap12))
            {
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
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.SiteAdminSoap))
            {
                return new System.ServiceModel.EndpointAddress("http://localhost:9999/Services/SiteAdmin.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.SiteAdminSoap12))
            {
                return new System.ServiceModel.EndpointAddress("http://localhost:9999/Services/SiteAdmin.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration
        {
            
            SiteAdminSoap,
            
            SiteAdminSoap12,
        }
    }
}
