/*
 * Loads a chart of notes plus its BPM into lists of OrNote, one list per lane group, from a binary
 * file or from one of two text layouts. OrNotesReader first tries the binary reader's headed
 * format and falls back to the headerless older layout when that attempt returns false. Every path
 * builds notes through OrDef.MakeNote, turning the stored 1-based panel into a 0-based one. The
 * chain-aware paths collect flick-chain and same-timing links per note, then pass them with
 * per-group line-to-note dictionaries to OrDef.ConnectFlickChains and OrDef.ConnectSameNotes once
 * all notes are read. BPM defaults to 120 and lane count to 12 until the file supplies them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class OrNotesReader
{
    public OrNotesReader()
    {
    }

    /// <summary>
    /// Fills one list per lane group. The binary reader returns false when the file does not start
    /// with the BNT string or has an unknown mode. Only then is the file reopened and parsed as the
    /// older layout, which puts every note into group 0.
    /// </summary>
    public void Read(string pPath, out List<List<OrNote>> pOutNotes, out float fOutBPM)
    {
        pOutNotes = new List<List<OrNote>>();
        fOutBPM = 120.0f;

        OrNotesReaderBinary tNotesReader = new OrNotesReaderBinary();
        bool tIsReadSuccess = false;

        tIsReadSuccess = tNotesReader.TryToReadAsNewFormat(pPath, out pOutNotes, out fOutBPM);
        if ( !tIsReadSuccess )
        { 
            tIsReadSuccess = tNotesReader.TryToReadAsOldFormat(pPath, out pOutNotes, out fOutBPM);
        }
    }

    /// <summary>
    /// Single-group variant. It runs the same new-then-old fallback into a temporary list of groups
    /// and hands back only group 0, so notes in any further group of a new-format file are not
    /// returned.
    /// </summary>
    public void Read(string pPath, out List<OrNote> pOutNotes, out float fOutBPM)
    {
        fOutBPM = 120.0f;
        List<List<OrNote>> tNotes = new List<List<OrNote>>();

        OrNotesReaderBinary tNotesReader = new OrNotesReaderBinary();
        bool tIsReadSuccess = false;

        tIsReadSuccess = tNotesReader.TryToReadAsNewFormat(pPath, out tNotes, out fOutBPM);

        if ( !tIsReadSuccess )
        { 
            tIsReadSuccess = tNotesReader.TryToReadAsOldFormat(pPath, out tNotes, out fOutBPM);

        }

        pOutNotes = tNotes[0];
    }   
}

public class OrNotesReaderBinary
{
	public OrNotesReaderBinary(){}

    /// <summary>
    /// Layout read here: a length-prefixed string that must equal BNT, an Int32 mode, a Single BPM,
    /// an Int32 lane count passed on to MakeNote, and an Int32 number of lane groups. Note records
    /// follow until the stream ends. Each record holds an Int32 group index, Int32 line, Int32
    /// timing, a panel byte and a type byte (14 bytes). Mode 2 adds a chain flag byte and Int32
    /// previous and next lines (23 bytes). Mode 3 further adds an Int32 count of same-timing links
    /// of 9 bytes each.
    /// </summary>
    public bool TryToReadAsNewFormat(string pPath, out List<List<OrNote>> pOutNotes, out float fOutBPM)
    {
        pOutNotes = new List<List<OrNote>>();
        fOutBPM = 120.0f;

        int sLaneNum = 12;
        int sLaneIndexBaseFirst = 0;

        using (BinaryReader tBinaryReader = new BinaryReader(File.OpenRead(pPath)))
        {
            string tFormat = tBinaryReader.ReadString();
            if (tFormat != "BNT")
            {
                return false;
            }

            int sNewFormatMode = tBinaryReader.ReadInt32();
            fOutBPM = tBinaryReader.ReadSingle();
            sLaneNum = tBinaryReader.ReadInt32();
            sLaneIndexBaseFirst = tBinaryReader.ReadInt32();

            // Creates the empty group lists up front. A record's group index must be below this
            // count, because it indexes these lists directly.
            for (int i = 0; i < sLaneIndexBaseFirst; i++)
            {
                pOutNotes.Add(new List<OrNote>());
            }

            if (sNewFormatMode == 1)
            {
                // PeekChar returns -1 at end of stream, so the loop stops only between whole
                // records. A truncated record makes ReadInt32 or ReadByte throw instead.
                while (tBinaryReader.PeekChar() != -1)
                {
                    int sLane = tBinaryReader.ReadInt32();
                    int sLine = tBinaryReader.ReadInt32();
                    int sTiming = tBinaryReader.ReadInt32();
                    int sPanel = tBinaryReader.ReadByte();
                    int sType = tBinaryReader.ReadByte();

                    // The panel is stored 1-based in the file; for example, a stored 3 reaches
                    // MakeNote as 2.
                    OrNote tNote = OrDef.MakeNote(sLane, sLine, sTiming, sPanel - 1, sType, sLaneNum, fOutBPM);
                    pOutNotes[sLane].Add(tNote);
                }
            }
            else if (sNewFormatMode == 2)
            {
                // FlickChain
                List<Dictionary<int, OrNote>> tNoteDicts = new List<Dictionary<int, OrNote>>();
                // One dictionary per group maps line numbers to notes, so links stored as line
                // numbers can be resolved to note objects.
                for (int i = 0; i < pOutNotes.Count; i++)
                {
                    tNoteDicts.Add(new Dictionary<int, OrNote>());
                }

                List<OrFlickChainData> tChains = new List<OrFlickChainData>();

                while (tBinaryReader.PeekChar() != -1)
                {
                    int sLane = tBinaryReader.ReadInt32();
                    int sLine = tBinaryReader.ReadInt32();
                    int sTiming = tBinaryReader.ReadInt32();
                    int sPanel = tBinaryReader.ReadByte();
                    int sType = tBinaryReader.ReadByte();

                    OrNote tNote = OrDef.MakeNote(sLane, sLine, sTiming, sPanel - 1, sType, sLaneNum, fOutBPM);
                    pOutNotes[sLane].Add(tNote);

                    // Dictionary.Add throws on a repeated key, so line numbers must be unique
                    // within a group.
                    tNoteDicts[sLane].Add(sLine, tNote);

                    OrDef.eFLICKCHAINFLAG tFlickFlag = (OrDef.eFLICKCHAINFLAG)tBinaryReader.ReadByte();
                    tNote.eFlickChain = tFlickFlag;

                    int sPrevLine = tBinaryReader.ReadInt32();
                    int sNextLine = tBinaryReader.ReadInt32();

                    OrFlickChainData tChain;
                    if (OrDef.TryToMakeChainData(tFlickFlag, sLane, sLine, sPrevLine, sNextLine, out tChain))
                    {
                        tChains.Add(tChain);
                    }
                }

                // Linking runs only after the loop, when every note is already in the
                // dictionaries. This lets a record refer to a previous or next line that appears
                // later in the file.
                OrDef.ConnectFlickChains(tNoteDicts, tChains);
            }
			else if (sNewFormatMode == 3)
			{
                // FlickChain + SameNote
                List<Dictionary<int, OrNote>> tNoteDicts = new List<Dictionary<int, OrNote>>();
                for (int i = 0; i < pOutNotes.Count; i++)
                {
                    tNoteDicts.Add(new Dictionary<int, OrNote>());
                }

                List<OrFlickChainData> tChains = new List<OrFlickChainData>();
                List<OrSameNoteData> tSamesDatas = new List<OrSameNoteData>();

                while (tBinaryReader.PeekChar() != -1)
                {
                    int sLane = tBinaryReader.ReadInt32();
                    int sLine = tBinaryReader.ReadInt32();
                    int sTiming = tBinaryReader.ReadInt32();
                    int sPanel = tBinaryReader.ReadByte();
                    int sType = tBinaryReader.ReadByte();

                    OrNote tNote = OrDef.MakeNote(sLane, sLine, sTiming, sPanel - 1, sType, sLaneNum, fOutBPM);
                    pOutNotes[sLane].Add(tNote);

                    tNoteDicts[sLane].Add(sLine, tNote);

                    OrDef.eFLICKCHAINFLAG tFlickFlag = (OrDef.eFLICKCHAINFLAG)tBinaryReader.ReadByte();
                    tNote.eFlickChain = tFlickFlag;

                    int sPrevLine = tBinaryReader.ReadInt32();
                    int sNextLine = tBinaryReader.ReadInt32();

                    OrFlickChainData tChain;
                    if (OrDef.TryToMakeChainData(tFlickFlag, sLane, sLine, sPrevLine, sNextLine, out tChain))
                    {
                        tChains.Add(tChain);
                    }

                    // Each same-timing entry is a state byte, a target group and a target line. A
                    // count of zero adds nothing.
                    int tSameCount = tBinaryReader.ReadInt32();
                    for(int j = 0; j < tSameCount; ++j)
                    {
                        OrDef.eSAME_NOTE_TIMING tFlickState = (OrDef.eSAME_NOTE_TIMING)tBinaryReader.ReadByte();
                        int sTarLane = tBinaryReader.ReadInt32();
                        int sTarLine = tBinaryReader.ReadInt32();

                        OrSameNoteData tSamesData;
                        if (OrDef.TryToMakeSameNoteData(tFlickState, sLane, sLine, sTarLane, sTarLine, out tSamesData))
                        {
                            tSamesDatas.Add(tSamesData);
                        }
                    }
                }

                OrDef.ConnectFlickChains(tNoteDicts, tChains);
				// Same-timing links are connected after flick chains, both from the complete
				// dictionaries.
				OrDef.ConnectSameNotes(tNoteDicts, tSamesDatas);
			}
			else
			{
				// An unrecognised mode reports failure, and that failure is what makes Read fall
				// back to the older layout.
				return false;
			}
        }

        return true;
    }

    /// <summary>
    /// Older headerless layout: a Single BPM and an Int32 lane count, then 10-byte records of Int32
    /// line, Int32 timing, panel byte and type byte, all placed in group 0. It has no signature to
    /// check, so it returns true whenever reading does not throw.
    /// </summary>
    public bool TryToReadAsOldFormat(string pPath, out List<List<OrNote>> pOutNotes, out float fOutBPM)
    {
        pOutNotes = new List<List<OrNote>>();
        fOutBPM = 120.0f;

        int sLaneNum = 12;

        pOutNotes.Add(new List<OrNote>());
        using (BinaryReader tBinaryReader = new BinaryReader(File.OpenRead(pPath)))
        {
            fOutBPM = tBinaryReader.ReadSingle();
            sLaneNum = tBinaryReader.ReadInt32();
            while (tBinaryReader.PeekChar() != -1)
            {
                int sLine = tBinaryReader.ReadInt32();
                int sTiming = tBinaryReader.ReadInt32();
                int sPanel = tBinaryReader.ReadByte();
                int sType = tBinaryReader.ReadByte();

                OrNote tNote = OrDef.MakeNote(0, sLine, sTiming, sPanel - 1, sType, sLaneNum, fOutBPM);
                pOutNotes[0].Add(tNote);
            }

            return true;
        }
    }
}

public class OrNotesReaderText
{
    /// <summary>
    /// Line-based text form. The first line must hold at least two space-separated tokens with BNT
    /// first. Key-value lines for BPM, lane count and group count follow, then two more lines, then
    /// a series of note blocks. Each block is a BASIC line plus five key-value lines (group, line,
    /// timing, panel, type), optionally followed by an OPTION line and option lines ended by an
    /// empty line or end of file. An empty line separates blocks, and any other line, an unknown
    /// option or trailing text makes the whole read return false.
    /// </summary>
    public bool TryToReadAsBntText(string pPath, out List<List<OrNote>> pOutNotes, out float fOutBPM)
    {
        pOutNotes = new List<List<OrNote>>();
        fOutBPM = 120.0f;

        int sLaneNum = 12;
        int sLaneGroupCount = 1;

        List<Dictionary<int, OrNote>> tNoteDicts = new List<Dictionary<int, OrNote>>();
        List<OrFlickChainData> tFlickDatas = new List<OrFlickChainData>();
        List<OrSameNoteData> tSameDatas = new List<OrSameNoteData>();

        using (StreamReader tStreamReader = new StreamReader(pPath))
        {
            string tLine = tStreamReader.ReadLine();

            if (tLine == null)
            {
                return false;
            }

            string[] tLineSplit = tLine.Split(' ');
            if (tLineSplit == null || 
                tLineSplit.Length < 2)
            {
                return false;
            }
            if (tLineSplit[0] != "BNT")
            {
                return false;
            }

            // BPM is parsed with the invariant culture, so a dot is the decimal separator. The
            // integer values use the current culture.
            fOutBPM = float.Parse(_ReadAttributeVaule(tStreamReader), CultureInfo.InvariantCulture);

            sLaneNum = int.Parse(_ReadAttributeVaule(tStreamReader));

            sLaneGroupCount = int.Parse(_ReadAttributeVaule(tStreamReader));
            // Group lists and their line dictionaries are created together, so both can be indexed
            // by the same group number.
            for (int i = 0; i < sLaneGroupCount; ++i)
            {
                pOutNotes.Add(new List<OrNote>());
                tNoteDicts.Add(new Dictionary<int, OrNote>());
            }

            tLine = tStreamReader.ReadLine(); // 0 Token
            tLine = tStreamReader.ReadLine(); // 1 Token

            // The second line after the group count must be BASIC for any note to be read. If it
            // is anything else, the loop is skipped and the check after it fails unless the file
            // ended there.
            while ( tLine == "BASIC" )
            {
                int sTar    = int.Parse(_ReadAttributeVaule(tStreamReader));
                int sLine   = int.Parse(_ReadAttributeVaule(tStreamReader));
                int sTiming = int.Parse(_ReadAttributeVaule(tStreamReader));
                int sPanel  = int.Parse(_ReadAttributeVaule(tStreamReader));
                int sType   = int.Parse(_ReadAttributeVaule(tStreamReader));

                OrNote tNote = OrDef.MakeNote(sTar, sLine, sTiming, sPanel - 1, sType, sLaneNum, fOutBPM);
                pOutNotes[sTar].Add(tNote);
                tNoteDicts[sTar].Add(sLine, tNote);

                // オプション
                tLine = tStreamReader.ReadLine();
                if (tLine == null)
                {
                    break;
                }
                // A single empty line after the five values separates this block from the next.
                // The following line is then tested as the next BASIC header or end of file.
                if ( tLine == string.Empty )
                {
                    tLine = tStreamReader.ReadLine();
                }
                else if ( tLine == "OPTION" )
                {
                    tLine = tStreamReader.ReadLine();
                    while ( !string.IsNullOrEmpty(tLine) )
                    {
                        // Option lines hold a kind, an ignored second token, then three integers.
                        // For CONTINUOUS these are the chain flag, previous line and next line.
                        // For SAME they are the timing state, target group and target line.
                        string[] tOptionData = tLine.Split(' ');

                        if (tOptionData[0] == "CONTINUOUS")
                        {
                            OrDef.eFLICKCHAINFLAG tFlickState = (OrDef.eFLICKCHAINFLAG)(int.Parse(tOptionData[2]));
                            tNote.eFlickChain = tFlickState;

                            int tPrevLine = int.Parse(tOptionData[3]);
                            int tNextLine = int.Parse(tOptionData[4]);

                            OrFlickChainData tFlickData;
                            if (OrDef.TryToMakeChainData(tFlickState, sTar, sLine, tPrevLine, tNextLine, out tFlickData))
                            {
                                tFlickDatas.Add(tFlickData);
                            }
                        }
                        else if (tOptionData[0] == "SAME")
                        {
                            OrDef.eSAME_NOTE_TIMING tFlickState = (OrDef.eSAME_NOTE_TIMING)(int.Parse(tOptionData[2]));

                            int tTarTar = int.Parse(tOptionData[3]);
                            int tTarLine = int.Parse(tOptionData[4]);

                            OrSameNoteData tSameData;
                            if (OrDef.TryToMakeSameNoteData(tFlickState, sTar, sLine, tTarTar, tTarLine, out tSameData))
                            {
                                tSameDatas.Add(tSameData);
                            }
                        }
                        else
                        {
                            return false;
                        }

                        tLine = tStreamReader.ReadLine();
                    }

                    // End of file directly after the options ends the notes successfully.
                    // Otherwise the empty terminator was seen, and the next line is read as the
                    // next block header.
                    if (tLine == null)
                    {
                        break;
                    }

                    tLine = tStreamReader.ReadLine();
                }
                else
                {
                    return false;
                }
            }

            // Arriving here with a line in hand means the loop met something other than BASIC, so
            // the file is rejected. Only a clean end of file succeeds.
            if (tLine != null)
            {
                return false;
            }
        }

        OrDef.ConnectFlickChains(tNoteDicts, tFlickDatas);
        OrDef.ConnectSameNotes(tNoteDicts, tSameDatas);
        return true;
    }

    public bool TryToReadAsNtd(string pPath, out List<List<OrNote>> pOutNotes, out float fOutBPM)
    {
        pOutNotes = new List<List<OrNote>>();
        fOutBPM = 120.0f;

        int sLaneNum = 12;

        pOutNotes.Add(new List<OrNote>());

        string tLine = string.Empty;
        using (StreamReader tStreamReader = new StreamReader(pPath))
        {
            int i = 0;
            while ((tLine = tStreamReader.ReadLine()) != null)
            {
                if( i == 0 )
                {
                    string[] tLineSplit = tLine.Split(' ');
                    if (tLineSplit == null ||
                        tLineSplit.Length == 0)
                    {
                        return false;
                    }
                    if (tLineSplit[0] != "BPM")
                    {
                        return false;
                    }

                    fOutBPM = float.Parse(tLineSplit[1], CultureInfo.InvariantCulture);
                }
                else if(i == 6)
                {
                    sLaneNum = int.Parse(tLine.Split(' ')[1]);
                }
                else if (7 <= i)
                {
                    string[] tLineValues = tLine.Split(' ');

                    int sLine = int.Parse(tLineValues[0]);
                    int sTiming = int.Parse(tLineValues[1]);
                    int sPanel = int.Parse(tLineValues[2]);
                    int sType = int.Parse(tLineValues[3]);

                    OrNote tNote = OrDef.MakeNote(0, sLine, sTiming, sPanel - 1, sType, sLaneNum, fOutBPM);
                    pOutNotes[0].Add(tNote);
                }

                ++i;
            }

            return i != 0;
        }
    }

    /// <summary>
    /// Reads the next line and returns its second space-separated token, so attribute lines must be
    /// a key followed by a value. For example, a key followed by 150 yields "150".
    /// </summary>
    private string _ReadAttributeVaule(StreamReader pSr)
    {
        return pSr.ReadLine().Split(' ')[1];
    }
}
