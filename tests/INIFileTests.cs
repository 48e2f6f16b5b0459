/*
 * Tests for the INI reader and writer: loading sections and keys, case-insensitive lookups, adding
 * and deleting sections and keys through the Contents text, and saving. Inputs go to temp files
 * through WriteFile, and Lines builds the expected text with the platform newline.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DRAVEVIO.DTM500.Library.Tests
{
    public class INIFileTests
    {
        private static string WriteFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        private static string Lines(params string[] lines)
        {
            // Contents uses Environment.NewLine even when the loaded file used "\r\n".
            return String.Join(Environment.NewLine, lines);
        }

        [Fact]
        public void LoadFile_ReadsSectionsAndKeys()
        {
            // Keys before the first header land in a section with a null name. Each line is split
            // at its first '=', so "a=b=c" gives "b=c", and blank lines add no key.
            INIFile ini = new INIFile(WriteFile("top=1\r\n[First]\r\na=b=c\r\n\r\n[Second]\r\nx=y\r\n"));

            Assert.Equal(new[] { null, "First", "Second" }, ini.Sections.Select(section => section.Name));
            Assert.Equal("top", ini.Sections[0].Keys[0].Name);
            Key key = ini.GetSection("first").Keys.Single();
            Assert.Equal("a", key.Name);
            Assert.Equal("b=c", key.Value);
            // The lookup ignores case and returns the stored section itself; an unknown name gives
            // null.
            Assert.Same(ini.Sections[2], ini.GetSection("SECOND"));
            Assert.Null(ini.GetSection("Third"));
        }

        [Fact]
        public void AddAndDelete_ShowInContents()
        {
            INIFile ini = new INIFile { Contents = "top=1" };

            ini.AddSection(new INIFileSection("New"));
            ini.Addkey("k", "New", "v");
            ini.Addkey("k", "Missing", "v");

            // Each section is written with a blank line after it, so the text ends with two
            // newlines.
            Assert.Equal(Lines("top=1", "", "[New]", "k=v", "", ""), ini.Contents);
            Assert.True(ini.DeleteSection("new"));
            Assert.False(ini.DeleteSection("New"));
            Assert.Equal(Lines("top=1", "", ""), ini.Contents);
        }

        [Fact]
        public void SaveFile_WritesContentsToTheLoadedOrAnotherFile()
        {
            string path = WriteFile("[S]\r\na=1\r\n");
            INIFile ini = new INIFile(path);
            ini.Addkey("b", "S", "2");
            // With the file set read-only, the test checks that SaveFile clears that flag and
            // still writes.
            File.SetAttributes(path, FileAttributes.ReadOnly);

            ini.SaveFile();

            Assert.Equal(0, (int)(File.GetAttributes(path) & FileAttributes.ReadOnly));
            Assert.Equal(Lines("[S]", "a=1", "b=2", "", ""), new INIFile(path).Contents);

            string other = path + ".copy";
            ini.SaveFile(other);
            INIFile copy = new INIFile();
            copy.LoadFile(other);
            Assert.Equal(ini.Contents, copy.Contents);

            INIFile unsaved = new INIFile { Contents = "[K]\r\nk=v\r\n" };
            // Loading an empty path keeps the Contents set earlier, only rewritten with platform
            // newlines.
            unsaved.LoadFile("");
            Assert.Equal(Lines("[K]", "k=v", "", ""), unsaved.Contents);
        }
    }
}
