using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class ParserTests
    {
        [Theory]
        [InlineData("50%", 128)]
        [InlineData("10%", 26)]
        [InlineData("25", 64)]
        [InlineData("100%", 255)]
        [InlineData("0x80", 128)]
        public void LevelsArePercentRoundedHalfUpOrRawHex(string level, int expected)
        {
            Errors errors;
            Phrase[] phrases = Stages.Phrases("chn1 = " + level, out errors);
            Assert.Equal(expected, phrases[0].GetEndValue());
        }
    }
}
