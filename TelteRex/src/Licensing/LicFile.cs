/*
 * Writes license data and an initialization vector as two lines of a text file at the path given
 * to the constructor, and reads them back either as those two lines or as the whole file in one
 * string.
 */
using System;
using System.Linq;
using System.IO;

namespace TelteRex.Licensing
{
    /// <remarks>
    ///  <para>
    ///  License File (.lic) operations. Write it to a specified file, read from a specified file.
    ///  </para>
    /// </remarks>    
    class LicFile
    {
        #region PRIVATE ATTRIBUTES, INTERMEDIATE PROPERTIES        
        private string fileName;
        #endregion PRIVATE ATTRIBUTES, INTERMEDIATE PROPERTIES

        public LicFile(string fileName)
        {
            this.fileName = fileName;
        }

        #region INTERNAL METHODS
        internal void write(String licData, String iVector)
        {
            // This replaces any existing file, and a value holding a newline would split across
            // lines and misalign the two-line read.
            StreamWriter fileWriter = new StreamWriter(fileName);
            fileWriter.WriteLine(licData);
            fileWriter.WriteLine(iVector);
            fileWriter.Close();
        }
        internal void read(out String readLicData, out String readIV)
        {
            StreamReader fileReader = new StreamReader(fileName);
            readLicData = fileReader.ReadLine();
            // This yields null when the file has only one line.
            readIV = fileReader.ReadLine();
            fileReader.Close();
        }

        internal void read(out String readLicData)
        {
            StreamReader fileReader = new StreamReader(fileName);
            // This returns both lines and their line breaks together in one string.
            readLicData = fileReader.ReadToEnd();
            fileReader.Close();
        }        
        #endregion INTERNAL METHODS

    }
}
