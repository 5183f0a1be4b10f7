/*
 * Holds the game's global player state as static members of one MonoBehaviour: a shared save
 * object, per-battle tallies, tuning tables, and helpers that read and change that save. Lookups
 * for units, pets and traits create a default entry the first time they are read, so simply
 * querying them adds to the save, while equipment lookups return null for unknown UIDs. Stat
 * arrays indexed by CC.Stat are built from equipment rolls (CreateRandomItem, GetStatConvert),
 * traits and unit data, and GetStat sums them. Daily quests live in three parallel save arrays:
 * CreateDaily fills them, AddDailyProgress advances them and CheckDaily polls them.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Info : MonoBehaviour
{
	/// <summary>
	/// Single save object read and written by every helper below; CreateDaily persists it through
	/// SaveManager.Save.
	/// </summary>
	public static CC.SaveData			save = new CC.SaveData();
	public static CC.Statistics			nLastStat;
	#region Const
	public static ObscuredInt	TRAIT_COST = 15;
	public static ObscuredFloat	NOTE_BAD = 150.0f;
	public static ObscuredFloat	NOTE_GOOD = 72.0f;
	public static ObscuredFloat	NOTE_COOL = 32.0f;
	public static ObscuredFloat	NOTE_PERFECT = 8.0f;
	public static ObscuredFloat	NOTE_MISS = 42.0f;
	public static ObscuredFloat	BASIC_DIST = 250.0f;

	public static ObscuredInt	GOLD_MONSTER = 5;
	public static ObscuredFloat	DIST_MONSTER = 1000.0f;
	public static ObscuredFloat	DIST_LINEOBJ = 1500.0f;
	#endregion

	/// <summary>
	/// Five counters, one per judgment grade, with the grade order given by the trailing comment.
	/// </summary>
	public static ObscuredInt[]		nAdjCount = new ObscuredInt[]{	0, 0, 0, 0, 0
										};	// pro cool good bad miss
	/// <summary>
	/// fAdjReduce, fAdjScore and fAdjDmg are five-entry tables indexed by judgment grade in the
	/// order their comments give, so one grade index selects the matching entry in each.
	/// </summary>
	public static ObscuredFloat[]	fAdjReduce = new ObscuredFloat[]{
											0.3f, 0.15f, 0.1f, 0.05f, 0.01f		// miss bad good cool pro
										};
	public static ObscuredFloat[]	fAdjScore = new ObscuredFloat[]{
											0.0f, 0.1f, 0.5f, 0.9f, 1.0f			// miss bad good cool pro
										};
	public static ObscuredFloat[]	fAdjDmg = new ObscuredFloat[]{
											0.0f, 0.1f, 0.6f, 1.0f, 2.0f			// miss bad good cool pro
										};
	#region Stat Description
	/// <summary>
	/// One flag per stat, indexed by (int)CC.Stat. GetEquipDiffDesc appends "%" to a stat's value
	/// and difference when its flag is true.
	/// </summary>
	public static ObscuredBool[]	bStatPer = new ObscuredBool[]{
										false, false, false, false, false, false, false, true, true, false,
										true, true, false, true, true, false, true, true, true, true,
										true, true, false, false, false, false, false, false, true, false,
										false, false, true, true, true, false, false
	};
	#endregion
	static public	ObscuredInt		nBattleScore = 0;
	static public	ObscuredInt		nBattleGold = 0;
	static public	ObscuredInt		nBattleExp = 0;
	static public	ObscuredFloat	nBattleTPExp = 0.0f;
	static public	ObscuredFloat	fSpd = 0.0f;
	static public	ObscuredInt		nLevel = 0;
	static public	ObscuredBool	bDoubleExp = false;
	static public	ObscuredBool	bItemDuration = false;
	static public	ObscuredInt		nCurExp = 0;
	/// <summary>
	/// Entries are appended elsewhere; nothing in this class reads them.
	/// </summary>
	static public	List<ObscuredLong>	listItemGet = new List<ObscuredLong>();

	static public float	fPlayTime = 0.0f;
	/// <summary>
	/// Returns the saved count for a start-item slot. For eRandom this value is instead the boost
	/// type (1..8) that eRandBoost and nRandBoost decode.
	/// </summary>
	static public int GetStartItem (CC.StartItem eItem)
	{
		return save.nStartItem[(int)eItem];
	}
	static public int AddStartItem (CC.StartItem eItem)
	{
		if (eItem == CC.StartItem.eRandom)
		{
			// The integer Range excludes its maximum, so this rolls 1..8. That matches the eight
			// boost cases read from this slot by eRandBoost and nRandBoost.
			save.nStartItem[(int)eItem] = Random.Range (1, 9);
		}
		else
		{
			save.nStartItem[(int)eItem]++;
		}
		return save.nStartItem[(int)eItem];
	}
	/// <summary>
	/// Creates and stores a default entry the first time an ID is read, so callers never get null,
	/// but the save grows with every new ID that is queried.
	/// </summary>
	static public CC.PlayerUnitData GetPlayerUnit (short sID)
	{
		if (!save.dictUnit.ContainsKey (sID))
		{
			save.dictUnit.Add (sID, new CC.PlayerUnitData ());
		}
		return	save.dictUnit[sID];
	}
	static public void SetPlayerUnit (short sID, bool bOwn = false, int nLevel = 0)
	{
		// Goes through GetPlayerUnit so that a missing entry is created before it is overwritten.
		var	data	= GetPlayerUnit (sID);
		data.bOwn = bOwn;
		data.nLevel = nLevel;
	}
	/// <summary>
	/// Unlike the unit and pet getters, this returns null for an unknown UID rather than inserting
	/// an entry. GetEquipDiffDesc and GetStatEquip rely on that null to detect an empty slot.
	/// </summary>
	static public CC.PlayerEquipData GetPlayerItem (long uid)
	{
		if (!save.dictEquip.ContainsKey (uid))
		{
			return	null;
		}
		return	save.dictEquip[uid];
	}
	static public void AddPlayerItem (CC.PlayerEquipData data)
	{
		// Dictionary.Add throws on a repeated key, so each item needs a fresh UID.
		// CreateRandomItem provides one by incrementing save.ItemUID.
		save.dictEquip.Add (data.UID, data);
	}
	static public void UpgPlayerItem (short sID)
	{
	}
	static public CC.PlayerPetData GetPlayerPet (short sID)
	{
		if (!save.dictPet.ContainsKey (sID))
		{
			save.dictPet.Add (sID, new CC.PlayerPetData ());
		}
		return	save.dictPet[sID];
	}
	static public void SetPlayerPet (short sID, bool bOwn = false, int nLevel = 0)
	{
		var	data	= GetPlayerPet (sID);
		data.bOwn = bOwn;
		data.nLevel = nLevel;
	}
	/// <summary>
	/// Does nothing for pets that are not owned. Level is capped at 10, the same threshold that
	/// ePetMaxLv and nCountMaxPet treat as max level.
	/// </summary>
	static public void UpgPlayerPet (short sID)
	{
		var	data	= GetPlayerPet (sID);
		if (!data.bOwn)
		{
			return;
		}
		if (data.nLevel >= 10)
		{
			return;
		}
		data.nLevel ++;
	}
	/// <summary>
	/// Linear growth from the static pet data. For example, nPower 10, nGrow 3 and level 4 give 10
	/// + 3 * 4 = 22.
	/// </summary>
	static public int GetPetPower (short sID)
	{
		var	data	= BData.GetPet (sID);
		var	dataP	= GetPlayerPet (sID);
		return	data.nPower + data.nGrow * dataP.nLevel;
	}
	/// <summary>
	/// Same linear form as GetPetPower, using the unit's first special value. GetUnitPower2 does
	/// the same with the second.
	/// </summary>
	static public float GetUnitPower1 (short sID)
	{
		var	data	= BData.GetUnit (sID);
		var	dataP	= GetPlayerUnit (sID);
		return	data.fSp1 + data.fSp1Grow * dataP.nLevel;
	}
	static public float GetUnitPower2 (short sID)
	{
		var	data	= BData.GetUnit (sID);
		var	dataP	= GetPlayerUnit (sID);
		return	data.fSp2 + data.fSp2Grow * dataP.nLevel;
	}
	/// <summary>
	/// An nNum of -1 means "use the saved count". Only the three levelled slots append a level, so
	/// a saved eAtk count of 3 gives the UI0015 string plus " Lv.3". The other listed types return
	/// the bare name, and unlisted types return an empty string.
	/// </summary>
	static public string GetStartItemName (CC.StartItem eType, int nNum = -1)
	{
		var	strName	= "";
		switch (eType)
		{
		case CC.StartItem.eHealth:
			strName = BData.GetString ("UI0013") + " Lv." + (nNum != -1 ? nNum.ToString () : save.nStartItem[(int)eType].ToString ());
			break;
		case CC.StartItem.eRhythm:
			strName = BData.GetString ("UI0014") + " Lv." + (nNum != -1 ? nNum.ToString () : save.nStartItem[(int)eType].ToString ());
			break;
		case CC.StartItem.eAtk:
			strName = BData.GetString ("UI0015") + " Lv." + (nNum != -1 ? nNum.ToString () : save.nStartItem[(int)eType].ToString ());
			break;
		case CC.StartItem.eMoreHealth:
			strName = BData.GetString ("UI0016");
			break;
		case CC.StartItem.eItemDuration:
			strName = BData.GetString ("UI0017");
			break;
		case CC.StartItem.eExpDouble:
			strName = BData.GetString ("UI0018");
			break;
		case CC.StartItem.eStartCharge:
			strName = BData.GetString ("UI0019");
			break;
		case CC.StartItem.eRevive:
			strName = BData.GetString ("UI0020");
			break;
		case CC.StartItem.eRandom:
			strName = BData.GetString ("UI0021");
			break;
		}
		return	strName;
	}
	static public bool CheckUnlockUnit (short sID)
	{
		var	data	= BData.GetUnit (sID);
		return	CheckUnlock (data.eLock, data.nLock1, data.nLock2);
	}
	/// <summary>
	/// nVal1 is an ID or a threshold depending on the lock type. The level checks use 10 as max
	/// level. For eStartItem, nVal1 is the slot index and nVal2 the required count. eAccountLv and
	/// any type not listed pass.
	/// </summary>
	static public bool CheckUnlock (CC.Lock eType, int nVal1, int nVal2 = 0)
	{
		switch (eType)
		{
		case CC.Lock.eNone:
			return	true;
		case CC.Lock.ePetOwn:
			return	GetPlayerPet ((short)nVal1).bOwn;
		case CC.Lock.eCharOwn:
			return	GetPlayerUnit ((short)nVal1).bOwn;
		case CC.Lock.ePetMaxLv:
			return	GetPlayerPet ((short)nVal1).nLevel >= 10;
		case CC.Lock.eCharMaxLv:
			return	GetPlayerUnit ((short)nVal1).nLevel >= 10;
		case CC.Lock.eCountMaxLvPet:
			// The count properties scan the whole save dictionaries on every call, so each check
			// costs a full pass.
			return	nCountMaxPet >= nVal1;
		case CC.Lock.eCountMaxLvChar:
			return	nCountMaxChar >= nVal1;
		case CC.Lock.eCountAllChar:
			return	nCountChar >= nVal1;
		case CC.Lock.eCountAllPet:
			return	nCountPet >= nVal1;
		case CC.Lock.eMaxScore:
			return	save.nMaxScore >= nVal1;
		case CC.Lock.eAccountLv:
			return	true;
		case CC.Lock.eStartItem:
			return	save.nStartItem[nVal1] >= nVal2;
		}
		return	true;
	}
	#region UnitMgr
	static public string[]		strStep	= new string[]{	"Ⅰ",
												"Ⅱ",
												"Ⅲ",
												"Ⅳ",
												"Ⅴ",
												"Ⅵ",
												"Ⅶ",
												"Ⅷ",
												"Ⅸ",
												"Ⅹ"
	};
	/// <summary>
	/// Eleven entries, ending in 0.
	/// </summary>
	static public ObscuredInt[]	nNeedPet = new ObscuredInt[]{	2,
												2,
												3,
												4,
												5,
												6,
												7,
												8,
												9,
												10,
												0
	};			// Level to print Step of success board
	static public Color			mainColor = new Color (244.0f/ 255.0f, 36.0f / 255.0f, 92.0f / 255.0f);
	/// <summary>
	/// Three rows of eleven columns each, indexed [row, column]. In each row the values rise along
	/// the columns and the last column is 0.
	/// </summary>
	static public ObscuredInt[,]	nNeedPetUpg = new ObscuredInt[,]
										{{	0,		//1
											500,		//1
											2000,		//2
											4000,		//3
											6000,		//4
											8000,		//5
											10000,		//6
											12000,		//7
											14000,		//8
											16000,		//9
											0		//10
										},
										{	0,		//1
											6000,	  //1
											9000,	  //2
											12000,	  //3
											15000,	  //4
											18000,	  //5
											21000,	  //6
											24000,	  //7
											27000,	  //8
											30000,	  //9
											0		//10
										},
										{	0,		//1
											10000,	  //1
											16000,	  //2
											22000,	  //3
											28000,	  //4
											34000,	  //5
											40000,	  //6
											46000,	  //7
											52000,	  //8
											58000,	  //9
											0		//10
										}
	};
	/// <summary>
	/// Same three-by-eleven shape as nNeedPetUpg, with 0 in the first and last columns of every
	/// row.
	/// </summary>
	static public ObscuredInt[,]	nCashPetUpg = new ObscuredInt[,]{{	0,		//1
											2,		//2
											4,		//3
											8,		//4
											16,		//5
											24,		//6
											30,		//7
											36,		//8
											42,		//9
											49,		//10
											0		//1	Dummy
										},
										{	0,	//1
											4,  //2
											6,  //3
											15,	//4  
											24, //5 
											33, //6 
											42, //7 
											51, //8 
											60, //9 
											69, //10
											0	//1	Dummy
										},
										{   0,	//1
											9,  //2
											19,  //3
											29,  //4
											39,  //5
											49,  //6
											59,  //7
											69,  //8
											79,  //9
											89,  //10
											0
										}

	};
	/// <summary>
	/// Three rows of eleven values on a 0..100 scale. Each row falls toward its final 0, and later
	/// rows start falling earlier.
	/// </summary>
	static public ObscuredFloat[,]	fRatePetUpg = new ObscuredFloat[,]{{	100.0f,	//1~2
											100.0f,
											100.0f,
											100.0f,
											90.0f,	//5
											80.0f,
											65.0f,
											50.0f,
											40.0f,
											30.0f,
											0.0f		//~9
										},
										{	100.0f,	//1~2
											100.0f,
											100.0f,
											90.0f,	//5
											80.0f,
											65.0f,
											50.0f,
											40.0f,
											30.0f,
											20.0f,
											0.0f		//~9
										},
										{	100.0f,	//1~2
											100.0f,
											90.0f,	//5
											80.0f,
											65.0f,
											50.0f,
											40.0f,
											30.0f,
											20.0f,
											10.0f,
											0.0f		//~9
										}
	};
	static public ObscuredFloat[]	fRateItemUpg = new ObscuredFloat[]{	100.0f,//1
												100.0f,
												95.0f,//5
												90.0f,
												80.0f,
												70.0f,
												60.0f,
												50.0f,
												40.0f,
												30.0f,
												20.0f
	};
	/// <summary>
	/// Indexed by enchant level 0..10 in GetStatConvert and added to the item level there, so
	/// enchant 5 adds 5 and enchant 10 adds 20. An enchant above 10 would index past the end.
	/// </summary>
	static public ObscuredInt[]	nLevelItemUpg = new ObscuredInt[]{	0,
												1,
												2,
												3,
												4,
												5,
												7,
												9,
												12,
												16,
												20
	};

	#endregion
	#region Custom
	/// <summary>
	/// Zone ID passed to AdColony by CanAds.
	/// </summary>
	static public ObscuredString		strADCZoneID = string.Empty;
	static public CC.Ads				eAds = CC.Ads.eNone;
	static public ObscuredInt		nDifficult = 0;
	static public bool				bNewRecordCombo = false;
	static public bool				bNewRecordPerfect = false;
	static public ObscuredBool		bAutoPlay = false;
	#endregion
	/// <summary>
	/// Counts owned units only. GetPlayerUnit inserts unowned default entries on read, so the
	/// dictionary can hold more entries than the player owns.
	/// </summary>
	static public int
		nCountChar
	{
		get
		{
			var	nCount	= 0;
			// The values are copied into a list so they can be walked by index.
			var	listData	= new List<CC.PlayerUnitData>(save.dictUnit.Values);
			for (var i = 0; i < listData.Count; i ++)
			{
				if (listData[i].bOwn)
				{
					nCount ++;
				}
			}
			return	nCount;
		}
	}
	static public int
		nCountItem
	{
		get
		{
			return	save.dictEquip.Count;
		}
	}
	/// <summary>
	/// Counts entries at level 10 or higher whether or not they are owned. CreateDaily compares
	/// this with nCountChar to decide whether eUpgChar is offered.
	/// </summary>
	static public int
		nCountMaxChar
	{
		get
		{
			var	nCount	= 0;
			var	listData	= new List<CC.PlayerUnitData>(save.dictUnit.Values);
			for (var i = 0; i < listData.Count; i ++)
			{
				if (listData[i].nLevel >= 10)
				{
					nCount ++;
				}
			}
			return	nCount;
		}
	}
	static public int
		nCountMaxItem
	{
		get
		{
			var	nCount	= 0;
			var	listData	= new List<CC.PlayerEquipData>(save.dictEquip.Values);
			for (var i = 0; i < listData.Count; i ++)
			{
				if (listData[i].nItemEnchant >= 10)
				{
					nCount ++;
				}
			}
			return	nCount;
		}
	}
	static public int
		nCountPet
	{
		get
		{
			var	nCount	= 0;
			var	listData	= new List<CC.PlayerPetData>(save.dictPet.Values);
			for (var i = 0; i < listData.Count; i ++)
			{
				if (listData[i].bOwn)
				{
					nCount ++;
				}
			}
			return	nCount;
		}
	}
	static public int
		nCountMaxPet
	{
		get
		{
			var	nCount	= 0;
			var	listData	= new List<CC.PlayerPetData>(save.dictPet.Values);
			for (var i = 0; i < listData.Count; i ++)
			{
				if (listData[i].nLevel >= 10)
				{
					nCount ++;
				}
			}
			return	nCount;
		}
	}
	
	/// <summary>
	/// Converts total exp into a level by subtracting each level's cost in turn. With 200 exp: the
	/// cost at index 0 is 10, leaving 190; the cost at index 1 is 160, leaving 30; the cost at
	/// index 2 is 310, which is more than 30, so nLevel becomes 3 and nCurExp becomes 30. If exp
	/// covers all 99 costs, the level is capped at 99 and nCurExp is left unchanged.
	/// </summary>
	static public int CheckLevel ()
	{
		var		nExp = (int)save.nExp;
		var		nNeed = 0;
		for (var i = 0; i < 99; i ++)
		{
			nNeed = GetNeedExp (i);
			if (nExp < nNeed)
			{
				nLevel = i + 1;
				nCurExp = nExp;
				return	nLevel;
			}
			nExp -= nNeed;
		}
		nLevel = 99;
		return	nLevel;
	}
	/// <summary>
	/// Two linear pieces: 10 + 150i up to i = 50, which gives 7510 at i = 50, then 7500 + 1000 per
	/// step beyond 50, so i = 51 costs 8500.
	/// </summary>
	static public int GetNeedExp (int i)
	{
		if (i <= 50)
		{
			return	10 + 150 * i;
		}
		return	7500 + 1000 * (i - 50);
	}
	/// <summary>
	/// For example, i = 10 costs 100 + 90 = 190.
	/// </summary>
	static public int GetTraitNeedExp (int i)
	{
		return	(100 +  9 * i);
	}
	static public bool CanLevelUp ()
	{
		// Level L's cost is GetNeedExp (L - 1), met by the exp held within the level (see CheckLevel).
		return	nCurExp >= GetNeedExp (nLevel - 1);
	}
	/// <summary>
	/// Decodes the eRandom slot value, rolled 1..8 by AddStartItem, into the boosted stat. 0 or any
	/// other value gives eNone. nRandBoost uses the same numbering for the amount, so value 6 pairs
	/// eGold with 100.
	/// </summary>
	static public CC.Stat	eRandBoost
	{
		get
		{
			var	nType	= save.nStartItem[(int)CC.StartItem.eRandom];		// Boost Type
			switch (nType)
			{
			case 1:
				return	CC.Stat.eHeal;
			case 2:
				return	CC.Stat.eCrRate;
			case 3:
				return	CC.Stat.eRetain;
			case 4:
				return	CC.Stat.eStartC;
			case 5:
				return	CC.Stat.eScore;
			case 6:
				return	CC.Stat.eGold;
			case 7:
				return	CC.Stat.eEvade;
			case 8:
				return	CC.Stat.eSpeed;
			}
			return	CC.Stat.eNone;
		}
	}
	static public int	nRandBoost
	{
		get
		{
			var	nType	= save.nStartItem[(int)CC.StartItem.eRandom];		// Boost Type
			switch (nType)
			{
			case 1:		// Heal
				return	25;
			case 2:		// Critical
				return	20;
			case 3:		// Retain
				return	20;
			case 4:		// StartCharge
				return	50;
			case 5:		// Score
				return	10;
			case 6:		// Gold
				return	100;
			case 7:
				return	50;
			case 8:
				return	30;
			}
			return	0;
		}
	}
	/// <summary>
	/// Routes the sound through whichever page singleton exists, PageMain first. With neither
	/// present it plays a one-shot clip at the world origin.
	/// </summary>
	static public void PlaySound (string strName)
	{
		if (PageMain.obj != null)
		{
			PageMain.obj.PlaySound (strName);
		}
		else if (PageBattle.obj != null)
		{
			PageBattle.obj.PlaySound (strName);
		}
		else
		{
			AudioSource.PlayClipAtPoint (RSMgr.GetAudio (strName), Vector3.zero);
		}
	}
	/// <summary>
	/// Returns true as soon as any of the three ad networks reports a rewarded ad ready, checking
	/// them in the order shown.
	/// </summary>
	static public bool CanAds ()
	{
		if (UnityEngine.Advertisements.Advertisement.IsReady ("rewardedVideo"))
		{
			return	true;
		}
		if (Vungle.isAdvertAvailable () == true)
		{
			return	true;
		}
		if (AdColony.IsV4VCAvailable (strADCZoneID))
		{
			return	true;
		}
		return	false;
	}
	/// <summary>
	/// Adds nNum to each of the five consumable boost slots. The levelled slots (health, rhythm,
	/// attack) and eRandom are left unchanged.
	/// </summary>
	static public void AddBoostSet (int nNum)
	{
		save.nStartItem[(int)CC.StartItem.eExpDouble] += nNum;
		save.nStartItem[(int)CC.StartItem.eItemDuration] += nNum;
		save.nStartItem[(int)CC.StartItem.eMoreHealth] += nNum;
		save.nStartItem[(int)CC.StartItem.eRevive] += nNum;
		save.nStartItem[(int)CC.StartItem.eStartCharge] += nNum;
	}
	/// <summary>
	/// The daily accessors read slot 0..2 of parallel save arrays that CreateDaily fills together,
	/// so one slot index refers to the same quest in each array.
	/// </summary>
	static public short GetDailyIndex (int nSlot)
	{
		return	save.sDailyID[nSlot];
	}
	static public int GetDailyProg (int nSlot)
	{
		return	save.nDailyProg[nSlot];
	}
	static public int GetDailyNum (int nSlot)
	{
		return	save.nDailyGoal[nSlot];
	}
	static public int GetDailyReward (int nSlot)
	{
		return	save.nDailyReward[nSlot];
	}
	static public bool GetDailyComplete (int nSlot)
	{
		return	save.bDailyComplete[nSlot];
	}
	/// <summary>
	/// Every slot whose quest type matches is updated, so two slots of the same type would both
	/// advance. For example, with progress 5, eMax with 3 keeps 5 and eAdd with 3 gives 8.
	/// Completion is not set here; CheckDaily compares progress against the goal.
	/// </summary>
	static public void AddDailyProgress (CC.Daily eType, int nNum, CC.Operation eOper)
	{
		for (var i = 0; i < 3; i ++)
		{
			var	dailyData	= BData.GetDaily (GetDailyIndex (i));
			if (eType != dailyData.eType)
			{
				continue;
			}
			var	nCur = GetDailyProg (i);
			switch (eOper)
			{
			case CC.Operation.eAdd:
				nCur += nNum;
				break;
			case CC.Operation.eMax:
				nCur = Mathf.Max (nNum, nCur);
				break;
			case CC.Operation.eMin:
				nCur = Mathf.Min (nNum, nCur);
				break;
			case CC.Operation.eOverwrite:
				nCur = nNum;
				break;
			}
			save.nDailyProg[i] = nCur;
		}
	}
	/// <summary>
	/// Rerolls only when the stored date string differs from today's short date string. It passes
	/// false, so a new day also clears bDailyRefreshed and allows one more DailyRefresh.
	/// </summary>
	static public void CheckNewDaily ()
	{
		if (save.strDailyRefreshDay == System.DateTime.Now.ToShortDateString ())
		{
			return;
		}
		CreateDaily (false);
	}
	/// <summary>
	/// Manual reroll, limited to once until the next day's CheckNewDaily clears the flag.
	/// </summary>
	static public void DailyRefresh ()
	{
		if (save.bDailyRefreshed)
		{
			return;
		}
		CreateDaily ();
	}
	static protected void	CreateDaily (bool byAD = true)
	{
		save.strDailyRefreshDay = System.DateTime.Now.ToShortDateString ();
		// Scales difficulty by player level from 0 at level 1 to 1 at level 99. For example, level
		// 50 gives 49 / 98 = 0.5.
		var	fFactor	= (nLevel - 1) / 98.0f;
		var	listEnum	= new List<short>();
		
		// Each combat type is listed twice so that it is drawn more often than the single-entry
		// gain and upgrade types.
		listEnum.Add ((short)CC.Daily.eKill);
		listEnum.Add ((short)CC.Daily.eNoteMiss);
		listEnum.Add ((short)CC.Daily.eCoolTime);
		listEnum.Add ((short)CC.Daily.eArrive);
		listEnum.Add ((short)CC.Daily.eHealTime);
		listEnum.Add ((short)CC.Daily.eEvadeTime);
		listEnum.Add ((short)CC.Daily.eKill);
		listEnum.Add ((short)CC.Daily.eNoteMiss);
		listEnum.Add ((short)CC.Daily.eCoolTime);
		listEnum.Add ((short)CC.Daily.eArrive);
		listEnum.Add ((short)CC.Daily.eHealTime);
		listEnum.Add ((short)CC.Daily.eEvadeTime);

		var	nCharCount	= Info.nCountChar;
		var	nEquipCount	= Info.nCountItem;
		var	nPetCount	= Info.nCountPet;
		// Gain and upgrade quests are offered only when they can be met: obtaining needs more than
		// five unowned units or pets, and upgrading needs more owned entries than entries at level
		// 10 or above.
		if (nCharCount < BData.dictUnit.Count - 5)
		{
			listEnum.Add ((short)CC.Daily.eGetChar);
		}
		listEnum.Add ((short)CC.Daily.eGetGold);
		if (nPetCount < BData.dictPet.Count - 5)
		{
			listEnum.Add ((short)CC.Daily.eGetPet);
		}
		if (nCharCount > nCountMaxChar)
		{
			listEnum.Add ((short)CC.Daily.eUpgChar);
		}
		listEnum.Add ((short)CC.Daily.eUpgEquip);
		if (nPetCount > nCountMaxPet)
		{
			listEnum.Add ((short)CC.Daily.eUpgPet);
		}
		// Three slots are drawn from at least twelve entries. At most six are removed per draw, so
		// the list never runs empty.
		for (var i = 0; i < 3; i ++)
		{
			var	eType	= listEnum[UnityEngine.Random.Range (0, listEnum.Count)];
			// Drawing any gain or upgrade type removes the whole group, so a day has at most one
			// such quest.
			if (eType == (short)CC.Daily.eGetChar ||
				eType == (short)CC.Daily.eGetPet ||
				eType == (short)CC.Daily.eUpgChar ||
				eType == (short)CC.Daily.eUpgPet ||
				eType == (short)CC.Daily.eUpgEquip ||
				eType == (short)CC.Daily.eGetGold
				)
			{
				listEnum.Remove ((short)CC.Daily.eGetChar);
				listEnum.Remove ((short)CC.Daily.eGetPet);
				listEnum.Remove ((short)CC.Daily.eUpgChar);
				listEnum.Remove ((short)CC.Daily.eUpgPet);
				listEnum.Remove ((short)CC.Daily.eUpgEquip);
				listEnum.Remove ((short)CC.Daily.eGetGold);
			}
			//remove duplicate if not has a few
			listEnum.Remove (eType);
			// The second Remove clears the duplicate copy of a combat type, so no type repeats
			// across the three slots.
			listEnum.Remove (eType);

			var	dataDaily	= BData.GetDaily (eType);
			// Linear interpolation by level. With nNumMin 10, nNumMax 108 and fFactor 0.5, the
			// goal is 10 + 98 * 0.5 = 59.
			var	nGoal	= (int)(dataDaily.nNumMin + (dataDaily.nNumMax - dataDaily.nNumMin) * fFactor);
			if (dataDaily.eType == CC.Daily.eScore)
			{
				// Score goals grow along a curve instead: min + range * (0.2 f² + 0.8 f³). At f =
				// 0.5 the weight is 0.05 + 0.1 = 0.15, well below the linear 0.5, so score targets
				// stay low until high levels.
				nGoal	= (int)(dataDaily.nNumMin + (dataDaily.nNumMax - dataDaily.nNumMin) * (fFactor * fFactor * 0.2f) + (dataDaily.nNumMax - dataDaily.nNumMin) * fFactor * fFactor * fFactor * 0.8f);
			}
			var	nReward	= (int)(dataDaily.nRewardMin + (dataDaily.nRewardMax - dataDaily.nRewardMin) * fFactor);

			save.sDailyID[i] = dataDaily.sID;
			save.nDailyGoal[i] = nGoal;
			save.nDailyReward[i] = nReward;
			save.nDailyProg[i] = 0;
			save.bDailyComplete[i] = false;
		}
		// Marks the dailies as changed; CheckDaily reports true while this flag is at least 1.
		ObscuredPrefs.SetInt ("DailyChanged", 1);
		save.bDailyRefreshed = byAD;
		if (PageMain.obj != null)
		{
			PageMain.obj.RefreshAlarm ();
		}
		if (PopupDaily.single != null)
		{
			PopupDaily.single.Refresh ();
		}
		SaveManager.Save ();
	}
	/// <summary>
	/// True when the changed flag is set or when any slot not yet completed has progress at or
	/// above its goal.
	/// </summary>
	static public bool CheckDaily ()
	{
		if (ObscuredPrefs.GetInt ("DailyChanged", 0) >= 1)
		{
			return	true;
		}
		for (var i = 0; i < 3; i ++)
		{
			if (GetDailyComplete (i))
			{
				continue;
			}
			if (GetDailyProg (i) >= GetDailyNum (i))
			{
				return	true;
			}
		}
		return	false;
	}
	/// <summary>
	/// Walks the NPC keys from last to first in the dictionary's enumeration order and returns the
	/// first one that is not yet beaten and whose score requirement is at most the best score.
	/// Returns -1 when none qualifies.
	/// </summary>
	static public short GetBeatNPC ()
	{
		var	listNPC	= new List<short>(BData.dictNPC.Keys);
		var	nIdx	= 0;
		for (var i = 0; i < listNPC.Count; i ++)
		{
			nIdx	= listNPC.Count - 1 - i;
			if (save.listBeatNPC.Contains (listNPC[nIdx]))
			{
				continue;
			}
			if (save.nMaxScore < BData.GetNPC (listNPC[nIdx]).nScore)
			{
				continue;
			}
			return	listNPC[nIdx];
		}
		return	-1;
	}
	/// <summary>
	/// Uses the locally stored name, "You" by default, unless the player is signed in to Google
	/// Play Games, in which case that account name wins.
	/// </summary>
	static public string GetUserName ()
	{
		var	strName	= PlayerPrefs.GetString ("UserName", "You");
		if (GPGSMgr.single.bLogin)
		{
			strName = GPGSMgr.single.GetNameGPGS ();
		}
		return	strName;
	}
	static public int 		GetTrait (CC.Trait eID)
	{
		if (!save.dictTrait.ContainsKey (eID))
		{
			save.dictTrait.Add (eID, 0);
		}
		return	save.dictTrait[eID];
	}
	/// <summary>
	/// Stops at the trait's nMax. The cost is subtracted without a balance check, so callers must
	/// make sure save.nTrait covers nCost. The new balance is also written to PlayerPrefs.
	/// </summary>
	static public bool	AddTrait (CC.Trait eID, bool bConsume = true)
	{
		var	dataT	= BData.GetTrait (eID);
		var	nTrait	= GetTrait (eID);
		if (nTrait >= dataT.nMax)
		{
			return	false;
		}
		if (bConsume)
		{
			save.nTrait -= dataT.nCost;
			PlayerPrefs.SetInt ("Trait", save.nTrait);
		}
		save.dictTrait[eID] = nTrait + 1;
		return	true;
	}
	static public float GetTraitFactor (CC.Trait eID)
	{
		var	dataT	= BData.GetTrait (eID);
		var	nTrait	= GetTrait (eID);

		return	dataT.fGrow * nTrait;
	}
	static public float[] GetTraitStat ()
	{
		var	stat	= new float[(int)CC.Stat.eMax];
		// Walks trait IDs 0..29 and adds fGrow times the trait level into each trait's stat, so
		// traits that share a stat stack.
		for (var i = 0; i < 30; i ++)
		{
			var	dataT	= BData.GetTrait ((CC.Trait)i);
			if (dataT.eStat == CC.Stat.eNone)
			{
				continue;
			}
			stat[(int)dataT.eStat] += dataT.fGrow * GetTrait ((CC.Trait)i);
		}
		return	stat;
	}
	static public string	GetStatName (CC.Stat eStat)
	{
		// The stat index becomes a two-digit, one-based key, so stat 0 maps to "STAT001" and stat
		// 12 to "STAT013".
		return	BData.GetString ("STAT0" + (1 + (int)eStat).ToString ("00"));
	}
	static public float[]	GetStatEquip (long uid)
	{
		return	GetStatEquip (GetPlayerItem (uid));
	}
	/// <summary>
	/// Returns an all-zero array for a null item, so an empty equipment slot adds nothing. Each
	/// slot's value is assigned rather than added, which is safe because CreateRandomItem never
	/// repeats a stat within an item.
	/// </summary>
	static public float[]	GetStatEquip (CC.PlayerEquipData mData)
	{
		var	stat	= new float[(int)CC.Stat.eMax];
		if (mData == null)
		{
			return	stat;
		}
		for (var i = 0; i < 4; i ++)
		{
			if (mData.eStat[i] < 0)
			{
				continue;
			}
			stat[(int)mData.eStat[i]] = GetStatConvert (mData, i, mData.nItemEnchant);
		}
		return	stat;
	}
	/// <summary>
	/// Interpolates the stat's min and max by item strength, then picks a point between them using
	/// the slot's rolled factor. For item level 9 at enchant 5, fFactorItem is (9 + 1 + 5) * 0.01 =
	/// 0.15, so fMax = nMax1 + 0.15 * (nMax2 - nMax1), and a roll of 0.5 gives the midpoint of fMin
	/// and fMax.
	/// </summary>
	static public float		GetStatConvert (CC.PlayerEquipData data, int nSlot, int nEnchant)
	{
		if (data.eStat[nSlot] == CC.Stat.eNone)
		{
			return	0;
		}
		var	fFactor	= data.fFactor[nSlot];
		var	dataStat	= BData.GetStat (data.eStat[nSlot]);
		var	fFactorItem	= (data.nItemLevel + 1 + nLevelItemUpg[nEnchant]) * 0.01f;
		var	fMax	= dataStat.nMax1 + (dataStat.nMax2 - dataStat.nMax1) * fFactorItem;
		var	fMin	= dataStat.nMin1 + (dataStat.nMin2 - dataStat.nMin1) * fFactorItem;

		if (dataStat.bRound)
		{
			return	Mathf.Round (fMin + (fMax - fMin) * fFactor);
		}
		else
		{
			return	(fMin + (fMax - fMin) * fFactor);
		}
	}
	/// <summary>
	/// Loops from eBAtk up to eMax and keeps the stats whose bType flag allows this equipment type.
	/// </summary>
	static public List<CC.Stat>	GetAvailableStat (CC.Equip eEquip)
	{
		var	listStat	= new List<CC.Stat>();
		for (var i = CC.Stat.eBAtk; i < CC.Stat.eMax; ++ i)
		{
			if (BData.dictStat[i].bType[(int)eEquip])
			{
				listStat.Add (i);
			}
		}
		return	listStat;
	}
	static public CC.PlayerEquipData CreateRandomItem (int nLevel, byte byGrade)
	{
		var	eq	= new CC.PlayerEquipData ();
		// Pre-increment, so the first item gets 1 and the last issued UID is always stored in the
		// save.
		eq.UID = ++ save.ItemUID;
		eq.bNew = true;
		eq.byGrade = byGrade;
		CC.Equip	eType	= (CC.Equip)Random.Range (0, (int)CC.Equip.eMax);
		// The First Equip Must be a weapon
		if (save.dictEquip.Count == 0)
		{
			eType = CC.Equip.eWeapon;
		}
		eq.sID = BData.GetEquip (eType, nLevel);
		// A higher grade raises the effective item level (grade 3 by 5, 2 by 3, 1 by 1), which
		// raises its stat ranges through GetStatConvert.
		var	nAdd	= byGrade == 3 ? 5 : byGrade == 2 ? 3 : byGrade == 1 ? 1 : 0;
		eq.nItemLevel = nLevel + nAdd;

		var	list	= GetAvailableStat (eType);
		// Main Stat
		switch (eType)
		{
		case CC.Equip.eWeapon:
			eq.eStat[0] = CC.Stat.eRAtk;
			eq.fFactor[0] = Random.Range (0.0f, 1.0f);
			break;
		case CC.Equip.eArmor:
			eq.eStat[0] = CC.Stat.eRDef;
			eq.fFactor[0] = Random.Range (0.0f, 1.0f);
			break;
		case CC.Equip.eRing:
			eq.eStat[0] = list[Random.Range (0, list.Count)];
			eq.fFactor[0] = Random.Range (0.0f, 1.0f);
			break;
		case CC.Equip.eTrinket:
			eq.eStat[0] = CC.Stat.eRScore;
			eq.fFactor[0] = Random.Range (0.0f, 1.0f);
			break;
		}
		// Removing the main stat, and each sub stat after it is picked, keeps every stat on the
		// item unique. The byGrade sub stats go into slots 1..byGrade, so with four slots the
		// grade can be at most 3.
		list.Remove (eq.eStat[0]);
		// Sub Stat
		for (var i = 0; i < byGrade; i ++)
		{
			eq.eStat[i + 1] = list[Random.Range (0, list.Count)];
			eq.fFactor[i + 1] = Random.Range (0.0f, 1.0f);
			list.Remove (eq.eStat[i + 1]);
		}
		return	eq;
	}

	static public string[]		GetEquipDiffDesc (long uid, bool bMain = false)
	{
		return	GetEquipDiffDesc (GetPlayerItem (uid), bMain);
	}
	/// <summary>
	/// Builds three display strings comparing this item with the item equipped in the same slot:
	/// [0] holds the stat names, [1] the values with their differences, and [2] the main-stat line.
	/// The list of stats is this item's stats followed by equipped-only stats, which show a value
	/// of 0 and a negative difference.
	/// </summary>
	static public string[]		GetEquipDiffDesc (CC.PlayerEquipData data, bool bMain = false)
	{
		var	dataE	= BData.GetEquip (data.sID);
		var	dataEquip	= GetPlayerItem (save.nEquipItem[(int)dataE.eType]);
		// -1 marks an empty slot. GetPlayerItem then finds no item, and dictEquipped is set to
		// dictItem so that every difference is 0 and the difference text is hidden.
		var	bEmpty	= save.nEquipItem[(int)dataE.eType] == -1;

		var	list	= new List<CC.Stat>();
		var	dictItem	= new Dictionary<CC.Stat, float>();
		var	dictEquipped	= new Dictionary<CC.Stat, float>();
		{
			for (var i = 0; i < 4; ++ i)
			{
				if (data.eStat[i] == CC.Stat.eNone)
				{
					continue;
				}
				var	eStat	= data.eStat[i];
				if (!list.Contains (eStat))
				{
					list.Add (eStat);
				}
				if (!dictItem.ContainsKey (eStat))
				{
					dictItem.Add (eStat, GetStatConvert (data, i, data.nItemEnchant));
				}
			}
			if (dataEquip != null)
			{
				for (var i = 0; i < 4; ++ i)
				{
					if (dataEquip.eStat[i] == CC.Stat.eNone)
					{
						continue;
					}
					var	eStat	= dataEquip.eStat[i];
					if (!list.Contains (eStat))
					{
						list.Add (eStat);
					}
					if (!dictEquipped.ContainsKey (eStat))
					{
						dictEquipped.Add (eStat, GetStatConvert (dataEquip, i, dataEquip.nItemEnchant));
					}
				}
			}
			else
			{
				dictEquipped = dictItem;
			}
		}	// Field

		//	Make Main String
		if (dataE.eType == CC.Equip.eRing)
		{
			// Ring main stats are random, so a ring is never shown with a separate main line.
			bMain = false;
		}
		var	strMain = new string[]{"", "", ""};
		string	strCol	= "";
		string	strColP	= "";
		string	strAft	= "";
		string	strSuf	= "";
		for (var i = 0; i < list.Count; i ++)
		{
			// With bMain, entry 0 goes to strMain[2], so the newline starts from entry 2. Without
			// bMain, it starts from entry 1.
			if (i > (bMain ? 1 : 0))
			{
				strMain[0] += "\n";
				strMain[1] += "\n";
			}
			float	fCur	= dictItem.ContainsKey (list[i]) ? dictItem[list[i]] : 0.0f;
			float	fDiff	= fCur - (dictEquipped.ContainsKey (list[i]) ? dictEquipped[list[i]] : 0.0f);
			strSuf = bStatPer[(int)list[i]] ? "%" : "";
			string	strDiff	= "";
			if (fDiff > 0.0f)
			{
				// The "####0.#" format keeps one decimal place, so a difference of 12.34 shows as
				// "▲(+12.3)".
				strDiff = "▲(+" + fDiff.ToString ("####0.#") + strSuf + ")";
			}
			else if (fDiff < 0.0f)
			{
				strDiff = "▼(-" + (-fDiff).ToString ("####0.#") + strSuf + ")";
			}
			else
			{
				strDiff	= "(-)";
			}
			if (fDiff == 0.0f)
			{
				strColP = strCol = "";
			}
			else if (fDiff < 0.0f)
			{
				strCol = "<color='#F3235B'>";
				strColP = "</color>";
			}
			else
			{
				strCol = "<color='#64FF00'>";
				strColP = "</color>";
			}
			if (bMain && i == 0)
			{
				strMain[2] += strCol + fCur.ToString ("####0.#") + strSuf + " " + GetStatName (list[i]) +
					(bEmpty ? "" : " <size='30'>" + strDiff + "</size>") +
					strColP
					;
			}
			else
			{
				strMain[0] += strCol + "◈" + GetStatName (list[i]) + strColP;
				strMain[1] += strCol + fCur.ToString ("####0.#") + strSuf +
					(bEmpty ? "" : (i == 0 && bMain) ? "" : strDiff) +
					strColP
					;
			}
		}
		return	strMain;
	}
	/// <summary>
	/// The uid must exist, since GetPlayerItem returns null otherwise. Price is item level × 20
	/// scaled by 0.5 plus half the sum of the roll factors. For level 10 with factors 0.4 and 0.6:
	/// 200 × (0.5 + 0.5) = 200.
	/// </summary>
	static public int		GetEquipSellPrice (long uid)
	{
		var	data	= GetPlayerItem (uid);
		var	nPrice	= data.nItemLevel * 20;

		float	fFactorS	= 0.0f;
		for (var i = 0; i < 4; ++ i)
		{
			if (data.eStat[i] != CC.Stat.eNone)
			{
				fFactorS += data.fFactor[i];
			}
		}
		return	Mathf.RoundToInt (nPrice * (0.5f + fFactorS * 0.5f));
	}
	/// <summary>
	/// Maps each special type to its sprite name; unlisted types return null.
	/// </summary>
	static public Sprite	GetSpecialSprite (CC.Special eType)
	{
		switch (eType)
		{
		case CC.Special.eCharge:
			return	RSMgr.GetSprite ("Sp_Charge");
		case CC.Special.eGoldenTime:
			return	RSMgr.GetSprite ("Sp_Golden");
		case CC.Special.eInvincible:
			return	RSMgr.GetSprite ("Sp_Invincible");
		case CC.Special.ePerfectAll:
			return	RSMgr.GetSprite ("Sp_Perfect");
		case CC.Special.eRecovery:
			return	RSMgr.GetSprite ("Sp_Recovery");
		case CC.Special.eSilver:
			return	RSMgr.GetSprite ("Silver");
		case CC.Special.eGold:
			return	RSMgr.GetSprite ("Gold");
		case CC.Special.eBubble:
			return	RSMgr.GetSprite ("Bubble");
		}
		return	null;
	}
	/// <summary>
	/// 9 at level 1, plus 1 for each level above it, so level 10 costs 18.
	/// </summary>
	static public int GetItemCashPrice (int nLevel)
	{
		return	9 + (nLevel - 1);
	}
	/// <summary>
	/// Uses the static player level. At level 10: 18 * 5 + 4 = 94.
	/// </summary>
	static public int GetItem6CashPrice ()
	{
		return	GetItemCashPrice (nLevel) * 5 + 4;
	}
	/// <summary>
	/// Scales with player level and quantity. At level 10 with i = 3: 11 * 100 * 3 = 3300.
	/// </summary>
	static public int GetItemGoldPrice (int i)
	{
		return	(nLevel + 1) * 100 * i;
	}

	/// <summary>
	/// Signed step count from ePos to ePos2 with the order left, center, right. Left to right gives
	/// 2 and right to center gives -1. Equal positions, and any pairing not listed, give 0.
	/// </summary>
	static public int		ComparePos (CC.Position ePos, CC.Position ePos2)
	{
		if (ePos == ePos2)
		{
			return	0;
		}
		if (ePos == CC.Position.eLeft)
		{
			if (ePos2 == CC.Position.eCenter)
			{
				return	1;
			}
			else if (ePos2 == CC.Position.eRight)
			{
				return	2;
			}
		}
		else if (ePos == CC.Position.eCenter)
		{
			if (ePos2 == CC.Position.eLeft)
			{
				return	-1;
			}
			else if (ePos2 == CC.Position.eRight)
			{
				return	1;
			}
		}
		else if (ePos == CC.Position.eRight)
		{
			if (ePos2 == CC.Position.eLeft)
			{
				return	-2;
			}
			else if (ePos2 == CC.Position.eCenter)
			{
				return	-1;
			}
		}
		return	0;
	}

	static public ObscuredFloat[] GetStat (short sID)
	{
		var	stat	= new ObscuredFloat[(int)CC.Stat.eMax];
		for (var i = 0; i < stat.Length; i ++)
		{
			stat[i] = 0.0f;
		}
		var	dataUnit	= BData.GetUnit (sID);
		var	listStatE	= new List<float[]>();
		var	nLevel	= Info.GetPlayerUnit (sID).nLevel;
		// HP is level growth plus base HP plus 5 per point in start-item slot 0 (counting one
		// extra point). For example, level 3, nGrowHP 10, nMaxHP 100 and slot 0 at 2 give 30 + 100
		// + 15 = 145.
		stat[(int)CC.Stat.eBHP] = nLevel * dataUnit.nGrowHP + dataUnit.nMaxHP + 5 * (save.nStartItem[0] + 1);			// HP
		// Only units 1, 2 and 3 turn their first special value into a stat, each into a different
		// one. Other IDs get none.
		switch (sID)
		{
		case 1:
			stat[(int)CC.Stat.eBMisFeRe] += (dataUnit.fSp1 + dataUnit.fSp1Grow * nLevel);
			break;
		case 2:
			stat[(int)CC.Stat.eBCrRate] += (dataUnit.fSp1 + dataUnit.fSp1Grow * nLevel);
			break;
		case 3:
            stat[(int)CC.Stat.eBSpec] += (dataUnit.fSp1 + dataUnit.fSp1Grow * nLevel);
			break;
		}
		// The base values are set before the loop below so that equipment and trait bonuses add on
		// top instead of being overwritten.
		stat[(int)CC.Stat.eBAtk] = dataUnit.fAtk;		// Damage
		stat[(int)CC.Stat.eBComb1] += 5;											// Combo Per Note
		stat[(int)CC.Stat.eBStartH] += save.nStartItem[1] * 5 + 50;	// Start Health
		for (var i = 0; i < save.nEquipItem.Length; i ++)
		{
			if (save.nEquipItem[i] == -1)
			{
				continue;
			}
			// Equipped stats are gathered first, then added to every stat index along with the
			// trait totals, including HP and attack.
			listStatE.Add (GetStatEquip (save.nEquipItem[i]));
		}
		var	statT	= GetTraitStat ();
		for (var j = 0; j < stat.Length; j ++)
		{
			stat[j] += statT[j];
			for (var i = 0; i < listStatE.Count; i ++)
			{
				stat[j] += listStatE[i][j];
			}
		}
		return	stat;
	}
}
