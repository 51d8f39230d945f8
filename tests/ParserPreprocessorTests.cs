/*
 * Checks the define stage. Each define line is removed except for its newline, and every use of
 * the name is replaced by the defined tokens. This holds even for a use that comes before the
 * define.
 */
using System.Linq;
using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class ParserPreprocessorTests
    {
        [Theory]
        [InlineData("define lvl 50%\nchn1 = lvl", "\n chn1 = 50%")]
        [InlineData("define a 50%\ndefine b a\nchn1 = b", "\n \n chn1 = 50%")]
        [InlineData("chn1 = x\ndefine x 5", "chn1 = 5 \n")]
        [InlineData("define a b + 1\ndefine b a\nchn1 = a", "\n \n chn1 = a + 1")]
        public void RemovesDefinesAndReplacesTheirNames(string script, string expected)
        {
            Errors errors;
            Token[] tokens = ParserPreprocessor.Process(Stages.Tokens(script), out errors);
            Assert.Equal(expected, string.Join(" ", tokens.Select(t => t.Value)));
            Assert.False(errors.Failed);
        }

        [Fact]
        public void ReportsReplacedNamesOneBased()
        {
            Errors errors;
            ParserPreprocessor.Process(Stages.Tokens("define dim 10%\n\n\n\n\nchn2 = dim"), out errors);
            Assert.Contains("name dim, line 6, column 8,", errors.ErrorMessage);
        }
    }
}
