/*
 * Runs the libsie binding against sample.sie, which is copied next to the test assembly. It checks
 * that channels come back with their name, description, sample rate and raw type. It checks that a
 * file that is not SIE, a truncated file and a missing file are refused with the path in the
 * message. It checks that a progress callback returning nonzero aborts the open. The viewer tests
 * also use SamplePath.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Quatezo.DownloadManager.libsie;
using Xunit;

namespace Quatezo.DownloadManager.Tests
{
    public class LibsieTests
    {
        internal static readonly string SamplePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.sie");

        [Fact]
        public void SampleFileGivesItsChannelsWithTheirTags()
        {
            SieContext context = new SieContext();
            SieFile file = new SieFile(SamplePath, context, libsie.libsie.sie_file_open(context, SamplePath));

            // Each channel becomes one pipe-joined row; a null SampleRate joins as an empty field,
            // as in the GPS row, and a channel without a raw type leaves the last field empty.
            string[] rows = file.Channels.Select(c => string.Join("|", c.Name, c.Description, c.SampleRate, SieFileDialog.GetRawType(c))).ToArray();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Reads the last channel's rate again under a comma-decimal culture and restores the
            // culture before asserting; expecting 12.5 checks that the value does not change with
            // the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            double? commaCultureRate = file.Channels.Last().SampleRate;
            Thread.CurrentThread.CurrentCulture = culture;

            Assert.Equal(new[]
            {
                "CAN bus|CAN frames|1000|CAN",
                "CAN legacy|CAN frames by data type|500|CAN",
                "Camera|Front camera|30|Video",
                "GPS|Receiver position||GPS",
                "Log|Operator notes|2|Text",
                "Temperature|Coolant temperature|12.5|",
            }, rows);
            Assert.Equal(12.5, commaCultureRate);
        }

        [Fact]
        public void FilesThatAreNotSieAreRefused()
        {
            string garbage = Path.GetTempFileName();
            string truncated = Path.GetTempFileName();
            File.WriteAllText(garbage, "not a SIE file at all");
            // Keeps only the first 100 bytes of the sample, so the file begins like the real one
            // but is cut short.
            File.WriteAllBytes(truncated, File.ReadAllBytes(SamplePath).Take(100).ToArray());

            // The third path names a file that does not exist.
            foreach (string path in new[] { garbage, truncated, garbage + ".missing" })
            {
                Exception e = Assert.ThrowsAny<Exception>(() => libsie.libsie.sie_file_open(new SieContext(), path));
                Assert.Contains(path, e.Message);
            }
        }

        [Fact]
        public void ProgressCallbackThatAsksToStopAbortsTheOpen()
        {
            SieContext context = new SieContext();
            double percent = -1;
            // The percent callback returns 1, which the assertions below show stops the open with
            // "operation aborted"; the message callback returns 0.
            libsie.libsie.sie_set_progress_callbacks(context, IntPtr.Zero, (data, message) => 0, (data, percent_done) => { percent = percent_done; return 1; });
            // Forces a collection between registering the callbacks and the open, so the test
            // fails if the delegates handed over are not kept alive.
            GC.Collect();

            Exception e = Assert.ThrowsAny<Exception>(() => libsie.libsie.sie_file_open(context, SamplePath));

            Assert.Equal("operation aborted", e.Message);
            // The starting value -1 lies outside the range, so this also proves the percent
            // callback ran before the abort.
            Assert.InRange(percent, 0, 100);
        }
    }
}
