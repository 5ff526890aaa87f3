using System.IO;
using UnityEngine;
using Xunit;

public class LoadTextTests
{
    [Fact]
    public void TextResourceComesBackAsTrimmedLinesWithHashesAsNewLines()
    {
        string root = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(root, "Texts"));
        File.WriteAllText(Path.Combine(root, "Texts", "Sample.txt"), "first\r\nsecond#line\r\n");
        string before = Resources.Root;
        Resources.Root = root;
        try
        {
            Assert.Equal(new[] { "first", "second\nline", "" }, H_LoadText.LoadTextToArray("Texts/Sample", true));
            Assert.Equal(new[] { "first", "second#line", "" }, H_LoadText.LoadTextToArray("Texts/Sample"));
            Assert.Empty(H_LoadText.LoadTextToArray("Texts/Missing"));
        }
        finally { Resources.Root = before; }
    }
}
