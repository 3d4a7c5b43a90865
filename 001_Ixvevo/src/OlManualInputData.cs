/*
 * Holds dance-motion and facial-motion name lists, both starting empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlManualInputData
{
    public List<string> pDanceMotionNames = new List<string>();
    public List<string> pFacialMotionNames = new List<string>();
}
