/*
 * Checks that ByteCountRenderer picks its unit at each power of 1024, for sizes and for rates. It
 * also checks how many decimals each unit gets: none for B and KB, one for MB and two for GB.
 */
using System.Globalization;
using System.Threading;
using Xunit;

namespace Quatezo.DownloadManager.Tests
{
    public class ByteCountRendererTests
    {
        public ByteCountRendererTests()
        {
            // xUnit builds a new instance for each test, so every test runs with a dot as the
            // decimal separator; the expected strings such as "1.0 MB" would read "1,0 MB" under a
            // comma culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Each pair sits on a boundary: 1048575 is one byte short of 1 MB and shows as "1024 KB",
        /// so a value just under a unit rounds up within the smaller unit rather than switching.
        /// </summary>
        [Theory]
        [InlineData(1023, "1023 B")]
        [InlineData(1024, "1 KB")]
        [InlineData(1048575, "1024 KB")]
        [InlineData(1048576, "1.0 MB")]
        [InlineData(1073741823, "1024.0 MB")]
        [InlineData(1073741824, "1.00 GB")]
        public void RenderSizeSwitchesUnitAtEachPowerOf1024(long size, string expected)
        {
            Assert.Equal(expected, ByteCountRenderer.RenderSize(size));
        }

        [Theory]
        [InlineData(1023.0, "1023 B/sec")]
        [InlineData(1024.0, "1 KB/sec")]
        [InlineData(1048575.0, "1024 KB/sec")]
        [InlineData(1048576.0, "1.0 MB/sec")]
        [InlineData(1073741823.0, "1024.0 MB/sec")]
        [InlineData(1073741824.0, "1.00 GB/sec")]
        public void RenderRateSwitchesUnitAtEachPowerOf1024(double rate, string expected)
        {
            Assert.Equal(expected, ByteCountRenderer.RenderRate(rate));
        }
    }
}
