#pragma warning disable


namespace TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRequestedSettings", WrapperNamespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", IsWrapped=true)]
    internal class GetRequestedSettingsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", Order=0)]
        public string authUserName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", Order=1)]
        public string authPassword;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", Order=2)]
        public int SiteID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", Order=3)]
        public string[] keys;
        
        public GetRequestedSettingsRequest() {
        }
        
        public GetRequestedSettingsRequest(string authUserName, string authPassword, int SiteID, string[] keys) {
            this.authUserName = authUserName;
            this.authPassword = authPassword;
            this.SiteID = SiteID;
            this.keys = keys;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRequestedSettingsResponse", WrapperNamespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", IsWrapped=true)]
    internal class GetRequestedSettingsResponse {

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", Order=0)]
        public GenericResult GetRequestedSettingsResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.smartertools.com/smarterstats/SiteAdmin.asmx", Order=1)]
        public string[] values;

        public GetRequestedSettingsResponse() {
        }

        public GetRequestedSettingsResponse(GenericResult GetRequestedSettingsResult, string[] values) {
            this.GetRequestedSettingsResult = GetRequestedSettingsResult;
            this.values = values;
        }
    }
}
