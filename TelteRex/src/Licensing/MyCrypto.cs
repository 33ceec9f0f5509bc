/*
 * Encodes and decodes a string by shifting each character by a key character, with the key
 * repeated, modulo 128. myEncrypt adds the key character and myDecrypt subtracts it, so decoding
 * with the same seed reverses encoding for characters below 128. The seed string is used directly
 * as the key, and an empty key fails on the first character of non-empty input.
 */
namespace TelteRex.Licensing
{
    class MyCrypto
    {
        private string privateKey;

        public MyCrypto(string seed)
        {
            privateKey = seed;
        }

         internal string myEncrypt(string licData)
        {
            char[] licCharray = licData.ToCharArray();
            char[] privateKeyCharray = privateKey.ToCharArray();
            int privateKeyLength = privateKey.Length;
            int privateKeyIndex = 0;
            char[] result = new char[licData.Length];
            int resultIndex = 0;
            foreach (char item in licCharray)
            {
                // Example: 'A' (65) with key character 'b' (98) gives 163, and 163 % 128 = 35.
                int charIntVal = item + privateKeyCharray[privateKeyIndex++];
                result[resultIndex++] = (char)(charIntVal % 128);
                if (privateKeyIndex == privateKeyLength)
                {
                    privateKeyIndex = 0;
                }
            }
            return new string(result);
        }


        internal string myDecrypt(string encryptedData)
        {
            char[] encryptedDataCharray = encryptedData.ToCharArray();
            char[] privateKeyCharray = privateKey.ToCharArray();
            int privateKeyLength = privateKey.Length;
            int privateKeyIndex = 0;
            char[] result = new char[encryptedData.Length];
            int resultIndex = 0;
            foreach (char item in encryptedDataCharray)
            {
                // Adding 128 keeps the sum non-negative for key characters below 128; continuing
                // the example, (128 - 98 + 35) % 128 = 65, giving 'A' back.
                result[resultIndex++] = (char)((128 - privateKeyCharray[privateKeyIndex++] + item) % 128);
                if (privateKeyIndex == privateKeyLength)
                {
                    privateKeyIndex = 0;
                }
            }
            return new string(result);
        }
    }
}
