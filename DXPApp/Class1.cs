/*
 * Converts bytes to and from a Base64-style text that uses its own 64-character alphabet, and also
 * holds the program entry point. A static constructor fills two tables once, and every call shares
 * them: EncodeTable maps each 6-bit value to a character, and DecodeTable maps those characters
 * back to their values. EncodePEM packs every 3 input bytes into 4 characters and pads a short
 * tail with '='. The two DecodePEM overloads, one over bytes and one over a string, reverse this
 * with the same steps. Main builds a Service, sends one register request through it and prints the
 * message of any exception.
 */
using System;
using System.Xml.Serialization;


namespace DXPApp
{
    /// <summary>
    /// The class keeps no state besides the two static tables. Its character order differs from
    /// standard Base64, so text from Convert.ToBase64String generally decodes to different bytes
    /// here, and the reverse.
    /// </summary>
    public class base64
    {

        /// <summary>
        /// The index is a 6-bit value from 0 to 63, and the entry is the ASCII code of the
        /// character written for it.
        /// </summary>
        private static byte[] EncodeTable;
        /// <summary>
        /// The table is indexed by character code, so only codes 0 to 127 are accepted. A code of
        /// 128 or above throws IndexOutOfRangeException, and a character that is not set below
        /// reads as 0.
        /// </summary>
        private static byte[] DecodeTable;

        /// <summary>
        /// This runs once, before the class is first used. The decode entries must stay the exact
        /// inverse of the encode entries, so changing one character means changing both tables.
        /// </summary>
        static base64()
        {
            EncodeTable = new byte[64];
            EncodeTable[0] = (byte)'a';
            EncodeTable[1] = (byte)'9';
            EncodeTable[2] = (byte)'b';
            EncodeTable[3] = (byte)'8';
            EncodeTable[4] = (byte)'c';
            EncodeTable[5] = (byte)'7';
            EncodeTable[6] = (byte)'d';
            EncodeTable[7] = (byte)'6';
            EncodeTable[8] = (byte)'e';
            EncodeTable[9] = (byte)'5';
            EncodeTable[10] = (byte)'f';
            EncodeTable[11] = (byte)'4';
            EncodeTable[12] = (byte)'g';
            EncodeTable[13] = (byte)'3';
            EncodeTable[14] = (byte)'h';
            EncodeTable[15] = (byte)'2';
            EncodeTable[16] = (byte)'i';
            EncodeTable[17] = (byte)'1';
            EncodeTable[18] = (byte)'j';
            EncodeTable[19] = (byte)'0';
            EncodeTable[20] = (byte)'k';
            EncodeTable[21] = (byte)'l';
            EncodeTable[22] = (byte)'m';
            EncodeTable[23] = (byte)'n';
            EncodeTable[24] = (byte)'o';
            EncodeTable[25] = (byte)'p';
            EncodeTable[26] = (byte)'q';
            EncodeTable[27] = (byte)'r';
            EncodeTable[28] = (byte)'s';
            EncodeTable[29] = (byte)'t';
            EncodeTable[30] = (byte)'u';
            EncodeTable[31] = (byte)'v';
            EncodeTable[32] = (byte)'w';
            EncodeTable[33] = (byte)'x';
            EncodeTable[34] = (byte)'y';
            EncodeTable[35] = (byte)'z';
            EncodeTable[36] = (byte)'A';
            EncodeTable[37] = (byte)'B';
            EncodeTable[38] = (byte)'C';
            EncodeTable[39] = (byte)'D';
            EncodeTable[40] = (byte)'E';
            EncodeTable[41] = (byte)'F';
            EncodeTable[42] = (byte)'G';
            EncodeTable[43] = (byte)'H';
            EncodeTable[44] = (byte)'I';
            EncodeTable[45] = (byte)'J';
            EncodeTable[46] = (byte)'K';
            EncodeTable[47] = (byte)'L';
            EncodeTable[48] = (byte)'M';
            EncodeTable[49] = (byte)'N';
            EncodeTable[50] = (byte)'O';
            EncodeTable[51] = (byte)'P';
            EncodeTable[52] = (byte)'Q';
            EncodeTable[53] = (byte)'R';
            EncodeTable[54] = (byte)'S';
            EncodeTable[55] = (byte)'T';
            EncodeTable[56] = (byte)'U';
            EncodeTable[57] = (byte)'V';
            EncodeTable[58] = (byte)'W';
            EncodeTable[59] = (byte)'X';
            EncodeTable[60] = (byte)'Y';
            EncodeTable[61] = (byte)'Z';
            EncodeTable[62] = (byte)'+';
            EncodeTable[63] = (byte)'/';

            DecodeTable = new byte[128];
            DecodeTable[(int)'0'] = (byte)19;
            DecodeTable[(int)'1'] = (byte)17;
            DecodeTable[(int)'2'] = (byte)15;
            DecodeTable[(int)'3'] = (byte)13;
            DecodeTable[(int)'4'] = (byte)11;
            DecodeTable[(int)'5'] = (byte)9;
            DecodeTable[(int)'6'] = (byte)7;
            DecodeTable[(int)'7'] = (byte)5;
            DecodeTable[(int)'8'] = (byte)3;
            DecodeTable[(int)'9'] = (byte)1;
            DecodeTable[(int)'a'] = (byte)0;
            DecodeTable[(int)'b'] = (byte)2;
            DecodeTable[(int)'c'] = (byte)4;
            DecodeTable[(int)'d'] = (byte)6;
            DecodeTable[(int)'e'] = (byte)8;
            DecodeTable[(int)'f'] = (byte)10;
            DecodeTable[(int)'g'] = (byte)12;
            DecodeTable[(int)'h'] = (byte)14;
            DecodeTable[(int)'i'] = (byte)16;
            DecodeTable[(int)'j'] = (byte)18;
            DecodeTable[(int)'k'] = (byte)20;
            DecodeTable[(int)'l'] = (byte)21;
            DecodeTable[(int)'m'] = (byte)22;
            DecodeTable[(int)'n'] = (byte)23;
            DecodeTable[(int)'o'] = (byte)24;
            DecodeTable[(int)'p'] = (byte)25;
            DecodeTable[(int)'q'] = (byte)26;
            DecodeTable[(int)'r'] = (byte)27;
            DecodeTable[(int)'s'] = (byte)28;
            DecodeTable[(int)'t'] = (byte)29;
            DecodeTable[(int)'u'] = (byte)30;
            DecodeTable[(int)'v'] = (byte)31;
            DecodeTable[(int)'w'] = (byte)32;
            DecodeTable[(int)'x'] = (byte)33;
            DecodeTable[(int)'y'] = (byte)34;
            DecodeTable[(int)'z'] = (byte)35;
            DecodeTable[(int)'A'] = (byte)36;
            DecodeTable[(int)'B'] = (byte)37;
            DecodeTable[(int)'C'] = (byte)38;
            DecodeTable[(int)'D'] = (byte)39;
            DecodeTable[(int)'E'] = (byte)40;
            DecodeTable[(int)'F'] = (byte)41;
            DecodeTable[(int)'G'] = (byte)42;
            DecodeTable[(int)'H'] = (byte)43;
            DecodeTable[(int)'I'] = (byte)44;
            DecodeTable[(int)'J'] = (byte)45;
            DecodeTable[(int)'K'] = (byte)46;
            DecodeTable[(int)'L'] = (byte)47;
            DecodeTable[(int)'M'] = (byte)48;
            DecodeTable[(int)'N'] = (byte)49;
            DecodeTable[(int)'O'] = (byte)50;
            DecodeTable[(int)'P'] = (byte)51;
            DecodeTable[(int)'Q'] = (byte)52;
            DecodeTable[(int)'R'] = (byte)53;
            DecodeTable[(int)'S'] = (byte)54;
            DecodeTable[(int)'T'] = (byte)55;
            DecodeTable[(int)'U'] = (byte)56;
            DecodeTable[(int)'V'] = (byte)57;
            DecodeTable[(int)'W'] = (byte)58;
            DecodeTable[(int)'X'] = (byte)59;
            DecodeTable[(int)'Y'] = (byte)60;
            DecodeTable[(int)'Z'] = (byte)61;
            DecodeTable[(int)'+'] = (byte)62;
            DecodeTable[(int)'/'] = (byte)63;

            // '=' gets 64, which is outside the 6-bit range. The decode methods find trailing
            // padding by its position and never read this entry for it.
            DecodeTable[(int)'='] = (byte)64;

        }


        /// <summary>
        /// Any exception, including one from a null InputData, makes this return null instead of
        /// throwing. An empty array yields an empty result.
        /// </summary>
        public static byte[] EncodePEM(byte[] InputData)
        {
            try
            {
                int nMod = InputData.Length % 3;
                // The output length rounds the group count up. For 5 input bytes nMod is 2, so the
                // length is 4 * (1 + 1) = 8 characters, and the last one is padding.
                int nByteLen = 4 * (InputData.Length / 3 + (nMod != 0 ? 1 : 0));

                byte[] chRet = new byte[nByteLen];

                // Only whole 3-byte groups go through the loop. For 5 bytes nMaxPos is 3, and the
                // remaining 2 bytes are handled by the switch.
                int nMaxPos = InputData.Length - nMod;

                // These are reused by the tail cases, where they hold 6-bit values rather than
                // input bytes.
                byte cb1, cb2, cb3;

                int nPos = 0;
                int i = 0;
                while (nPos < nMaxPos)
                {
                    cb1 = (byte)(InputData[nPos] & 0xff);
                    cb2 = (byte)(InputData[nPos + 1] & 0xff);
                    cb3 = (byte)(InputData[nPos + 2] & 0xff);

                    // The 24 bits of a group split into four 6-bit values, high bits first: the
                    // top 6 bits of cb1; the low 2 bits of cb1 with the top 4 bits of cb2; the low
                    // 4 bits of cb2 with the top 2 bits of cb3; and the low 6 bits of cb3.
                    chRet[i    ] = EncodeTable[(cb1 >> 2) & 0x3f];
                    chRet[i + 1] = EncodeTable[((cb1 & 0x3) << 4 | (cb2 >> 4)) & 0x3f];
                    chRet[i + 2] = EncodeTable[((cb2 & 0xf) << 2 | (cb3 >> 6)) & 0x3f];
                    chRet[i + 3] = EncodeTable[cb3 & 0x3f];
                    
                    nPos += 3;
                    i += 4;
                }

                // When nMod is 0 there is no tail work, because the loop has already filled every
                // slot of chRet.
                switch (nMod)
                {
                    case 1:
                        // One leftover byte gives two characters: its top 6 bits, then its low 2
                        // bits moved to the top of a 6-bit value with zeros below. Two '=' fill
                        // the rest of the group.
                        cb1 = (byte)(InputData[InputData.Length - 1] & 0xff);
                        cb2 = (byte)((cb1 >> 2) & 0x3f);
                        cb3 = (byte)((cb1 << 4) & 0x3f);

                        chRet[nByteLen - 4] = EncodeTable[cb2];
                        chRet[nByteLen - 3] = EncodeTable[cb3];
                        chRet[nByteLen - 2] = (byte)'=';
                        chRet[nByteLen - 1] = (byte)'=';
                        break;

                    case 2:
                        // Two leftover bytes give three characters from their 16 bits. The last
                        // character holds the low 4 bits of cb2 followed by two zero bits, and one
                        // '=' completes the group.
                        cb1 = (byte)(InputData[InputData.Length - 2] & 0xff);
                        cb2 = (byte)(InputData[InputData.Length - 1] & 0xff);

                        cb3 = (byte)((cb1 >> 2) & 0x3f);
                        // cb4 and cb5 are ints, but the 0x3f mask keeps them between 0 and 63, so
                        // they are valid table indexes.
                        int cb4 = (byte)((cb1 << 4 | cb2 >> 4) & 0x3f);
                        int cb5 = (byte)((cb2 << 2) & 0x3f);

                        chRet[nByteLen - 4] = EncodeTable[cb3];
                        chRet[nByteLen - 3] = EncodeTable[cb4];
                        chRet[nByteLen - 2] = EncodeTable[cb5];
                        chRet[nByteLen - 1] = (byte)'=';

                        break;

                    default:
                        break;
                }

                return chRet;
            }
            catch
            {
            }

            return null;

        }

        /// <summary>
        /// Expects exactly the form EncodePEM writes: a length that is a multiple of 4, with '='
        /// only at the end. The padding count sets the output length. An input shorter than 4 bytes
        /// throws, and null throws NullReferenceException.
        /// </summary>
        public static byte[] DecodePEM(byte[] data)
        {
            int arrLen;
            // The '==' test must come first, because a text ending in '==' also ends in '='. With
            // 8 characters ending in '==', arrLen is (8 / 4 - 1) * 3 + 1 = 4; with one '=' it is
            // 5, and with no padding it is 6.
            if (data[data.Length - 2] == '=') 
            {
                arrLen = ((data.Length / 4 - 1) * 3) + 1;
            }
            else if (data[data.Length - 1] == '=')
            {
                arrLen = ((data.Length / 4 - 1) * 3) + 2;
            }
            else
            {
                arrLen = (data.Length / 4) * 3;
            }
            
            byte[] arr = new byte[arrLen];

            byte cb1, cb2, cb3, cb4;
            int i = 0;
            int j = 0;

            // The loop stops before the last 4-character group, which may hold padding and is
            // decoded by the branches below. For 8 characters the loop runs only for i = 0.
            while (i < data.Length - 4)
            {
                cb1 = DecodeTable[data[i]];
                cb2 = DecodeTable[data[i+1]];
                cb3 = DecodeTable[data[i+2]];
                cb4 = DecodeTable[data[i+3]];
                // Rebuilds 3 bytes from four 6-bit values. The byte cast drops any bits shifted
                // past 8; for example, cb2 << 4 keeps only the low 4 bits of cb2.
                arr[j] = (byte)(cb1 << 2 | cb2 >> 4);
                arr[j + 1] = (byte)(cb2 << 4 | cb3 >> 2);
                arr[j + 2] = (byte)(cb3 << 6 | cb4);
                i += 4;
                j += 3;
            }
            // The final group is written counting back from the end of arr. It meets the loop's
            // output exactly because arrLen was computed from the same padding test.
            if (data[data.Length - 2] == '=')
            {
                cb1 = DecodeTable[data[data.Length - 4]];
                cb2 = DecodeTable[data[data.Length - 3]];
                arr[arr.Length - 1] = (byte)(cb1 << 2 | cb2 >> 4);
            }
            else if (data[data.Length - 1] == '=')
            {
                cb1 = DecodeTable[data[data.Length - 4]];
                cb2 = DecodeTable[data[data.Length - 3]];
                cb3 = DecodeTable[data[data.Length - 2]];
                arr[arr.Length - 2] = (byte)(cb1 << 2 | cb2 >> 4);
                arr[arr.Length - 1] = (byte)(cb2 << 4 | cb3 >> 2);
            }
            else
            {
                cb1 = DecodeTable[data[data.Length - 4]];
                cb2 = DecodeTable[data[data.Length - 3]];
                cb3 = DecodeTable[data[data.Length - 2]];
                cb4 = DecodeTable[data[data.Length - 1]];
                arr[arr.Length - 3] = (byte)(cb1 << 2 | cb2 >> 4);
                arr[arr.Length - 2] = (byte)(cb2 << 4 | cb3 >> 2);
                arr[arr.Length - 1] = (byte)(cb3 << 6 | cb4);
            }
            return arr;
        }
        
        /// <summary>
        /// Uses the same steps as the byte overload, with each char's code as the table index. A
        /// char above 127 throws IndexOutOfRangeException.
        /// </summary>
        public static byte[] DecodePEM(string strData)
        {
            /// To Calculate the array length.
            int arrLen;
            if (strData[strData.Length - 2] == '=')
            {
                arrLen = ((strData.Length / 4 - 1) * 3) + 1;
            }
            else if (strData[strData.Length - 1] == '=')
            {
                arrLen = ((strData.Length / 4 - 1) * 3) + 2;
            }
            else
            {
                arrLen = (strData.Length / 4) * 3;
            }

            byte[] arr = new byte[arrLen];

            byte cb1, cb2, cb3, cb4;
            int i = 0;
            int j = 0;
            // As in the byte overload, the last group is left for the padding branches below.
            while (i < strData.Length - 4)
            {
                cb1 = DecodeTable[strData[i]];
                cb2 = DecodeTable[strData[i + 1]];
                cb3 = DecodeTable[strData[i + 2]];
                cb4 = DecodeTable[strData[i + 3]];
                arr[j] = (byte)(cb1 << 2 | cb2 >> 4);
                arr[j + 1] = (byte)(cb2 << 4 | cb3 >> 2);
                arr[j + 2] = (byte)(cb3 << 6 | cb4);
                i += 4;
                j += 3;
            }
            if (strData[strData.Length - 2] == '=')
            {
                cb1 = DecodeTable[strData[strData.Length - 4]];
                cb2 = DecodeTable[strData[strData.Length - 3]];
                arr[arr.Length - 1] = (byte)(cb1 << 2 | cb2 >> 4);
            }
            else if (strData[strData.Length - 1] == '=')
            {
                cb1 = DecodeTable[strData[strData.Length - 4]];
                cb2 = DecodeTable[strData[strData.Length - 3]];
                cb3 = DecodeTable[strData[strData.Length - 2]];
                arr[arr.Length - 2] = (byte)(cb1 << 2 | cb2 >> 4);
                arr[arr.Length - 1] = (byte)(cb2 << 4 | cb3 >> 2);
            }
            else
            {
                cb1 = DecodeTable[strData[strData.Length - 4]];
                cb2 = DecodeTable[strData[strData.Length - 3]];
                cb3 = DecodeTable[strData[strData.Length - 2]];
                cb4 = DecodeTable[strData[strData.Length - 1]];
                arr[arr.Length - 3] = (byte)(cb1 << 2 | cb2 >> 4);
                arr[arr.Length - 2] = (byte)(cb2 << 4 | cb3 >> 2);
                arr[arr.Length - 1] = (byte)(cb3 << 6 | cb4);
            }
            return arr;
        }

    }

    /// <summary>
    /// Holds the console entry point for the program.
    /// </summary>
    public class Class1
    {
        /// <summary>
        /// Marks the main thread as a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                Service service = new Service();
                // Sends a register request, with isRegister set to true, using these literal
                // values. The reply string returned by the call is not used.
                service.registerSELRETOR("0000||0000", "9097", true);
            }
            catch (Exception e)
            {
                // Any failure, including a missing SystemConfig.xml read through Helper, ends the
                // run with only the exception message printed.
                Console.WriteLine(e.Message);
            }
        }
    }
}
