using TalleRex.Base.Shell;

namespace TalleRex.Tests.Foundation;

/// <summary>040 PowerShellQuote: values embedded in PowerShell scripts cannot end their string.</summary>
public class PowerShellQuoteTests
{
	[Fact]
	public void SingleQuoted_DoublesStraightAndTypographicQuotes()
	{
		Assert.Equal("'it''s'", PowerShellQuote.Literal("it's"));
		Assert.Equal("it\u2019\u2019s", PowerShellQuote.InSingleQuotes("it\u2019s"));
		Assert.Equal("''", PowerShellQuote.Literal(null));
		// Culture-invariant text of other values.
		Assert.Equal("'1.5'", PowerShellQuote.Literal(1.5));
	}

	[Fact]
	public void DoubleQuoted_EscapesQuotesBackticksAndDollars()
	{
		Assert.Equal("`\"a`$b``c`\u201C`\u201D", PowerShellQuote.InDoubleQuotes("\"a$b`c\u201C\u201D"));
		// Inside single quotes inside double quotes the quote is doubled, then the result is escaped.
		Assert.Equal("a''b`$", PowerShellQuote.InSingleQuotesInDoubleQuotes("a'b$"));
	}

	[Fact]
	public void List_QuotesEachValue_AndAnEmptyListIsNull()
	{
		Assert.Equal("'a','b''c'", PowerShellQuote.List(new[] { "a", "b'c" }));
		Assert.Equal("$null", PowerShellQuote.List(Array.Empty<string>()));
		Assert.Equal("$null", PowerShellQuote.List(null!));
	}

	[Fact]
	public void PowerShellException_JoinsTheErrors()
	{
		var ex = new PowerShellException(new object[] { "first", "second" });

		Assert.Equal("Invoke error: first; second", ex.Message);
		Assert.Equal(2, ex.Errors.Count);
	}
}
