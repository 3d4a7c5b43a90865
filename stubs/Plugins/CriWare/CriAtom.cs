// Stand-in for CRI ADX2 (CriWare for Unity): CriAtom, CriAtomCueSheet, CriWareInitializer, CriAtomConfig.
// Plain stand-in that keeps the registered ACF and cue sheets; nothing is played outside.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
    static readonly List<CriAtom> instances = new List<CriAtom>();

    public string acfFile = string.Empty;
    public CriAtomCueSheet[] cueSheets = new CriAtomCueSheet[0];

    public CriAtom() => Register(this);

    /// <summary>
    /// Only registers the component: unlike CriWare's CriAtom, it neither registers acfFile nor
    /// loads the cue sheets' ACB files, so each acb stays null unless assigned.
    /// </summary>
    void Awake() => Register(this);

    static void Register(CriAtom atom)
    {
        instances.RemoveAll(a => a == null);
        if (!instances.Contains(atom)) instances.Add(atom);
    }

    static CriAtomCueSheet FindSheet(string name, out CriAtom owner)
    {
        instances.RemoveAll(a => a == null);
        foreach (var atom in instances)
            foreach (var sheet in atom.cueSheets ?? Array.Empty<CriAtomCueSheet>())
                if (sheet != null && sheet.name == name) { owner = atom; return sheet; }
        owner = null;
        return null;
    }

    public static CriAtomExAcb GetAcb(string cueSheetName) => FindSheet(cueSheetName, out _)?.acb;

    public static void RemoveCueSheet(string name)
    {
        var sheet = FindSheet(name, out var owner);
        if (sheet == null) return;
        owner.cueSheets = Array.FindAll(owner.cueSheets, s => s != sheet);
        sheet.acb?.Dispose();
        sheet.acb = null;
    }
}

[Serializable]
public class CriAtomCueSheet
{
    public string name = string.Empty;
    public string acbFile = string.Empty;
    public string awbFile = string.Empty;
    public CriAtomExAcb acb;
}

[Serializable]
public class CriAtomConfig
{
    public int androidStartBufferingTime = 50;
}

public class CriWareInitializer : MonoBehaviour
{
    public CriAtomConfig atomConfig = new CriAtomConfig();
}
