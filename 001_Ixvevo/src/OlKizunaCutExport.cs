/*
 * Converts a cut's parameters to and from a text file with one value per line. Export lists the
 * fields in a fixed order, replaces empty entries with the "null" marker and writes the lines as
 * UTF-8, each ending in a newline. Import splits the bytes into lines, turns the marker back into
 * empty strings and reads the same order with a running index. The character and prop lists are
 * each preceded by a count line, and each character takes two lines: its position as "x,y,z" and
 * its keys as "name::facial". Any change to the field order has to be made in both methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

//---------------------------------
// Definitions
//---------------------------------
//
// Kizuna serif.
[Serializable]
public class OlKizunaTxtSerifPack
{
    public float fDelay = 0f;

    // Fade option
    public float fFadeTime;
    public bool bFadeIn;
    public float fEase;

    // Pos / Scale
    public Vector2 vPos2D = new Vector2();
    public float fScale = 1f;
}

/// <summary>
/// Stored in the file as three lines, in the order animation path, object name, delay.
/// </summary>
public class OlKizunaTxtSerifAnim
{
    public float fDelay;
    public string pAnimPath = string.Empty;
    public string pSerifObjName = string.Empty;
}


//
// OlKizunaTxt
//   : TXT representation of OlKizunaCutParam (c.f. OlKizunaCutParam.cs)
//
public class OlKizunaTxt
{
    //-----
    // Characters
    //-----
    public float fDuration;
    public bool bHideStage;

    // Path to actual const resource files
    public string pPath_SeAcb = string.Empty;
    public string pPath_CamAnim = string.Empty;
    public float fCamPers = 60f;
    public string pCamBoneName = "BoneCamera";


    /// <summary>
    /// These three lists are parallel. Export reads KeyName and KeyFacial at every index of
    /// pChara_Pos, so both need at least as many entries.
    /// </summary>
    public List<Vector3> pChara_Pos = new List<Vector3>();
    public List<string> pChara_KeyName = new List<string>();
    public List<string> pChara_KeyFacial = new List<string>();

    public List<string> pPath_Props = new List<string>();

    //------
    // Serif
    //------
    public OlKizunaTxtSerifAnim pSerif = new OlKizunaTxtSerifAnim();


    //------
    // 2D
    //------
    public string pPath_TexForBG2D = string.Empty;
    public string pPath_Fx2D = string.Empty;





    //----------------------------
    // Const values
    //----------------------------
    public static string c_PATH_EMPTY = string.Empty;
    /// <summary>
    /// Written in place of any line that would be empty, and turned back into an empty string by
    /// Import.
    /// </summary>
    public static string c_PATH_NULL = "null";
    /// <summary>
    /// Marks an empty half of a key pair. Example: a name of "" and a facial key of "Smile" are
    /// written as "/empty/::Smile".
    /// </summary>
    public static string c_ALTER_EMPTY = "/empty/";

    // For tuple value
    public static string c_VEC_SEPARATOR = ",";
    public static string c_KEY_SEPARATOR = "::";


    //---------------------------
    // Privates
    //---------------------------
    static string _GetAssetPath(UnityEngine.Object pObj)
    {
        string pResultPath = c_PATH_EMPTY;

        return pResultPath;
    }

    static string Vector3ToString(Vector3 vVec)
    {
        // ToString uses the invariant culture, so a comma decimal separator cannot break the
        // comma-separated vector.
        return vVec.x.ToString(CultureInfo.InvariantCulture) + c_VEC_SEPARATOR +
               vVec.y.ToString(CultureInfo.InvariantCulture) + c_VEC_SEPARATOR +
               vVec.z.ToString(CultureInfo.InvariantCulture);
    }

    static string Vector2ToString(Vector2 vVec)
    {
        // Z is written as 0, so a Vector2 still takes three comma-separated parts.
        Vector3 vVec3 = new Vector3(vVec.x, vVec.y, 0f);
        return Vector3ToString(vVec3);
    }

    static Vector3 StringToVector3(string pStr)
    {
        // Example: "1,,2" splits into two parts because empty entries are dropped, so it returns
        // the zero vector; extra parts beyond three are ignored. Non-numeric parts make
        // float.Parse throw FormatException.
        string[] pSeparated = pStr.Split(new string[] { c_VEC_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        if (pSeparated.Length >= 3)
        {
            float fX = float.Parse(pSeparated[0], CultureInfo.InvariantCulture);
            float fY = float.Parse(pSeparated[1], CultureInfo.InvariantCulture);
            float fZ = float.Parse(pSeparated[2], CultureInfo.InvariantCulture);
            return new Vector3(fX, fY, fZ);
        }

        return Vector3.zero;
    }

    static Vector2 StringToVector2(string pStr)
    {
        Vector3 vVec = StringToVector3(pStr);
        return new Vector2(vVec.x, vVec.y);
    }

    public void Export(string pDstTxtPath)
    {
        List<string> pStringList = new List<string>();

        // bool.ToString gives "True" or "False", which bool.Parse in Import reads back.
        pStringList.Add(fDuration.ToString(CultureInfo.InvariantCulture));
        pStringList.Add(bHideStage.ToString());
        pStringList.Add(pPath_CamAnim);
        pStringList.Add(fCamPers.ToString(CultureInfo.InvariantCulture));
        pStringList.Add(pCamBoneName);

        // The count line must precede the entries, since Import reads it to know how many position
        // and key lines follow.
        pStringList.Add(pChara_Pos.Count.ToString());
        for (int i = 0; i < pChara_Pos.Count; i++)
        {
            pStringList.Add(Vector3ToString(pChara_Pos[i]));

            string pTempKey = string.Empty;
            // An empty part becomes the marker so the "::" line keeps two halves that Import can
            // tell apart.
            if (pChara_KeyName[i] != string.Empty)
                pTempKey += pChara_KeyName[i];
            else
                pTempKey += c_ALTER_EMPTY;
            pTempKey += c_KEY_SEPARATOR;

            if (pChara_KeyFacial[i] != string.Empty)
                pTempKey += pChara_KeyFacial[i];
            else
                pTempKey += c_ALTER_EMPTY;

            pStringList.Add(pTempKey);
        }

        pStringList.Add(pPath_Props.Count.ToString());
        for (int i = 0; i < pPath_Props.Count; i++)
        {
            pStringList.Add(pPath_Props[i]);
        }


        pStringList.Add(pSerif.pAnimPath);
        pStringList.Add(pSerif.pSerifObjName);
        pStringList.Add(pSerif.fDelay.ToString(CultureInfo.InvariantCulture));

        // The cue bank path is the last line; Import reads the same three paths in this order.
        pStringList.Add(pPath_TexForBG2D.ToString());
        pStringList.Add(pPath_Fx2D.ToString());
        pStringList.Add(pPath_SeAcb.ToString());

        // Replace All PATH_EMPTY to PATH_NULL
        for (int i = 0; i < pStringList.Count; i++)
        {
            // An empty entry would otherwise be an empty line. The marker keeps it as a value
            // Import turns back into an empty string.
            if (pStringList[i] == c_PATH_EMPTY)
            {
                pStringList[i] = c_PATH_NULL;
            }
        }

        // Write!
        if (pStringList.Count > 0)
        {
            // Every line, the last one included, gets a newline. Each line's UTF-8 bytes are
            // appended by growing the buffer, so the file is the lines' bytes in order.
            pStringList[0] = pStringList[0] + "\n";
            byte[] pBuffer = new byte[pStringList[0].Length];
            pBuffer = System.Text.Encoding.UTF8.GetBytes(pStringList[0]);

            for (int i = 1; i < pStringList.Count; i++)
            {
                pStringList[i] = pStringList[i] + "\n";

                byte[] pTemp = new byte[pStringList[i].Length];
                pTemp = System.Text.Encoding.UTF8.GetBytes(pStringList[i]);

                int pBackUpIdx = pBuffer.Length;
                Array.Resize(ref pBuffer, pBuffer.Length + pTemp.Length);
                Array.Copy(pTemp, 0, pBuffer, pBackUpIdx, pTemp.Length);
            }

            // Any existing file at the path is replaced.
            System.IO.File.WriteAllBytes(pDstTxtPath, pBuffer);
        }


        // Free all allocated memory
        pStringList.Clear();
    }


    public void Import(byte[] pBytes)
    {
        string[] pStringsFromByteArray = OlDef.ReadLinesFromBytes(pBytes);

        int sIdx = 0;

        // Process all PATH_NULL to PATH_EMPTY
        for (int i = 0; i < pStringsFromByteArray.Length; i++)
        {
            // The marker is replaced before parsing, so any line that reads exactly "null" comes
            // back as an empty string, names included.
            if (pStringsFromByteArray[i] == c_PATH_NULL)
            {
                pStringsFromByteArray[i] = c_PATH_EMPTY;
            }
        }

        // The running index must follow Export's order exactly. Too few lines throw
        // IndexOutOfRangeException, and bad numbers throw FormatException. Fields parsed before
        // the failure keep their new values.
        fDuration = float.Parse(pStringsFromByteArray[sIdx++], CultureInfo.InvariantCulture);
        bHideStage = bool.Parse(pStringsFromByteArray[sIdx++]);
        pPath_CamAnim = pStringsFromByteArray[sIdx++];
        fCamPers = float.Parse(pStringsFromByteArray[sIdx++], CultureInfo.InvariantCulture);
        pCamBoneName = pStringsFromByteArray[sIdx++];

        int sCharaCount = int.Parse(pStringsFromByteArray[sIdx++]);
        pChara_Pos = new List<Vector3>();
        pChara_KeyName = new List<string>();
        pChara_KeyFacial = new List<string>();
        for (int i = 0; i < sCharaCount; i++)
        {
            pChara_Pos.Add(StringToVector3(pStringsFromByteArray[sIdx++]));

            // Example: "/empty/::Smile" gives an empty key name and the facial key "Smile".
            string[] pKeys = OlDef.SeparateString(pStringsFromByteArray[sIdx++], c_KEY_SEPARATOR);

            string pTempKeyName = string.Empty;
            if (pKeys[0] != c_ALTER_EMPTY)
            {
                pTempKeyName = pKeys[0];
            }
            pChara_KeyName.Add(pTempKeyName);

            string pTempFacialKeyName = string.Empty;
            // The length check covers a line with no "::" part, leaving the facial key empty.
            if (pKeys.Length > 1 && pKeys[1] != c_ALTER_EMPTY)
            {
                pTempFacialKeyName = pKeys[1];
            }
            pChara_KeyFacial.Add(pTempFacialKeyName);
        }

        int sCountProps = int.Parse(pStringsFromByteArray[sIdx++]);
        pPath_Props = new List<string>();
        for (int i = 0; i < sCountProps; i++)
        {
            pPath_Props.Add(pStringsFromByteArray[sIdx++]);
        }

        pSerif.pAnimPath = pStringsFromByteArray[sIdx++];
        pSerif.pSerifObjName = pStringsFromByteArray[sIdx++];
        pSerif.fDelay = float.Parse(pStringsFromByteArray[sIdx++], CultureInfo.InvariantCulture);

        pPath_TexForBG2D = pStringsFromByteArray[sIdx++];
        pPath_Fx2D = pStringsFromByteArray[sIdx++];
        pPath_SeAcb = pStringsFromByteArray[sIdx++];
    }

    public void Import(string pFilePath)
    {
        // The whole file is read into memory and parsed by the byte overload above.
        Import(System.IO.File.ReadAllBytes(pFilePath));
    }
}
