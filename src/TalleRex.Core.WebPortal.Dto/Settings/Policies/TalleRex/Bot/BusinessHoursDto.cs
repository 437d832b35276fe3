/*
 * Models weekly business hours as seven day entries, each with a start and end time, and supplies
 * a JSON converter that reads those times leniently. Each day is created when the object is built,
 * so a day missing from the input still leaves a non-null entry with default times. For string
 * input, the converter maps null, blank or unparseable text to the default value instead of
 * throwing. Writing uses the round-trip "o" format.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;

public class BusinessHoursDto
{
	/// <summary>
	/// Created per instance, so each day is non-null even when the JSON leaves it out.
	/// </summary>
	public DayBusinessHours Monday { get; set; } = new DayBusinessHours();

	public DayBusinessHours Tuesday { get; set; } = new DayBusinessHours();

	public DayBusinessHours Wednesday { get; set; } = new DayBusinessHours();

	public DayBusinessHours Thursday { get; set; } = new DayBusinessHours();

	public DayBusinessHours Friday { get; set; } = new DayBusinessHours();

	public DayBusinessHours Saturday { get; set; } = new DayBusinessHours();

	public DayBusinessHours Sunday { get; set; } = new DayBusinessHours();
}

/// <summary>
/// One day's time window; both ends use the converter below, so null or blank input leaves them at
/// default.
/// </summary>
public class DayBusinessHours
{
	[JsonConverter(typeof(LegacyDateTimeOffsetConverter))]
	public DateTimeOffset StartTime { get; set; }

	[JsonConverter(typeof(LegacyDateTimeOffsetConverter))]
	public DateTimeOffset EndTime { get; set; }
}

public sealed class LegacyDateTimeOffsetConverter : JsonConverter<DateTimeOffset>
{
	public override DateTimeOffset Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		if (reader.TokenType == JsonTokenType.Null)
		{
			// A JSON null gives default(DateTimeOffset), the minimum value with zero offset.
			return default;
		}

		// Tokens other than strings go to the reader's own DateTimeOffset parsing.
		if (reader.TokenType != JsonTokenType.String)
		{
			return reader.GetDateTimeOffset();
		}

		var stringValue = reader.GetString();
		if (string.IsNullOrWhiteSpace(stringValue))
		{
			// Empty or whitespace-only strings also map to default.
			return default;
		}

		// First attempt: text carrying an offset keeps that offset, and RoundtripKind keeps a
		// trailing Z as UTC.
		if (DateTimeOffset.TryParse(stringValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var result))
		{
			return result;
		}

		// Second attempt treats the text as UTC and converts it to universal time.
		if (DateTime.TryParse(stringValue, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var dateTime))
		{
			// The ticks are already UTC after AdjustToUniversal, so pairing them with a zero
			// offset keeps the same instant.
			return new DateTimeOffset(dateTime.Ticks, TimeSpan.Zero);
		}

		// Text neither parser accepts yields default rather than an exception.
		return default;
	}

	public override void Write(Utf8JsonWriter writer, DateTimeOffset value, JsonSerializerOptions options)
	{
		// The "o" format includes the offset, so a value written here is read back by the first
		// TryParse above with its offset kept.
		writer.WriteStringValue(value.ToString("o", CultureInfo.InvariantCulture));
	}
}
