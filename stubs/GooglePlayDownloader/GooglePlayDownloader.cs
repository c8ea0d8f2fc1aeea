// Stands in for the Google Play expansion-file (OBB) downloader plugin. The expansion folder is a setting.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    // From OBB_FOLDER, default <cwd>/Obb; null (external storage unavailable) when OBB_FOLDER is empty.
    public static string GetExpansionFilePath()
    {
        var folder = Environment.GetEnvironmentVariable("OBB_FOLDER") ?? Path.Combine(Directory.GetCurrentDirectory(), "Obb");
        return folder.Length == 0 ? null : folder;
    }

    // The path of a main expansion file (main.*.obb) in the folder, else null.
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
        {
            return null;
        }
        string found = null;
        foreach (var file in Directory.GetFiles(expansionFilePath))
        {
            var name = Path.GetFileName(file);
            if (name.Length >= "main..obb".Length && name.StartsWith("main.", StringComparison.Ordinal)
                && name.EndsWith(".obb", StringComparison.Ordinal)
                && (found == null || string.CompareOrdinal(file, found) < 0))
            {
                found = file;
            }
        }
        return found;
    }

    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: the store download of the expansion file is not available.");
    }
}
