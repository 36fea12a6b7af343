/*
 * Drives the main form's output-files tab through its event handlers and checks both the list view
 * rows and the native FormatInfo record behind each input. OutputTab builds a form with the given
 * inputs and runs the continue handler. The other helpers select one row, apply a named profile
 * from the tree, or read a row's cell texts. Each test takes a pointer to a file's record once, so
 * later asserts see whatever the handlers have since written into that same record.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VideoConverter;
using Xunit;
using static Helpers;

public unsafe class OutputFilesTests
{
    /// <summary>
    /// The caller must dispose the returned form. With no files, it still runs the continue
    /// handler, which ApplyForAll uses to open a second form and check the saved setting.
    /// </summary>
    static MainForm OutputTab(params string[] files)
    {
        MainForm form = NewMainForm();
        AddFiles(form, files);
        Call(form, "continueBtn_Click", form, EventArgs.Empty);
        return form;
    }

    /// <summary>
    /// Clearing first makes the given row the only selected one, so selection-driven handlers see
    /// just that file.
    /// </summary>
    static void Select(MainForm form, int row)
    {
        List(form, "outputFilesLst").SelectedItems.Clear();
        List(form, "outputFilesLst").Items[row].Selected = true;
    }

    /// <summary>
    /// Only second-level nodes are searched, and Single throws if no child, or more than one, has
    /// that text. Setting SelectedNode to the node already selected raises no selection event in
    /// WinForms, so that case calls the click handler directly instead.
    /// </summary>
    static void ApplyProfile(MainForm form, string name)
    {
        TreeView tree = Get<TreeView>(form, "profileTree");
        TreeNode node = tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text == name);
        if (tree.SelectedNode == node)
            Call(form, "profileTree_Click", tree, EventArgs.Empty);
        else
            tree.SelectedNode = node;
    }

    /// <summary>
    /// The tests read the name from cell 0, the format from 1 and the size from 2, and the video
    /// and audio bitrates from 4 and 5.
    /// </summary>
    static string[] Row(MainForm form, int row)
    {
        return List(form, "outputFilesLst").Items[row].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
    }

    [Fact]
    public void FormatChange_SetsExtensionAndDefaults()
    {
        string video = Video(320, 240);
        using (MainForm form = OutputTab(video))
        {
            FormatInfo* output = Files()[0].outputFormat;
            ComboBox type = Get<ComboBox>(form, "formatTypeCbx"), format = Get<ComboBox>(form, "outputFormatCbx");
            type.Focus();
            type.SelectedItem = "audio";
            Assert.Equal("mp3", format.Text);
            // new string(char*) reads the record's name up to its first null char.
            Assert.Equal(video.Replace(".mp4", ".mp3"), new string(output->name));
            Assert.Equal(video.Replace(".mp4", ".mp3"), Get<TextBox>(form, "outputFileTxt").Text);
            // Switching to audio clears the video codec and loads the MP3 defaults of 128000 bit/s
            // and 44100 Hz.
            Assert.Equal(new[] { 0, Utils.codecId("MP3"), 128000, 44100 }, new[] { output->vCodec, output->aCodec, output->audio_bitrate, output->sampleRate });
            Assert.Equal(0L, output->vBitrate);

            format.Focus();
            // Changing only the format within audio swaps the extension and the audio codec, and
            // the list row shows the new name and format.
            format.SelectedItem = "ogg";
            Assert.Equal(video.Replace(".mp4", ".ogg"), new string(output->name));
            Assert.Equal(Utils.codecId("Vorbis"), output->aCodec);
            Assert.Equal(new[] { video.Replace(".mp4", ".ogg"), "ogg" }, Row(form, 0).Take(2).ToArray());
        }
    }

    [Fact]
    public void Profile_FitsTheSizeToWiderAndTallerInputs()
    {
        using (MainForm form = OutputTab(Video(1920, 1080, 1), Video(480, 640, 1)))
        {
            // A 1920x1080 input fitted to 640x480 keeps its 16:9 shape: width 640, height
            // 640*1080/1920 = 360.
            ApplyProfile(form, "avi 640x480");
            FormatInfo* wide = Files()[0].outputFormat;
            Assert.Equal(new long[] { 640, 360, 1000000, 128000, 1200000, 1, 0 }, new long[] { wide->width, wide->height, wide->vBitrate, wide->audio_bitrate, wide->video_bitrate, wide->limit_video_size, wide->interlace_mode });
            // Skipping two cells and then dropping index 1 keeps cells 2, 4 and 5, so cell 3 is
            // not checked; 1000000 bit/s shows as 1000 Kbps.
            Assert.Equal(new[] { "640x360", "1000 Kbps", "128 Kbps" }, Row(form, 0).Skip(2).Where((s, i) => i != 1).ToArray());

            Select(form, 1);
            // The tall 480x640 input is fitted by height instead: height 480, width 480*480/640 =
            // 360, and the width box shows the selected file's value.
            ApplyProfile(form, "avi 640x480");
            Assert.Equal("360x480", Row(form, 1)[2]);
            Assert.Equal("360", Get<TextBox>(form, "widthTbx").Text);
        }
    }

    [Fact]
    public void VideoSize_ProportionalFollowsTheInputAspect()
    {
        using (MainForm form = OutputTab(Video(1920, 1080, 1)))
        {
            FormatInfo* output = Files()[0].outputFormat;
            // With proportional on, typing one side sets the other from 1920x1080: a width of 320
            // gives 320*1080/1920 = 180, then a height of 360 gives 360*1920/1080 = 640.
            Get<TextBox>(form, "widthTbx").Text = "320";
            Assert.Equal("180", Get<TextBox>(form, "heightTbx").Text);
            Get<TextBox>(form, "heightTbx").Text = "360";
            Assert.Equal("640", Get<TextBox>(form, "widthTbx").Text);
            // Once unchecked, a new height leaves the width at 640, so the record holds 640x200.
            Get<CheckBox>(form, "proportionalChck").Checked = false;
            Get<TextBox>(form, "heightTbx").Text = "200";
            Assert.Equal(new[] { 640, 200 }, new[] { output->width, output->height });
            // The row's size text is checked only after the leave handler has run.
            Call(form, "leaveSize", form, EventArgs.Empty);
            Assert.Equal("640x200", Row(form, 0)[2]);
        }
    }

    [Fact]
    public void Parameters_ShowsTheFileValuesAndStoresTheChoice()
    {
        using (MainForm form = OutputTab(Video(320, 240)))
        {
            string[] shown = null, codecs = null;
            // The callback is queued before the call that opens the dialog. It records the
            // dialog's codec list and shown values before changing every box and pressing OK.
            OnNextDialog(dialog =>
            {
                Func<string, ComboBox> box = name => Get<ComboBox>(dialog, name);
                codecs = box("vCodecCbx").Items.Cast<string>().ToArray();
                shown = new[] { "vCodecCbx", "vBitrateCbx", "vFramerateCbx", "aCodecCbx", "aBitrateCbx", "aSamplerateCbx" }.Select(n => box(n).Text).ToArray();
                box("vCodecCbx").SelectedItem = "MS MPEG-4 v2";
                box("vBitrateCbx").Text = "768000";
                // The frame rate 29.97 is stored as the ratio 30000/1001 in fRate and fBase.
                box("vFramerateCbx").SelectedItem = "29.97";
                box("aCodecCbx").SelectedItem = "AC3";
                box("aBitrateCbx").SelectedItem = "192000";
                box("aSamplerateCbx").SelectedItem = "48000";
                Click(dialog, "OK");
            });
            Call(form, "paramsBtn_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { "MPEG-4", "MS MPEG-4 v2", "MJPEG" }, codecs);
            // These are the values the file held before the dialog opened.
            Assert.Equal(new[] { "MPEG-4", "1500000", "25", "MP3", "128000", "44100" }, shown);
            FormatInfo* output = Files()[0].outputFormat;
            Assert.Equal(new long[] { Utils.codecId("MS MPEG-4 v2"), 768000, 30000, 1001, Utils.codecId("AC3"), 192000, 48000 },
                new long[] { output->vCodec, output->vBitrate, output->fRate, output->fBase, output->aCodec, output->audio_bitrate, output->sampleRate });
            // 768000 and 192000 bit/s show as 768 and 192 Kbps.
            Assert.Equal(new[] { "768 Kbps", "192 Kbps" }, Row(form, 0).Skip(4).ToArray());

            // A typed bitrate that is not a number leaves the one stored.
            OnNextDialog(dialog =>
            {
                Get<ComboBox>(dialog, "vBitrateCbx").Text = "fast";
                Click(dialog, "OK");
            });
            Call(form, "paramsBtn_Click", form, EventArgs.Empty);
            Assert.Equal(768000, output->vBitrate);
        }
    }

    [Fact]
    public void ApplyForAll_CopiesTheSettingsAndIsSaved()
    {
        string audio = Wav();
        using (MainForm form = OutputTab(Video(1920, 1080, 1), audio))
        {
            // The setting is kept between forms, as the second OutputTab shows, so finally turns
            // it off for later tests.
            Get<CheckBox>(form, "applyForAll").Checked = true;
            try
            {
                Select(form, 0);
                // With apply-for-all on, the profile applied to row 0 also reaches the wav input
                // in row 1, which gets an avi name, the avi format, row 0's 640x360 size and the
                // same bitrate cells.
                ApplyProfile(form, "avi 640x480");
                Assert.Equal(new[] { audio.Replace(".wav", ".avi"), "avi", "640x360" }, Row(form, 1).Take(3).ToArray());
                Assert.Equal(Row(form, 0).Skip(4).ToArray(), Row(form, 1).Skip(4).ToArray());
                // The video_bitrate of 1200000 matches what the profile gave the first file.
                Assert.Equal(1200000, Files()[1].outputFormat->video_bitrate);
                using (MainForm again = OutputTab())
                    Assert.True(Get<CheckBox>(again, "applyForAll").Checked);
            }
            finally
            {
                Get<CheckBox>(form, "applyForAll").Checked = false;
            }
        }
    }
}
