using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// One side of a conversion, the input file or the output file, kept in unmanaged memory so that
/// the forms reach it through FormatInfo*.
/// </summary>
public unsafe struct FormatInfo
{
    public fixed sbyte name[260];
    // The input's format is ffprobe's format name, the output's a short name of MediaType's table.
    public fixed sbyte Format[32];
    public fixed sbyte Codec[32];
    public int width;
    public int height;
    // The video bitrate in bit/s.
    public long vBitrate;
    // The ceiling of the output video bitrate in bit/s.
    public int video_bitrate;
    public int audio_bitrate;
    // The duration in seconds.
    public int duration;
    public int limit_video_size;
    public int interlace_mode;
    public int keep_bitrate;
    public int proportional;
    // Codec ids are indexes into Utils.codecs; 0 is no codec.
    public int vCodec;
    public int aCodec;
    public int fRate;
    public int fBase;
    public int sampleRate;
    // The input's streams to convert, by stream index; -1 for none.
    public int videoStream;
    public int audioStream;
}

public unsafe struct AVStream
{
    public int index;
    public fixed sbyte language[4];
}

public unsafe class ConvertParams
{
    public FormatInfo* inputFormat;
    public FormatInfo* outputFormat;
    public Thread convertThread;

    public ConvertParams()
    {
        inputFormat = allocFormatInfo();
        outputFormat = allocFormatInfo();
    }

    private static FormatInfo* allocFormatInfo()
    {
        FormatInfo* fi = (FormatInfo*)Marshal.AllocHGlobal(sizeof(FormatInfo));
        *fi = new FormatInfo();
        return fi;
    }
}

public delegate void ProgressDelegate(long current, long duration, int time);
public unsafe delegate void MessageDelegate(sbyte* message);
public delegate void EventDelegate(int eventCode);
