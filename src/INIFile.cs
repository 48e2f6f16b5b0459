/*
 * Holds INI-style text as an ordered list of sections, each with an ordered list of name/value
 * keys, and converts between that model and text. The Contents setter parses text into Sections,
 * and the getter renders Sections back to text. LoadFile and SaveFile move that text to and from
 * disk through Contents. Both remember the last FileInfo in File, so the overloads without a
 * usable argument reuse it, and do nothing while it is null. Keys that come before any header go
 * into a section with a null name, which is written without a header.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace DRAVEVIO.DTM500.Library
{
    /// <summary>
    /// Wrapper to handle read and write of the version files
    /// </summary>
    public sealed class INIFile
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public INIFile()
        {
        }

        public INIFile(FileInfo File)
        {
            LoadFile(File);
        }

        public INIFile(string FileName)
        {
            LoadFile(FileName);
        }

        /// <summary>
        /// The other overloads call this when their argument is null or empty; with File also null,
        /// nothing is loaded and Sections stays as it was.
        /// </summary>
        public void LoadFile()
        {
            if (File != null)
                LoadFile(File);
        }

        public void LoadFile(string FileName)
        {
            if (String.IsNullOrEmpty(FileName))
                LoadFile();

            else
                LoadFile(new System.IO.FileInfo(FileName));
        }
        
        /// <summary>
        /// The recursion ends here: a null argument goes to LoadFile(), which only comes back with
        /// a non-null File.
        /// </summary>
        public void LoadFile(System.IO.FileInfo File)
        {
            string ContentsString = null;

            if (File == null)
                LoadFile();
            
            else
            {
                // File is stored before the read, so it stays set even if opening the file throws.
                this.File = File;
                using (StreamReader reader = File.OpenText())
                {
                    ContentsString = reader.ReadToEnd();
                    reader.Close();
                }

                // Assigning Contents replaces all sections, so reading an empty file leaves
                // Sections empty.
                Contents = ContentsString;
            }
        }

        public void SaveFile()
        {
            if (this.File != null)
                SaveFile(this.File);
        }

        public void SaveFile(string FileName)
        {
            if (String.IsNullOrEmpty(FileName))
                SaveFile();
            
            else
                SaveFile(new FileInfo(FileName));
        }

        public void SaveFile(FileInfo File)
        {
            if (File == null)
                SaveFile();
            
            else
            {
                this.File = File;
                // Resetting the attributes clears a read-only flag, so CreateText can overwrite
                // the existing file.
                if (File.Exists)
                    File.Attributes = FileAttributes.Normal;

                // CreateText truncates or creates the file, so the whole text is rewritten from
                // Sections.
                System.IO.StreamWriter writer = File.CreateText();

                try
                {
                    writer.Write(Contents);
                    writer.Flush();
                    writer.Close();
                }
                finally
                {
                    if (writer != null)
                        writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes only the first section whose name matches, ignoring case, and returns false when
        /// no section matches.
        /// </summary>
        public bool DeleteSection(string sectionName)
        {
            INIFileSection section = GetSection(sectionName);

            if (section == null)
                return false;
            
            else
            {
                this.Sections.Remove(section);

                return true;
            }
        }

        public string Contents
        {

            get
            {
                StringBuilder contents = new StringBuilder();

                foreach (INIFileSection iniSection in this.Sections)
                {
                    if (iniSection.Name != null)
                    {
                        contents.AppendLine(this.SectionOpenChar + iniSection.Name + this.SectionCloseChar);
                    }

                    foreach (Key iniKey in iniSection.Keys)
                    {
                        // A key read with no delimiter has a null value and is written back as
                        // its name alone, so comment lines keep their form.
                        contents.AppendLine(iniKey.Value == null ? iniKey.Name : iniKey.Name + this.NameValueDelimChar + iniKey.Value);
                    }
                    // A blank line follows every section, the unnamed one too, while blank lines
                    // in the parsed text are not kept, so rendering normalises spacing.
                    contents.AppendLine();
                }

                return contents.ToString();
            }

            set
            {
                // Clearing first means every assignment replaces the model; null or empty text
                // leaves no sections.
                this.Sections.Clear();

                if (String.IsNullOrEmpty(value))
                    return;

                StringReader sr = new StringReader(value);

                try
                {
                    string line;
                    // The value is non-empty here, so the first ReadLine returns a line, not null.
                    line = sr.ReadLine().Trim();
                    string lineTrimmed;
                    INIFileSection newSection = null;

                    do
                    {

                        lineTrimmed = line.Trim();

                        if (lineTrimmed.Length > 0)
                        {
                            // Only the first character decides the line type: a line starting with
                            // "[" is a header, and every other line, comments included, is a key.
                            switch (lineTrimmed.Substring(0, 1))
                            {
                                case "[": //new section
                                    if (lineTrimmed.Contains(SectionCloseChar))
                                    {
                                        // Text after the first close character is dropped: "[Main]
                                        // x" gives the name "Main".
                                        newSection = new INIFileSection(lineTrimmed.Substring(1, lineTrimmed.IndexOf(SectionCloseChar) - 1));
                                    }

                                    else
                                    {
                                        // A header with no close character takes the rest of the
                                        // line, so "[Main" also gives "Main".
                                        newSection = new INIFileSection(lineTrimmed.Substring(1, lineTrimmed.Length - 1));
                                    }

                                    this.Sections.Add(newSection);

                                    break;

                                default:
                                    string key = null;
                                    string val = null;

                                    if (lineTrimmed.Contains(this.NameValueDelimChar.ToString()))
                                    {
                                        // The split is at the first delimiter and neither part is
                                        // trimmed again: "a = b=c" gives the name "a " and the
                                        // value " b=c".
                                        key = lineTrimmed.Substring(0, lineTrimmed.IndexOf(this.NameValueDelimChar));
                                        val = lineTrimmed.Substring(key.Length + 1);
                                    }
                                    else
                                    {
                                        key = lineTrimmed;
                                        val = null;
                                    }

                                    // Keys seen before any header go into one unnamed section,
                                    // created at the first such key and added once.
                                    if (newSection == null)
                                    {
                                        newSection = new INIFileSection(null);
                                        this.Sections.Add(newSection);
                                    }

                                    newSection.Keys.Add(new Key(key, val));

                                    break;
                            } //switch
                        }

                        line = sr.ReadLine();

                    } while (null != line);

                    sr.Close();
                }
                finally
                {
                    if (sr != null)
                        sr.Dispose();
                }
            }
        } // property Contents

        /// <summary>
        /// Appends without checking the name, so duplicate names can exist, and lookups then find
        /// only the first.
        /// </summary>
        public void AddSection(INIFileSection SectionName)
        {
            this.Sections.Add(SectionName);
        }

        /// <summary>
        /// Adds the key to the first section with that name; when no section matches, the key is
        /// dropped without error. A duplicate key name is appended, not replaced.
        /// </summary>
        public void Addkey(string KeyName, string SectionName, string KeyValue)
        {
            INIFileSection section = GetSection(SectionName);
            Key key = new Key(KeyName, KeyValue);

            if (section != null)
                section.Keys.Add(key);
        }

        public INIFileSection GetSection(string SectionName)
        {
            foreach (INIFileSection section in this.Sections)
            {
                // The name match ignores case, unlike the section lookups in DTGSetupHelper. The
                // unnamed section has a null name and matches no name.
                if (String.Equals(section.Name, SectionName, StringComparison.OrdinalIgnoreCase))
                    return section;
            }

            return null;
        }
        /// <summary>
        /// The order of this list is the order in which Contents writes the sections.
        /// </summary>
        public System.Collections.Generic.List<INIFileSection> Sections = new System.Collections.Generic.List<INIFileSection>();
        /// <summary>
        /// Set by each LoadFile and SaveFile call that gets a non-null file; the parameterless
        /// overloads use it.
        /// </summary>
        public FileInfo File;
        /// <summary>
        /// Used only when rendering, since parsing checks a literal "[" for the opening character
        /// but uses SectionCloseChar for the closing one.
        /// </summary>
        public string SectionOpenChar = "[";
        public string SectionCloseChar = "]";
        /// <summary>
        /// Used both to split lines when parsing and to join them when rendering, so changing it
        /// changes how existing text is read.
        /// </summary>
        public char NameValueDelimChar = '=';
        public char CommentChar = ';';
    }

    /// <summary>
    /// Keys are held in the Keys list, which Addkey fills and Contents writes.
    /// </summary>
    public sealed class INIFileSection : System.Collections.ArrayList
    {
        public INIFileSection()
        {
        }

        public INIFileSection(string SectionName)
        {
            this.Name = SectionName;
        }

        #region Properties

        public string Name;
        public System.Collections.Generic.List<Key> Keys = new System.Collections.Generic.List<Key>();

        #endregion
    }

    public sealed class Key
    {
        public Key()
        {
        }

        public Key(string KeyName, string value)
        {
            this.Name = KeyName;
            this.Value = value;
        }

        #region Properties
        public string Name;
        public string Value;

        #endregion
    }
}
