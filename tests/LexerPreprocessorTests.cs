/*
 * Checks that the first stage removes each // comment up to its newline, keeps the newline and the
 * space before the comment, and lowercases the text.
 */
using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class LexerPreprocessorTests
    {
        [Fact]
        public void StripsCommentsToEndOfLineAndLowersText()
        {
            Errors errors;
            Assert.Equal("chn1 = 50% \ngo to a", LexerPreprocessor.Process("CHN1 = 50% // Full Level\nGo To A", out errors));
            Assert.False(errors.Failed);
        }
    }
}
