// Stand-in for Microsoft.VisualBasic.FileIO (TextFieldParser), which Debian's Mono ships only as a reference assembly.
// Only the members that the back end calls: a delimited file read line by line, with quoted fields and doubled quotes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.VisualBasic.FileIO
{
    /// <summary>
    /// How the fields of a file are told apart.
    /// </summary>
    public enum FieldType
    {
        /// <summary>The fields are separated by delimiters.</summary>
        Delimited,
        /// <summary>The fields have fixed widths (not read by this stand-in).</summary>
        FixedWidth
    }

    /// <summary>
    /// Thrown for a line that cannot be parsed; its message is the line's number.
    /// </summary>
    public class MalformedLineException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the MalformedLineException class.
        /// </summary>
        /// <param name="lineNumber">The number of the line.</param>
        public MalformedLineException(long lineNumber) : base(lineNumber.ToString())
        {
            LineNumber = lineNumber;
        }

        /// <summary>Gets the number of the line that cannot be parsed.</summary>
        public long LineNumber { get; }
    }

    /// <summary>
    /// Reads the fields of a delimited text file, one record at a time.
    /// </summary>
    public class TextFieldParser : IDisposable
    {
        private readonly StreamReader _reader;
        private long _lineNumber;

        /// <summary>
        /// Opens the file at the given path.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        public TextFieldParser(String path)
        {
            _reader = new StreamReader(path);
            Delimiters = new String[] { "," };
        }

        /// <summary>Gets or sets how the fields are told apart.</summary>
        public FieldType TextFieldType { get; set; }

        /// <summary>Gets or sets the delimiters; the first one separates fields.</summary>
        public String[] Delimiters { get; set; }

        /// <summary>Gets whether no records are left to read.</summary>
        public bool EndOfData
        {
            get { return _reader.Peek() < 0; }
        }

        /// <summary>
        /// Reads the fields of the next record; a quoted field may hold delimiters, line breaks and doubled quotes.
        /// </summary>
        /// <returns>The fields of the record.</returns>
        /// <exception cref="MalformedLineException">The record's quotes do not close, or text follows a closing quote; the record is skipped.</exception>
        public String[] ReadFields()
        {
            String line = _reader.ReadLine();
            long number = ++_lineNumber;
            char delimiter = Delimiters[0][0];
            List<String> fields = new List<String>();
            StringBuilder field = new StringBuilder();
            int i = 0;

            while (true)
            {
                if (i < line.Length && line[i] == '"')
                {
                    i++;
                    while (true)
                    {
                        if (i >= line.Length)
                        {
                            line = _reader.ReadLine();
                            _lineNumber++;
                            if (line == null)
                            {
                                throw new MalformedLineException(number);
                            }
                            field.Append('\n');
                            i = 0;
                        }
                        else if (line[i] != '"')
                        {
                            field.Append(line[i++]);
                        }
                        else if (i + 1 < line.Length && line[i + 1] == '"')
                        {
                            field.Append('"');
                            i += 2;
                        }
                        else
                        {
                            i++;
                            break;
                        }
                    }

                    if (i < line.Length && line[i] != delimiter)
                    {
                        throw new MalformedLineException(number);
                    }
                }
                else
                {
                    while (i < line.Length && line[i] != delimiter)
                    {
                        field.Append(line[i++]);
                    }
                }

                fields.Add(field.ToString());
                field.Clear();

                if (i >= line.Length)
                {
                    return fields.ToArray();
                }

                i++;
            }
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
