/*
 * Declares the enums and data classes the game shares. The Table classes are filled by BData.Read,
 * which sets their public fields by name from each table's header, so a field's name and type must
 * match its column. The Save classes set their defaults in field initializers, so a fresh SaveData
 * starts with every array and dictionary allocated. There is no logic here; the array lengths
 * below are tied to enum sizes.
 */
using System.Collections.Generic;

// Shared enums and data classes: table rows (BData) and the save (SaveManager).
public class CC
{
	public enum Position	{ eLeft, eCenter, eRight }
	public enum LineObj		{ eProjectile, eLineItem, eCharacter }
	public enum Special		{ eCharge, eGoldenTime, eInvincible, ePerfectAll, eRecovery, eSilver, eGold, eBubble, eStop, eFreeze }
	/// <summary>
	/// Nine values, matching the length of SaveData.nStartItem; adding one needs that array grown
	/// too.
	/// </summary>
	public enum StartItem	{ eHealth, eRhythm, eAtk, eMoreHealth, eItemDuration, eExpDouble, eStartCharge, eRevive, eRandom }
	/// <summary>
	/// The kind of unlock condition in UnitData.eLock, with nLock1 and nLock2 as its values.
	/// </summary>
	public enum Lock		{ eNone, ePetOwn, eCharOwn, ePetMaxLv, eCharMaxLv, eCountMaxLvPet, eCountMaxLvChar, eCountAllChar, eCountAllPet, eMaxScore, eAccountLv, eStartItem }
	/// <summary>
	/// eMax is 4, the count of real types; it matches the four slots of SaveData.nEquipItem.
	/// </summary>
	public enum Equip		{ eWeapon, eArmor, eRing, eTrinket, eMax }
	public enum Daily		{ eKill, eNoteMiss, eCoolTime, eArrive, eHealTime, eEvadeTime, eGetChar, eGetGold, eGetPet, eUpgChar, eUpgEquip, eUpgPet, eScore, eNewItem }
	public enum Operation	{ eAdd, eMax, eMin, eOverwrite }
	public enum Ads			{ eNone, eRepairItem, eDailyRefresh, eRefreshChest, eDoubleGold }
	public enum PatternType	{ eProjectile, eCounter }
	/// <summary>
	/// Five grades, matching the five counters of Statistics.nAdj.
	/// </summary>
	public enum Adj			{ eMiss, eBad, eGood, eCool, ePerfect }
	// Indices agree with Info.bStatPer.
	public enum Stat
	{
		/// <summary>
		/// eNone is -1 so the real stats number from 0. It marks an empty stat slot in
		/// PlayerEquipData.eStat.
		/// </summary>
		eNone = -1,
		eBAtk, eRAtk, eRDef, eRScore, eBSpec, eBComb1, eBStartH, eCrRate, eRetain, eStartC,		// 0..9
		eScore, eGold, eBHP, eEvade, eBCrRate, eSpeed, eBMisFeRe, eScorePer, eGoldPer, eHeal,	// 10..19
		eExpPer, eStat21, eStat22, eStat23, eStat24, eStat25, eStat26, eStat27, eStat28, eStat29,	// 20..29
		eStat30, eStat31, eStat32, eStat33, eStat34, eStat35, eStat36,							// 30..36
		/// <summary>
		/// eMax is 37, the count of real stats.
		/// </summary>
		eMax
	}
	public enum Trait
	{
		eRangers, eItemUpCost, eTrait02, eTrait03, eTrait04, eTrait05, eTrait06, eTrait07, eTrait08, eTrait09,
		eTrait10, eTrait11, eTrait12, eTrait13, eTrait14, eTrait15, eTrait16, eTrait17, eTrait18, eTrait19,
		eTrait20, eTrait21, eTrait22, eTrait23, eTrait24, eTrait25, eTrait26, eTrait27, eTrait28, eTrait29
	}

	#region Table
	public class UnitData
	{
		public short	sID;
		public string	strName;
		public string	strSprite;
		public Lock		eLock;
		public int		nLock1;
		public int		nLock2;
		public float	fAtk;
		public int		nMaxHP;
		public int		nGrowHP;
		public float	fSp1;
		public float	fSp1Grow;
		public float	fSp2;
		public float	fSp2Grow;
		public float	fTurn;
		public float	fTurnGrow;
	}
	public class PetData
	{
		public short	sID;
		public int		nPower;
		public int		nGrow;
	}
	public class MonsterData
	{
		public short	sID;
		public string	strSprite;
		public int		nHP;
		public int		nPower;
		public short[]	sSkill;			// one a SkillGauge slot, -1 = none
	}
	public class SkillData
	{
		public short		sID;
		public PatternType	eType;
		public int			nCool;
		/// <summary>
		/// Read from a comma list in one cell, one string per turn.
		/// </summary>
		public string[]		nPattern;	// lanes hit a turn: "1" left, "2" centre, "3" right, "0" none
	}
	public class EquipData
	{
		public short	sID;
		public Equip	eType;
		public string	strSprite;
		public int		nLevel;
	}
	public class StatData
	{
		public Stat		sID;
		public int		nMin1;
		public int		nMax1;
		public int		nMin2;
		public int		nMax2;
		public bool		bRound;
		/// <summary>
		/// Read from a comma list such as "1,0,1,0", indexed by Equip; only "1" or "true" counts as
		/// true.
		/// </summary>
		public bool[]	bType;			// may roll on each Equip type
	}
	public class TraitData
	{
		public Trait	sID;
		public Stat		eStat;
		public float	fGrow;
		public int		nMax;
		public int		nCost;
	}
	public class DailyData
	{
		public short	sID;
		public Daily	eType;
		public string	strDesc;
		public int		nNumMin;
		public int		nNumMax;
		public int		nRewardMin;
		public int		nRewardMax;
	}
	public class StageData
	{
		/// <summary>
		/// For example, 203 is stage 3 of difficulty 2; BData.GetStage relies on this split.
		/// </summary>
		public short	sID;			// nDifficult * 100 + stage
		public int		nDropMin;
		public int		nDropMax;
		public short[]	sMonster;
		public short	sBoss;
	}
	public class NPCData
	{
		public short	sID;
		public int		nScore;
	}
	#endregion

	#region Save
	public class Statistics
	{
		public int		nBoss;
		public int		nMaxStage;
		public long		nMaxCombo;
		public long		nMaxPerfect;
		/// <summary>
		/// One counter per Adj value.
		/// </summary>
		public int[]	nAdj		= new int[5];
	}
	public class PlayerUnitData
	{
		public bool		bOwn;
		public int		nLevel;
	}
	public class PlayerPetData
	{
		public bool		bOwn;
		public int		nLevel;
	}
	public class PlayerEquipData
	{
		public long		UID;
		public bool		bNew;
		public byte		byGrade;
		public short	sID;
		public int		nItemLevel;
		public int		nItemEnchant;
		/// <summary>
		/// Four stat slots, with eNone for an empty one; fFactor holds the value of the slot at the
		/// same index.
		/// </summary>
		public Stat[]	eStat		= new Stat[]{ Stat.eNone, Stat.eNone, Stat.eNone, Stat.eNone };
		public float[]	fFactor		= new float[4];
	}
	public class SaveData
	{
		public int[]								nStartItem			= new int[9];
		public Dictionary<short, PlayerUnitData>	dictUnit			= new Dictionary<short, PlayerUnitData>();
		public Dictionary<long, PlayerEquipData>	dictEquip			= new Dictionary<long, PlayerEquipData>();
		public Dictionary<short, PlayerPetData>		dictPet				= new Dictionary<short, PlayerPetData>();
		public Dictionary<Trait, int>				dictTrait			= new Dictionary<Trait, int>();
		public long									nMaxScore;
		public long									nMaxGold;
		public Statistics							stat				= new Statistics();
		public long									nExp;
		public int									nTrait;
		public int									nTraitExp;
		public int									nGold;
		public int									nCash;
		/// <summary>
		/// These five arrays run in parallel: index i of each is the same daily quest, three at a
		/// time.
		/// </summary>
		public short[]								sDailyID			= new short[3];
		public int[]								nDailyProg			= new int[3];
		public int[]								nDailyGoal			= new int[3];
		public int[]								nDailyReward		= new int[3];
		public bool[]								bDailyComplete		= new bool[3];
		public string								strDailyRefreshDay	= "";
		public bool									bDailyRefreshed;
		public List<short>							listBeatNPC			= new List<short>();
		public long									ItemUID;
		/// <summary>
		/// One entry per Equip type below eMax, with -1 meaning nothing is equipped in that slot.
		/// </summary>
		public long[]								nEquipItem			= new long[]{ -1, -1, -1, -1 };
		public bool									bLang;
		/// <summary>
		/// 1 selects Korean in BData.GetString; any other value selects English.
		/// </summary>
		public short								sLang;
		public int									nLastRewardedLevel;
		public bool									bDoubleTPExp;
		public short								sEquipUnit;
		public short								sLastUnit;
	}
	#endregion
}
