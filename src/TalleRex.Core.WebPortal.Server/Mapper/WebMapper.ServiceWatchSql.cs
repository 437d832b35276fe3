#nullable enable
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
    {
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.ResourceSentimentSeriesUi? ToResourceSentimentSeriesUi(global::TalleRex.EnterpriseServer.Base.ConnectWise.ResourceSentimentSeries? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.ResourceSentimentSeriesUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.ResourceSentimentSeriesUi();
            result.ResourceName = StringAsIs(source.ResourceName);
            result.ResourceId = StringAsIs(source.ResourceId);
            result.NegativeSentimentCount = source.NegativeSentimentCount;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.DailySentimentCountUi? ToDailySentimentCountUi(global::TalleRex.EnterpriseServer.Base.ConnectWise.DailySentimentCount? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.DailySentimentCountUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.DailySentimentCountUi();
            result.Date = StringAsIs(source.Date);
            result.PositiveCount = source.PositiveCount;
            result.NeutralCount = source.NeutralCount;
            result.NegativeCount = source.NegativeCount;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.TopContributorSentimentUi? ToTopContributorSentimentUi(global::TalleRex.EnterpriseServer.Base.ConnectWise.TopContributorSentiment? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.TopContributorSentimentUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.TopContributorSentimentUi();
            result.CustomerName = StringAsIs(source.CustomerName);
            result.CustomerId = StringAsIs(source.CustomerId);
            result.PositiveSentimentCount = source.PositiveSentimentCount;
            result.NegativeSentimentCount = source.NegativeSentimentCount;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.SentimentWidgetDataUi? ToSentimentWidgetDataUi(this global::TalleRex.EnterpriseServer.Base.ConnectWise.SentimentWidgetData? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.SentimentWidgetDataUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.SentimentWidgetDataUi();
            result.PositiveScore = source.PositiveScore;
            result.NegativeScore = source.NegativeScore;
            result.NeutralScore = source.NeutralScore;
            result.DailyAverageScores = AsAutoMapper336(source.DailyAverageScores!);
            result.TopCustomers = AsAutoMapper481(source.TopCustomers!);
            result.LowestCustomers = AsAutoMapper481(source.LowestCustomers!);
            result.NegativePerResource = AsAutoMapper485(source.NegativePerResource!);
            result.DailySentimentCounts = AsAutoMapper483(source.DailySentimentCounts!);
            result.TopPositiveContributors = AsAutoMapper487(source.TopPositiveContributors!);
            result.TopNegativeContributors = AsAutoMapper487(source.TopNegativeContributors!);
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.SlaModelUi? ToSlaModelUi(this global::TalleRex.EnterpriseServer.Base.ConnectWise.Api.ConnectWiseApiTicketTiny? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.SlaModelUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.SlaModelUi();
            result.Id = source.Id;
            result.PriorityName = source.PriorityName;
            result.Summary = source.Summary;
            result.Contact = source.Contact;
            result.Owner = source.Owner;
            result.Company = source.Company;
            result.Board = source.Board;
            result.Techs = AsAutoMapper716(source.Techs);
            result.SLAScore = source.SLAScore;
            result.SLARespond = source.SlaScoreRespond;
            result.SLAPlan = source.SlaScorePlan;
            result.SLAResolve = source.SlaScoreResolved;
            result.Lag = source.Lag;
            result.ResolveMinutes = source.ResolveMinutes;
            result.ResPlanMinutes = source.ResPlanMinutes;
            result.RespondMinutes = source.RespondMinutes;
            result.RespondedHours = source.RespondedHours;
            result.ResplanHours = source.ResplanHours;
            result.ResolutionHours = source.ResolutionHours;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.MemberCountMetricUi? ToMemberCountMetricUi(global::TalleRex.EnterpriseServer.Base.ConnectWise.MemberCountMetric? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.MemberCountMetricUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.MemberCountMetricUi();
            result.MemberIdentifier = StringAsIs(source.MemberIdentifier);
            result.MemberName = StringAsIs(source.MemberName);
            result.UserId = source.UserId;
            result.Count = source.Count;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchSummaryUi? ToServiceWatchSummaryUi(global::TalleRex.EnterpriseServer.Base.ConnectWise.ServiceWatchSummary? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchSummaryUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchSummaryUi();
            result.MissedTotal = source.MissedTotal;
            result.FollowUpsTotal = source.FollowUpsTotal;
            result.EscalationsTotal = source.EscalationsTotal;
            result.OldTicketsCurrent = source.OldTicketsCurrent;
            result.OldTicketsCrossed = source.OldTicketsCrossed;
            result.OldTicketsBacklog = source.OldTicketsBacklog;
            result.FollowUpExceededTechs = AsAutoMapper361(source.FollowUpExceededTechs!);
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchTechnicianMetricsUi? ToServiceWatchTechnicianMetricsUi(global::TalleRex.EnterpriseServer.Base.ConnectWise.ServiceWatchTechnicianMetrics? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchTechnicianMetricsUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchTechnicianMetricsUi();
            result.MemberIdentifier = StringAsIs(source.MemberIdentifier);
            result.MemberName = StringAsIs(source.MemberName);
            result.UserId = source.UserId;
            result.Missed = source.Missed;
            result.FollowUps = source.FollowUps;
            result.OldCurrent = source.OldCurrent;
            result.OldCrossed = source.OldCrossed;
            result.TouchPoints = source.TouchPoints;
            result.DistinctTickets = source.DistinctTickets;
            result.AvgTouchpoints = source.AvgTouchpoints;
            result.Escalations = source.Escalations;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchDataUi? ToServiceWatchDataUi(this global::TalleRex.EnterpriseServer.Base.ConnectWise.ServiceWatchData? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchDataUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchDataUi();
            result.Summary = AsAutoMapper169(source.Summary!);
            result.Technicians = AsAutoMapper363(source.Technicians!);
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchTicketUi? ToServiceWatchTicketUi(this global::TalleRex.EnterpriseServer.Base.ConnectWise.ServiceWatchTicket? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchTicketUi result = new global::TalleRex.Core.WebPortal.Dto.ConnectWise.ServiceWatchTicketUi();
            result.TicketId = StringAsIs(source.TicketId);
            result.Summary = StringAsIs(source.Summary);
            result.Priority = StringAsIs(source.Priority);
            result.Status = StringAsIs(source.Status);
            result.Contact = StringAsIs(source.Contact);
            result.Company = StringAsIs(source.Company);
            result.Board = StringAsIs(source.Board);
            result.DateEntered = StringAsIs(source.DateEntered);
            result.AgeDays = source.AgeDays;
            result.IsExceeded = source.IsExceeded;
            return result;
        }

        private static T Safe<T>(System.Func<T?> mapFrom)
        {
            T? value;
            try
            {
                value = mapFrom();
            }
            catch (NullReferenceException)
            {
                value = default(T?);
            }
            catch (ArgumentNullException)
            {
                value = default(T?);
            }
            return value ?? EmptyCollection<T>();
        }

        private static T EmptyCollection<T>()
        {
            Type type = typeof(T);
            if (type == typeof(string))
            {
                return default!;
            }

            if (type.IsArray)
            {
                return (T)(object)System.Array.CreateInstance(type.GetElementType()!, 0);
            }

            if (!type.IsGenericType)
            {
                return default!;
            }

            Type definition = type.GetGenericTypeDefinition();
            Type[] args = type.GetGenericArguments();
            if (definition == typeof(IEnumerable<>) || definition == typeof(ICollection<>)
                || definition == typeof(IList<>) || definition == typeof(IReadOnlyCollection<>)
                || definition == typeof(IReadOnlyList<>) || definition == typeof(List<>))
            {
                return (T)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(args))!;
            }

            if (definition == typeof(IDictionary<,>) || definition == typeof(IReadOnlyDictionary<,>)
                || definition == typeof(Dictionary<,>))
            {
                return (T)System.Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(args))!;
            }

            if (definition == typeof(HashSet<>) || definition == typeof(ISet<>))
            {
                return (T)System.Activator.CreateInstance(typeof(HashSet<>).MakeGenericType(args))!;
            }

            return default!;
        }

        private static T Eval<T>(System.Func<T?> body)
        {
            return body() ?? EmptyCollection<T>();
        }
        public static List<TDest> ToList<TSource, TDest>(this IEnumerable<TSource>? source, System.Func<TSource, TDest> map)
        {
            return source == null ? new List<TDest>() : source.Select(map).ToList();
        }

        public static TDest[] ToArray<TSource, TDest>(this IEnumerable<TSource>? source, System.Func<TSource, TDest> map)
        {
            return source == null ? System.Array.Empty<TDest>() : source.Select(map).ToArray();
        }
        private static int ParseInt(string? value)
        {
            return value == null ? default(int) : int.Parse(value, CultureInfo.InvariantCulture);
        }

        private static long ParseLong(string? value)
        {
            return value == null ? default(long) : long.Parse(value, CultureInfo.InvariantCulture);
        }

        private static bool ParseBool(string? value)
        {
            return value != null && bool.Parse(value);
        }

        private static decimal ParseDecimal(string? value)
        {
            return value == null ? default(decimal) : decimal.Parse(value, CultureInfo.InvariantCulture);
        }

        private static double ParseDouble(string? value)
        {
            return value == null ? default(double) : double.Parse(value, CultureInfo.InvariantCulture);
        }

        private static System.Guid ParseGuid(string? value)
        {
            return (value == null) ? default(System.Guid) : System.Guid.Parse(value);
        }

        private static DateTime ParseDateTime(string? value)
        {
            return value == null ? default(DateTime) : DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        private static T ParseEnum<T>(string? value)
            where T : struct, Enum
        {
            return string.IsNullOrEmpty(value) ? default(T) : Enum.Parse<T>(value, ignoreCase: true);
        }

        private static T? ParseNullableEnum<T>(string? value)
            where T : struct, Enum
        {
            return string.IsNullOrEmpty(value) ? default(T?) : Enum.Parse<T>(value, ignoreCase: true);
        }

        private static global::TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTypeUi ToScheduleTypeUiByName(global::TalleRex.EnterpriseServer.Base.Scheduling.ScheduleType value)
        {
            return MapEnum<global::TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTypeUi>(value);
        }

        private static global::TalleRex.EnterpriseServer.Base.Scheduling.ScheduleType ToScheduleTypeByName(global::TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTypeUi value)
        {
            return MapEnum<global::TalleRex.EnterpriseServer.Base.Scheduling.ScheduleType>(value);
        }

        private static global::TalleRex.Core.WebPortal.Dto.ScheduledTasks.SchedulePriorityUi ToSchedulePriorityUiByName(global::TalleRex.EnterpriseServer.Base.Scheduling.SchedulePriority value)
        {
            return MapEnum<global::TalleRex.Core.WebPortal.Dto.ScheduledTasks.SchedulePriorityUi>(value);
        }

        private static global::TalleRex.EnterpriseServer.Base.Scheduling.SchedulePriority ToSchedulePriorityByName(global::TalleRex.Core.WebPortal.Dto.ScheduledTasks.SchedulePriorityUi value)
        {
            return MapEnum<global::TalleRex.EnterpriseServer.Base.Scheduling.SchedulePriority>(value);
        }

        private static global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions.SubscriptionStatus ToSubscriptionStatusUiByName(global::TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.SubscriptionStatus value)
        {
            return MapEnum<global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions.SubscriptionStatus>(value);
        }

        private static global::TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.SubscriptionStatus ToSubscriptionStatusByName(global::TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions.SubscriptionStatus value)
        {
            return MapEnum<global::TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.SubscriptionStatus>(value);
        }

        public static T MapEnum<T>(this object? value)
            where T : struct, Enum
        {
            return MapNullableEnum<T>(value) ?? default(T);
        }

        public static T? MapNullableEnum<T>(object? value)
            where T : struct, Enum
        {
            if (value is null)
            {
                return null;
            }

            if (value is T typed)
            {
                return typed;
            }

            if (value is Enum enumValue)
            {
                return Enum.IsDefined(enumValue.GetType(), enumValue)
                    && Enum.TryParse<T>(enumValue.ToString(), ignoreCase: true, out T matched)
                    ? matched
                    : (T)Enum.ToObject(typeof(T), Convert.ChangeType(enumValue, Enum.GetUnderlyingType(enumValue.GetType()), CultureInfo.InvariantCulture)!);
            }

            if (value is string text)
            {
                return string.IsNullOrEmpty(text) ? default(T) : Enum.Parse<T>(text, ignoreCase: true);
            }

            return (T)Enum.ToObject(typeof(T), value);
        }

        private static List<T> ReadRows<T>(IDataReader? reader, Action<IDataRecord, T>? custom = null, params string[] customMembers)
            where T : new()
        {
            var rows = new List<T>();
            if (reader is null)
            {
                return rows;
            }

            var columns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                columns.TryAdd(reader.GetName(i), i);
            }

            var properties = typeof(T)
                .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(p => p.CanWrite
                            && p.GetIndexParameters().Length == 0
                            && !customMembers.Contains(p.Name, StringComparer.OrdinalIgnoreCase)
                            && columns.ContainsKey(p.Name))
                .Select(p => (Property: p, Ordinal: columns[p.Name]))
                .ToArray();

            while (reader.Read())
            {
                var row = new T();
                foreach ((System.Reflection.PropertyInfo Property, int Ordinal) in properties)
                {
                    object? raw = reader.GetValue(Ordinal);
                    if (raw is DBNull || raw is null)
                    {
                        continue;
                    }

                    Property.SetValue(row, ConvertColumn(raw, Property.PropertyType));
                }

                custom?.Invoke(reader, row);
                rows.Add(row);
            }

            return rows;
        }

        private static object ConvertColumn(object value, System.Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsInstanceOfType(value))
            {
                return value;
            }

            if (underlying.IsEnum)
            {
                return value is string enumText
                    ? Enum.Parse(underlying, enumText, ignoreCase: true)
                    : Enum.ToObject(underlying, value);
            }

            if (underlying == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture)!;
            }

            if (underlying == typeof(Guid))
            {
                return value is string guidText ? Guid.Parse(guidText) : value;
            }

            if (underlying == typeof(DateTimeOffset) && value is DateTime dateTime)
            {
                return new DateTimeOffset(dateTime);
            }

            return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi? ToSqlDatabaseUiCore(global::TalleRex.Providers.Base.Database.SqlDatabase? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi result = new global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi();
            result.Id = source.Id;
            result.PackageId = source.PackageId;
            result.UserId = source.UserId;
            result.Name = source.Name;
            result.Users = AsAutoMapper716(source.Users);
            result.ApplicationPoolUsers = AsAutoMapper716(source.ApplicationPoolUsers);
            result.InternalServerName = source.InternalServerName;
            result.ExternalServerName = source.ExternalServerName;
            result.DataSize = source.DataSize;
            result.DataName = source.DataName;
            result.LogSize = source.LogSize;
            result.LogName = source.LogName;
            return result;
        }

        public static global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi? ToSqlDatabaseUi(global::TalleRex.Providers.Base.Database.SqlDatabase? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi result = ToSqlDatabaseUiCore(source);
            result.ResourceGroup = Safe(() => ToResourceGroupsUi(source.GroupName));
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static global::TalleRex.Providers.Base.Database.SqlDatabase? ToSqlDatabaseCore(global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Providers.Base.Database.SqlDatabase result = new global::TalleRex.Providers.Base.Database.SqlDatabase();
            result.DataName = source.DataName;
            result.DataSize = source.DataSize;
            result.LogName = source.LogName;
            result.LogSize = source.LogSize;
            result.Users = AsAutoMapper724(source.Users);
            result.ApplicationPoolUsers = AsAutoMapper724(source.ApplicationPoolUsers);
            result.InternalServerName = source.InternalServerName;
            result.ExternalServerName = source.ExternalServerName;
            result.Id = source.Id;
            result.PackageId = source.PackageId;
            result.Name = source.Name;
            result.UserId = source.UserId;
            return result;
        }

        public static global::TalleRex.Providers.Base.Database.SqlDatabase? ToSqlDatabase(global::TalleRex.Core.WebPortal.Dto.Database.SqlDatabaseUi? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Providers.Base.Database.SqlDatabase result = ToSqlDatabaseCore(source);
            result.GroupName = Safe(() => ToStringValue(source.ResourceGroup));
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Database.SqlUserUi? ToSqlUserUi(global::TalleRex.Providers.Base.Database.SqlUser? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.Database.SqlUserUi result = new global::TalleRex.Core.WebPortal.Dto.Database.SqlUserUi();
            result.Id = source.Id;
            result.UserId = source.UserId;
            result.PackageId = source.PackageId;
            result.Name = source.Name;
            result.Password = source.Password;
            result.UseExistingPassword = source.UseExistingPassword;
            result.DefaultDatabase = source.DefaultDatabase;
            result.Databases = AsAutoMapper716(source.Databases);
            result.Hosts = AsAutoMapper716(source.Hosts);
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Providers.Base.Database.SqlUser? ToSqlUser(global::TalleRex.Core.WebPortal.Dto.Database.SqlUserUi? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Providers.Base.Database.SqlUser result = new global::TalleRex.Providers.Base.Database.SqlUser();
            result.DefaultDatabase = source.DefaultDatabase;
            result.Databases = AsAutoMapper724(source.Databases);
            result.Password = source.Password;
            result.UseExistingPassword = source.UseExistingPassword;
            result.Hosts = AsAutoMapper724(source.Hosts);
            result.Id = source.Id;
            result.PackageId = source.PackageId;
            result.Name = source.Name;
            result.UserId = IntOrDefault(source.UserId);
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        public static global::TalleRex.Core.WebPortal.Dto.Database.DatabaseBrowserConfigurationUi? ToDatabaseBrowserConfigurationUi(global::TalleRex.EnterpriseServer.Base.DatabaseServers.DatabaseBrowserConfiguration? source)
        {
            if (source == null)
            {
                return null;
            }

            global::TalleRex.Core.WebPortal.Dto.Database.DatabaseBrowserConfigurationUi result = new global::TalleRex.Core.WebPortal.Dto.Database.DatabaseBrowserConfigurationUi();
            result.Enabled = source.Enabled;
            result.Method = source.Method;
            result.GetData = source.GetData;
            result.PostData = source.PostData;
            result.NewWindow = source.NewWindow;
            return result;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventResultTypeUi ToBackupReportEventResultTypeUi(global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResult source)
        {
            return (global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventResultTypeUi)(int)source;
        }

    }
