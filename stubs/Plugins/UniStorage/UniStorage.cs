// Stand-in for the UniStorage plugin: free storage in megabytes, measured on the drive that holds
// Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class UniStorage
{
    public static int StorageAvailableMb()
    {
        string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
        long mb = new DriveInfo(root).AvailableFreeSpace / (1024 * 1024);
        return (int)Math.Min(mb, int.MaxValue);
    }
}
