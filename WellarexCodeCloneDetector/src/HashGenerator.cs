using SourceModel;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace WellarexCodeCloneDetector
{
    /// <summary>
    /// Hashes each run of threshold consecutive stripped lines with MD5 and groups window indexes
    /// by hash.
    /// </summary>
    class HashGenerator
    {
        int minLinesThreshold;
        public HashGenerator(int minLinesThreshold)
        {
            this.minLinesThreshold = minLinesThreshold;
        }
        public void GetHashList(SM_Type type, string[] data, ref List<SM_Type> fileName, ref Dictionary<string, StringBuilder> hashCodeCollector, ref List<int> startLineNumber, ref int hashindex)
        {
            string thresholdCode = "";
            // Create a new MD5 instance.
            using (MD5 md5Hash = MD5.Create())
            {
                // Data shorter than the threshold produces no windows.
                if (data.Length >= minLinesThreshold)
                {
                    // Windows start at every line, so n lines give n minus threshold plus one
                    // windows, e.g. 10 lines with threshold 4 give 7.
                    for (int i = 0; i < data.Length - (minLinesThreshold - 1); i++)
                    {
                        //Code to combine threshold number of lines.
                        thresholdCode = "";
                        thresholdCode = CodeString(data, i, thresholdCode);
                        //Calling of MD5 hashcode method
                        String HashString = GetMD5Hash(md5Hash, thresholdCode);
                        //For first time
                        StringBuilder HasCounter;
                        if (hashCodeCollector.TryGetValue(HashString, out HasCounter))
                        {
                            // Appends the global window index, building the comma list parsed
                            // later.
                            hashCodeCollector[HashString].Append("," + hashindex);
                        }
                        else
                        {
                            StringBuilder Indexlist = new StringBuilder();
                            Indexlist.Append(hashindex);
                            hashCodeCollector.Add(HashString, Indexlist);
                        }
                        // fileName and startLineNumber are indexed by hashindex, so all three must
                        // advance together.
                        fileName.Add(type);
                        startLineNumber.Add(i + 1);
                        hashindex = hashindex + 1;
                    }
                }
            }
        }

        private string CodeString(string[] data, int i, string thresholdCode)
        {
            for (int j = i; j < i + minLinesThreshold; j++)
            {
                // Lines are joined with no separator, so the window hash depends only on the
                // stripped text.
                thresholdCode += data[j];
            }
            return thresholdCode;
        }

        private string GetMD5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // Lowercase two-digit hex, giving a 32-character key.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

    }
}
