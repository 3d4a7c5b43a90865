// Stand-in for CRI ADX2 (CriWare for Unity): CriAtomExPlayer and CriAtomExPlayback. Plain stand-in that sounds
// nothing but keeps what is playing: cue, volume, loop, pause, and a play position that advances with the frame
// loop (Time.realtimeSinceStartup, so it ignores timeScale as audio does) until the cue's length is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class CriAtomExPlayer : IDisposable
{
    public enum Status { Stop, Prep, Playing, PlayEnd, Error }

    readonly List<CriAtomExPlayback.State> playbacks = new List<CriAtomExPlayback.State>();
    CriAtomExPlayback.State latest;
    CriAtomExAcb acb;
    string cueName;
    bool loop;
    long startTimeMs;
    bool error;

    CriAtomEx.SoundRendererType rendererType;
    CriAtomEx3dSource source3d;
    CriAtomEx3dListener listener3d;

    /// <summary>
    /// The timer flag is ignored in this stub, and play time always follows
    /// Time.realtimeSinceStartup; in CRI ADX2 it makes the play time follow the sound output.
    /// </summary>
    public CriAtomExPlayer(bool enableAudioSyncedTimer) { }

    public float Volume { get; private set; } = 1f;

    public void SetCue(CriAtomExAcb acb, string name) { this.acb = acb; cueName = name; }
    public void Loop(bool sw) => loop = sw;
    public void SetStartTime(long startTimeMs) => this.startTimeMs = startTimeMs;
    public void SetVolume(float volume) => Volume = volume;
    /// <summary>
    /// The renderer type, 3D source and 3D listener are only stored here and never change any
    /// playback, whereas CRI ADX2 uses them to place and route the sound.
    /// </summary>
    public void SetSoundRendererType(CriAtomEx.SoundRendererType type) => rendererType = type;
    public void Set3dSource(CriAtomEx3dSource source) => source3d = source;
    public void Set3dListener(CriAtomEx3dListener listener) => listener3d = listener;
    /// <summary>
    /// UpdateAll does nothing in this stub; in CRI ADX2 it applies parameters changed after Start,
    /// such as volume, to sounds already playing.
    /// </summary>
    public void UpdateAll() { }

    public CriAtomExPlayback Start() => Begin(false);

    public CriAtomExPlayback Prepare() => Begin(true);

    CriAtomExPlayback Begin(bool prepare)
    {
        CriAtomEx.CueInfo info = default;
        error = acb == null || !acb.GetCueInfo(cueName, out info);
        if (error) return default;
        latest = new CriAtomExPlayback.State(info.length, loop, startTimeMs, prepare);
        playbacks.RemoveAll(p => p.Removed);
        playbacks.Add(latest);
        return new CriAtomExPlayback(latest);
    }

    public void Stop() => StopWithoutReleaseTime();

    public void StopWithoutReleaseTime()
    {
        foreach (var p in playbacks) p.Stop();
        playbacks.Clear();
        latest = null;      // stopped: Stop, even after a cue that had played to its end
    }

    public void Pause() { foreach (var p in playbacks) p.SetPaused(true); }

    public void Resume(CriAtomEx.ResumeMode mode) { foreach (var p in playbacks) p.Resume(mode); }

    public Status GetStatus()
    {
        if (error) return Status.Error;
        if (latest == null) return Status.Stop;
        latest.Settle();
        foreach (var p in playbacks) p.Settle();
        if (playbacks.Exists(p => !p.Removed && !p.Preparing)) return Status.Playing;
        if (playbacks.Exists(p => p.Preparing)) return Status.Prep;
        return latest.Ended ? Status.PlayEnd : Status.Stop;
    }

    // Play position of the last started cue in milliseconds (start time included); 0 once stopped.
    public long GetTime()
    {
        if (latest == null) return 0;
        latest.Settle();
        return latest.Removed && !latest.Ended ? 0 : (long)latest.PositionMs;
    }

    public void Dispose() => StopWithoutReleaseTime();
}

public struct CriAtomExPlayback
{
    public enum Status { Prep, Playing, Removed }

    /// <summary>
    /// A fixed rate is reported for every cue, whereas CRI ADX2 gives the sampling rate of the
    /// cue's own waveform.
    /// </summary>
    const int SamplingRate = 44100;

    readonly State state;

    internal CriAtomExPlayback(State state) => this.state = state;

    public Status GetStatus()
    {
        if (state == null) return Status.Removed;
        state.Settle();
        return state.Removed ? Status.Removed : state.Preparing ? Status.Prep : Status.Playing;
    }

    public bool IsPaused()
    {
        if (state == null) return false;
        state.Settle();
        return !state.Removed && (state.Paused || state.Prepared);
    }

    public void Resume(CriAtomEx.ResumeMode mode) => state?.Resume(mode);

    // Samples played so far (start time included) at SamplingRate; -1 and -1 when the playback is gone.
    public bool GetNumPlayedSamples(out long numSamples, out int samplingRate)
    {
        if (GetStatus() == Status.Removed) { numSamples = -1; samplingRate = -1; return false; }
        numSamples = (long)(state.PositionMs * SamplingRate / 1000.0);
        samplingRate = SamplingRate;
        return true;
    }

    internal sealed class State
    {
        readonly long lengthMs;
        readonly bool loop;
        float lastTime;
        float prepareTime;

        public State(long lengthMs, bool loop, long startMs, bool prepare)
        {
            this.lengthMs = lengthMs;
            this.loop = loop;
            PositionMs = Math.Max(0, startMs);
            lastTime = prepareTime = Time.realtimeSinceStartup;
            Prepared = Preparing = prepare;
            Settle();
        }

        public double PositionMs { get; private set; }
        public bool Paused { get; private set; }
        public bool Prepared { get; private set; }
        public bool Preparing { get; private set; }
        public bool Removed { get; private set; }
        public bool Ended { get; private set; }

        // Brings the position up to the current frame time; preparing ends one frame after Prepare.
        public void Settle()
        {
            if (Removed) return;
            float now = Time.realtimeSinceStartup;
            double elapsedMs = Math.Max(0f, now - lastTime) * 1000.0;
            lastTime = now;
            if (Preparing && now > prepareTime) Preparing = false;
            if (!Preparing && !Prepared && !Paused) PositionMs += elapsedMs;
            if (!loop && lengthMs >= 0 && PositionMs >= lengthMs)
            {
                PositionMs = lengthMs;
                Removed = Ended = true;
            }
        }

        public void SetPaused(bool paused) { Settle(); Paused = paused; }

        public void Resume(CriAtomEx.ResumeMode mode)
        {
            Settle();
            if (mode == CriAtomEx.ResumeMode.PausedPlayback) Paused = false;
            else Prepared = Preparing = false;
        }

        public void Stop() { Settle(); Removed = true; }
    }
}

public static class CriAtomExPlaybackExtensions
{
    // The same query for callers that pass the results by ref.
    public static bool GetNumPlayedSamples(this CriAtomExPlayback playback, ref long numSamples, ref int samplingRate)
        => playback.GetNumPlayedSamples(out numSamples, out samplingRate);
}
