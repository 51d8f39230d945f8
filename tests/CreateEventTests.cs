using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class CreateEventTests
    {
        [Theory]
        [InlineData(0, 255, new byte[] { 0, 0, 0x00, 0x20 })]
        [InlineData(255, 0, new byte[] { 0, 0, 0xFF, 0x20 })]
        public void SlopeUnderFiveMillisecondsSetsTheStartValue(int value, int destValue, byte[] expected)
        {
            Assert.Equal(expected, CreateEvent.Slope(1, value, destValue, 3, 0));
        }
    }
}
