// This file is used by Code Analysis to maintain SuppressMessage attributes that are applied to this project.
// Project-level suppressions either have no target or are given a specific target and scoped to a namespace, type, member, etc.

using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Performance", "CA1861:Avoid constant arrays as arguments", Justification = "<Pending>", Scope = "member", Target = "~M:TalleRex.Core.Providers.MicrosoftOnline.MicrosoftOnlineServices.EnrolM365BackupNotificationRecipientInternal(System.String,TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings,System.String,System.String)~System.Threading.Tasks.Task{TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupNotificationEnrolmentResult}")]
[assembly: SuppressMessage("Reliability", "CA2007:Consider calling ConfigureAwait on the awaited task", Justification = "<Pending>", Scope = "member", Target = "~M:TalleRex.Core.Providers.MicrosoftOnline.MicrosoftOnlineServices.EnrolM365BackupNotificationRecipientInternal(System.String,TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings,System.String,System.String)~System.Threading.Tasks.Task{TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupNotificationEnrolmentResult}")]
