/*
 * Holds provider identifiers as string constants, plus ProvidersWithoutSettings, a sequence of
 * provider names rebuilt on each enumeration. Several member names differ from their values in
 * spelling, suffix or letter case. Code that compares stored strings has to match the values, not
 * the member names.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Shared.Consts
{
  /// <summary>
  /// A static class of const strings. Assemblies that reference these constants take in the values
  /// when they are built, so changing a value needs those assemblies rebuilt.
  /// </summary>
  public static class ProvidersNames
  {
    // OSes
    public const string Windows2003 = "Windows2003";
    public const string Windows2008 = "Windows2008";
    public const string Windows2012 = "Windows2012";
    public const string Windows2016 = "Windows2016";
    public const string Unix = "Unix";
    // Virtual machines
    public const string HyperVSCVMMP = "HyperVSCVMM";
    public const string AbilityMailServer = "AbilityMailServer";
    public const string ArgoMail = "ArgoMail";
    public const string CerberusFTP6 = "CerberusFTP6";
    public const string AwStats = "AWStats";
    /// <summary>
    /// Values don't follow the member names here: HMailServer42 is "hMailServer" with a lower-case
    /// h and no number, while HMailServer43 and HMailServer5 keep their numbers.
    /// </summary>
    public const string HMailServer42 = "hMailServer";
    public const string Gene6FTP = "Gene6FTP";
    public const string FileZilla = "FileZilla";
    public const string ExchangeOnline = "ExchangeOnline";
    public const string Exchange = "Exchange";
    public const string Bind = "Bind";
    public const string Organizations = "Organizations";
    public const string HMailServer43 = "hMailServer43";
    public const string HMailServer5 = "hMailServer5";
    /// <summary>
    /// The value of HostedSharePoint ends in "30", which its member name lacks.
    /// </summary>
    public const string HostedSharePoint = "HostedSharePoint30";
    public const string HyperV = "HyperV";
    public const string HyperV2012R2 = "HyperV2012R2";
    public const string HyperV2016 = "HyperV2016";
    public const string HyperV2019 = "HyperV2019";
    public const string HyperVSCVMM = "HyperVSCVMM";
    public const string IceWarp = "IceWarp";
    public const string IIS10 = "IIS10";
    public const string MailEnable = "MailEnable";
    public const string MDaemon = "MDaemon";
    public const string Merak = "Merak";
    public const string MicrosoftOnlineServices = "MicrosoftOnlineServices";
    /// <summary>
    /// MsDns and MsFtp10 have upper-case values, "MSDNS" and "MSFTP10", unlike their member names.
    /// </summary>
    public const string MsDns = "MSDNS";
    public const string MsFtp10 = "MSFTP10";
    public const string CynedexCloudFolders = "CynedexCloudFolders";
    public const string Wsus = "Wsus";
    public const string PowerDns = "PowerDNS";
    public const string Rds = "RDS";
    public const string ServU = "ServU";
    public const string ElraLia = "ElraLia";
    public const string ElraLia2016 = "ElraLia2016";
    public const string MSSQL = "MSSQL";
    public const string MySQL = "MySQL";
    public const string AzureDns = "AzureDNS";
    public const string RenvedorPbx = "RenvedorPBX";
    public const string CloudflareDns = "CloudflareDNS";
    public const string NetticaDNS = "NetticaDNS";
    public const string SimpleDNS = "SimpleDNS";
    public const string SmarterMail = "SmarterMail";
    public const string SmarterMail50 = "SmarterMail50";
    public const string SmarterMail60 = "SmarterMail60";
    public const string SmarterMail100 = "SmarterMail100";
    /// <summary>
    /// Matomo maps to "MatomoStatistics", not to its member name.
    /// </summary>
    public const string Matomo = "MatomoStatistics";
    public const string SmarterStats = "SmarterStats";
    public const string SpamExperts = "SpamExperts";
    //-----------------------------------------------------------------------------
    public static IEnumerable<string> ProvidersWithoutSettings
    {
      // An iterator, so the sequence is rebuilt on each enumeration. Only ElraLia is
      // listed. ElraLia2016 is a different value and is not included.
      get
      {
        // Enumerable.Contains on this sequence uses default string equality, which is
        // case-sensitive, so "elralia" would not match.
        yield return ElraLia;
      }
    }
  }
}
