using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The conversion engine: reads input files with ffprobe and converts them with ffmpeg, both run
/// as child processes.
/// </summary>
public unsafe class Transcoder
{
    public static List<ConvertParams> convertFilesList;
    public static int currentFile;
    public static ConvertParams convertParams;
    public static bool conversionInProgress;
    public static bool registered;
    public static bool stopProcess;
    public static ProgressDelegate progressDelegate;
    public static MessageDelegate messageDelegate;
    public static EventDelegate eventDelegate;

    private static Process startTool(string tool, string arguments)
    {
        ProcessStartInfo startInfo = new ProcessStartInfo(tool, arguments);
        startInfo.UseShellExecute = false;
        startInfo.RedirectStandardOutput = true;
        return Process.Start(startInfo);
    }

    private static int toInt(Dictionary<string, string> values, string key)
    {
        string value;
        double number;
        if (values.TryGetValue(key, out value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            return (int)Math.Round(number);
        return 0;
    }

    /// <summary>
    /// codec when the format's list of codecs holds it, else the list's first (the format's
    /// default): apply-for-all leaves each file the codecs of its former format. An empty list
    /// gives 0, no codec.
    /// </summary>
    private static int listedCodec(int codec, string list)
    {
        string[] names = list.Split(',');
        return Array.IndexOf(names, Utils.codecs[codec, 0]) >= 0 ? codec : Utils.codecId(names[0]);
    }

    /// <summary>
    /// Reads file with ffprobe into info: its name, format, the first video stream's size, the
    /// video and audio bitrates, the duration in seconds and the first video and
    /// audio stream (-1 for none). Returns its video, audio and subtitle streams as three
    /// null-terminated arrays in unmanaged memory, or null when ffprobe cannot read the file.
    /// </summary>
    public static AVStream**[] readFileInfo(string file, FormatInfo* info)
    {
        Process ffprobe = startTool("ffprobe", "-v error -show_entries format=format_name,duration,bit_rate:stream=index,codec_type,width,height,bit_rate:stream_tags=language:stream_disposition=attached_pic \"" + file + "\"");
        List<Dictionary<string, string>> sections = new List<Dictionary<string, string>>();
        string line;
        while ((line = ffprobe.StandardOutput.ReadLine()) != null)
        {
            int eq = line.IndexOf('=');
            if (line == "[STREAM]" || line == "[FORMAT]")
                sections.Add(new Dictionary<string, string>());
            else if (eq > 0)
                sections[sections.Count - 1][line.Substring(0, eq)] = line.Substring(eq + 1);
        }
        ffprobe.WaitForExit();
        if (ffprobe.ExitCode != 0)
            return null;

        // The format section comes after the streams.
        Dictionary<string, string> format = sections[sections.Count - 1];
        sections.RemoveAt(sections.Count - 1);
        Utils.strcpy_s(info->name, 260U, Utils.toNativeString(file));
        Utils.strcpy_s(info->Format, 32U, Utils.toNativeString(format["format_name"]));
        info->duration = toInt(format, "duration");
        info->videoStream = -1;
        info->audioStream = -1;

        string[] types = { "video", "audio", "subtitle" };
        AVStream**[] streams = new AVStream**[3];
        for (int type = 0; type < 3; ++type)
        {
            List<Dictionary<string, string>> found = sections.FindAll(s => s["codec_type"] == types[type] && toInt(s, "DISPOSITION:attached_pic") == 0);
            streams[type] = (AVStream**)Marshal.AllocHGlobal((found.Count + 1) * sizeof(AVStream*));
            for (int inx = 0; inx < found.Count; ++inx)
            {
                AVStream* stream = (AVStream*)Marshal.AllocHGlobal(sizeof(AVStream));
                string language;
                found[inx].TryGetValue("TAG:language", out language);
                stream->index = toInt(found[inx], "index");
                Utils.strcpy_s(stream->language, 4U, Utils.toNativeString(language ?? ""));
                streams[type][inx] = stream;
            }
            streams[type][found.Count] = null;
            if (type == 0 && found.Count > 0)
            {
                info->videoStream = streams[0][0]->index;
                info->width = toInt(found[0], "width");
                info->height = toInt(found[0], "height");
                info->video_bitrate = toInt(found[0], "bit_rate");
            }
            else if (type == 1 && found.Count > 0)
            {
                info->audioStream = streams[1][0]->index;
                info->audio_bitrate = toInt(found[0], "bit_rate");
            }
        }
        // Some containers give no stream bitrates: the video then takes what the audio leaves of
        // the whole file's.
        if (info->videoStream >= 0 && info->video_bitrate == 0)
            info->video_bitrate = toInt(format, "bit_rate") - info->audio_bitrate;
        return streams;
    }

    /// <summary>
    /// Converts convertParams with ffmpeg, overwriting an existing output file. Progress goes to
    /// progressDelegate as (microseconds done, duration in microseconds, whole seconds since the
    /// file began); eventDelegate gets 1 when the file is done or stopped, -1 when ffmpeg fails.
    /// </summary>
    public static void doConvert()
    {
        FormatInfo* input = convertParams.inputFormat;
        FormatInfo* output = convertParams.outputFormat;
        int row = Utils.formatRow(new string(output->Format));
        string args = "-y -nostdin -v error -nostats -progress pipe:1 -i \"" + new string(input->name) + "\"";
        int vCodec = listedCodec(output->vCodec, Utils.formats[row, 2]);
        int aCodec = listedCodec(output->aCodec, Utils.formats[row, 3]);
        if (vCodec > 0 && input->videoStream >= 0)
        {
            long bitrate = output->vBitrate;
            int width = output->width;
            int height = output->height;
            if (output->limit_video_size != 0 && (width > input->width || height > input->height))
            {
                width = input->width;
                height = input->height;
            }
            args += " -map 0:" + input->videoStream + " -c:v " + Utils.codecs[vCodec, 1] + " -s " + width + "x" + height;
            if (output->fRate > 0)
                args += " -r " + output->fRate + "/" + output->fBase;
            if (output->interlace_mode != 0)
                args += " -flags +ilme+ildct";
            // video_bitrate is the ceiling of the video bitrate.
            if (output->video_bitrate > 0)
            {
                bitrate = Math.Min(bitrate, output->video_bitrate);
                args += " -maxrate " + output->video_bitrate + " -bufsize " + output->video_bitrate;
            }
            args += " -b:v " + bitrate;
        }
        else
        {
            args += " -vn";
        }
        if (aCodec > 0 && input->audioStream >= 0)
        {
            args += " -map 0:" + input->audioStream + " -c:a " + Utils.codecs[aCodec, 1] + " -b:a " + output->audio_bitrate;
            if (output->sampleRate > 0)
                args += " -ar " + output->sampleRate;
        }
        else
        {
            args += " -an";
        }
        args += " -f " + Utils.formats[row, 1] + " \"" + new string(output->name) + "\"";

        Process ffmpeg = startTool("ffmpeg", args);
        Stopwatch watch = Stopwatch.StartNew();
        long duration = input->duration * 1000000L;
        long position;
        string line;
        while ((line = ffmpeg.StandardOutput.ReadLine()) != null)
        {
            if (stopProcess)
            {
                try
                {
                    ffmpeg.Kill();
                }
                catch (InvalidOperationException)
                {
                    // ffmpeg has ended since writing the lines still being read.
                }
                ffmpeg.WaitForExit();
                eventDelegate(1);
                return;
            }
            if (line.StartsWith("out_time_us=") && long.TryParse(line.Substring(12), out position))
                progressDelegate(position, duration, (int)watch.Elapsed.TotalSeconds);
        }
        ffmpeg.WaitForExit();
        if (ffmpeg.ExitCode != 0)
        {
            messageDelegate(Utils.toNativeString("ffmpeg ended with code " + ffmpeg.ExitCode + " converting " + new string(input->name)));
            eventDelegate(-1);
            return;
        }
        eventDelegate(1);
    }
}
