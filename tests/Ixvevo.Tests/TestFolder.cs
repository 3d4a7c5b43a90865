/*
 * Each instance resets the engine, makes a uniquely named temporary folder and points the
 * application's data root at its "data" subfolder. Dispose resets the engine again and deletes the
 * folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace Ixvevo.Tests
{
    /// <summary>A fresh engine and data root in a temporary folder, removed afterwards.</summary>
    public class TestFolder : IDisposable
    {
        public readonly string Root;

        public TestFolder()
        {
            Engine.Reset();
            // The "N" format gives 32 hex digits with no hyphens, so each instance gets its own
            // folder.
            Root = Path.Combine(Path.GetTempPath(), "ixvevo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Application.SetDataRoot(Path.Combine(Root, "data"));
        }

        /// <summary>Writes a zip asset bundle whose entries are (name, text) pairs.</summary>
        public void WriteBundle(string path, params (string name, string text)[] entries)
        {
            var file = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Each entry's writer is disposed at the end of its loop pass, because a zip opened
            // for creating allows only one open entry stream at a time.
            using var zip = ZipFile.Open(file, ZipArchiveMode.Create);
            foreach (var (name, text) in entries)
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
                w.Write(text);
            }
        }

        public void Dispose()
        {
            Engine.Reset();
            // A failed delete, including a folder that is already gone, is ignored rather than
            // failing the test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
