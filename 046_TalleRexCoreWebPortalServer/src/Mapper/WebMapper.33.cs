using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Base.Citrix.Studio;
using TalleRex.Base.Columns;
using TalleRex.Base.Company;
using TalleRex.Base.Connect;
using TalleRex.Base.Filters;
using TalleRex.Base.Mailings;
using TalleRex.Base.MicrosoftOnlineServices.Enums;
using TalleRex.Base.Panels;
using TalleRex.Base.Users;
using TalleRex.Base.Utils.Paging;
using TalleRex.Base.Utils.Search;
using TalleRex.Common.Dto.Utils;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.EnterpriseServer.Base.Rep;
using TalleRex.EnterpriseServer.Impl.Company;
using TalleRex.Providers.Base.Azure.Hosting;
using TalleRex.Providers.Base.Azure.Resources;
using TalleRex.Providers.Base.Azure.UsageData;
using TalleRex.Providers.Base.Cdn;
using TalleRex.Providers.Base.LargeEmailProvider;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Licensing;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Services;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Services.MsCommerce.Response;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.VoicePrompt;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.Voices;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Guacamole;
using TalleRex.Core.WebPortal.Server.Models.ClientData.Freemium;
using TalleRex.Core.WebPortal.Server.Models.ClientData.Payments;
using TalleRex.Core.WebPortal.Server.Models.Mailing;
using TalleRex.Core.WebPortal.Server.Models.PartnerBalance;
using TalleRex.Core.WebPortal.Server.Models.Resources;
using TalleRex.Core.WebPortal.Server.Models.Rest.AzureServices.AzureRmServices;
using TalleRex.Core.WebPortal.Server.Models.Rest.AzureServices.MicrosoftGraph.ApiPermissions;
using TalleRex.Core.WebPortal.Server.Models.SecureScores;
using TalleRex.Core.WebPortal.Server.Models.SecureScores.Utils;
using TalleRex.Core.WebPortal.Server.Models.SssoSettings.Clients;
using TalleRex.Core.WebPortal.Server.Models.User;
using TalleRex.Core.WebPortal.Server.Models.User.Account;
using TalleRex.EasyFindHosting;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Impl.Azure.Orchestration;
using TalleRex.EnterpriseServer.Impl.Azure.ResourceTagService;
using TalleRex.EnterpriseServer.Impl.Company.Administrators;
using TalleRex.EnterpriseServer.Impl.Company.Organizations.PartnerInvoices;
using TalleRex.EnterpriseServer.Impl.DataPortal.Backups.DatabaseProcess;
using TalleRex.EnterpriseServer.Impl.Virtualization;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
	/// <summary>
	/// Defines the <see cref="WebMapper" />.
	/// </summary>
	public static partial class WebMapper
	{
		/// <summary>
		/// Maps <see cref="List{NormalizationRule}"/> to <see cref="NormalizationRuleUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<NormalizationRuleUi> AsAutoMapper674(List<NormalizationRule>? source)
		{
			if (source is null)
			{
				return new List<NormalizationRuleUi>();
			}

			return source.Select(x => ToNormalizationRuleUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{NormalizationRule}"/> to <see cref="NormalizationRuleUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<NormalizationRuleUi> AsAutoMapper675(List<NormalizationRule>? source)
		{
			if (source is null)
			{
				return new List<NormalizationRuleUi>();
			}

			return source.Select(x => ToNormalizationRuleUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{OnlinePstnUsage}"/> to <see cref="OnlinePstnUsageUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<OnlinePstnUsageUi> AsAutoMapper676(List<OnlinePstnUsage>? source)
		{
			if (source is null)
			{
				return new List<OnlinePstnUsageUi>();
			}

			return source.Select(x => ToOnlinePstnUsageUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{OnlinePstnUsage}"/> to <see cref="OnlinePstnUsageUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<OnlinePstnUsageUi> AsAutoMapper677(List<OnlinePstnUsage>? source)
		{
			if (source is null)
			{
				return new List<OnlinePstnUsageUi>();
			}

			return source.Select(x => ToOnlinePstnUsageUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{RdsCollectionCustomSetting}"/> to <see cref="RdsCollectionCustomSettingUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<RdsCollectionCustomSettingUi> AsAutoMapper678(List<RdsCollectionCustomSetting>? source)
		{
			if (source is null)
			{
				return new List<RdsCollectionCustomSettingUi>();
			}

			return source.Select(x => ToRdsCollectionCustomSettingUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{RdsCollectionCustomSetting}"/> to <see cref="RdsCollectionCustomSettingUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<RdsCollectionCustomSettingUi> AsAutoMapper679(List<RdsCollectionCustomSetting>? source)
		{
			if (source is null)
			{
				return new List<RdsCollectionCustomSettingUi>();
			}

			return source.Select(x => ToRdsCollectionCustomSettingUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{RdsServer}"/> to <see cref="RdsServerUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<RdsServerUi> AsAutoMapper680(List<RdsServer>? source)
		{
			if (source is null)
			{
				return new List<RdsServerUi>();
			}

			return source.Select(x => ToRdsServerUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{RdsServer}"/> to <see cref="RdsServerUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<RdsServerUi> AsAutoMapper681(List<RdsServer>? source)
		{
			if (source is null)
			{
				return new List<RdsServerUi>();
			}

			return source.Select(x => ToRdsServerUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{SubnetVlan}"/> to <see cref="SubnetVlanUi"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static SubnetVlanUi[] AsAutoMapper682(List<SubnetVlan>? source)
		{
			if (source is null)
			{
				return Array.Empty<SubnetVlanUi>();
			}

			return source.Select(x => ToSubnetVlanUi(x)).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{SubnetVlan}"/> to <see cref="SubnetVlanUi"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static SubnetVlanUi[] AsAutoMapper683(List<SubnetVlan>? source)
		{
			if (source is null)
			{
				return Array.Empty<SubnetVlanUi>();
			}

			return source.Select(x => ToSubnetVlanUi(x)).ToArray();
		}

		/// <summary>
		/// Maps a list of site list permissions to <see cref="SiteListPermissionUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<SiteListPermissionUi> AsAutoMapper684(List<global::SiteListPermission>? source)
		{
			if (source is null)
			{
				return new List<SiteListPermissionUi>();
			}

			return source.Select(x => ToSiteListPermissionUi(x)).ToList();
		}

		/// <summary>
		/// Maps a list of site list permissions to <see cref="SiteListPermissionUi"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<SiteListPermissionUi> AsAutoMapper685(List<global::SiteListPermission>? source)
		{
			if (source is null)
			{
				return new List<SiteListPermissionUi>();
			}

			return source.Select(x => ToSiteListPermissionUi(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{double}"/> to <see cref="List{double}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<double> AsAutoMapper686(List<double>? source)
		{
			if (source is null)
			{
				return new List<double>();
			}

			return source.Select(x => (double)x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{int}"/> to <see cref="List{int}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<int> AsAutoMapper687(List<int>? source)
		{
			if (source is null)
			{
				return new List<int>();
			}

			return source.Select(x => (int)x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{int}"/> to <see cref="List{int}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<int> AsAutoMapper688(List<int>? source)
		{
			if (source is null)
			{
				return new List<int>();
			}

			return source.Select(x => (int)x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{int}"/> to <see cref="List{int}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<int> AsAutoMapper689(List<int>? source)
		{
			if (source is null)
			{
				return new List<int>();
			}

			return source.Select(x => (int)x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{int}"/> to <see cref="int"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static int[] AsAutoMapper690(List<int>? source)
		{
			if (source is null)
			{
				return Array.Empty<int>();
			}

			return source.Select(x => (int)x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper691(List<string>? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper692(List<string>? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper693(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper694(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper695(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper696(List<string>? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper697(List<string>? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper698(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper699(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{int}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<int> AsAutoMapper700(List<string>? source)
		{
			if (source is null)
			{
				return new List<int>();
			}

			return source.Select(x => ParseInt(x)).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper701(List<string>? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper702(List<string>? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper703(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper704(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="List{string}"/> to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper705(List<string>? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="decimal"/>[] to <see cref="decimal"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static decimal[] AsAutoMapper706(decimal[]? source)
		{
			if (source is null)
			{
				return Array.Empty<decimal>();
			}

			return source.Select(x => (decimal)x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="System.Net.Mail.MailPriority"/> to <see cref="System.Net.Mail.MailPriority"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static System.Net.Mail.MailPriority AsAutoMapper707(System.Net.Mail.MailPriority? source)
		{
			return source ?? System.Net.Mail.MailPriority.Normal;
		}

		/// <summary>
		/// Maps <see cref="int"/>[] to <see cref="List{int}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<int> AsAutoMapper708(int[]? source)
		{
			if (source is null)
			{
				return new List<int>();
			}

			return source.Select(x => (int)x).ToList();
		}

		/// <summary>
		/// Maps <see cref="int"/>[] to <see cref="int"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static int[] AsAutoMapper709(int[]? source)
		{
			if (source is null)
			{
				return Array.Empty<int>();
			}

			return source.Select(x => (int)x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="int"/>[] to <see cref="int"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static int[] AsAutoMapper710(int[]? source)
		{
			if (source is null)
			{
				return Array.Empty<int>();
			}

			return source.Select(x => (int)x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="int"/>[] to <see cref="List{int}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<int> AsAutoMapper711(int[]? source)
		{
			if (source is null)
			{
				return new List<int>();
			}

			return source.Select(x => (int)x).ToList();
		}

		/// <summary>
		/// Maps <see cref="int"/>[] to <see cref="int"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static int[] AsAutoMapper712(int[]? source)
		{
			if (source is null)
			{
				return Array.Empty<int>();
			}

			return source.Select(x => (int)x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="int"/>[] to <see cref="int"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static int[] AsAutoMapper713(int[]? source)
		{
			if (source is null)
			{
				return Array.Empty<int>();
			}

			return source.Select(x => (int)x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper714(string[]? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper715(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper716(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper717(string[]? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper718(string[]? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper719(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper720(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper721(string[]? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper722(string[]? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="List{string}"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static List<string> AsAutoMapper723(string[]? source)
		{
			if (source is null)
			{
				return new List<string>();
			}

			return source.Select(x => x).ToList();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper724(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper725(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="string"/>[] to <see cref="string"/>[].
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		private static string[] AsAutoMapper726(string[]? source)
		{
			if (source is null)
			{
				return Array.Empty<string>();
			}

			return source.Select(x => x).ToArray();
		}

		/// <summary>
		/// Maps <see cref="ExternalLoginTypeUi"/> to <see cref="TalleRex.EnterpriseServer.Base.Users.ExternalLoginType"/>.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
		public static TalleRex.EnterpriseServer.Base.Users.ExternalLoginType ToExternalLoginType(ExternalLoginTypeUi source)
		{
			return (TalleRex.EnterpriseServer.Base.Users.ExternalLoginType)source;
		}
	}
}
