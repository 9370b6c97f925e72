/*
 * Splits the tool's comma-separated output text into fields and turns a field into an enum value
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace Welbetor.LS.ICT.AccessModel
{
    class ConsoleMessageUtil
    {
        public static string[] DELIMITERS = new string[]{
        ","
        };

        /// <summary>
        /// Fields from all lines are joined into one array and empty text gives an empty array.
        /// Quoted fields keep their commas, so Message,Warning,"a, b" gives three fields.
        /// </summary>
        public static string[] SplitReceivedData(string receivedData)
        {
            List<string> results = new List<string>();

            //区切り文字で文字列を分割
            using (var stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(receivedData)))
            using (var parser = new TextFieldParser(stream))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(DELIMITERS);

                while (!parser.EndOfData)
                {
                    //分割
                    results.AddRange(parser.ReadFields());
                }

                parser.Close();
                parser.Dispose();
                stream.Close();
                stream.Dispose();
            }

            return results.ToArray();
        }


        /// <summary>
        /// Names match ignoring case and numeric text is also accepted; text that matches nothing
        /// throws.
        /// </summary>
        public static T? ToEnum<T>(string val) where T : struct 
        {
            return (T?)Enum.Parse(typeof(T), val, true);
        }

    }
}
