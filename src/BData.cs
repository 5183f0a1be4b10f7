/*
 * Loads the game's tables from Resources once into static dictionaries and answers lookups from
 * them. Rows are keyed by their sID, and strings by their key. Load must run before any Get
 * method, since those read the dictionaries directly. Read matches each header name to a public
 * field of the row class by reflection, and Parse turns each cell into that field's type; array
 * fields take a comma list. A missing ID gives null, except in GetString, which gives back the
 * key, and GetEquip(type, level), which gives -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// Game tables: Resources/Data/<Name>.txt, tab separated, a header line naming the fields of the row class.
public static class BData
{
	/// <summary>
	/// Row class for the String table, so that table's header must name key, English and Korean.
	/// </summary>
	class StringData
	{
		public string	key;
		public string	English;
		public string	Korean;
	}
	public static bool									bLoaded	= false;
	public static Dictionary<short, CC.UnitData>		dictUnit;
	public static Dictionary<short, CC.PetData>			dictPet;
	public static Dictionary<short, CC.MonsterData>		dictMonster;
	public static Dictionary<short, CC.SkillData>		dictSkill;
	public static Dictionary<short, CC.EquipData>		dictEquip;
	public static Dictionary<CC.Stat, CC.StatData>		dictStat;
	public static Dictionary<CC.Trait, CC.TraitData>	dictTrait;
	public static Dictionary<short, CC.DailyData>		dictDaily;
	public static Dictionary<short, CC.StageData>		dictStage;
	public static Dictionary<short, CC.NPCData>			dictNPC;
	static Dictionary<string, StringData>				dictString;

	public static void Load ()
	{
		if (bLoaded)
		{
			return;
		}
		// ToDictionary throws on a repeated sID. Load then stops partway with bLoaded still false,
		// so the next call starts over.
		dictUnit	= Read<CC.UnitData> ("Unit").ToDictionary (x => x.sID);
		dictPet		= Read<CC.PetData> ("Pet").ToDictionary (x => x.sID);
		dictMonster	= Read<CC.MonsterData> ("Monster").ToDictionary (x => x.sID);
		dictSkill	= Read<CC.SkillData> ("Skill").ToDictionary (x => x.sID);
		dictEquip	= Read<CC.EquipData> ("Equip").ToDictionary (x => x.sID);
		dictStat	= Read<CC.StatData> ("Stat").ToDictionary (x => x.sID);
		dictTrait	= Read<CC.TraitData> ("Trait").ToDictionary (x => x.sID);
		dictDaily	= Read<CC.DailyData> ("Daily").ToDictionary (x => x.sID);
		dictStage	= Read<CC.StageData> ("Stage").ToDictionary (x => x.sID);
		dictNPC		= Read<CC.NPCData> ("NPC").ToDictionary (x => x.sID);
		dictString	= Read<StringData> ("String").ToDictionary (x => x.key);
		bLoaded = true;
	}
	static List<T> Read<T> (string strName) where T : new()
	{
		var	list	= new List<T>();
		// Carriage returns are dropped so files with CRLF line ends split into clean lines. A
		// table with no asset makes Resources.Load return null, and reading its text throws.
		var	arrLine	= Resources.Load<TextAsset> ("Data/" + strName).text.Replace ("\r", "").Split ('\n');
		// A header name with no matching public field gives null here, and the null-conditional
		// below skips that whole column.
		var	arrField	= arrLine[0].Split ('\t').Select (s => typeof (T).GetField (s)).ToArray ();
		for (var i = 1; i < arrLine.Length; i ++)
		{
			if (arrLine[i].Length == 0)
			{
				continue;
			}
			var	arrCell	= arrLine[i].Split ('\t');
			var	data	= new T ();
			// Cells past the last header column are ignored. A short row leaves its remaining
			// fields at their defaults.
			for (var j = 0; j < arrCell.Length && j < arrField.Length; j ++)
			{
				arrField[j]?.SetValue (data, Parse (arrField[j].FieldType, arrCell[j].Trim ()));
			}
			list.Add (data);
		}
		return	list;
	}
	static object Parse (System.Type type, string str)
	{
		if (type.IsArray)
		{
			// For example, the cell "3, 5" for a short[] gives {3, 5}, each part trimmed and
			// parsed as one element. An empty cell gives an empty array, not one empty element.
			var	arrStr	= str.Length == 0 ? new string[0] : str.Split (',');
			var	arr		= System.Array.CreateInstance (type.GetElementType (), arrStr.Length);
			for (var i = 0; i < arrStr.Length; i ++)
			{
				arr.SetValue (Parse (type.GetElementType (), arrStr[i].Trim ()), i);
			}
			return	arr;
		}
		if (type.IsEnum)
		{
			return	System.Enum.Parse (type, str);		// a name or a number
		}
		if (type == typeof (bool))
		{
			// Only "1" or "true" in any case count as true. "0", an empty cell or any other text
			// gives false.
			return	str == "1" || str.ToLower () == "true";
		}
		if (type == typeof (string))
		{
			// A literal backslash followed by n in a cell becomes a real line break.
			return	str.Replace ("\\n", "\n");
		}
		// An empty or non-numeric cell for a number field throws FormatException, which ends Load.
		return	System.Convert.ChangeType (str, type, CultureInfo.InvariantCulture);
	}
	static V Find<K, V> (Dictionary<K, V> dict, K key) where V : class
	{
		V	data;
		return	dict.TryGetValue (key, out data) ? data : null;
	}

	// Info.save.sLang: 0 English, 1 Korean. A missing key is returned as it is.
	public static string GetString (string strKey)
	{
		var	data	= Find (dictString, strKey);
		if (data == null)
		{
			return	strKey;
		}
		return	Info.save.sLang == 1 ? data.Korean : data.English;
	}
	public static CC.UnitData		GetUnit (short sID)		{ return	Find (dictUnit, sID); }
	public static CC.PetData		GetPet (short sID)		{ return	Find (dictPet, sID); }
	public static CC.MonsterData	GetMonster (short sID)	{ return	Find (dictMonster, sID); }
	public static CC.SkillData		GetSkill (short sID)	{ return	Find (dictSkill, sID); }
	public static CC.EquipData		GetEquip (short sID)	{ return	Find (dictEquip, sID); }
	public static CC.StatData		GetStat (CC.Stat eStat)	{ return	Find (dictStat, eStat); }
	public static CC.TraitData		GetTrait (CC.Trait eID)	{ return	Find (dictTrait, eID); }
	public static CC.DailyData		GetDaily (short sID)	{ return	Find (dictDaily, sID); }
	// The stages repeat after the last one (PageBattle's nInfi loop), so a stage number past the table wraps.
	public static CC.StageData GetStage (short sID)
	{
		// Counts the stages that share sID's hundreds, i.e. its difficulty. With no stage of that
		// difficulty, nCount is 0 and the modulo below throws DivideByZeroException.
		var	nCount	= dictStage.Keys.Count (x => x / 100 == sID / 100);
		// Assumes stages run 1..nCount with no gaps. For example, with rows 101..110, sID 113
		// gives 100 + (12 % 10) + 1 = 103, and 110 stays 110. A stage number of 00, such as 200,
		// gives (-1 % n) + 1 = 0, so it looks up 200 itself.
		return	Find (dictStage, (short)(sID / 100 * 100 + (sID % 100 - 1) % nCount + 1));
	}
	public static CC.NPCData		GetNPC (short sID)		{ return	Find (dictNPC, sID); }
	// The highest item of the type whose level is at most nLevel (rows run by level), else its lowest.
	public static short GetEquip (CC.Equip eType, int nLevel)
	{
		var	sID	= (short)-1;
		foreach (var data in dictEquip.Values)
		{
			// The first row of the type is always taken; after that, every row with nLevel at most
			// the given level overwrites it. For example, with levels 1, 5 and 10 and nLevel 7,
			// the result goes 1 then 5 and stops. This relies on dictEquip yielding rows in table
			// order. A type with no rows gives -1.
			if (data.eType == eType && (sID == -1 || data.nLevel <= nLevel))
			{
				sID = data.sID;
			}
		}
		return	sID;
	}
}
