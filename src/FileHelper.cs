/*
 * Reads and writes whole text files, with async variants that do the disk work through
 * Loom.RunAsync and then queue the callback on the main thread. Writes replace any existing file
 * and create missing directories first.
 */
using System;
using System.IO;

public class FileHelper {
	public static void WriteToFile(string data, FileInfo fileInfo) {
		// Creates the parent directory chain; directories that already exist are left as they are.
		Directory.CreateDirectory(fileInfo.DirectoryName);

		StreamWriter writer;
		// An existing file is deleted and recreated, so the new data replaces the old contents
		// entirely.
		if (fileInfo.Exists == false) {
			writer = fileInfo.CreateText();
		} else {
			fileInfo.Delete();
			writer = fileInfo.CreateText();
		}

		TextWriter textWriter = TextWriter.Synchronized(writer);
		textWriter.Write(data);
		textWriter.Close();
		writer.Close();
	}

	public static void WriteToFile(string data, string filePath) {
		FileInfo fileInfo = new FileInfo (filePath);
		WriteToFile (data, fileInfo);
	}

	/// <summary>
	/// The callback receives the file's full path once the write has finished.
	/// </summary>
	public static void WriteToFileAsync(string data, FileInfo fileInfo, Action<string> callback = null) {
		Loom.RunAsync (() => {
			WriteToFile(data, fileInfo);
			Loom.QueueOnMainThread(() => {
				//then execute the success callback on main thread
				if ( callback != null ) {
					callback(fileInfo.FullName);
				}
			});
		});
	}

	public static void WriteToFileAsync(string data, string filePath, Action<string> callback = null) {
		FileInfo fileInfo = new FileInfo (filePath);
		WriteToFileAsync (data, fileInfo, callback);
	}

	/// <summary>
	/// Returns null when the file does not exist, which callers can tell apart from an empty file's
	/// "".
	/// </summary>
	public static string ReadFromFile(FileInfo fileInfo) {
		if (fileInfo.Exists == false) {
			return null;
		}
		StreamReader reader = new StreamReader (fileInfo.FullName);
		string data = reader.ReadToEnd ();
		reader.Close ();

		return data;
	}

	public static string ReadFromFile(string filePath) {
		FileInfo fileInfo = new FileInfo (filePath);
		return ReadFromFile (fileInfo);
	}

	public static void ReadFromFileAsync(string filePath, Action<string, string> callback = null) {
		FileInfo fileInfo = new FileInfo (filePath);
		ReadFromFileAsync (fileInfo, callback);
	}

	/// <summary>
	/// The callback gets the full path and the data, which is null if the file was missing.
	/// </summary>
	public static void ReadFromFileAsync(FileInfo fileInfo, Action<string, string> callback = null) {
		Loom.RunAsync (() => {
			string data = ReadFromFile(fileInfo);
			
			//make the callback back on main thread, since it might be doing play behaviors
			Loom.QueueOnMainThread(() => {
				//then execute the success callback on main thread
				if ( callback != null ) {
					callback(fileInfo.FullName, data);
				}
			});
		});
	}

	public static void DeleteFile(FileInfo fileInfo) {
		if (fileInfo.Exists == false) {
			return;
		}

		fileInfo.Delete ();
	}
}
