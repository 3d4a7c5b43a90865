/*
 * Data derives a byte array from the stored bytes, index table and key; HpPurchaseManager
 * Base64-encodes it and hands it to its purchaser's Init.
 */
using System;
using UnityEngine.Purchasing.Security;
public class HpGooglePlayTangle
{
		private static byte[] data = System.Convert.FromBase64String("UExBQ0VIT0xERVI=");
		private static int[] order = new int[] { 1,9,12,3,9,12,10,12,13,9,12,11,13,13,14 };
		private static int key = 157;

    public static byte[] Data() {
        return Obfuscator.DeObfuscate(data, order, key);
    }
}
