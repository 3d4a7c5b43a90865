// Stand-in for the game's server: writes a master data file the way the client reads it. Plain replacement.
// The rows (id -> JSON of the row's fields, one HpMasterBin each) go into an HpMasterCluster layout:
// [int64 count], then per row [int64 id][int32 length][UTF-8 JSON]; big-endian unless littleEndian.
// The cluster is then enciphered by the client's HpCrypt with the password the server hands out as masters.password.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    public static class MasterDataEncoder
    {
        public static byte[] Encode(IEnumerable<KeyValuePair<long, string>> jsonRows, string password, bool littleEndian = false)
        {
            var rows = new List<KeyValuePair<long, string>>(jsonRows);
            var ms = new MemoryStream();
            byte[] buf = new byte[8];
            void Int64(long v) { if (littleEndian) BinaryPrimitives.WriteInt64LittleEndian(buf, v); else BinaryPrimitives.WriteInt64BigEndian(buf, v); ms.Write(buf, 0, 8); }
            void Int32(int v) { if (littleEndian) BinaryPrimitives.WriteInt32LittleEndian(buf, v); else BinaryPrimitives.WriteInt32BigEndian(buf, v); ms.Write(buf, 0, 4); }
            Int64(rows.Count);
            foreach (var row in rows)
            {
                byte[] bin = Encoding.UTF8.GetBytes(row.Value ?? "{}");
                Int64(row.Key);
                Int32(bin.Length);
                ms.Write(bin);
            }
            return HpCrypt.EncryptBytes(ms.ToArray(), password);
        }
    }
}
