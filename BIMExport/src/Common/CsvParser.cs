using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace BIMExport.Common
{
    //*************************************************************************
    //
    // Wrapper class for extracting information from a csv file.
    //
    // Each item returned by getNextLineFields holds the fields in the next
    //  non-empty line.
    //
    // The input file may be an lsv file - in which case its contents are decoded
    //  before parsing.
    //
    //*************************************************************************
    internal class CsvParser
    {
        // All characters are incremented by this amount numerically, when they're encoded       
        private const int secretCSVKey = 37;

        /// <summary>
        /// Full path of the csv or lsv file; the lsv extension decides whether decoding is needed.
        /// </summary>
        private string m_filePath;
        private bool m_isEncoded;
        private TextFieldParser m_tfp;

        internal CsvParser(string filePath)
        {
            m_filePath = filePath;
            // The extension match is case-sensitive, so ".LSV" is read as plain csv.
            if (Path.GetExtension(filePath) == ".lsv") { m_isEncoded = true; }
            setUpTextFieldParser();
        }

        internal void setUpTextFieldParser()
        {
            // Keeps an existing parser so repeat calls do not reopen the file.
            if (m_tfp != null) { return; }

            try
            {
                m_tfp = getTextFieldParser();
            }
            catch (System.Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are
                // dropped.
                throw new System.Exception($"{ex.Message}");
            }
            m_tfp.SetDelimiters(new string[] { "," });
        }

        /// <summary>
        /// Lazy sequence that consumes the shared parser, so it can be enumerated only once.
        /// </summary>
        internal IEnumerable<string[]> getNextLineFields()
        {
            while (!m_tfp.EndOfData)
            {
                yield return m_tfp.ReadFields();
            }
        }
        /// <summary>
        /// Encoded files are decoded fully into memory first, so the parser reads from a string
        /// instead of the file.
        /// </summary>
        private TextFieldParser getTextFieldParser()
        {
            if (m_isEncoded)
            {
                var decodedText = new StringBuilder();

                using (var sr = new System.IO.StreamReader(m_filePath))
                {
                    while (!sr.EndOfStream)
                    {
                        string thisLine = sr.ReadLine();
                        string encodedLine = decode(thisLine);
                        decodedText.AppendLine(encodedLine);
                    }
                }

                return new TextFieldParser(new StringReader(decodedText.ToString()));
            }

            return new TextFieldParser(m_filePath);
        }

        /// <summary>
        /// Each group of three digits becomes one character after the key is subtracted; e.g. "102"
        /// gives code 65, 'A'.
        /// </summary>
        private string decode(string line)
        {
            // Each character is encoded as a three-digit number, incremented numerically by secretCSVKey.
            if (line.Length % 3 != 0)
            {
                // A line whose length is not a multiple of three is rejected as a whole, including
                // its file path in the message.
                throw new Exception($"Invalid encoded library file {m_filePath}.");
            }

            string result = "";

            for (int i = 0; i < line.Length; i += 3)
            {
                if (int.TryParse(line.Substring(i, 3), out int n))
                {
                    char legitSymbol = (char)(n - secretCSVKey);
                    result += legitSymbol.ToString();
                }
                else
                {
                    throw new Exception($"Unrecognisable format of encoded csv file line: {line}.");
                }
            }

            return result;
        }
    }
}
