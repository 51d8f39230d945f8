/*
 * Checks the parser one statement at a time. Each statement gives its phrase followed by an EOF
 * phrase. A failing statement gives a null result, a message and a position. It also checks how
 * levels are scaled to 0..255.
 */
using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class ParserTests
    {
        // Type, channel, start..end level, duration, labels, likelihood and the time from 100.
        static string Describe(Phrase p)
        {
            // With a base of 100, "@ + 250ms" gives 350 and "@ 1.5s" gives 1500. Every other
            // phrase returns the 100 unchanged.
            return string.Format("{0} {1} {2}..{3} {4} {5}/{6} {7} {8}", p.Type, p.GetChannel(), p.GetStartValue(), p.GetEndValue(),
                p.GetDuration(), p.GetLabel(), p.GetLabel2(), p.GetLikelihood(), p.GetTime(100));
        }

        /// <summary>
        /// A plain level is read as a percent, so 100 gives 255. A hex level is raw, so 0x40 gives
        /// 64. A plain duration is milliseconds, so "for 500" gives 500. A chn or in with no digits
        /// reads as 0, and a 25% chance becomes likelihood 64.
        /// </summary>
        [Theory]
        [InlineData("start", "Label 0 0..0 0 start/ 0 100")]
        [InlineData("@ + 250ms", "DeltaTime 0 0..0 0 / 0 350")]
        [InlineData("@ 1.5s", "Time 0 0..0 0 / 0 1500")]
        [InlineData("chn3 = 0x80", "ConstRender 3 128..128 0 / 0 100")]
        [InlineData("chn2 = fade to 50% within 1s and wait until finishes", "EaseAndWait 2 0..128 1000 / 0 100")]
        [InlineData("chn = fade to 100 within 250ms", "EaseRender 0 0..255 250 / 0 100")]
        [InlineData("chn4 = fade from 10% to 0x40 for 2s and wait until finishes", "LineAndWait 4 26..64 2000 / 0 100")]
        [InlineData("chn16 = fade from 0 to 100 for 500", "LineRender 16 0..255 500 / 0 100")]
        [InlineData("wait until chn5 finishes", "Wait 5 0..0 0 / 0 100")]
        [InlineData("go to a with in2 chance", "GoToIfInputLikely 2 0..0 0 a/ 0 100")]
        [InlineData("go to a with 25% chance", "GoToLikely 0 0..0 0 a/ 64 100")]
        [InlineData("go to a if in3 is greater than 50%", "GoToIfInputGreaterThan 3 128..0 0 a/ 0 100")]
        [InlineData("go to a if in is less than 0x10", "GoToIfInputLessThan 0 16..0 0 a/ 0 100")]
        [InlineData("go to a", "GoTo 0 0..0 0 a/ 0 100")]
        [InlineData("go between a and b", "GoBetween 0 0..0 0 a/b 0 100")]
        public void EachStatementGivesItsPhraseThenEof(string script, string expected)
        {
            Errors errors;
            // The newline ends the statement. Without it, a fault is reported "at the end".
            Phrase[] phrases = Stages.Phrases(script + "\n", out errors);
            Assert.False(errors.Failed);
            Assert.Equal(2, phrases.Length);
            Assert.Equal(expected, Describe(phrases[0]));
            Assert.Equal(PhraseType.EOF, phrases[1].Type);
        }

        [Theory]
        [InlineData("start\nchn1 = fade to 50 1s", "Expected 'within' at line 2, column 19.", 1, 18)]
        [InlineData("go to", "Expected 'some unique name' at the end.", -1, -1)]
        [InlineData("start\n= 5", "Unknown statement at line 2, column 1.", 1, 0)]
        [InlineData("chn1 = 5 ?", "Unknown statement at line 1, column 10.", 0, 9)]
        public void ReportsWhereAStatementFails(string script, string message, int line, int column)
        {
            Errors errors;
            Assert.Null(Stages.Phrases(script, out errors));
            Assert.True(errors.Failed);
            Assert.Equal(message, errors.ErrorMessage);
            Assert.Equal((line, column), (errors.Line, errors.Column));
        }

        [Theory]
        [InlineData("50%", 128)]
        [InlineData("10%", 26)]
        [InlineData("25", 64)]
        [InlineData("100%", 255)]
        public void LevelsArePercentRoundedHalfUpOrRawHex(string level, int expected)
        {
            Errors errors;
            Phrase[] phrases = Stages.Phrases("chn1 = " + level, out errors);
            Assert.Equal(expected, phrases[0].GetEndValue());
        }
    }
}
