/*
 * Drives the viewer's forms without user input. It opens the sample through SieFileDialog and
 * reads private controls by reflection. It selects rows and clicks buttons and menu items. Then it
 * checks texts, enabled states, the written file and the arguments handed to xdg-open. Parallel
 * runs are turned off for the assembly because one test changes the process-wide PATH.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Quatezo.DownloadManager.libsie;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quatezo.DownloadManager.Tests
{
    /// <summary>
    /// The viewer's windows as the program joins them; they need an X display (xvfb-run).
    /// </summary>
    public class ViewerTests
    {
        /// <summary>
        /// If a field is renamed, GetField returns null and the test fails with a
        /// NullReferenceException, so the names used here must follow the forms.
        /// </summary>
        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void OpeningTheSampleFillsTheChannelList()
        {
            using (SieFileDialog dialog = new SieFileDialog(LibsieTests.SamplePath))
            {
                DataListView list = Field<DataListView>(dialog, "_channelList");
                // Joins every cell of a row and then adds its image key. The fourth cell and the
                // image key both show the raw type, except for Temperature, which reads "N/A" and
                // has no image. GPS shows "Async" where its rate is missing.
                string[] rows = list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)) + "|" + i.ImageKey).ToArray();

                Assert.Equal(new[]
                {
                    "CAN bus|CAN frames|1000|CAN|CAN",
                    "CAN legacy|CAN frames by data type|500|CAN|CAN",
                    "Camera|Front camera|30|Video|Video",
                    "GPS|Receiver position|Async|GPS|GPS",
                    "Log|Operator notes|2|Text|Text",
                    "Temperature|Coolant temperature|12.5|N/A|",
                }, rows);
            }
        }

        [Fact]
        public void ExtractIsEnabledOnlyForAnExtractableChannel()
        {
            using (SieFileDialog dialog = new SieFileDialog(LibsieTests.SamplePath))
            {
                DataListView list = Field<DataListView>(dialog, "_channelList");
                ToolStripButton extract = Field<ToolStripButton>(dialog, "_extractButton");
                // Showing the dialog creates its window handles, which the list needs before a
                // selection change raises SelectionChanged and updates the button.
                dialog.Show();

                // Row 5 is Temperature, which has no raw type, and row 4 is Log; row 5 is
                // deselected first, so only one row is selected at each check.
                list.Items[5].Selected = true;
                Assert.False(extract.Enabled);

                list.Items[5].Selected = false;
                list.Items[4].Selected = true;
                Assert.True(extract.Enabled);
            }
        }

        [Fact]
        public void ExtractionWritesTheChannelsMessagesInOrder()
        {
            string path = Path.GetTempFileName();

            using (SieFileDialog dialog = new SieFileDialog(LibsieTests.SamplePath))
            {
                SieFile file = Field<SieFile>(dialog, "_file");
                SieChannel log = file.Channels.Single(c => c.Name == "Log");

                using (ExtractionForm form = new ExtractionForm(file, log))
                {
                    // Before any edit, the proposed output path is built from the SIE file's name
                    // and the channel's name.
                    Assert.EndsWith("sample_Log.txt", Field<TextBox>(form, "_pathBox").Text);

                    form.Show();
                    Field<TextBox>(form, "_pathBox").Text = path;
                    Field<Button>(form, "_extractButton").PerformClick();

                    // 38 B is the three lines with their newline endings: "Engine started" 15 +
                    // "Lap one" 8 + "Engine stopped" 15. The status names only the file, not the
                    // folder.
                    Assert.Equal("Wrote 3 messages (38 B) to " + Path.GetFileName(path) + ".", Field<Label>(form, "_statusLabel").Text);
                }
            }

            // The file is read after both forms are disposed; it holds the messages in channel
            // order, each ending in a newline.
            Assert.Equal("Engine started\nLap one\nEngine stopped\n", File.ReadAllText(path));
        }

        [Fact]
        public void ViewHelpAndVisitWebsiteHandTheirTargetsToXdgOpen()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string opened = Path.Combine(folder, "opened");
            string script = Path.Combine(folder, "xdg-open");
            // A fake xdg-open, put first on PATH, appends its arguments as one line to "opened",
            // so each click should add exactly one line.
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" >> \"" + opened + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);

            try
            {
                using (SieFileDialog dialog = new SieFileDialog(LibsieTests.SamplePath))
                {
                    string[] items = { "viewhelpToolStripMenuItem", "_menuStrip_Help_SeldavikWebsite" };
                    // The opener may run in another process after the click returns, so the loop
                    // waits up to 50 × 100 ms for line i + 1 before the next click; this keeps the
                    // lines in click order.
                    for (int i = 0; i < items.Length; i++)
                    {
                        Field<ToolStripMenuItem>(dialog, items[i]).PerformClick();
                        for (int wait = 0; wait < 50 && (!File.Exists(opened) || File.ReadAllLines(opened).Length <= i); wait++)
                            Thread.Sleep(100);
                    }
                }
            }
            finally
            {
                // PATH is restored even when a click throws, because the change affects the whole
                // process.
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // The help file is expected as a full path in the test's base directory, followed by
            // the website address.
            Assert.Equal(new[]
            {
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XR-download-manager-Help.chm"),
                "http://www.vendor.example/",
            }, File.ReadAllLines(opened));
        }

        [Fact]
        public void AboutShowsTheProductsNameAndVersion()
        {
            using (AboutDialog about = new AboutDialog())
            {
                Assert.Equal("XR Download Manager SIE Viewer 1.0.0", Field<Label>(about, "_productLabel").Text);
                Assert.NotNull(Field<PictureBox>(about, "_pictureBox").Image);
            }
        }
    }
}
