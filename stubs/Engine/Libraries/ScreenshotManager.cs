// Stands in for the ScreenshotManager gallery plugin: saves the current frame as an image file in an album folder.
using System.IO;
using UnityEngine;

public class ScreenshotManager
{
    // Nothing is drawn here, so the frame is the main camera's clear colour at screen size.
    public static void SaveScreenshot(string fileName, string albumName, string fileType)
    {
        var frame = new Texture2D(Screen.width, Screen.height);
        var colors = new Color[Screen.width * Screen.height];
        Color clear = Camera.main != null ? Camera.main.backgroundColor : Color.black;
        clear.a = 1f;
        for (int i = 0; i < colors.Length; i++) colors[i] = clear;
        frame.SetPixels(colors);
        string folder = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, fileName + "." + fileType), frame.EncodeToPNG());
    }
}
