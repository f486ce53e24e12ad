/*
 * Parses and checks 20-character license keys. A key is normalized by dropping dashes,
 * upper-casing and trimming. Positions 0–2 hold the program type, 6 the license type, 7–8 the
 * licensed models in hex, 15 the key version and 16–19 the number, while the nine characters at
 * HashIndexes hold a check value. ExtractLicenceDataFromKey joins the data fields into an
 * 11-character string, GenerateHashCode derives nine characters from it, and LicenceKey compares
 * those with the extracted check value.
 */
namespace Shared.Lizenz
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    internal static class LicenceExtractor
    {
        private const string MINUS = "-";
        private const string PASSWORD = "LICENCE_HASH_SECRET_PLACEHOLDER";
        private const string HexValues = "0123456789ABCDEF";

        /// <summary>
        /// Positions 3–5 and 9–14 of the normalized key. Their count also fixes how many MD5 hex
        /// characters GenerateHashCode keeps.
        /// </summary>
        internal static readonly int[] HashIndexes = {3, 4, 5, 9, 10, 11, 12, 13, 14};

        internal static string ExtractHashFrom(string serial)
        {
            return ExtractHashFromNormalized(Normalize(serial));
        }

        internal static string ExtractHashFromNormalized(string serial)
        {
            // For "ABCDEFGHIJKLMNOPQRST" the result is "DEFJKLMNO"; any other length gives null.
            if (IsKeyLengthValid(serial))
            {
                StringBuilder builder = new StringBuilder();
                foreach (int index in HashIndexes)
                {
                    builder.Append(serial[index]);
                }

                return builder.ToString();
            }

            return null;
        }

        internal static string ExtractLicenceDataFromKey(string serial, ref string progType, ref char progLicence, ref byte licensedModels,
                                                         ref char keyVersion, ref long number)
        {
            serial = Normalize(serial);

            if (IsKeyLengthValid(serial))
            {
                StringBuilder nutzdata = new StringBuilder();
                try
                {
                    // Example: for "ABCDEFGHIJKLMNOPQRST" the data string is "ABC" + "G" + "HI" +
                    // "P" + "QRST". The models text is appended as written even when it is not hex
                    // and HexToByte returns 0.
                    progType = serial.Substring(0, 3);
                    nutzdata.Append(progType);
                    progLicence = serial[6];
                    nutzdata.Append(progLicence);

                    string licenceModelsAsHex = serial.Substring(7, 2);
                    licensedModels = HexToByte(licenceModelsAsHex);
                    nutzdata.Append(licenceModelsAsHex);

                    keyVersion = serial[15];
                    nutzdata.Append(keyVersion);

                    string licenceNumber = serial.Substring(16);
                    number = ExtractLicenceNumber(licenceNumber);

                    nutzdata.Append(licenceNumber);

                    return nutzdata.ToString();
                }
                catch
                {
                }
            }

            // Reached for a wrong length or after an exception. The ref values then keep what they
            // held before, or what was set before the failure.
            return string.Empty;
        }

        private static byte HexToByte(string geraeteLizenzZahl)
        {
            byte number = 0;
            try
            {
                number = Convert.ToByte(geraeteLizenzZahl, 16);
            }
            catch
            {
            }
            return number;
        }

        private static Int64 ExtractLicenceNumber(string dirtyNumber)
        {
            Int64 number = -1;

            // Only four-character input is parsed; otherwise the result is -1. Characters outside
            // HexValues become '0', so "1A?F" reads as 0x1A0F = 6671.
            if ((dirtyNumber != null) && (dirtyNumber.Length == 4))
            {
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < dirtyNumber.Length; i++)
                {
                    if (HexValues.Contains(dirtyNumber[i].ToString()) == false)
                    {
                        builder.Append("0");
                    }
                    else
                    {
                        builder.Append(dirtyNumber[i]);
                    }
                }

                try
                {
                    number = Convert.ToInt64(builder.ToString(), 16);
                }
                catch
                {
                    // no processing
                }
            }

            return number;
        }

        internal static bool IsKeyLengthValid(string serial)
        {
            serial = Normalize(serial);
            // Length is counted after normalization, so a dashed 23-character key like
            // XXXXX-XXXXX-XXXXX-XXXXX passes.
            return (serial != null) && serial.Length == 20;
        }

        internal static string Normalize(string licenceKey)
        {
            if (licenceKey != null)
            {
                return licenceKey.Replace(MINUS, string.Empty).ToUpperInvariant().Trim();
            }

            return licenceKey;
        }

        internal static string GenerateHashCode(string dataKey)
        {
            // The data is normalized, the PASSWORD constant is appended, and the text is hashed
            // with MD5 over its Encoding.Default bytes. The 32 hex digits are upper-cased and cut
            // to the first nine.
            string str = Normalize(dataKey) + PASSWORD;
            using (MD5CryptoServiceProvider cryptoServiceProvider = new MD5CryptoServiceProvider())
            {
                byte[] hash = cryptoServiceProvider.ComputeHash(Encoding.Default.GetBytes(str));
                var builder = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    builder.Append(hash[i].ToString("x2"));
                }

                return builder.ToString().ToUpper().Substring(0, HashIndexes.Length);
            }
        }

        /// <summary>
        /// Inserts a dash after every fifth character except the last, so 20 characters become four
        /// groups of five.
        /// </summary>
        internal static string AddMinusZeichen(string licenceKey)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 1; i <= licenceKey.Length; i++)
            {
                builder.Append(licenceKey[i - 1]);
                if ((i % 5 == 0) && i < licenceKey.Length)
                {
                    builder.Append(MINUS);
                }
            }

            return builder.ToString();
        }
    }
}
