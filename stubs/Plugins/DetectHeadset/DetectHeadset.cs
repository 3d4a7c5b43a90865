// Stand-in for the DetectHeadset plugin. Plain stand-in: a headset is connected when Connected says so (set by
// the host or a test; none by default).
public static class DetectHeadset
{
    public static bool Connected { get; set; }

    public static bool Detect() => Connected;
}
