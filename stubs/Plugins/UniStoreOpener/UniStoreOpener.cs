// Stand-in for the UniStoreOpener plugin (opens the app's store page). Plain stand-in: it counts the requests;
// no store is opened.
public static class UniStoreOpener
{
    public static int OpenCount { get; private set; }

    public static void Open() => OpenCount++;
}
