/*
 * Runs Transcoder.doConvert directly on small clips made by ffmpeg and checks the files it writes
 * with ffprobe, then drives MainForm's Convert and Stop handlers through reflection. Prepare sets
 * up one file the way the Add button does and points Transcoder's static delegates at this
 * instance's three lists, so every report lands in the test that made it. Transcoder keeps its
 * state in statics, so each test must call Prepare, or go through the form, before doConvert runs.
 * The form tests pump the message loop with Application.DoEvents while the conversion goes on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VideoConverter;
using Xunit;
using static Helpers;

public unsafe class ConversionTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so these lists start empty in every test and
    /// gather the reports of all doConvert calls within that test.
    /// </summary>
    List<long[]> progress = new List<long[]>();
    List<int> events = new List<int>();
    List<string> messages = new List<string>();

    /// <summary>
    /// A file read as the Add button reads it, with its output in the tests' folder.
    /// </summary>
    ConvertParams Prepare(string input, string format, string output)
    {
        ConvertParams cParams = new ConvertParams();
        // readFileInfo returns null when ffprobe cannot read the input, so a missing or broken
        // clip fails here rather than inside doConvert.
        Assert.NotNull(Transcoder.readFileInfo(input, cParams.inputFormat));
        Utils.setOutputFormat(cParams, Utils.toNativeString(format));
        // setFormatDefaults sets no frame size, so without these copies the output would stay 0x0
        // and ffmpeg would be given -s 0x0.
        cParams.outputFormat->width = cParams.inputFormat->width;
        cParams.outputFormat->height = cParams.inputFormat->height;
        Utils.strcpy_s(cParams.outputFormat->name, 260U, Utils.toNativeString(output));
        // Deleting first keeps a file left by an earlier run from passing the ffprobe checks.
        File.Delete(output);
        Transcoder.convertParams = cParams;
        // stopProcess is static and the stop test leaves it true; clearing it here keeps the next
        // conversion from being killed at its first line.
        Transcoder.stopProcess = false;
        Transcoder.progressDelegate = (current, duration, time) => progress.Add(new long[] { current, duration, time });
        Transcoder.eventDelegate = code => events.Add(code);
        Transcoder.messageDelegate = message => messages.Add(new string(message));
        return cParams;
    }

    [Fact]
    public void DoConvert_WritesTheSettingsAskedAndReportsProgress()
    {
        string output = Path.Combine(MediaDir, "out_settings.avi");
        FormatInfo* settings = Prepare(Video(320, 240), "avi", output).outputFormat;
        // avi keeps its default MPEG-4 video. AC3 is in avi's audio list, so listedCodec keeps it.
        // fRate 15 with the default fBase 1 becomes -r 15/1, which ffprobe reports as
        // r_frame_rate=15/1.
        settings->width = 160;
        settings->height = 120;
        settings->fRate = 15;
        settings->aCodec = Utils.codecId("AC3");
        settings->sampleRate = 32000;
        Transcoder.doConvert();
        Assert.Equal(new[] { 1 }, events);
        Assert.Contains("codec_name=mpeg4\nwidth=160\nheight=120\nr_frame_rate=15/1\ncodec_name=ac3\nsample_rate=32000", Probe(output));
        // The clip lasts 2 s, so every report carries 2 × 1000000 = 2000000 µs as its duration.
        Assert.All(progress, p => Assert.Equal(2000000L, p[1]));
        // The last out_time_us must reach at least 1.5 s of the 2, so reports ran to near the end.
        Assert.True(progress.Last()[0] >= 1500000);

        // Limited to the input's size, and no video for an audio type.
        output = Path.Combine(MediaDir, "out_limit.mp4");
        settings = Prepare(Video(320, 240), "mp4", output).outputFormat;
        settings->width = 640;
        settings->height = 480;
        // 640x480 is larger than the 320x240 input on both sides, so with limit_video_size set
        // doConvert falls back to the input's size. mp4's default H.264 is probed as h264.
        settings->limit_video_size = 1;
        Transcoder.doConvert();
        Assert.Contains("codec_name=h264\nwidth=320\nheight=240", Probe(output));
        output = Path.Combine(MediaDir, "out_audio.mp3");
        // mp3's row lists no video codec: listedCodec splits "" into one empty name and finds no
        // MPEG-4 there, and codecId("") gives 0, so doConvert writes -vn despite this setting.
        Prepare(Video(320, 240), "mp3", output).outputFormat->vCodec = Utils.codecId("MPEG-4");
        Transcoder.doConvert();
        Assert.StartsWith("codec_name=mp3\nsample_rate=44100\n", Probe(output));
        Assert.DoesNotContain("width=", Probe(output));

        // Codecs the format doesn't list, as apply-for-all leaves them, give way to its defaults.
        output = Path.Combine(MediaDir, "out_unlisted.flv");
        settings = Prepare(Video(320, 240), "flv", output).outputFormat;
        // Neither MPEG-4 nor Vorbis is in flv's lists, so each falls back to its list's first
        // entry: Flash video, probed as flv1, and MP3.
        settings->vCodec = Utils.codecId("MPEG-4");
        settings->aCodec = Utils.codecId("Vorbis");
        Transcoder.doConvert();
        Assert.Contains("codec_name=flv1\nwidth=320", Probe(output));
        Assert.Contains("codec_name=mp3\nsample_rate=44100", Probe(output));
        // One 1 for each of this test's four conversions.
        Assert.Equal(new[] { 1, 1, 1, 1 }, events);
    }

    [Fact]
    public void DoConvert_FfmpegFailureGivesMinusOne()
    {
        // A folder that does not exist makes ffmpeg end with a nonzero code, which doConvert
        // reports with one message and -1.
        Prepare(Video(320, 240), "avi", Path.Combine(MediaDir, "no such folder", "out.avi"));
        Transcoder.doConvert();
        Assert.Equal(new[] { -1 }, events);
        Assert.Single(messages);
    }

    [Fact]
    public void DoConvert_StopEndsFfmpegAndGivesOne()
    {
        // A 60 s clip keeps ffmpeg busy long after its first progress line, and the delegate below
        // asks for a stop at that first report.
        Prepare(Video(320, 240, 60), "mp4", Path.Combine(MediaDir, "out_stopped.mp4"));
        Transcoder.progressDelegate = (current, duration, time) => { progress.Add(new long[] { current, duration, time }); Transcoder.stopProcess = true; };
        Stopwatch watch = Stopwatch.StartNew();
        Transcoder.doConvert();
        Assert.Equal(new[] { 1 }, events);
        // doConvert checks stopProcess before parsing each line, so the line after the first
        // report ends the loop and no second report comes.
        Assert.Single(progress);
        // Killing ffmpeg rather than letting it finish the 60 s clip ends the call well inside 5
        // s.
        Assert.True(watch.Elapsed.TotalSeconds < 5);
        Assert.Empty(Process.GetProcessesByName("ffmpeg"));
    }

    [Fact]
    public void Convert_StaysOffUntilTheWorkerEnds()
    {
        using (MainForm form = NewMainForm())
        {
            // The second clip lasts 60 s so that its conversion is still running once the first
            // file's error has been answered.
            AddFiles(form, Video(320, 240), Video(320, 240, 60));
            Call(form, "continueBtn_Click", form, EventArgs.Empty);
            // After Continue has set up the outputs, the first file's output is moved into a
            // missing folder so that its conversion fails. The test expects a dialog for that,
            // which OnNextDialog answers with OK.
            Utils.strcpy_s(Files()[0].outputFormat->name, 260U, Utils.toNativeString(Path.Combine(MediaDir, "no such folder", "out.avi")));
            Button convert = Get<Button>(form, "convertBtn"), stop = Get<Button>(form, "stopBtn");
            bool told = false;
            OnNextDialog(dialog => { told = true; Click(dialog, "OK"); });
            Call(form, "convertBtn_Click", form, EventArgs.Empty);
            Stopwatch watch = Stopwatch.StartNew();
            // The watch bounds this wait for the dialog at 30 s. It is never restarted, so the
            // later wait ends at 60 s counted from here.
            while (!told && watch.Elapsed.TotalSeconds < 30)
                Application.DoEvents();
            // The error was the first file's: the second is still to come.
            Assert.Equal(new[] { false, true }, new[] { convert.Enabled, stop.Enabled });

            // Stopped, and back on the Output files tab before the worker has seen the stop.
            Call(form, "stopBtn_Click", form, EventArgs.Empty);
            // Switching tabs while the worker still runs must leave Convert off.
            Get<TabControl>(form, "mainTab").SelectedIndex = 1;
            Assert.False(convert.Enabled);
            // A second dialog is expected once the stop is handled, and it is answered the same
            // way.
            OnNextDialog(dialog => Click(dialog, "OK"));
            while (!convert.Enabled && watch.Elapsed.TotalSeconds < 60)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(convert.Enabled);
            // Once Convert is back on, the test expects the first file's thread to be cleared and
            // Remove to work again for a selected row.
            Assert.Null(Files()[0].convertThread);
            List(form, "inputFilesLst").Items[1].Selected = true;
            Assert.True(Get<Button>(form, "removeFileBtn").Enabled);
        }
    }

    [Fact]
    public void Convert_AllFilesInTurnThenShutsDown()
    {
        string log = Path.Combine(MediaDir, "shutdown.log");
        File.Delete(log);
        // The test points SHUTDOWN_LOG at this log and at the end expects it to hold exactly "/s"
        // and a newline.
        Environment.SetEnvironmentVariable("SHUTDOWN_LOG", log);
        string video = Video(640, 480), audio = Wav();
        // Default outputs sit beside the inputs with the default format's extension, avi for the
        // mp4 and mp3 for the wav. Old ones are removed so that only this run's can pass.
        File.Delete(video.Replace(".mp4", ".avi"));
        File.Delete(audio.Replace(".wav", ".mp3"));
        using (MainForm form = NewMainForm())
        {
            AddFiles(form, video, audio);
            Call(form, "continueBtn_Click", form, EventArgs.Empty);
            Get<CheckBox>(form, "shutdownComputer").Checked = true;
            try
            {
                Call(form, "convertBtn_Click", form, EventArgs.Empty);
                // Convert is expected to switch to the third tab and enable Stop before it
                // returns, while the conversion goes on.
                Assert.Equal(2, Get<TabControl>(form, "mainTab").SelectedIndex);
                Assert.True(Get<Button>(form, "stopBtn").Enabled);
                Stopwatch watch = Stopwatch.StartNew();
                // Waits at most 60 s for both files, pumping the message loop so the form's events
                // keep running.
                while (Transcoder.conversionInProgress && watch.Elapsed.TotalSeconds < 60)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }
            finally
            {
                Get<CheckBox>(form, "shutdownComputer").Checked = false;
            }
            ListView rows = List(form, "conversionFilesLst");
            // Each finished row is expected to show 100% in column 1 and 00:00:00 in column 4,
            // with state image 1.
            Assert.All(rows.Items.Cast<ListViewItem>(), row => Assert.Equal(new[] { "100%", "00:00:00" }, new[] { row.SubItems[1].Text, row.SubItems[4].Text }));
            Assert.All(rows.Items.Cast<ListViewItem>(), row => Assert.Equal(1, row.StateImageIndex));
            // 640x480 carries into the avi, so the output kept the input's size.
            Assert.Contains("codec_name=mpeg4\nwidth=640\nheight=480", Probe(video.Replace(".mp4", ".avi")));
            Assert.StartsWith("codec_name=mp3", Probe(audio.Replace(".wav", ".mp3")));
            Assert.True(Get<Button>(form, "convertBtn").Enabled);
            Assert.Equal("/s\n", File.ReadAllText(log));
        }
    }
}
