/*
 * Gathers static helpers for reversible text transforms, database type selection and alphanumeric
 * sorting. SpineEncryptURL and SpineDecryptURL call getHashKey on every call to derive a 16-byte
 * AES key from a fixed string, then pass it to SpineEncrypt or SpineDecrypt. Both sides must
 * derive the same bytes, so the salt and key fields must stay the same between encrypting and
 * decrypting. EncodeData/DecodeData and EnCodePwd/dCodePwd are pairs in which the second undoes
 * the first. Failures in the decrypting and password paths come back as an empty string rather
 * than an exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace SylaTec
{
    public class GlobalFunctions
    {
        /// <summary>
        /// Used as the PBKDF2 salt in getHashKey; changing it changes every derived key, so values
        /// encrypted before the change would no longer decrypt.
        /// </summary>
        public static readonly string SINDHU = "SALT_PLACEHOLDER";
        public static readonly string _DOTNETCOSNT = "KEY_PLACEHOLDER";

        /// <summary>
        /// When true, the URL helpers encrypt and decrypt; when false they pass the text through
        /// unchanged.
        /// </summary>
        public static readonly bool enableUrlEncryption = true;
        public static readonly bool enableSessionValidation = false;

        /// <summary>
        /// Member values 1 to 5 match the provider strings that SetDatabaseType accepts.
        /// </summary>
        public enum GetDatabaseType
        {
            MsAccess = 1,
            SqlServer = 2,
            Oracle = 3,
            MySQL = 4,
            PostgreeDB = 5
        }

        public static byte[] getHashKey(string hashKey)
        {
            // Convert string to byte array
            UTF8Encoding encoder = new UTF8Encoding();
            byte[] salt = encoder.GetBytes(SINDHU);

            // Deriving the Key
            Rfc2898DeriveBytes PBKDF1 = new Rfc2898DeriveBytes(hashKey, salt);
            // Rfc2898DeriveBytes runs PBKDF2 over the input and the fixed salt, so the same
            // hashKey always yields the same 16 bytes, which sets AES to a 128-bit key.
            return PBKDF1.GetBytes(16);
        }

        public static string SpineEncrypt(byte[] myKey, string keyString)
        {
            string returnEncryptedPassword = "";

            AesManaged aesManaged = new AesManaged();
            aesManaged.Key = myKey;
            // The same derived bytes serve as both key and IV, so SpineDecrypt must set both from
            // the same array to recover the text.
            aesManaged.IV = myKey;
            using (MemoryStream encrypted = new MemoryStream())
            {
                using (CryptoStream cryptStream = new CryptoStream(encrypted, aesManaged.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] strBytes = Encoding.UTF8.GetBytes(keyString);
                    cryptStream.Write(strBytes, 0, strBytes.Length);
                    // FlushFinalBlock writes the padded last block; reading the buffer before this
                    // would drop the tail of the ciphertext.
                    cryptStream.FlushFinalBlock();
                    cryptStream.Close();

                    // MemoryStream.ToArray still works after the CryptoStream has closed the
                    // underlying stream.
                    returnEncryptedPassword = Convert.ToBase64String(encrypted.ToArray());
                    return returnEncryptedPassword;
                }
            }
        }

        public static string SpineDecrypt(byte[] myKey, string keyString)
        {
            AesManaged aesManaged = new AesManaged();
            try
            {
                // Bad Base64, a wrong key or bad padding throws, and the catch turns any of these
                // into an empty string, so callers cannot tell a failure from an empty plaintext.
                byte[] encryptedString = Convert.FromBase64String(keyString);
                aesManaged.Key = myKey;
                aesManaged.IV = myKey;
                using (MemoryStream decrypted = new MemoryStream())
                {
                    using (CryptoStream cryptStream = new CryptoStream(decrypted, aesManaged.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cryptStream.Write(encryptedString, 0, encryptedString.Length);
                        cryptStream.Flush();
                        // Closing the CryptoStream finishes decryption and strips the padding;
                        // only after that does the buffer hold the whole plaintext.
                        cryptStream.Close();
                        byte[] decryptBytes = decrypted.ToArray();
                        return Encoding.UTF8.GetString(decryptBytes, 0, decryptBytes.Length);
                    }
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        public static string EncodeData(string str)
        {
            StringBuilder sb = new StringBuilder();
            byte[] encByte;
            UTF8Encoding encoder = new UTF8Encoding();
            encByte = encoder.GetBytes(str);
            string tempStr = Convert.ToBase64String(encByte);
            string encStr = tempStr;
            if (tempStr.Length > 1)
            {
                // Moves the first two Base64 characters to the end, e.g. "abc" encodes to "YWJj"
                // and is returned as "JjYW".
                encStr = tempStr.Substring(2) + tempStr.Substring(0, 2);
            }
            return encStr;
        }
        public static string DecodeData(string str)
        {
            byte[] decbuff = null;
            string decStr = "";
            if (str != "")
            {
                string tempStr = str;
                if (str.Length > 1)
                {
                    // Undoes the rotation by moving the last two characters back to the front:
                    // "JjYW" becomes "YWJj", which decodes to "abc".
                    tempStr = str.Substring(str.Length - 2) + str.Substring(0, str.Length - 2);
                }
                try
                {
                    // Invalid Base64 leaves decbuff null, so the method returns an empty string
                    // instead of throwing.
                    decbuff = System.Convert.FromBase64String(tempStr);

                }
                catch (System.FormatException)
                {
                }
                UTF8Encoding encoder = new UTF8Encoding();
                if (decbuff != null)
                {
                    decStr = encoder.GetString(decbuff);
                }
            }
            return decStr;
        }

        public static int SetDatabaseType(string providerName)
        {
            int dbType = 0;
            // Null becomes an empty string. After trimming, only "1" to "5" match; anything else
            // returns 0, which is not a member of GetDatabaseType.
            providerName = Convert.ToString(providerName ?? "").Trim().ToLower();
            switch (providerName)
            {
                case "2":
                    dbType = (int)GetDatabaseType.SqlServer;
                    break;
                case "3":
                    dbType = (int)GetDatabaseType.Oracle;
                    break;
                case "4":
                    dbType = (int)GetDatabaseType.MySQL;
                    break;
                case "1":
                    dbType = (int)GetDatabaseType.MsAccess;
                    break;
                case "5":
                    dbType = (int)GetDatabaseType.PostgreeDB;
                    break;
                default:
                    break;
            }
            return dbType;
        }

        public static int SortByAlphaNumeric(string s1, string s2)
        {
            // Captures the single letter directly before the first run of digits, and the digits
            // themselves; "AB12" gives key "B" and number 12.
            string regEx = @"([A-Za-z])([0-9]+)";
            string s1Key = Regex.Match(s1, regEx).Groups[1].Value;
            string s2Key = Regex.Match(s2, regEx).Groups[1].Value;

            // Letters are compared as strings first; only equal letters fall through to the
            // numeric comparison.
            if (s1Key != s2Key)
                return s1Key.CompareTo(s2Key);

            string s1Num = Regex.Match(s1, regEx).Groups[2].Value;
            string s2Num = Regex.Match(s2, regEx).Groups[2].Value;

            int n1, n2;
            // TryParse leaves 0 when there is no match or the digits overflow int, so such strings
            // compare as number 0. For "A9" against "A10" it compares 9 with 10, so A9 sorts
            // first, unlike plain string order.
            int.TryParse(s1Num, out n1);
            int.TryParse(s2Num, out n2);
            return n1.CompareTo(n2);
        }
        public static string SpineEncryptURL(string keyString)
        {
            if (enableUrlEncryption)
            {
                // Derives the key again on each call from the fixed key string.
                return GlobalFunctions.SpineEncrypt(GlobalFunctions.getHashKey(_DOTNETCOSNT), keyString);
            }
            else
            {
                return keyString;
            }
        }

        public static string SpineDecryptURL(string keyString)
        {
            if (enableUrlEncryption)
            {
                return GlobalFunctions.SpineDecrypt(GlobalFunctions.getHashKey(_DOTNETCOSNT), keyString);
            }
            else
            {
                return keyString;
            }
        }
        public static string EnCodePwd(String mPwd, byte uCode)
        {
            try
            {
                String sHash = "";
                byte bAsc = 0;
                int i;

                // The shift applies only when uCode is 27 and the text is non-empty; any other
                // uCode returns mPwd unchanged.
                if (uCode == 27 && !string.IsNullOrEmpty(mPwd))
                {

                    if (mPwd.Length > 0)
                    {
                        i = 1;
                        while (!(i > mPwd.Length))
                        {
                            // Each 1-based character i is shifted by 21, with the sign set by both
                            // the parity of i and the parity of the total length. For "ab" (even
                            // length), 'a' at i=1 gets +21 and becomes 'v', and 'b' at i=2 gets
                            // -21 and becomes 'M', giving "vM". A result outside 0 to 255 makes
                            // Convert.ToByte throw, and the catch returns an empty string.
                            bAsc = Convert.ToByte(Microsoft.VisualBasic.Strings.Asc(Microsoft.VisualBasic.Strings.Mid(mPwd, i, 1)) + Math.Round(Convert.ToDouble(21)) * (i / 2d == (int)(i / 2d) ? -1 : 1) * (Microsoft.VisualBasic.Strings.Len(mPwd) / 2d == (int)(Microsoft.VisualBasic.Strings.Len(mPwd) / 2d) ? 1 : -1));
                            sHash = sHash + Microsoft.VisualBasic.Strings.Chr(bAsc);
                            i = i + 1;
                        }
                    }
                }
                else
                {
                    sHash = mPwd;
                }
                return sHash;
            }
            catch (Exception)
            {
                return "";
            }
        }
        public static string dCodePwd(string mPwd, byte uCode)
        {
            try
            {
                String sHash = "";
                byte bAsc = 0;
                int i;

                if (uCode == 27 && !string.IsNullOrEmpty(mPwd))
                {

                    if (mPwd.Length > 0)
                    {
                        i = 1;
                        while (!(i > mPwd.Length))
                        {
                            // Math.Round(527 * 4 / 100) is Math.Round(21.08), i.e. 21. Both signs
                            // are the opposite of EnCodePwd's, so each character is shifted back:
                            // "vM" returns to "ab".
                            bAsc = Convert.ToByte(Microsoft.VisualBasic.Strings.Asc(Microsoft.VisualBasic.Strings.Mid(mPwd, i, 1)) - Math.Round((Convert.ToDouble(527) * 4) / 100) * (i / 2d == (int)(i / 2d) ? 1 : -1) * (Microsoft.VisualBasic.Strings.Len(mPwd) / 2d == (int)(Microsoft.VisualBasic.Strings.Len(mPwd) / 2d) ? -1 : 1));
                            sHash = sHash + Microsoft.VisualBasic.Strings.Chr(bAsc);
                            i = i + 1;
                        }
                    }
                }
                else
                {
                    sHash = mPwd;
                }
                return sHash;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
   
}
