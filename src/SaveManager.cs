using UnityEngine;
using System.IO;
using System.Text.Json;

// Info.save as JSON in <persistentDataPath>/save.json; the same bytes are the cloud copy.
public static class SaveManager
{
	static JsonSerializerOptions	options	= new JsonSerializerOptions { IncludeFields = true };
	static string	strPath
	{
		get
		{
			return	Path.Combine (Application.persistentDataPath, "save.json");
		}
	}

	public static void Save ()
	{
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllBytes (strPath, GetSaveData ());
	}
	public static void Load ()
	{
		Info.save = File.Exists (strPath) ? JsonSerializer.Deserialize<CC.SaveData> (File.ReadAllBytes (strPath), options) : new CC.SaveData ();
		Info.CheckLevel ();
	}
	public static byte[] GetSaveData ()
	{
		return	JsonSerializer.SerializeToUtf8Bytes (Info.save, options);
	}
	// Applies a cloud copy and closes the block page GPGSMgr left open.
	public static void GetLoadData (byte[] data)
	{
		if (data != null && data.Length > 0)
		{
			Info.save = JsonSerializer.Deserialize<CC.SaveData> (data, options);
			Save ();
			Info.CheckLevel ();
		}
		UIMgr.RemoveTop ();
	}
}
