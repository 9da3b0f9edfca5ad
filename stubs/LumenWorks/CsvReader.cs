// Stand-in for LumenWorks CSV (LumenWorks.Framework.IO.Csv.CsvReader): reads records from a
// TextReader, comma-separated, with an optional header row. Fields may be quoted: inside quotes a
// doubled quote is one quote, and commas and line breaks are kept. Blank lines are skipped; field
// text is kept as is (no trimming).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv {
    public class CsvReader : IDisposable {
        const char Delimiter = ',', Quote = '"';
        TextReader m_reader;
        readonly bool m_hasHeaders;
        string[] m_headers;
        string[] m_record;
        bool m_started;

        public CsvReader(TextReader reader, bool hasHeaders) {
            m_reader = reader ?? throw new ArgumentNullException(nameof(reader));
            m_hasHeaders = hasHeaders;
        }


        /// <summary>Reads the next record (after the header row); false at the end.</summary>
        public bool ReadNextRecord() {
            Start();
            m_record = ReadRecord();
            return m_record != null;
        }

        /// <summary>A field of the current record.</summary>
        public string this[int field] {
            get {
                if (m_record == null) throw new InvalidOperationException("No current record: call ReadNextRecord first.");
                if (field < 0 || field >= m_record.Length)
                    throw new ArgumentOutOfRangeException(nameof(field), field, "The record has " + m_record.Length + " fields.");
                return m_record[field];
            }
        }

        void Start() {
            if (m_started) return;
            m_started = true;
            if (m_hasHeaders) m_headers = ReadRecord();
        }

        /// <summary>One record, its quoted fields unquoted; null at the end of the text.</summary>
        string[] ReadRecord() {
            if (m_reader == null) return null;
            var fields = new List<string>();
            var field = new StringBuilder();
            while (true) {
                int c = m_reader.Read();
                if (c < 0) return null;
                if (c == '\r' || c == '\n') { SkipLineFeed(c); continue; }   // blank line
                bool quoted = false, inQuotes = false;
                while (true) {
                    if (inQuotes) {
                        if (c < 0) { fields.Add(field.ToString()); return fields.ToArray(); }   // unclosed quote: the text ends the field
                        if (c == Quote) {
                            if (m_reader.Peek() == Quote) { m_reader.Read(); field.Append(Quote); }
                            else inQuotes = false;
                        } else field.Append((char)c);
                    } else if (c < 0 || c == '\r' || c == '\n') {
                        SkipLineFeed(c);
                        fields.Add(field.ToString());
                        return fields.ToArray();
                    } else if (c == Delimiter) {
                        fields.Add(field.ToString());
                        field.Clear();
                        quoted = false;
                    } else if (c == Quote && field.Length == 0 && !quoted) {
                        quoted = inQuotes = true;
                    } else field.Append((char)c);
                    c = m_reader.Read();
                }
            }
        }

        void SkipLineFeed(int c) { if (c == '\r' && m_reader.Peek() == '\n') m_reader.Read(); }

        public void Dispose() {
            m_reader?.Dispose();
            m_reader = null;
        }
    }
}
