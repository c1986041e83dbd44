/*
 * Static helpers that read a whole text file into a string, and replace a file's contents with
 * given text while logging the path and the text written.
 */
using UnityEngine;
using System.IO;

public class ReadText{

    public static string ReadTextFromFile(string filePath)
    {
        return System.IO.File.ReadAllText(filePath);
    }

    public static void WriteTextFileTo(string filePath, string text)
    {
        DLogger.Log("Filepath: " + filePath);
        DLogger.Log("Writing: " + text);

        StreamWriter sr;

        FileInfo t = new FileInfo(filePath);
        // An existing file is deleted first, so CreateText always starts from an empty file.
        if (!t.Exists)
        {
            sr = t.CreateText();
        }
        else
        {
            t.Delete();
            sr = t.CreateText();
        }

        TextWriter tw = TextWriter.Synchronized(sr);
        tw.Write(text);

        tw.Close();
        DLogger.Log("Writing done...");
    }

}
