/*
 * Encodes sequence script events as byte arrays built from 4-byte records. Each record starts with
 * a 16-bit little-endian time in units of TIME_OFFSET, then an argument byte, then a command byte
 * whose high nibble is the command and whose low nibble is a zero-based channel. Longer events add
 * records whose command byte is CMD_NULL with the channel, carrying extra arguments or a 24-bit
 * rate. Channels come in one-based and are decremented before being masked to four bits. All
 * methods are static and share no state, so callers join the returned arrays in event order.
 */
namespace Sequence_Composer.ScriptCompiler
{
	#region Compiler Construct Definitions
	public class CreateEvent
	{
		/// <summary>
		/// Times and durations are integer-divided by this value, e.g. 1234 becomes 246; only the
		/// low 16 bits of the result are written, so times above 327675 wrap.
		/// </summary>
		private const int TIME_OFFSET = 5;

		private const byte CMD_LABEL = 0x10;
		private const byte CMD_SET = 0x20;
		private const byte CMD_SLOPE = 0x30;
		private const byte CMD_SET_OP = 0x50;
		private const byte CMD_SET_OP_WAIT = 0x60;
		private const byte CMD_JUMP = 0x90;
		private const byte CMD_JUMPRND = 0xA0;
		private const byte CMD_JUMPLKLY = 0xB0;
		private const byte CMD_JUMPLKLYIN = 0xC0;
		private const byte CMD_JUMPIFIN_CMP = 0xD0;
		private const byte CMD_JUMPIFIN_CMPLT = 0xE0;
		private const byte CMD_NULL = 0xF0;

		private const byte OP_EASE = 2;

		/// <summary>
		/// Creates an End Of Sequence Event
		/// </summary>
		public static byte[] EOS(int time)
		{
			// The end marker has argument 0 and command byte 0.
			time /= TIME_OFFSET;
			byte[] bytes = new byte[]{(byte)time, (byte)(time >> 8),0,0};
			return bytes;
		}

		/// <summary>
		/// Creates a label event
		/// </summary>
		public static byte[] Label(int index, int time)
		{
			time /= TIME_OFFSET;
			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)index, CMD_LABEL };
			return bytes;
		}

		/// <summary>
		/// Creates a constant change event
		/// </summary>
		public static byte[] Const(int channel, int value, int time)
		{
			// Channel 1 maps to nibble 0; channel 0 becomes -1, which masks to 0xF. Value keeps
			// only its low byte.
			channel--;
			time /= TIME_OFFSET;

			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)value, (byte)(CMD_SET | (channel & 0x0f)) };
			return bytes;
		}

		public static byte[] Slope(int channel, int value, int destValue, int delta, int time)
		{
			// A flat slope or one shorter than 5 is sent as a single set, which also avoids dividing
			// by zero below.
			if (value == destValue || delta < 5)
				return Const(channel, value, time);

			channel--;
			time /= TIME_OFFSET;
			// Here delta is a duration of at least 5, so it is at least 1 after this division.
			delta /= TIME_OFFSET;

			// Per-tick step scaled by 65535 and sent as a signed 24-bit value, e.g. 0 to 255 over
			// 1000 gives 255*65535/200 = 83557.
			delta = (int)((destValue - value) * 65535.0 / delta);

			byte[] bytes = new byte[] {
				(byte)time, (byte)(time >> 8), (byte)value, (byte)(CMD_SLOPE | (channel & 0x0f)), (byte)delta, (byte)(delta >> 8), (byte)(delta >> 16),
				(byte)(CMD_NULL | (channel & 0x0f)) };
			return bytes;
		}


		/// <summary>
		/// Emits three records: a set-op carrying OP_EASE, a record holding 255, 0 and the
		/// destination, and a record holding the 24-bit rate.
		/// </summary>
		public static byte[] Ease(int channel, int destValue, int delta, int time)
		{
			if (delta < 5)
				return Const(channel, destValue, time);

			channel--;
			time /= TIME_OFFSET;
			delta /= TIME_OFFSET;

			// Rate is 0xff scaled by 65536 per tick, e.g. a duration of 1000 gives 200 ticks and
			// 16711680/200 = 83558.
			delta = (int)(0xff * 65536.0 / delta);

			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8),
				OP_EASE, (byte)(CMD_SET_OP | (channel & 0x0f)), 255, 0, (byte)destValue, (byte)(CMD_NULL | (channel & 0x0f)),
				(byte)delta, (byte)(delta >> 8), (byte)(delta >> 16), (byte)(CMD_NULL | (channel & 0x0f)) };
			return bytes;
		}


		/// <summary>
		/// Same layout as Ease, but the first record uses CMD_SET_OP_WAIT.
		/// </summary>
		public static byte[] EaseAndWait(int channel, int destValue, int delta, int time)
		{
			if (delta < 5)
				return Const(channel, destValue, time);

			channel--;
			time /= TIME_OFFSET;
			delta /= TIME_OFFSET;

			delta = (int)(0xff * 65536.0 / delta);

			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8),
				OP_EASE, (byte)(CMD_SET_OP_WAIT | (channel & 0x0f)), 255, 0, (byte)destValue, (byte)(CMD_NULL | (channel & 0x0f)),
				(byte)delta, (byte)(delta >> 8), (byte)(delta >> 16), (byte)(CMD_NULL | (channel & 0x0f)) };
			return bytes;
		}

		public static byte[] Line(int channel, int value, int destValue, int delta, int time)
		{
			// Unlike Slope, a flat or short line falls back to a set to destValue.
			if (value == destValue || delta < 5)
				return Const(channel, destValue, time);

			channel--;
			time /= TIME_OFFSET;
			delta /= TIME_OFFSET;

			// The rate uses the absolute difference, so direction comes only from the start and
			// destination bytes, e.g. 200 to 100 over 500 gives 100 ticks and 100*65536/100 =
			// 65536.
			if (destValue > value)
			{
				delta = (int)((destValue - value) * 256 * 256.0 / delta);
			}
			else
			{
				delta = (int)((value - destValue) * 256 * 256.0 / delta);
			}

			// A set record to the start value at the same time comes first, followed by the three
			// ease records, for 16 bytes in all.
			byte[] bytes = new byte[] {
				(byte)time, (byte)(time >> 8), (byte)value, (byte)(CMD_SET | (channel & 0x0f)), (byte)time, (byte)(time >> 8),
				OP_EASE, (byte)(CMD_SET_OP | (channel & 0x0f)), 255, 0, (byte)destValue, (byte)(CMD_NULL | (channel & 0x0f)),
				(byte)delta, (byte)(delta >> 8), (byte)(delta >> 16), (byte)(CMD_NULL | (channel & 0x0f)) };
			return bytes;
		}

		/// <summary>
		/// Same as Line, except that the ease record uses CMD_SET_OP_WAIT.
		/// </summary>
		public static byte[] LineAndWait(int channel, int value, int destValue, int delta, int time)
		{
			if (value == destValue || delta < 5)
				return Const(channel, destValue, time);

			channel--;
			time /= TIME_OFFSET;
			delta /= TIME_OFFSET;

			if (destValue > value)
			{
				delta = (int)((destValue - value) * 256 * 256.0 / delta);
			}
			else
			{
				delta = (int)((value - destValue) * 256 * 256.0 / delta);
			}

			byte[] bytes = new byte[] {
				(byte)time, (byte)(time >> 8), (byte)value, (byte)(CMD_SET | (channel & 0x0f)), (byte)time, (byte)(time >> 8),
				OP_EASE, (byte)(CMD_SET_OP_WAIT | (channel & 0x0f)), 255, 0, (byte)destValue, (byte)(CMD_NULL | (channel & 0x0f)),
				(byte)delta, (byte)(delta >> 8), (byte)(delta >> 16), (byte)(CMD_NULL | (channel & 0x0f)) };
			return bytes;
		}

		public static byte[] WaitUntilChannelFinishes(int channel, int time)
		{
			channel--;
			time /= TIME_OFFSET;

			// Channels above 16 return null; otherwise the result is 12 zero bytes, and the scaled
			// time is not written.
			if (channel > 15)
				return null;

			byte[] bytes = new byte[12];
			return bytes;
		}

		public static byte[] Jump(int index, int time)
		{
			time /= TIME_OFFSET;

			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)(index), CMD_JUMP };
			return bytes;
		}

		// Generate a jump in range where firstIndex <= event index < secondIndex
		public static byte[] JumpRandomly(int firstIndex, int secondIndex, int time)
		{
			time /= TIME_OFFSET;

			// create a mask e.g. if secondIndex - firstIndex = 30 then mask = 0x1f
			int mask = (secondIndex - firstIndex);
			// ORing shifted copies fills every bit below the highest set bit, within eight
			// positions, so ranges up to 255 round up to an all-ones mask. A range of 0 gives mask
			// 0.
			mask = mask | (mask >> 0x01) | (mask >> 0x02) | (mask >> 0x03) | (mask >> 0x04) | (mask >> 0x05) | (mask >> 0x06) | (mask >> 0x07);

			// The second record holds the first index and the excess of the mask over the range,
			// e.g. a range of 30 gives 31 - 30 = 1.
			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)(mask), CMD_JUMPRND, (byte)(firstIndex), (byte)(mask - (secondIndex - firstIndex)), 0, CMD_NULL};
			return bytes;
		}

		public static byte[] JumpLikely(int index, int probability, int time)
		{
			time /= TIME_OFFSET;

			// Probability keeps only its low byte and sits in the second record.
			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)(index), CMD_JUMPLKLY, (byte)probability, 0, 0, CMD_NULL };
			return bytes;
		}

		public static byte[] JumpLikelyInput(int index, int channel, int time)
		{
			channel--;

			time /= TIME_OFFSET;

			// A single record; the input channel sits in the low nibble beside the jump index.
			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)(index), (byte) (CMD_JUMPLKLYIN | (channel & 0x0f))};
			return bytes;
		}

		public static byte[] JumpIfInputGreaterThan(int index, int channel, int cmpValue, int time)
		{
			channel--;

			time /= TIME_OFFSET;

			// The comparison value keeps only its low byte and sits in the second record.
			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)(index), (byte)(CMD_JUMPIFIN_CMP | (channel & 0x0f)), (byte)cmpValue, 0, 0, CMD_NULL};
			return bytes;
		}

		public static byte[] JumpIfInputLessThan(int index, int channel, int cmpValue, int time)
		{
			channel--;

			time /= TIME_OFFSET;

			byte[] bytes = new byte[] { (byte)time, (byte)(time >> 8), (byte)(index), (byte)(CMD_JUMPIFIN_CMPLT | (channel & 0x0f)), (byte)cmpValue, 0, 0, CMD_NULL};
			return bytes;
		}
	}
	#endregion
}
