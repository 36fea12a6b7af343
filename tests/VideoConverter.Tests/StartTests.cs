/*
 * Checks the main form's start-up state and its smaller rules: the open dialog filter, the profile
 * tree built from profiles.txt, the help file beside the program, extension and time helpers, the
 * rotating ad text, the about box, tray handling and the exit prompt. Private handlers and members
 * are invoked directly through the shared helpers. Dialogs are answered by callbacks queued with
 * OnNextDialog before the call that opens them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VideoConverter;
using Xunit;
using static Helpers;

public class StartTests
{
    [Fact]
    public void Start_FillsFilterProfilesAndHelp()
    {
        using (MainForm form = NewMainForm())
        {
            Assert.Equal(0, Get<TabControl>(form, "mainTab").SelectedIndex);
            // The first entry's patterns take every input type; each type has an entry of its own.
            string[] filter = Get<OpenFileDialog>(form, "openFileDlg").Filter.Split('|');
            foreach (string ext in new[] { "*.avi", "*.mpg", "*.mp4", "*.wmv", "*.mov", "*.vob", "*.rm", "*.dat", "*.flv", "*.mkv", "*.3gp", "*.mp3", "*.wav", "*.wma", "*.m4a", "*.ogg" })
            {
                Assert.Contains(ext, filter[1].Split(';'));
                Assert.Contains(filter.Where((part, i) => i > 1 && i % 2 == 1), patterns => patterns.Split(';')[0] == ext);
            }
            // The filter must end with a catch-all pair.
            Assert.Equal(new[] { "All files", "*.*" }, filter.Skip(filter.Length - 2).ToArray());

            // The tree holds profiles.txt's groups and their children with their tags.
            string[] lines = File.ReadAllLines(Path.Combine(Application.StartupPath, "profiles.txt"));
            TreeView tree = Get<TreeView>(form, "profileTree");
            Assert.Equal(lines.Where(l => !l.StartsWith("\t")).ToArray(), tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Equal(lines.Where(l => l.StartsWith("\t")).Select(l => l.Trim().Split('\t')[1]).ToArray(),
                tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => (string)n.Tag).ToArray());
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "help.chm")));
        }
    }

    [Fact]
    public void Rules_ExtensionByFormatAndTimeString()
    {
        using (MainForm form = new MainForm())
        {
            // MediaType is private and nested, so it is looked up with NonPublic and its static
            // method is called by reflection.
            Type mediaType = typeof(MainForm).GetNestedType("MediaType", System.Reflection.BindingFlags.NonPublic);
            Assert.Equal(".avi", Call(mediaType, "getExtByFormat", "avi"));
            Assert.Equal(".mpg", Call(mediaType, "getExtByFormat", "mpeg"));
            Assert.Equal(".mp3", Call(mediaType, "getExtByFormat", "mp3"));
            // An unknown format gives an empty extension rather than an error.
            Assert.Equal("", Call(mediaType, "getExtByFormat", "none"));
            Assert.Equal("00:00:00", Call(form, "IntToTimeStr", 0));
            // 3725 seconds is 1 hour (3600), 2 minutes (120) and 5 seconds, each zero-padded to
            // two digits.
            Assert.Equal("01:02:05", Call(form, "IntToTimeStr", 3725));
        }
    }

    [Fact]
    public void Advert_ChangesOnTimerAndWrapsRound()
    {
        // The ad array is static and shared, so the old one is kept here and restored in finally.
        string[] texts = Aldato.Advertising.m_AdText;
        Aldato.Advertising.m_AdText = new[] { "first", "second" };
        try
        {
            using (MainForm form = new MainForm())
            {
                Assert.True(Get<Timer>(form, "changeAdTimer").Enabled);
                // adIterator is static too, so it is reset first. One tick moves to index 1, and
                // the next passes the end of the two-item array and wraps back to 0.
                MainForm.adIterator = 0;
                Call(form, "changeAdTimer_Tick", form, EventArgs.Empty);
                Assert.Equal("second", Get<LinkLabel>(form, "productAd").Text);
                Call(form, "changeAdTimer_Tick", form, EventArgs.Empty);
                Assert.Equal(0, MainForm.adIterator);
                Assert.Equal("first", Get<LinkLabel>(form, "productAd").Text);
            }
        }
        finally
        {
            Aldato.Advertising.m_AdText = texts;
        }
    }

    [Fact]
    public void SystemMenu_AboutShowsVersion_TrayHidesAndRestores()
    {
        using (MainForm form = NewMainForm())
        {
            string about = null;
            OnNextDialog(dialog => { about = string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text)); Click(dialog, "OK"); });
            // The callback joins the about dialog's control texts, which WndProc shows for a
            // wParam of 1001.
            Message m = Message.Create(form.Handle, 0x0112, (IntPtr)1001, IntPtr.Zero);
            Call(form, "WndProc", m);
            Assert.Contains(form.Text, about);
            Assert.Contains("Version " + MainForm.m_sVersion, about);

            // Checking the box hides the form, shows the tray icon and clears the box again.
            // Clicking the icon brings the form back.
            Get<CheckBox>(form, "minimizeToTray").Checked = true;
            Assert.False(form.Visible);
            Assert.True(Get<NotifyIcon>(form, "notifyIcon").Visible);
            Assert.False(Get<CheckBox>(form, "minimizeToTray").Checked);
            Call(form, "notifyIcon_Click_1", form, EventArgs.Empty);
            Assert.True(form.Visible);
        }
    }

    [Fact]
    public void Exit_AsksFirst()
    {
        // The form is not in a using block because closing it is what is tested. Answering No
        // cancels the close and leaves the form shown, while Yes lets it close and be disposed.
        MainForm form = NewMainForm();
        OnNextDialog(dialog => Click(dialog, "No"));
        form.Close();
        Assert.True(form.Visible);
        OnNextDialog(dialog => Click(dialog, "Yes"));
        form.Close();
        Assert.True(form.IsDisposed);
    }
}
