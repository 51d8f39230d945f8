/*
 * Checks the CreateEvent encoders against exact byte sequences. Fades shorter than five
 * milliseconds reduce to one set event. A downward line encodes the size of its rate. A random
 * jump masks its span.
 */
using System;
using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class CreateEventTests
    {
        [Fact]
        public void FadesUnderFiveMillisecondsSetTheDestination()
        {
            // One 4 ms fade must give the same bytes from all three fade encoders.
            byte[] set = Convert.FromHexString("C800FF21");
            Assert.Equal(set, CreateEvent.Line(2, 0, 255, 4, 1000));
            Assert.Equal(set, CreateEvent.Ease(2, 255, 4, 1000));
            Assert.Equal(set, CreateEvent.EaseAndWait(2, 255, 4, 1000));
        }

        [Theory]
        [InlineData(0, 255, new byte[] { 0, 0, 0x00, 0x20 })]
        [InlineData(255, 0, new byte[] { 0, 0, 0xFF, 0x20 })]
        public void SlopeUnderFiveMillisecondsSetsTheStartValue(int value, int destValue, byte[] expected)
        {
            // Both directions of a 3 ms slope are expected to give a single set event to the start
            // value.
            Assert.Equal(expected, CreateEvent.Slope(1, value, destValue, 3, 0));
        }

        [Fact]
        public void LineDownwardsEncodesTheMagnitudeOfItsRate()
        {
            // 255 * 65536 / 200 ticks = 83558 = 0x014666
            Assert.Equal(Convert.FromHexString("C800FF20" + "C8000250" + "FF0000F0" + "664601F0"), CreateEvent.Line(1, 255, 0, 1000, 1000));
        }

        [Fact]
        public void JumpRandomlyMasksTheSpan()
        {
            Assert.Equal(Convert.FromHexString("C8001FA0" + "000100F0"), CreateEvent.JumpRandomly(0, 30, 1000));
        }
    }
}
