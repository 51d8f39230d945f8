/*
 * Checks the lexer on preprocessed text. It checks token types, values and positions with and
 * without spaces. Unknown tokens are only counted. It checks how a token's number and unit flags
 * are read, and that the decimal point is read the same in every culture.
 */
using System.Globalization;
using System.Linq;
using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class LexerTests
    {
        [Fact]
        public void SplitsTokensWithAndWithoutSpaces()
        {
            Errors errors;
            Token[] tokens = Lexer.Process("chn16=50%\n@ + 1s start", out errors);
            Assert.Equal(new[] { TokenType.Channel16, TokenType.Assignment, TokenType.Number, TokenType.Newline,
                TokenType.At, TokenType.Add, TokenType.Number, TokenType.Name }, tokens.Select(t => t.Type));
            Assert.Equal(new[] { "chn16", "=", "50%", "\n", "@", "+", "1s", "start" }, tokens.Select(t => t.Value));
            // Positions are zero-based. On "chn16=50%", = sits at column 5, 50% at column 6 and
            // the newline at column 9. On the next line, + is at column 2 and start is at column
            // 7.
            Assert.Equal(new[] { (0, 0), (0, 5), (0, 6), (0, 9), (1, 0), (1, 2), (1, 4), (1, 7) },
                tokens.Select(t => (t.LineIndex, t.ColumnIndex)));
        }

        [Fact]
        public void CountsUnknownTokens()
        {
            Errors errors;
            Token[] tokens = Lexer.Process("chn1 = ?", out errors);
            Assert.Equal(TokenType.Unknown, tokens[2].Type);
            // An unknown token doesn't fail the stage. It only shows up in the counts at the end
            // of the message.
            Assert.EndsWith("Known tokens:2, Unknown tokens:1", errors.ErrorMessage);
            Assert.False(errors.Failed);
        }

        /// <summary>
        /// A name with digits such as chn16 or in3 yields its digits as its number and sets no unit
        /// flag. A bare chn yields 0.
        /// </summary>
        [Theory]
        [InlineData("0x80", 128, true, false, false, false)]
        [InlineData("50%", 50, false, true, false, false)]
        [InlineData("500ms", 500, false, false, true, false)]
        [InlineData("1.5s", 1.5, false, false, false, true)]
        [InlineData("chn16", 16, false, false, false, false)]
        [InlineData("in3", 3, false, false, false, false)]
        [InlineData("chn", 0, false, false, false, false)]
        public void ReadsNumbersAndTheirUnits(string text, double number, bool hex, bool percent, bool milliseconds, bool seconds)
        {
            Errors errors;
            Token token = Lexer.Process(text, out errors)[0];
            Assert.Equal(number, token.GetNumber());
            Assert.Equal(hex, token.IsHexNumber());
            Assert.Equal(percent, token.IsDeclaredPercentNumber());
            Assert.Equal(milliseconds, token.IsDeclaredMilliseconds());
            Assert.Equal(seconds, token.IsSeconds());
        }

        [Fact]
        public void ReadsTheDecimalPointInAnyCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // German formatting uses a comma as the decimal separator, so "1.5s" would misread if
            // parsing followed the current culture. The finally block restores the culture for the
            // other tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Errors errors;
                Assert.Equal(1.5, Lexer.Process("1.5s", out errors)[0].GetNumber());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
