// Stand-in for CRI ADX2 (CriWare for Unity): CriAtomExAcb, a loaded cue sheet. There is no CRI decoder here:
// an .acb file that is UTF-8 text lists its cues, one a line, as "<cue name>" or "<cue name> <length in ms>"
// (blank lines and lines starting with '#' are skipped). Any other .acb (or a missing one) holds one cue named
// after the .acb file (after the .awb file for ACB data given as bytes), of no known length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public sealed class CriAtomExAcb : IDisposable
{
    CriAtomEx.CueInfo[] cues;

    CriAtomExAcb(byte[] data, string fallbackCueName)
    {
        cues = ReadCues(data);
        if (cues == null)
            cues = string.IsNullOrEmpty(fallbackCueName) ? new CriAtomEx.CueInfo[0]
                : new[] { new CriAtomEx.CueInfo { name = fallbackCueName, length = -1 } };
    }

    public static CriAtomExAcb LoadAcbFile(object binder, string acbPath, string awbPath)
    {
        byte[] data = File.Exists(acbPath) ? File.ReadAllBytes(acbPath) : null;
        return new CriAtomExAcb(data, Path.GetFileNameWithoutExtension(acbPath));
    }

    public static CriAtomExAcb LoadAcbData(byte[] acbData, object awbBinder, string awbPath)
        => new CriAtomExAcb(acbData, string.IsNullOrEmpty(awbPath) ? null : Path.GetFileNameWithoutExtension(awbPath));

    public CriAtomEx.CueInfo[] GetCueInfoList() => (CriAtomEx.CueInfo[])cues.Clone();

    public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
    {
        int i = Array.FindIndex(cues, c => c.name == cueName);
        info = i >= 0 ? cues[i] : default;
        return i >= 0;
    }

    public void Dispose() => cues = new CriAtomEx.CueInfo[0];

    static CriAtomEx.CueInfo[] ReadCues(byte[] data)
    {
        if (data == null || Array.IndexOf(data, (byte)0) >= 0) return null;
        string text;
        try { text = new UTF8Encoding(false, true).GetString(data); }
        catch (DecoderFallbackException) { return null; }
        var list = new List<CriAtomEx.CueInfo>();
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim().TrimStart('\uFEFF');
            if (line.Length == 0 || line[0] == '#') continue;
            string[] parts = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
            long length = parts.Length > 1 && long.TryParse(parts[1], out long ms) ? ms : -1;
            list.Add(new CriAtomEx.CueInfo { name = parts[0], length = length });
        }
        return list.Count > 0 ? list.ToArray() : null;
    }
}
