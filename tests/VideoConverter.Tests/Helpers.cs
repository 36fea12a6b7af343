using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VideoConverter;
using Xunit;

// The forms share Mono's one X connection and the program's statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reaches the forms' private members as their own events do, makes small media files with
/// ffmpeg, and answers the dialogs the code opens.
/// </summary>
static class Helpers
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public static object Call(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        try
        {
            return type.GetMethod(name, All).Invoke(target is Type ? null : target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    public static T Get<T>(object target, string name)
    {
        Type type = target as Type ?? target.GetType();
        return (T)type.GetField(name, All).GetValue(target is Type ? null : target);
    }

    public static void Set(object target, string name, object value)
    {
        Type type = target as Type ?? target.GetType();
        type.GetField(name, All).SetValue(target is Type ? null : target, value);
    }

    public static readonly string MediaDir = Path.Combine(Path.GetTempPath(), "VideoConverterTests");

    /// <summary>
    /// A media file made once by ffmpeg from its lavfi sources.
    /// </summary>
    public static string Media(string name, string ffmpegArgs)
    {
        string path = Path.Combine(MediaDir, name);
        if (!File.Exists(path))
        {
            Directory.CreateDirectory(MediaDir);
            Run("ffmpeg", "-v error -y " + ffmpegArgs + " \"" + path + "\"");
        }
        return path;
    }

    public static string Video(int width, int height, int seconds = 2)
    {
        return Media("v" + width + "x" + height + "_" + seconds + ".mp4", "-f lavfi -i testsrc=size=" + width + "x" + height + ":rate=25:duration=" + seconds + " -f lavfi -i sine=duration=" + seconds + " -c:v mpeg4 -c:a aac -shortest");
    }

    public static string Wav()
    {
        return Media("tone.wav", "-f lavfi -i sine=duration=2");
    }

    public static string Run(string tool, string args)
    {
        ProcessStartInfo info = new ProcessStartInfo(tool, args);
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        Process process = Process.Start(info);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    /// <summary>
    /// ffprobe's key=value lines for the file's streams and format.
    /// </summary>
    public static string Probe(string file)
    {
        return Run("ffprobe", "-v error -show_entries format=format_name,duration:stream=codec_name,width,height,r_frame_rate,sample_rate,channels -of default=nw=1 \"" + file + "\"");
    }

    /// <summary>
    /// Runs answer on the next modal form the code shows, from within its modal loop.
    /// </summary>
    public static void OnNextDialog(Action<Form> answer)
    {
        // A timer, not Application.Idle: a modal loop with no input may go idle only once,
        // before its form is visible.
        Timer timer = new Timer();
        timer.Interval = 20;
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.Modal && form.Visible)
                {
                    timer.Dispose();
                    answer(form);
                    return;
                }
            }
        };
        timer.Start();
    }

    public static void Click(Control parent, string text)
    {
        foreach (Control control in parent.Controls)
        {
            if (control is Button && control.Text == text)
            {
                ((Button)control).PerformClick();
                return;
            }
            Click(control, text);
        }
    }

    public static MainForm NewMainForm()
    {
        MainForm form = new MainForm();
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>
    /// Adds the files as the Add button does for the files chosen in its dialog.
    /// </summary>
    public static void AddFiles(MainForm form, params string[] files)
    {
        foreach (string file in files)
            Call(form, "addFile", file);
    }

    public static ListView List(MainForm form, string name)
    {
        return Get<ListView>(form, name);
    }

    public static List<ConvertParams> Files()
    {
        return Get<List<ConvertParams>>(typeof(MainForm), "convertFilesList");
    }
}
