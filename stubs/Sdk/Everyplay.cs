// Stand-in for the Everyplay gameplay-recording SDK: it keeps a real recording state (recording,
// paused, stopped) and prints one line per change, the metadata included.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Everyplay
{
    static bool recording;
    static bool paused;
    static int recordings;

    /// <summary>Whether this device can record; the host may say it can't.</summary>
    public static bool RecordingSupported = true;

    /// <summary>
    /// The minutes are ignored in this stub, so a recording runs until StopRecording, unlike
    /// Everyplay, which caps its length.
    /// </summary>
    public static void SetMaxRecordingMinutesLength(int minutes) { }
    /// <summary>
    /// This stub always gives true, whereas Everyplay reports whether the device is supported.
    /// </summary>
    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return RecordingSupported; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return recording && paused; }

    public static void StartRecording()
    {
        recording = true;
        paused = false;
        Console.WriteLine("[everyplay] recording started");
    }

    public static void StopRecording()
    {
        if (recording) recordings++;
        recording = paused = false;
        Console.WriteLine("[everyplay] recording stopped");
    }

    public static void PauseRecording()
    {
        if (!recording) return;
        paused = true;
        Console.WriteLine("[everyplay] recording paused");
    }

    public static void ResumeRecording()
    {
        if (!recording) return;
        paused = false;
        Console.WriteLine("[everyplay] recording resumed");
    }

    public static void SetMetadata(Dictionary<string, object> data)
    {
        Console.WriteLine("[everyplay] metadata " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)));
    }

    public static void PlayLastRecording()
    {
        Console.WriteLine(recordings > 0 ? "[everyplay] playing the last recording" : "[everyplay] no recording to play");
    }

    public static void Show()
    {
        Console.WriteLine("[everyplay] community opened");
    }
}
