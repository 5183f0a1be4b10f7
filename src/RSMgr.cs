/*
 * Each Get call loads from Resources afresh by name, and a name with no asset gives null. Load
 * only raises the loaded flag, so nothing has to be called first.
 */
using UnityEngine;

// Art and sound through Resources (Sprite/<name>, Sound/<name>).
public static class RSMgr
{
	public static bool	loaded	= false;

	public static void Load ()
	{
		loaded = true;
	}
	public static Sprite GetSprite (string strName)
	{
		return	Resources.Load<Sprite> ("Sprite/" + strName);
	}
	public static AudioClip GetAudio (string strName)
	{
		return	Resources.Load<AudioClip> ("Sound/" + strName);
	}
}
