using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

/// <summary>
/// C-style helpers over FormatInfo's native strings, and the codec and format tables that the
/// format defaults, ParamForm and Transcoder share.
/// </summary>
public unsafe class Utils
{
    // A codec's id is its row: the name ParamForm shows and the encoder ffmpeg is given. Id 0 is
    // no codec.
    public static string[,] codecs = {
        { "None", "" },
        { "MPEG-4", "mpeg4" },
        { "H.264", "libx264" },
        { "MS MPEG-4 v2", "msmpeg4v2" },
        { "MPEG-1", "mpeg1video" },
        { "MPEG-2", "mpeg2video" },
        { "WMV 8", "wmv2" },
        { "Flash video", "flv" },
        { "RealVideo 1", "rv10" },
        { "MJPEG", "mjpeg" },
        { "MP3", "libmp3lame" },
        { "MP2", "mp2" },
        { "AAC", "aac" },
        { "AC3", "ac3" },
        { "WMA 2", "wmav2" },
        { "PCM", "pcm_s16le" },
        { "Vorbis", "libvorbis" }
    };

    // One row for each output type of MediaType's table: short name, ffmpeg's muxer, the video and
    // the audio codecs it can hold (the first is the default), video bitrate, audio bitrate, frame
    // rate and sample rate. Audio types hold no video codec.
    public static string[,] formats = {
        { "avi", "avi", "MPEG-4,MS MPEG-4 v2,MJPEG", "MP3,AC3,PCM", "1500000", "128000", "25", "44100" },
        { "mpeg", "mpeg", "MPEG-2,MPEG-1", "MP2,MP3,AC3", "2000000", "192000", "25", "48000" },
        { "mp4", "mp4", "H.264,MPEG-4", "AAC,MP3", "1500000", "128000", "25", "44100" },
        { "wmv", "asf", "WMV 8,MS MPEG-4 v2", "WMA 2,MP3", "1500000", "128000", "25", "44100" },
        { "mov", "mov", "H.264,MPEG-4,MJPEG", "AAC,PCM", "1500000", "128000", "25", "44100" },
        { "vob", "vob", "MPEG-2", "MP2,AC3", "4000000", "192000", "25", "48000" },
        { "rm", "rm", "RealVideo 1", "AC3", "1000000", "128000", "25", "44100" },
        { "dat", "vcd", "MPEG-1", "MP2", "1150000", "224000", "25", "44100" },
        { "flv", "flv", "Flash video,H.264", "MP3,AAC", "800000", "128000", "25", "44100" },
        { "3gp", "3gp", "MPEG-4,H.264", "AAC", "300000", "64000", "15", "22050" },
        { "mp3", "mp3", "", "MP3", "0", "128000", "0", "44100" },
        { "wav", "wav", "", "PCM", "0", "1411200", "0", "44100" },
        { "wma", "asf", "", "WMA 2", "0", "128000", "0", "44100" },
        { "m4a", "ipod", "", "AAC", "0", "128000", "0", "44100" },
        { "ogg", "ogg", "", "Vorbis", "0", "128000", "0", "44100" }
    };

    /// <summary>
    /// Seconds since 1970, as C's time(); its one caller passes null, so timer is not written.
    /// </summary>
    public static long time(long* timer)
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static string getFileName(string path)
    {
        return Path.GetFileName(path);
    }

    public static string toManagedString(sbyte* str)
    {
        return new string(str);
    }

    /// <summary>
    /// The string in a new native buffer, which the caller copies from and does not free.
    /// </summary>
    public static sbyte* toNativeString(string str)
    {
        return (sbyte*)Marshal.StringToHGlobalAnsi(str);
    }

    /// <summary>
    /// Copies src into dest, cut to size - 1 bytes and always terminated.
    /// </summary>
    public static void strcpy_s(sbyte* dest, uint size, sbyte* src)
    {
        uint inx = 0;
        for (; inx + 1 < size && src[inx] != 0; ++inx)
            dest[inx] = src[inx];
        dest[inx] = 0;
    }

    public static string changeExtension(string name, string extension)
    {
        return Path.ChangeExtension(name, extension);
    }

    /// <summary>
    /// The first whole number in text times scale, or defaultValue when text holds none.
    /// </summary>
    public static long parseValue(sbyte* text, int defaultValue, int scale)
    {
        Match number = Regex.Match(new string(text), "-?[0-9]+");
        if (!number.Success)
            return defaultValue;
        return Convert.ToInt64(number.Value) * scale;
    }

    /// <summary>
    /// The id of the codec shown under name, or 0 (none) when no codec has it.
    /// </summary>
    public static int codecId(string name)
    {
        for (int inx = 0; inx < codecs.GetLength(0); ++inx)
        {
            if (codecs[inx, 0] == name)
                return inx;
        }
        return 0;
    }

    /// <summary>
    /// The row of formats for a short name, or -1.
    /// </summary>
    public static int formatRow(string format)
    {
        for (int inx = 0; inx < formats.GetLength(0); ++inx)
        {
            if (formats[inx, 0] == format)
                return inx;
        }
        return -1;
    }

    public static void setOutputFormat(ConvertParams cParams, sbyte* format)
    {
        strcpy_s(cParams.outputFormat->Format, 32U, format);
        setFormatDefaults(format, cParams.outputFormat);
    }

    /// <summary>
    /// Sets the format's default codecs, bitrates, frame rate and sample rate; an unknown format
    /// leaves formatInfo as it is.
    /// </summary>
    public static void setFormatDefaults(sbyte* format, FormatInfo* formatInfo)
    {
        int row = formatRow(new string(format));
        if (row < 0)
            return;
        formatInfo->vCodec = codecId(formats[row, 2].Split(',')[0]);
        formatInfo->aCodec = codecId(formats[row, 3].Split(',')[0]);
        formatInfo->vBitrate = Convert.ToInt64(formats[row, 4]);
        formatInfo->audio_bitrate = Convert.ToInt32(formats[row, 5]);
        formatInfo->fRate = Convert.ToInt32(formats[row, 6]);
        formatInfo->fBase = 1;
        formatInfo->sampleRate = Convert.ToInt32(formats[row, 7]);
    }
}
