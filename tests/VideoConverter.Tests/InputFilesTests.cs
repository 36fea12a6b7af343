/*
 * Drives MainForm's addFile and removeFileBtn_Click through reflection and checks both the input
 * list's rows and the ConvertParams entries in MainForm's static convertFilesList. The tests cover
 * a video file with an audio file, a file with two audio streams where a modal dialog picks one, a
 * file ffprobe cannot read, and removal. Dialogs open modally inside addFile, so OnNextDialog is
 * set up before the call and answers from within the dialog's loop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VideoConverter;
using Xunit;
using static Helpers;

public unsafe class InputFilesTests
{
    [Fact]
    public void Add_VideoAndAudioFiles_FillsRowsAndFormatInfos()
    {
        string video = Video(320, 240);
        string audio = Wav();
        using (MainForm form = NewMainForm())
        {
            AddFiles(form, video, audio);
            ListView rows = List(form, "inputFilesLst");
            // Columns 0 to 2 are the path, ffprobe's format name (for an mp4 the whole
            // mov,mp4,m4a,3gp,3g2,mj2 family) and the frame size.
            Assert.Equal(new[] { video, "mov,mp4,m4a,3gp,3g2,mj2", "320x240" }, rows.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text).ToArray());
            // Column 3 is the size, and columns 4 and 5 are the video and audio bitrates, both
            // nonzero for this clip.
            Assert.EndsWith(" Kb", rows.Items[0].SubItems[3].Text);
            Assert.Matches("^[1-9][0-9]* Kbps$", rows.Items[0].SubItems[4].Text);
            Assert.Matches("^[1-9][0-9]* Kbps$", rows.Items[0].SubItems[5].Text);
            // The state image is 0 for a file with video and 1 for audio only.
            Assert.Equal(0, rows.Items[0].StateImageIndex);
            // The wav has no video stream, so width, height and video bitrate keep the zeroes of
            // the fresh FormatInfo, giving 0x0 and 0 Kbps. 705 Kbps is 44100 samples/s × 16 bits
            // mono, 705600 bit/s, with the fraction dropped. Column 3, the size, is skipped.
            Assert.Equal(new[] { audio, "wav", "0x0", "0 Kbps", "705 Kbps" }, rows.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Where((s, i) => i != 3).Select(s => s.Text).ToArray());
            Assert.Equal(1, rows.Items[1].StateImageIndex);
            Assert.True(Get<Button>(form, "continueBtn").Enabled);

            ConvertParams v = Files()[0], a = Files()[1];
            Assert.Equal(video, new string(v.inputFormat->name));
            Assert.Equal(2, v.inputFormat->duration);
            // The Video helper maps testsrc before sine, so video is stream 0 and audio is stream
            // 1.
            Assert.Equal(0, v.inputFormat->videoStream);
            Assert.Equal(1, v.inputFormat->audioStream);
            // The output takes avi's defaults, the input path with .avi, and the input's size and
            // duration.
            Assert.Equal(video.Replace(".mp4", ".avi"), new string(v.outputFormat->name));
            Assert.Equal("avi", new string(v.outputFormat->Format));
            Assert.Equal(Utils.codecId("MPEG-4"), v.outputFormat->vCodec);
            Assert.Equal(320, v.outputFormat->width);
            Assert.Equal(2, v.outputFormat->duration);
            Assert.Equal(-1, a.inputFormat->videoStream);
            Assert.Equal(audio.Replace(".wav", ".mp3"), new string(a.outputFormat->name));
            // The mp3 row lists no video codec, and codecId("") gives 0.
            Assert.Equal(0, a.outputFormat->vCodec);
            Assert.Equal(Utils.codecId("MP3"), a.outputFormat->aCodec);
        }
    }

    [Fact]
    public void Add_TwoAudioStreams_StoresTheStreamChosen()
    {
        // One video stream followed by two audio streams tagged eng and fre, at stream indexes 1
        // and 2.
        string file = Media("two_audio.mkv", "-f lavfi -i testsrc=size=160x120:duration=1 -f lavfi -i sine=duration=1 -f lavfi -i sine=frequency=880:duration=1 -map 0 -map 1 -map 2 -metadata:s:a:0 language=eng -metadata:s:a:1 language=fre -c:v mpeg4 -c:a aac");
        using (MainForm form = NewMainForm())
        {
            string[] choices = null;
            OnNextDialog(dialog =>
            {
                ComboBox audio = Get<ComboBox>(dialog, "audioCbx");
                choices = audio.Items.Cast<string>().ToArray();
                audio.SelectedIndex = 1;
                Click(dialog, "OK");
            });
            AddFiles(form, file);
            // Each choice shows an audio stream's index and language. Picking the second stores
            // its stream index, 2, while video stays on stream 0.
            Assert.Equal(new[] { "1 - eng", "2 - fre" }, choices);
            Assert.Equal(0, Files()[0].inputFormat->videoStream);
            Assert.Equal(2, Files()[0].inputFormat->audioStream);
        }
    }

    [Fact]
    public void Add_NotMedia_IsRefusedWithAMessage()
    {
        string text = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "notes.txt");
        System.IO.File.WriteAllText(text, "just text\n");
        using (MainForm form = NewMainForm())
        {
            bool told = false;
            OnNextDialog(dialog => { told = true; Click(dialog, "OK"); });
            // ffprobe cannot read plain text, so readFileInfo returns null. The dialog runs inside
            // this call, so told is already set when it returns.
            AddFiles(form, text);
            Assert.True(told);
            Assert.Empty(List(form, "inputFilesLst").Items);
            Assert.Empty(Files());
        }
    }

    [Fact]
    public void Remove_TakesTheSelectedRowAndItsEntry()
    {
        string video = Video(320, 240);
        string audio = Wav();
        using (MainForm form = NewMainForm())
        {
            AddFiles(form, video, audio);
            List(form, "inputFilesLst").Items[0].Selected = true;
            // Removing row 0 must also drop the matching convertFilesList entry, keeping the
            // entries in step with the rows.
            Call(form, "removeFileBtn_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { audio }, List(form, "inputFilesLst").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
            Assert.Equal(audio, new string(Files().Single().inputFormat->name));
        }
    }
}
