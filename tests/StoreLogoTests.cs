/*
 * Checks the startup splash, which reads a StoreLogo folder under Application.dataPath. Each test
 * points dataPath at a fresh temporary folder before Program.Start, so the splash sees only that
 * test's files. With a colour file and a picture, the logo camera takes the colour and the store
 * logo shows. With neither file, the colour falls back to black and the store logo is not shown.
 */
using System.IO;
using Assets.Scripts.StartUpLogos;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StoreLogoTests
{
    [Fact]
    public void SplashTakesColourAndPictureFromBesideTheProgram()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(dir, "StoreLogo"));
        File.WriteAllText(Path.Combine(dir, "StoreLogo", "BackgroundColor.txt"), "10,20,30,255\n");
        File.WriteAllBytes(Path.Combine(dir, "StoreLogo", "logoStore.png"), Png(64, 32));
        Application.dataPath = dir;

        Program.Start(new Options { DataFolder = Path.Combine(dir, "data") });

        Assert.True(GameObject.Find("StoreLogo/h_logo_canvas").activeSelf);
        Assert.Null(GameObject.Find("StoreLogo/BlackBg"));
        Assert.True(LogoManager.Instance.ShouldShowLogoPublisherStore);
        Assert.Equal(64, LogoManager.Instance.LogoStore.width);
        Assert.True(GameObject.Find("StoreLogo/LogoCamera").GetComponent<Camera>().backgroundColor == new Color32(10, 20, 30, 255));
    }

    [Fact]
    public void SplashFallsBackToBlackWithoutItsFiles()
    {
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;

        Program.Start(new Options { DataFolder = Path.Combine(Application.dataPath, "data") });

        Assert.True(GameObject.Find("StoreLogo/h_logo_canvas").activeSelf);
        Assert.False(LogoManager.Instance.ShouldShowLogoPublisherStore);
        Assert.True(LogoManager.Instance.BackgroundLogoStore == Color.black);
    }

    /// <summary>
    /// Fills a 33-byte buffer: the fixed table gives the first sixteen bytes, width and height go
    /// high byte first at offsets 18–19 and 22–23, and the rest stays zero. Png(64, 32) puts 0, 64
    /// and 0, 32 there.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        byte[] png = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(png, 0);
        png[18] = (byte)(width >> 8); png[19] = (byte)width;
        png[22] = (byte)(height >> 8); png[23] = (byte)height;
        return png;
    }
}
