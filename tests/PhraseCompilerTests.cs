/*
 * Checks the final stage. It rejects duplicate and missing labels with a null result and a
 * message. Channels and inputs given with no number reuse the last one given. "@" sets the time
 * and "@ +" adds to it, as shown by the exact output bytes.
 */
using System;
using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class PhraseCompilerTests
    {
        [Theory]
        [InlineData("a\na", "Label 'a' defined twice!")]
        [InlineData("go to x", "Label 'x' not found!")]
        [InlineData("go between a and b", "Labels 'a' and 'b' not found!")]
        [InlineData("b\ngo between a and b", "Label 'a' not found!")]
        [InlineData("a\ngo between a and b", "Label 'b' not found!")]
        public void RejectsMissingAndDuplicateLabels(string script, string message)
        {
            Errors errors;
            Assert.Null(Stages.Bytes(script, out errors));
            Assert.True(errors.Failed);
            Assert.Equal(message, errors.ErrorMessage);
        }

        [Fact]
        public void ChannelsAndInputsDefaultToTheLastGiven()
        {
            Errors errors;
            byte[] bytes = Stages.Bytes("a\nchn = 10%\nchn3 = 20%\nchn = 30%\ngo to a if in is greater than 0\n" +
                "go to a if in2 is greater than 0\ngo to a if in is less than 0", out errors);
            Assert.Equal(Convert.FromHexString("00000010" + "00001A20" + "00003322" + "00004D22" + "000000D0000000F0" +
                "000000D1000000F0" + "000000E1000000F0" + "00000000"), bytes);
        }

        [Fact]
        public void AtSetsAndAtPlusAddsTime()
        {
            Errors errors;
            // "@ 1s" sets the time, "@+500ms" moves it on to 1.5s, and the final "@ 250" sets the
            // time again rather than adding to it.
            byte[] bytes = Stages.Bytes("@ 1s\nchn1 = 0\n@+500ms\nchn1 = 0\n@ 250", out errors);
            Assert.Equal(Convert.FromHexString("C8000020" + "2C010020" + "32000000"), bytes);
        }
    }
}
