/*
 * Measures text by its encoded size in Shift_JIS, code page 932, so that strings can be cut at a
 * byte limit without splitting a character.
 */
using System.Linq;
using System.Text;
using Cyletec.Foundation.Contracts;

namespace Cyletec.Foundation
{
    internal static class ShiftJISHelper
    {
        internal const int ShiftJISCodePage = 932;

        private static readonly Encoding ShiftJIS = Encoding.GetEncoding(ShiftJISCodePage);

        internal static int GetLengthFromShiftJISBytes(string text, int startIndex, int bytes)
        {
            Ensure.Argument.NotNull(text);
            Ensure.Argument.True(0 <= startIndex);
            Ensure.Argument.True(0 <= bytes);

            var n = 0;
            var numSumOfBytes = 0;
            // Adds each character's encoded size from startIndex and stops before the limit is
            // exceeded. For example, "aあb" from index 0 with 2 bytes: 'a' brings the total to 1,
            // 'あ' would bring it to 3, so the method returns 1. A limit of 0 returns 0, and a
            // startIndex past the end makes the Range count negative and throws.
            foreach (var i in Enumerable.Range(startIndex, text.Length - startIndex))
            {
                var numTotal = numSumOfBytes + ShiftJIS.GetByteCount(new[] { text[i] });
                if (numTotal > bytes)
                {
                    break;
                }

                n = i + 1 - startIndex;
                numSumOfBytes = numTotal;
                if (numTotal == bytes)
                {
                    break;
                }
            }
            return n;
        }

        internal static int GetByteCount(string text)
        {
            return ShiftJIS.GetByteCount(text);
        }
    }
}
