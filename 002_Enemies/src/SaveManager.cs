/*
 * Stores save data in a Hashtable written with BinaryFormatter to data.bin under
 * Application.persistentDataPath. gameData loads the file lazily on first access. Save, Load,
 * HasData and Delete change only the in-memory table, and nothing reaches disk until WriteToDisk.
 * Load falls back to an empty table when the file is missing, empty or fails to deserialize.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;


using System.Runtime.Serialization.Formatters.Binary;


public static class SaveManager 
{
	private const string kSAVE_FILE_NAME = "data.bin";

	// big, marsalable by default choice is the hashtable, since all these items serialize to string first
	private static Hashtable data;
	
	/// <summary>
	/// Set before reading the file, so a failed read is not retried.
	/// </summary>
	private static bool loaded = false; // defer loading of save files until requested...

	static SaveManager()
	{
	}

	public static Hashtable gameData
	{
		get
		{
			if (!loaded)
				Load();
			return data;
		}
	}

	public static bool saveFileExists { get { return File.Exists(Path.Combine(Application.persistentDataPath, kSAVE_FILE_NAME)); }}

	// big fun with overwriting existing keys here dude.. fun
	public static void Save(string key, object value)
	{
		// An existing key is overwritten with the new value.
		if (gameData.ContainsKey(key))
			gameData[key] = value;
		else
			gameData.Add(key, value);
	}
	
	public static bool HasData(string key)
	{
		return gameData.ContainsKey(key);
	}

	public static object Load(string key)
	{
		if (gameData.ContainsKey(key) )
			return gameData[key];
		// Returns null both for a missing key and for a stored null.
		return null;
	}
	
	public static void Delete(string key)
	{
		gameData.Remove(key);
	}

	public static void WriteToDisk()
	{
		// write to disk, but make sure we won't lose any data by checking null, count
		if ( data != null && data.Count > 0) 
			Save();
	}

	public static void Clear()
	{
		if (saveFileExists) File.Delete(Path.Combine(Application.persistentDataPath, kSAVE_FILE_NAME));
		// Accessing gameData here loads the table first, which after the delete yields a new empty
		// one.
		if (gameData != null) data.Clear();
	}

	#region Storage Utils, not really something a lot of developers need to worry about...
	private static void Load()
	{
		loaded = true;

		if (saveFileExists)
		{
			data = null;

			string path = Path.Combine(Application.persistentDataPath, kSAVE_FILE_NAME);
			FileStream file = new FileStream(path, FileMode.Open);
			if (file.Length == 0)
			{
				Debug.LogWarning("File exists but was corrupted.  Resetting to an empty hashtable");
				file.Close();
				data = new Hashtable();
				return;
			}
			BinaryFormatter formatter = new BinaryFormatter();
			try
			{
				data = (Hashtable)formatter.Deserialize(file);
			}
			catch (System.Exception)
			{
				Debug.LogWarning("File exists but was corrupted.  Resetting to an empty hashtable");
				data = new Hashtable();
			}
			file.Close();
		}
		else data = new Hashtable();


	}

	private static void Save()
	{
		string path = Path.Combine(Application.persistentDataPath, kSAVE_FILE_NAME);
		// FileMode.Create truncates any existing file.
		FileStream file = new FileStream(path, FileMode.Create);
		BinaryFormatter formatter = new BinaryFormatter();
		// Every stored value must be serializable by BinaryFormatter, or Serialize throws.
		formatter.Serialize(file, gameData);
		file.Close();
	}
	#endregion
}
