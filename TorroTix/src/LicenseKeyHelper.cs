/*
 * Provides text transforms driven by the mode table: a byte scrambler, a character shifter, and a
 * validator that DES-encrypts one string and then requires each character of the other to follow
 * from the encrypted text and the character before it.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.Security.Permissions;

namespace TorroTix
{
    /// <summary>
    /// Demands that every caller on the stack be signed with the strong name that has this public
    /// key.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.Demand,
           PublicKey = "002400000480000094000000060200000024000052534131000400000100010023b675e0f3b90b40d64aa18f508446726862117754e3cdd104fba7e7c52950e2fa5eaec0752090afecf9923ac54583fefc84a9e312b0e6f3154bf87afb43d3dd96663d5f2e10a0136136de7e02cc3819b9fd20a478289c0d921198f2e9d95ede734e1f2759b9af87410ef6fcd1c30c4f395476d812d98044682023edc8398cb4")]
    public class LicenseKeyHelper
    {
        static int[] mode = new int[] { 0x17E, 0x0F6, 0x1C0, 0x35B, 0x0A3, 0x369, 0x0DF, 0x337, 0x390, 0x083, 0x08F, 0x36D, 0x09A, 0x3DC, 0x10F, 0x071, 0x3CD, 0x07B, 0x161, 0x150, 0x30A, 0x0A };
        //Key
        static byte[] keys = { 1, 2, 3, 4, 5, 6, 7, 8 };
        //Initial vector.
        static byte[] initVector = { 8, 7, 6, 5, 4, 3, 2, 1 };


        internal static string ScrambleToBase64(byte[] s)
        {
            // Overwrites the caller's array in place, and the byte cast keeps only the low eight
            // bits; e.g. s[0]=1 gives 1*7*0x17E=2674, stored as 114.
            for (int i = 0; i < s.Count(); i ++)
                s[i] = (byte) (s[i] * (i + 7) * mode[i % 16]);

            string r = Convert.ToBase64String(s);
            return r.Replace("=", "");
        }

        internal static string TransformText(string s)
        {
           if (string.IsNullOrEmpty(s)) { return s; }
           string result = null;
           for(int i = 0; i < s.Count() ; i ++)
           {
               // Each character maps into 34 to 127; e.g. 'A' at index 0 gives (65+37)%94+34 = 42.
               result += (char)((s[i] + i * mode[i % 17] + 37) % 94 + 34);
           }
           // Dropping these characters can leave the result shorter than the input.
           return result.Replace("=","").Replace("'", "");
        }

        internal static bool IsValidKey(string k, string x)
        {
          if (string.IsNullOrEmpty(k) || string.IsNullOrEmpty(x)) { return false; }

          k = EncryptToBase64(k);
          if (x.Length < k.Length) { return false; }
          char last = k.Last();
          for (int i = 0; i < k.Count(); i ++)
          {
              // The variable last starts as the final encrypted character and then chains to the
              // previous character of x, and characters of x past k's length are never checked.
              if (x[i] != (ushort)((((k[i] + mode[i % 13] * i) * i + 7 * last) % 97) + 33)) { return false; }
              last = x[i];
          }

          return true;
        }

        internal static string EncryptToBase64(string encryptString)
        {
            if (encryptString != "")
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(keys, initVector), CryptoStreamMode.Write);
                StreamWriter sw = new StreamWriter(cs);
                sw.Write(encryptString);
                sw.Flush();
                cs.FlushFinalBlock();
                ms.Flush();
                // The buffer can be longer than the bytes written, so it is cut to Length.
                return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
            }
            else
            {
                return encryptString;
            }
        }
    }
}
