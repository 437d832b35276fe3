using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.EnterpriseServer.Base;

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
		private static List<SiteListPermissionUi> AsAutoMapper684(List<global::TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteListPermission>? source)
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
		private static List<SiteListPermissionUi> AsAutoMapper685(List<global::TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.SiteListPermission>? source)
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
		[Riok.Mapperly.Abstractions.UserMapping(Default = true)]
		private static List<string> AsAutoMapper714(string[] source)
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
