namespace ConnectWiseProxy.GeneratedProxy
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.4.0.0 (NJsonSchema v11.3.2.0 (Newtonsoft.Json v13.0.3.0))")]
    public enum TicketKnowledgeBaseLinkType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Activity")]
        Activity = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectIssue")]
        ProjectIssue = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"KnowledgeBaseArticle")]
        KnowledgeBaseArticle = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTicket")]
        ProjectTicket = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"ServiceTicket")]
        ServiceTicket = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"Time")]
        Time = 5,
    }
}
