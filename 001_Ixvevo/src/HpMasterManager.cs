/*
 * Keeps the game's master data tables in memory and keeps their local files current. A sync
 * request sends the stored version to the server. The server replies with a list of files. Update
 * then drives a small state machine that downloads one file per step, saves it under the master
 * data folder and empties that table's in-memory dictionary; once the queue is drained it stores
 * the new version. A load request walks local table folders and reparses the matching tables one
 * file per frame. Readers use typed getters, which parse a table from its decrypted local file on
 * first use, or an asynchronous path that shares one load per row type.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;


public class HpMasterManager : MonoBehaviour {

	/// <summary>
	/// Set by Awake and cleared by OnDestroy. Most static members dereference it without a check,
	/// so they work only while an instance is alive. Only IsStateIdle, IsStateFinish and
	/// GetProgress test it for null.
	/// </summary>
	public static HpMasterManager I;

	/// <summary>
	/// Sent to the server as clientVersion with each sync request and starts at -1. Within this
	/// class it changes only when a whole download batch finishes, and it is then also written as
	/// text to the master version file.
	/// </summary>
	static public int dataVersion = -1;


	/// <summary>
	/// States of the Update-driven pipeline. A sync runs BEGIN_DOWNLOAD, DOWNLOADING, END_DOWNLOAD
	/// and loops back to BEGIN_DOWNLOAD per file. A load runs BEGIN_LOAD, END_LOAD and loops back
	/// per file. Both end in END_FEEDBACK, which returns to IDLE on the next Update.
	/// </summary>
	enum eSTATE
	{
		IDLE = 0,

		BEGIN_LOAD,
		LOAD_WAIT,
		END_LOAD,

		BEGIN_DOWNLOAD,
		DOWNLOADING,
		END_DOWNLOAD,

		END_FEEDBACK
	}
	
	/// <summary>
	/// Current pipeline state. Sync and load requests are accepted only while it is IDLE.
	/// </summary>
	private eSTATE mbrState;
	/// <summary>
	/// Queue of work, head first: server file names during a sync, full local file paths during a
	/// load. The head stays in place while it is processed and is removed only in END_LOAD or
	/// END_DOWNLOAD, which is what GetProgress counts on.
	/// </summary>
	private List<string> mbrDLTableName = new List<string>();
	/// <summary>
	/// Size of the queue when the current batch started, used as the denominator in GetProgress. It
	/// is not reset when a batch ends or is stopped.
	/// </summary>
	private int mbrCacheDownloadNum;
	/// <summary>
	/// Name of the file whose download is in flight, or empty when none is. cbOnDownloadEnd uses it
	/// to build the save path and to find the table to empty.
	/// </summary>
	private string mbrCurrentDL = string.Empty;

	/// <summary>
	/// Base URL from the last sync response. Each file name is appended directly with no separator
	/// added, so any separator has to come from the server's value or the names.
	/// </summary>
	private string mbrCacheUrlDownload = string.Empty;
	/// <summary>
	/// Version announced by the last sync response. It is held until every queued file has been
	/// downloaded and only then copied into dataVersion.
	/// </summary>
	private int mbrCacheVersion = -1;
	private Dictionary<string, HpDef.eMASTERTABLE> mbrDictMaster = new Dictionary<string, HpDef.eMASTERTABLE>();
	/// <summary>
	/// String-keyed view of the CONST table, keyed by each row's trimmed key text and filled by
	/// GetMasterDataConst.
	/// </summary>
	private Dictionary<string, HpMasterConst> mbrMasterConstForSearch = new Dictionary<string, HpMasterConst> ();

	/// <summary>
	/// One slot per table, indexed by the int value of its eMASTERTABLE. The non-generic
	/// IDictionary type lets slots hold Dictionary&lt;int, T&gt; for different T. _GetMasterData
	/// casts back, so a slot must only ever hold the dictionary type that matches its table.
	/// </summary>
	private List<System.Collections.IDictionary> mbrMasterTables = new List<System.Collections.IDictionary>();

	public void Awake()
	{
		I = this;
		Initialize();
	}
	
	public void OnDestroy()
	{
		// Clears the static reference so the null checks in IsStateIdle, IsStateFinish and
		// GetProgress report no manager. This happens for whichever instance is destroyed, even if
		// another instance has since taken over I.
		I = null;
	}

	// Update is called once per frame
	public void Update () {
		// Advances the pipeline by at most one state per frame, so a load takes two frames per
		// file plus one frame for END_FEEDBACK.
		ProcessDownloadMasterData();
	}

	/// <summary>
	/// BEGIN_LOAD parses the queue head synchronously and goes straight to END_LOAD, which drops
	/// the head. BEGIN_DOWNLOAD starts the head's download and then waits in DOWNLOADING, which has
	/// no branch, until cbOnDownloadEnd sets END_DOWNLOAD. Example with files A and B queued for a
	/// sync: one frame starts A; the callback arrives; the next frame removes A and goes back; the
	/// next starts B; after its callback the next frame removes B, stores the version and enters
	/// END_FEEDBACK; the frame after returns to IDLE.
	/// </summary>
	void ProcessDownloadMasterData()
	{
		if(mbrState == eSTATE.IDLE)
		{

		}
		else if(mbrState == eSTATE.BEGIN_LOAD)
		{
			if(mbrDLTableName.Count > 0)
			{
				// The queue holds full paths here, as queued by RequestLoadMasterData;
				// UpdateMasterData reduces each to its bare file name.
				UpdateMasterData(mbrDLTableName[0]);
				mbrState = eSTATE.END_LOAD;
			}
			else
			{
				// An empty queue, for example a load request whose table folders are missing or
				// empty, ends the batch at once.
				mbrState = eSTATE.END_FEEDBACK;
			}
		}
		else if(mbrState == eSTATE.LOAD_WAIT)
		{
		}
		else if(mbrState == eSTATE.END_LOAD)
		{
			// The head is removed only after it was parsed, so GetProgress treats the file in work
			// as not yet done.
			mbrDLTableName.RemoveAt(0);
			if(mbrDLTableName.Count > 0)
			{
				mbrState = eSTATE.BEGIN_LOAD;
			}
			else
			{
				// Load batches end without writing any version; only the download branch does
				// that.
				mbrState = eSTATE.END_FEEDBACK;
			}
		}
		else if(mbrState == eSTATE.BEGIN_DOWNLOAD)
		{
			if(mbrDLTableName.Count > 0)
			{
				// Recorded before the request starts so the callback knows which file the received
				// bytes belong to.
				mbrCurrentDL = mbrDLTableName[0];
				// The URL is the base URL and the file name concatenated as they are. The callback
				// runs later and moves the state on to END_DOWNLOAD.
				HpAPIManager.Download(mbrCacheUrlDownload + mbrCurrentDL, cbOnDownloadEnd);
				mbrState = eSTATE.DOWNLOADING;
			}
			else
			{
				// Reached when the server lists no files. The batch ends without touching
				// dataVersion or the version file.
				mbrState = eSTATE.END_FEEDBACK;
			}
		}
		else if(mbrState == eSTATE.END_DOWNLOAD)
		{
			mbrDLTableName.RemoveAt(0);
			// Cleared so that nothing counts as in flight between two files.
			mbrCurrentDL = string.Empty;
			if(mbrDLTableName.Count > 0)
			{
				mbrState = eSTATE.BEGIN_DOWNLOAD;
			}
			else
			{
				// The new version is kept only after the last file is saved. A stop midway leaves
				// dataVersion at its old value, so the next sync asks from the old version again.
				dataVersion = mbrCacheVersion;
				// Written as plain decimal text that replaces the previous file; for example,
				// version 42 becomes the content "42".
				File.WriteAllText(HpDef.s_PATH_MASTERVERSION, dataVersion.ToString() );

				mbrState = eSTATE.END_FEEDBACK;
			}
		}
		else if(mbrState == eSTATE.END_FEEDBACK)
		{
			// END_FEEDBACK lasts for one Update only, so a caller polling IsStateFinish must poll
			// every frame or it may see IDLE instead.
			mbrState = eSTATE.IDLE;
		}
	}

	/// <summary>
	/// Download callback. It writes the received bytes under the master data folder at the name the
	/// server gave, then empties that table's in-memory dictionary so the next getter reparses it
	/// from the new file. The bytes are stored as received; decryption happens only when
	/// GetFileBinary reads the file back.
	/// </summary>
	void cbOnDownloadEnd(byte[] pData)
	{
		// A download that ends after InternalForceStopSyncMaster belongs to no batch and is dropped.
		if(string.IsNullOrEmpty(mbrCurrentDL))	return;

		// SaveFile
		string filePath = HpDef.s_PATH_MASTERDATA + "/" + mbrCurrentDL;
		// The resolved path must lie under the master data folder. A name that resolves outside
		// it, such as one starting with "../", is not written, but the batch still advances.
		if(IsInsideMasterDataFolder(filePath))
		{
			SaveFileOnCorrectPath(filePath, pData);
		}


		// Clear Cache Dict
		var kvPair = HpDef.s_MASTER_TABLENAME.Where(pKV => pKV.Value == mbrCurrentDL).FirstOrDefault();
		// The dictionary is emptied in place rather than replaced, so dictionaries handed out
		// earlier by getters also become empty. The next getter call then sees Count 0 and
		// reparses. The lookup compares the server file name with each table name value.
		mbrMasterTables[(int)kvPair.Key].Clear();


		// Set last, after the file is written and the cache emptied, so the Update that removes
		// the head never runs before the data is on disk.
		mbrState = eSTATE.END_DOWNLOAD;
	}

	/// <summary>
	/// Normalises both paths with Path.GetFullPath and checks for an ordinal, case-sensitive
	/// prefix. The base is forced to end with exactly one separator. For a folder /m, a target
	/// /m/a/b therefore passes, while /m2/b fails even though both strings start with "/m".
	/// </summary>
	private static bool IsInsideMasterDataFolder(string pFullPath)
	{
		// GetFullPath also resolves a relative folder setting against the process's current
		// directory, so both sides are compared in the same absolute form.
		string basePath = Path.GetFullPath(HpDef.s_PATH_MASTERDATA + "/")
			.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string targetPath = Path.GetFullPath(pFullPath);
		return targetPath.StartsWith(basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Creates any missing parent folders first, since file names may contain subfolders.
	/// WriteAllBytes then replaces an existing file of the same name.
	/// </summary>
	void SaveFileOnCorrectPath(string pFullPath, byte[] pData)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(pFullPath));
		File.WriteAllBytes(pFullPath, pData);
	}

	void UpdateMasterData(string pFullPath)
	{
		// Backslashes become forward slashes before the name is taken, so paths returned by
		// Directory.GetFiles split the same way on every platform.
		pFullPath = pFullPath.Replace ("\\","/");
		// Only the bare name, without directory or extension, is compared with the table names.
		// For a path ending in /sub/song.bin, the compared value is song.
		string fileName = Path.GetFileNameWithoutExtension(pFullPath);
		// A file of a table this manager holds no slot for matches no name and is passed over.
		foreach(var kvPair in HpDef.s_MASTER_TABLENAME.Where(pKV => pKV.Value == fileName))
		{
			// DB更新
			UpdateMasterDataSingle(kvPair.Key);
		}

	}

	/// <summary>
	/// Maps a table to the row type it is parsed into and replaces its slot with a freshly parsed
	/// dictionary. Enum values without a branch here, such as POINTS or LIVE, are left as they are,
	/// so a load request that lists them changes nothing in memory.
	/// </summary>
	void UpdateMasterDataSingle(HpDef.eMASTERTABLE eMasterType)
	{
		// The new dictionary replaces the slot object rather than refilling the old one, so
		// references obtained earlier keep the previous rows.
		if(eMasterType == HpDef.eMASTERTABLE.DUMMY)			{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterDummy>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.LEVEL)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterLevel>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.UNIT)		{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterUnit>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.BIRTHDAY_CHIBI_CHARACTER_ASSETS)		{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterBirthdayChibicharaAssets>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacter>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_TRUST_LEVEL)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterTrustLevel>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_TRUST_EVENT)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterTrustEvent>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_WORK_TYPE)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterWorkType>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_VOICES)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterVoiceBookItem>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.CARD)		{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCard>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CARD_LEVEL)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCardLevel>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CARD_COSTUME)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCardCostume>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.CONST)		{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterConst>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.SONG)		{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSong>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SONG_CHARACTER_MOTION)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSongCharacterMotion> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SONG_TIMING)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSongTiming> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SONG_DIFFICULTY)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSongDifficulty> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SONG_DIFFICULTY_MISSION)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSongDifficultyMission> (eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIPS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterFriendships> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_LEVELS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterFriendshipLevels> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_EVENTS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterFriendshipEvents> (eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_MENUS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonMenus> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CELLS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonCells> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITION_SETS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonCellCondSets> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITION_SET_RELATIONS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonCellCondSetRelations> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITIONS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonCellCond> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITION_SETS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonMenuCondSets> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITION_SET_RELATIONS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonMenuCondSetRelations> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITIONS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonMenuCond> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CELL_REWARDS)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonCellRewards> (eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CHARACTER_MESSAGES)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpLessonCharaMessages>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SP_LESSON_CHIBI_CHARACTER_MESSAGES)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterspLessonChibiCharaMessages>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.MAIN_AREA)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMainArea>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MAIN_CHAPTER)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMainChapter>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION_REWARD_ITEM)	{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMainQuestConditionMissionRewardItem>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION)								{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMainQuestConditionMission>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MAIN_QUEST)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMainQuest>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_CHARACTER_WORDS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonCharacterWords>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_POINTS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonPoints>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_POINT_REWARDS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonPointRewards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_ITERATING_POINTS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonIteratingPoints>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_ITERATING_POINT_REWARDS)							{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonIteratingPointsRewards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_RANKING_RANGES)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonRankingRanges>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_RANKING_RANGE_REWARDS)								{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonRankingRangesRewards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_FOCUS_CARDS)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonFocusCard>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_FOCUS_CARD_LEVEL)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonFocusCardLevel>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_FOCUS_CARD_WORDS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonFocusCardWords>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_SPECIAL_CARDS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonSpecialCards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_SPECIAL_CARD_LIMIT_BREAKING)							{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonSpecialCardLimitBreaking>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_PERFORMANCE_COEFFICIENTS)							{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonPerformanceCoefficients>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_LEVELS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonLevel>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_BOOSTS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonBoosts>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MARATHON_QUESTS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMarathonQuest>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MEMORIAL_CARD)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMemorialCard>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MEMORIAL_CARD_CATEGORY)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMemorialCardCategory>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.OUTWORKS)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterOutwork>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.OUTWORK_REWARD_CELLS)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterOutworkRewardCell>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.OUTWORK_REWARDS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterOutworkReward>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MEDALS)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMedals>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.TALKS)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterTalks>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CHARACTER_WORDS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCharacterWords>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CARD_COSTUME_TALK_LAYOUTS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCardTalkLayouts>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CARD_COSTUME_TALK_CUTINS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCardCostumeTalkCutins>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_DIFFICULTIES)						{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleAutoLiveRouletteDifficulties>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_SUCCESS_PROB_PERCENTS)				{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleAutoLiveRouletteSuccessProbPercents>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_PARTY_LIVE_SCORE_RANK)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCyclePartyLiveScoreRank>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_CHARACTER_WORDS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleCharacterWords>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_POINTS)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCyclePoints>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_POINT_REWARDS)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCyclePointRewards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_ITERATING_POINTS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleIteratingPoints>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_ITERATING_POINT_REWARDS)								{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleIteratingPointsRewards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_RANKING_RANGES)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleRankingRanges>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_RANKING_RANGE_REWARDS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleRankingRangesRewards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_FOCUS_CARDS)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleFocusCard>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_FOCUS_CARD_LEVEL)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleFocusCardLevel>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_FOCUS_CARD_WORDS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleFocusCardWords>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_SPECIAL_CARDS)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleSpecialCards>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_SPECIAL_CARD_LIMIT_BREAKING)							{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleSpecialCardLimitBreaking>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_PERFORMANCE_COEFFICIENTS)								{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCyclePerformanceCoefficients>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_LEVELS)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleLevel>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_BOOSTS)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleBoosts>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CYCLE_QUESTS)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCycleQuest>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.SPEAKS)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSpeaks>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.ITEMS)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterItems>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.DESCRIPTIONS)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterDescriptions>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CARD_LIMIT_BREAKING_COUNTS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCardLimitBreakingCounts>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.CARD_LIMIT_BREAKING_COUNT_REWARDS)							{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterCardLimitBreakingCountRewards>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.PERFORMANCE)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterPerformance>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.PERFORMANCES_EFFECT)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterPerformanceEffect>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.FRIENDSHIP_PERFORMANCE_COEFFICIENT)							{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterFriendShipPerformanceCoefficient>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.DRAMA)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterDrama>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.DRAMA_CHARACTER)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterDramaCharacters>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.DRAMA_ASSETS)													{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterDramaAssets>(eMasterType); }

		else if(eMasterType == HpDef.eMASTERTABLE.WORDS)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterWords>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.BEGINNER_MISSIONS)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterBeginnerMission>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.BEGINNER_MISSION_CELLS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterBeginnerMissionCells>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.BEGINNER_MISSION_REWARD_SETS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterBeginnerMissionRewardSets>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.BEGINNER_MISSION_REWARD_ITEMS)								{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterBeginnerMissionRewardItems>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MISSION)														{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMission>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.MISSION_REWARD_ITEM)											{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterMissionRewardItem>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SAIKO_LIVE_SEASON_ASSETS)										{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSaikoLiveSeasonAsset>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.SAIKO_LIVE_SEASON_CHARACTERS)									{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterSaikoLiveSeasonCharacter>(eMasterType); }
		else if(eMasterType == HpDef.eMASTERTABLE.ALBUM_CARDS)												{ mbrMasterTables[(int)eMasterType] = ParseMasterData<HpMasterAlbumCards>(eMasterType); }
	}



	// This function to Refresh Master Tables.
	private static void InitMasterTables() 
	{
		// Fills the list with null slots first so every later assignment by enum index has a
		// position to write to. An enum value at or past this count would be out of range. Slots
		// of tables not assigned below stay null.
		for (int i = 0; i < 134; ++i) 
		{
			I.mbrMasterTables.Add (null);
		}
	
		// Each table starts as an empty dictionary of its own row type. _GetMasterData and
		// GetMasterDataAsync read "empty" as "not loaded yet" and parse the table on first access.
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.DUMMY] = new Dictionary<int, HpMasterDummy> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LEVEL] = new Dictionary<int, HpMasterLevel> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.UNIT] = new Dictionary<int, HpMasterUnit> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.BIRTHDAY_CHIBI_CHARACTER_ASSETS] = new Dictionary<int, HpMasterBirthdayChibicharaAssets> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER] = new Dictionary<int, HpMasterCharacter> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_TRUST_LEVEL] = new Dictionary<int, HpMasterCharacterTrustLevel> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_TRUST_EVENT] = new Dictionary<int, HpMasterCharacterTrustEvent> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_WORK_TYPE] = new Dictionary<int, HpMasterCharacterWorkType> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD] = new Dictionary<int, HpMasterCard> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_LEVEL] = new Dictionary<int, HpMasterCardLevel> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_COSTUME] = new Dictionary<int, HpMasterCardCostume> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CONST] = new Dictionary<int, HpMasterConst> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.POINTS] = new Dictionary<int, HpMasterPoints> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SONG] = new Dictionary<int, HpMasterSong> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SONG_CHARACTER_MOTION] = new Dictionary<int, HpMasterSongCharacterMotion> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SONG_TIMING] = new Dictionary<int, HpMasterSongTiming> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SONG_DIFFICULTY] = new Dictionary<int, HpMasterSongDifficulty> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SONG_DIFFICULTY_MISSION] = new Dictionary<int, HpMasterSongDifficultyMission> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIPS] = new Dictionary<int, HpMasterCharacterFriendships> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_LEVELS] = new Dictionary<int, HpMasterCharacterFriendshipLevels> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_EVENTS] = new Dictionary<int, HpMasterCharacterFriendshipEvents> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_PERFORMANCE_COEFFICIENTS] = new Dictionary<int, HpMasterCharacterFriendshipPerformanceCoefficient> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_POSITIONS] = new Dictionary<int, HpMasterCharacterPositions>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_PROFILES] = new Dictionary<int, HpMasterCharacterProfiles>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_VOICES] = new Dictionary<int, HpMasterVoiceBookItem>();

		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_MENUS] = new Dictionary<int, HpMasterSpLessonMenus> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CELLS] = new Dictionary<int, HpMasterSpLessonCells> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITION_SETS] = new Dictionary<int, HpMasterSpLessonCellCondSets> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITION_SET_RELATIONS] = new Dictionary<int, HpMasterSpLessonCellCondSetRelations> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITIONS] = new Dictionary<int, HpMasterSpLessonCellCond> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITION_SETS] = new Dictionary<int, HpMasterSpLessonMenuCondSets> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITION_SET_RELATIONS] = new Dictionary<int, HpMasterSpLessonMenuCondSetRelations> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITIONS] = new Dictionary<int, HpMasterSpLessonMenuCond> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CELL_REWARDS] = new Dictionary<int, HpMasterSpLessonCellRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CHIBI_CHARACTER_MESSAGES] = new Dictionary<int, HpMasterspLessonChibiCharaMessages>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SP_LESSON_CHARACTER_MESSAGES] = new Dictionary<int, HpMasterSpLessonCharaMessages>();

		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_AREA] = new Dictionary<int, HpMasterMainArea>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_CHAPTER] = new Dictionary<int, HpMasterMainChapter>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST] = new Dictionary<int, HpMasterMainQuest>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION] = new Dictionary<int, HpMasterMainQuestConditionMission>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION_REWARD_ITEM] = new Dictionary<int, HpMasterMainQuestConditionMissionRewardItem>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST_MOTIVATIONS] = new Dictionary<int, HpMasterMainQuestMotivation>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST_RELEASE_CONDITION] = new Dictionary<int, HpMasterMainQuestReleaseCondition>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST_REQUIRING_SONG] = new Dictionary<int, HpMasterMainQuestRequiringSong>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MAIN_QUEST_WORKS] = new Dictionary<int, HpMasterMainQuestWork>();

		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_CHARACTER_WORDS] = new Dictionary<int, HpMasterMarathonCharacterWords>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_POINTS] = new Dictionary<int, HpMasterMarathonPoints>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_POINT_REWARDS] = new Dictionary<int, HpMasterMarathonPointRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_ITERATING_POINTS] = new Dictionary<int, HpMasterMarathonIteratingPoints>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_ITERATING_POINT_REWARDS] = new Dictionary<int, HpMasterMarathonIteratingPointsRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_RANKING_RANGES] = new Dictionary<int, HpMasterMarathonRankingRanges>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_RANKING_RANGE_REWARDS] = new Dictionary<int, HpMasterMarathonRankingRangesRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_FOCUS_CARDS] = new Dictionary<int, HpMasterMarathonFocusCard>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_FOCUS_CARD_LEVEL] = new Dictionary<int, HpMasterMarathonFocusCardLevel>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_FOCUS_CARD_WORDS] = new Dictionary<int, HpMasterMarathonFocusCardWords>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_SPECIAL_CARDS] = new Dictionary<int, HpMasterMarathonSpecialCards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_SPECIAL_CARD_LIMIT_BREAKING] = new Dictionary<int, HpMasterMarathonSpecialCardLimitBreaking>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_PERFORMANCE_COEFFICIENTS] = new Dictionary<int, HpMasterMarathonPerformanceCoefficients>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_LEVELS] = new Dictionary<int, HpMasterMarathonLevel>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_BOOSTS] = new Dictionary<int, HpMasterMarathonBoosts>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_QUESTS] = new Dictionary<int, HpMasterMarathonQuest>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_QUEST_MOTIVATIONS] = new Dictionary<int, HpMasterMarathonQuestMotivation>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_QUEST_WORKS] = new Dictionary<int, HpMasterMarathonQuestWork>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MARATHON_REQUIRING_SONGS] = new Dictionary<int, HpMasterMarathonRequiringSongs>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MEMORIAL_CARD] = new Dictionary<int, HpMasterMemorialCard>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MEMORIAL_CARD_CATEGORY] = new Dictionary<int, HpMasterMemorialCardCategory>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.OUTWORKS] = new Dictionary<int, HpMasterOutwork>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.OUTWORK_REWARD_CELLS] = new Dictionary<int, HpMasterOutworkRewardCell>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.OUTWORK_REWARDS] = new Dictionary<int, HpMasterOutworkReward>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MEDALS] = new Dictionary<int, HpMasterMedals>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.TALKS] = new Dictionary<int, HpMasterTalks>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CHARACTER_WORDS] = new Dictionary<int, HpMasterCharacterWords>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_COSTUME_TALK_LAYOUTS] = new Dictionary<int, HpMasterCardTalkLayouts>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_COSTUME_TALK_CUTINS] = new Dictionary<int, HpMasterCardCostumeTalkCutins>();

		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_DIFFICULTIES] = new Dictionary<int, HpMasterCycleAutoLiveRouletteDifficulties>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_AUTO_LIVE_ROULETTE_SUCCESS_PROB_PERCENTS] = new Dictionary<int, HpMasterCycleAutoLiveRouletteSuccessProbPercents>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_PARTY_LIVE_SCORE_RANK] = new Dictionary<int, HpMasterCyclePartyLiveScoreRank>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_CHARACTER_WORDS] = new Dictionary<int, HpMasterCycleCharacterWords>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_POINTS] = new Dictionary<int, HpMasterCyclePoints>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_POINT_REWARDS] = new Dictionary<int, HpMasterCyclePointRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_ITERATING_POINTS] = new Dictionary<int, HpMasterCycleIteratingPoints>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_ITERATING_POINT_REWARDS] = new Dictionary<int, HpMasterCycleIteratingPointsRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_RANKING_RANGES] = new Dictionary<int, HpMasterCycleRankingRanges>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_RANKING_RANGE_REWARDS] = new Dictionary<int, HpMasterCycleRankingRangesRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_FOCUS_CARDS] = new Dictionary<int, HpMasterCycleFocusCard>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_FOCUS_CARD_LEVEL] = new Dictionary<int, HpMasterCycleFocusCardLevel>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_FOCUS_CARD_WORDS] = new Dictionary<int, HpMasterCycleFocusCardWords>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_SPECIAL_CARDS] = new Dictionary<int, HpMasterCycleSpecialCards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_SPECIAL_CARD_LIMIT_BREAKING] = new Dictionary<int, HpMasterCycleSpecialCardLimitBreaking>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_PERFORMANCE_COEFFICIENTS] = new Dictionary<int, HpMasterCyclePerformanceCoefficients>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_LEVELS] = new Dictionary<int, HpMasterCycleLevel>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_BOOSTS] = new Dictionary<int, HpMasterCycleBoosts>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_QUESTS] = new Dictionary<int, HpMasterCycleQuest>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_QUEST_MOTIVATIONS] = new Dictionary<int, HpMasterCycleQuestMotivation>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_QUEST_WORKS] = new Dictionary<int, HpMasterCycleQuestWork>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CYCLE_REQUIRING_SONGS] = new Dictionary<int, HpMasterCycleRequiringSongs>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.EXCHANGE_CATEGORIES] = new Dictionary<int, HpMasterExchangeCategories>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.EXCHANGE_LISTS] = new Dictionary<int, HpMasterExchangeLists>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.EXCHANGE_ITEMS] = new Dictionary<int, HpMasterExchangeItems>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.EXCHANGE_LIST_DISPLAY_ITEMS] = new Dictionary<int, HpMasterExchangeListDisplayItems>();

		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SPEAKS] = new Dictionary<int, HpMasterSpeaks>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.ITEMS] = new Dictionary<int, HpMasterItems>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.DESCRIPTIONS] = new Dictionary<int, HpMasterDescriptions>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_LIMIT_BREAKING_COUNTS] = new Dictionary<int, HpMasterCardLimitBreakingCounts>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_LIMIT_BREAKING_COUNT_REWARDS] = new Dictionary<int, HpMasterCardLimitBreakingCountRewards>();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.PERFORMANCE] = new Dictionary<int, HpMasterPerformance> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.PERFORMANCES_EFFECT] = new Dictionary<int, HpMasterPerformanceEffect> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.FRIENDSHIP_PERFORMANCE_COEFFICIENT] = new Dictionary<int, HpMasterFriendShipPerformanceCoefficient> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.DRAMA] = new Dictionary<int, HpMasterDrama> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.DRAMA_CHARACTER] = new Dictionary<int, HpMasterDramaCharacters> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.DRAMA_ASSETS] = new Dictionary<int, HpMasterDramaAssets> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIMIT_BREAKING_CONDITIONS] = new Dictionary<int, HpMasterLimitBreakingCondition> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE] = new Dictionary<int, HpMasterLive> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE_STAGE] = new Dictionary<int, HpMasterLiveStage> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE_STAGE_DECO] = new Dictionary<int, HpMasterLiveStageDeco> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE_CHARACTER_VOICE] = new Dictionary<int, HpMasterLiveCharacterVoice> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.CARD_LIVE_COSTUME] = new Dictionary<int, HpMasterCardLiveCostume> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE_CHARACTER_EX] = new Dictionary<int, HpMasterLiveCharacterEx> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP] = new Dictionary<int, HpMasterLiveCharacterFriendship> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP_LEVEL] = new Dictionary<int, HpMasterLiveCharacterFriendshipLevel> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.TIPS] = new Dictionary<int, HpMasterTips> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.TUTORIAL_MESSAGES] = new Dictionary<int, HpMasterTutorialMessages> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.TUTORIAL_ASSETS] = new Dictionary<int, HpMasterTutorialAssets> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.WORDS] = new Dictionary<int, HpMasterWords> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.BEGINNER_MISSIONS] = new Dictionary<int, HpMasterBeginnerMission> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.BEGINNER_MISSION_CELLS] = new Dictionary<int, HpMasterBeginnerMissionCells> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.BEGINNER_MISSION_REWARD_SETS] = new Dictionary<int, HpMasterBeginnerMissionRewardSets> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.BEGINNER_MISSION_REWARD_ITEMS] = new Dictionary<int, HpMasterBeginnerMissionRewardItems> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MISSION] = new Dictionary<int, HpMasterMission> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.MISSION_REWARD_ITEM] = new Dictionary<int, HpMasterMissionRewardItem> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SAIKO_LIVE_SEASON_ASSETS] = new Dictionary<int, HpMasterSaikoLiveSeasonAsset> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.SAIKO_LIVE_SEASON_CHARACTERS] = new Dictionary<int, HpMasterSaikoLiveSeasonCharacter> ();
		I.mbrMasterTables[(int)HpDef.eMASTERTABLE.ALBUM_CARDS] = new Dictionary<int, HpMasterAlbumCards> ();
	}


	/// <summary>
	/// Builds the local path of a table file: the master data folder, the table name (which may
	/// include subfolders) and the cluster file extension.
	/// </summary>
	private static string GetFilePath(HpDef.eMASTERTABLE eMasterTable)
	{
		// The dictionary indexer throws KeyNotFoundException for a table that has no name entry.
		string filename = HpDef.s_MASTER_TABLENAME[eMasterTable];
		
		return HpDef.s_PATH_MASTERDATA + "/" + filename + HpMasterCluster.cEXTENSION_FORMAT;
	}
	
	/// <summary>
	/// Reads the whole file and decrypts it with the cached value p. File.ReadAllBytes throws if
	/// the file is missing; IsMasterDataExists and CanDecryption can be checked first.
	/// </summary>
	private static byte[] GetFileBinary(HpDef.eMASTERTABLE eMasterTable)
	{
		string filePathInLocal = GetFilePath(eMasterTable);
		byte[] bytes = File.ReadAllBytes(filePathInLocal);

		return HpCrypt.DecryptBytes(bytes, HpAPICacheData. GetPCache().p);
	}
	
	// Refresh Master Data (in Memory) from Local Files
	private static Dictionary<int, T> ParseMasterData<T>(HpDef.eMASTERTABLE eMasterTable) where T : HpMasterData
	{
		// Pickup Bin Data and Pack in Cluster
		var bins = HpMasterCluster.Decode_ToMasterBins (GetFileBinary (eMasterTable), false);

		// A new dictionary is built on every call, so callers replace the slot with it rather than
		// merging into the old one.
		var resultDict = new Dictionary<int, T> ();
		foreach(var keyVal in bins)
		{
			// Rows are stored with the indexer rather than Add, so a key that repeats after the
			// int cast overwrites the earlier row instead of throwing.
			resultDict[(int)keyVal.Key] = HpMasterBin.Decode<T> (keyVal.Value, false);
			// Copy the Key from Unify to each of item's Key id.
			resultDict[(int)keyVal.Key].keyId = keyVal.Key;
		}

		return resultDict;
	}



	// This function Attempts to extract MasterData from Dictionary by MasterTableType.
	private static Dictionary<int, T> _GetMasterData<T>(HpDef.eMASTERTABLE eMasterType) where T : HpMasterData
	{
		// Lazy load: an empty slot is parsed from disk and replaced. Because an empty table and an
		// unloaded one look the same, a table whose file has no rows is read and decrypted again
		// on every call. The dictionary returned is the cached instance itself, so changes made by
		// a caller alter the shared cache.
		if (0 >= I.mbrMasterTables[(int)eMasterType].Count) 
		{
			I.mbrMasterTables[(int)eMasterType] = ParseMasterData<T> (eMasterType);
		}
		// The cast requires the slot to hold Dictionary<int, T>. If T does not match the table, it
		// throws InvalidCastException.
		return (Dictionary<int, T>) I.mbrMasterTables[(int)eMasterType];
	}
	
	




	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public static void Initialize()
	{
		// Initialize ALL MasterTable to Dictionary.
		InitMasterTables();
	}
	

	/// <summary>
	/// Sends the Validation Request API to Server.
	/// </summary>
	public static void RequestSyncMasterData()
	{
		// Ignored unless the pipeline is idle, so a sync cannot start over a running sync or load.
		// It also returns silently when there is no user data.
		if(I.mbrState == eSTATE.IDLE)
		{
			if(HpUserData.I == null)
				return;


			HpRequestMaster requestParam = new HpRequestMaster();
			requestParam.user_id = HpDef.GetUserID();
			// Carries dataVersion, which is -1 until a download batch or other code sets it.
			requestParam.clientVersion = dataVersion;

			// The response handler starts the download batch. Nothing here changes the state, so a
			// second call made before the response arrives sends another request.
			HpAPIManager.ReqAPI<HpResponseMaster>(
				HpAPIDef.eAPITYPE.CHECK_MASTER, 
				cbOnRequestMasterData,
				requestParam);
		}
	}

	/// <summary>
	/// Replaces the queue with the server's file list and starts the download batch, without
	/// checking the current state. The version is only cached here and becomes dataVersion after
	/// the last file arrives.
	/// </summary>
	static void cbOnRequestMasterData(HpResponseMaster pResponse)
	{
		I.mbrCacheVersion = pResponse.version;

		// Url for Download is combination of BaseURL and EachFileName.
		I.mbrCacheUrlDownload = pResponse.baseUrl;

		// Cleared first so that names left over from an interrupted run are not downloaded again.
		I.mbrDLTableName.Clear();
		// Files are copied in the server's order, which becomes the download order.
		for(int i=0;i < pResponse.masterFileName.Count;++i)
		{
			I.mbrDLTableName.Add(pResponse.masterFileName[i]);
		}

		// For example, three names give a total of 3, and GetProgress then reports 0, 1/3, 2/3 and
		// finally 1 as files finish.
		I.mbrCacheDownloadNum = I.mbrDLTableName.Count;
		I.mbrState = eSTATE.BEGIN_DOWNLOAD;
	}



	/// <summary>
	/// Requests the load master data.
	/// </summary>
	/// <param name="pMasterTableList">P master table list.</param>
	public static void RequestLoadMasterData(List<HpDef.eMASTERTABLE> pMasterTableList)
	{
		// Acts only while idle; otherwise the request is dropped without any signal to the caller.
		if(I.mbrState == eSTATE.IDLE)
		{
			for (int i = 0; i < pMasterTableList.Count; i++)
			{
				var eTable = pMasterTableList[i];

				// Get All FileName in Proper MasterTable Folder.
				string filepathSubDir = Path.GetDirectoryName( HpDef.s_MASTER_TABLENAME[eTable] );
				string filepathFull = HpDef.s_PATH_MASTERDATA + "/" + filepathSubDir;
				if(!Directory.Exists(filepathFull))	continue;

				// Matches the bin extension in every subfolder. Each full path is queued and later
				// reduced to its bare name by UpdateMasterData.
				string[] filePathArray = Directory.GetFiles(
					                                filepathFull, 
					                                "*" + HpMasterBin.cEXTENSION_FORMAT, 
					                                SearchOption.AllDirectories );

				// Paths are appended without removing duplicates. Two tables that share a folder
				// queue the same files twice, and each file is then parsed twice.
				I.mbrDLTableName.AddRange(filePathArray);

			}

			// The total counts every queued file, including files whose name matches no table.
			I.mbrCacheDownloadNum = I.mbrDLTableName.Count;
			I.mbrState = eSTATE.BEGIN_LOAD;
		}
	}

	/// <summary>
	/// True only when an instance exists and its state is IDLE; without an instance it returns
	/// false.
	/// </summary>
	public static bool IsStateIdle()
	{
		if(I != null)
		{
			return (I.mbrState == eSTATE.IDLE);
		}

		return false;
	}

	/// <summary>
	/// True only during the single frame spent in END_FEEDBACK, so it must be polled every frame.
	/// </summary>
	public static bool IsStateFinish()
	{
		if(I != null)
		{
			return (I.mbrState == eSTATE.END_FEEDBACK);
		}

		return false;
	}

	/// <summary>
	/// Returns the finished share of the batch as (total − remaining) / total. For example, 4
	/// queued and 1 removed gives (4 − 3) / 4 = 0.25. It returns 1 when no batch total was recorded
	/// and 0 when there is no instance.
	/// </summary>
	public static float GetProgress()
	{
		if(I != null)
		{
			if (I.mbrCacheDownloadNum > 0) {

				// A file in flight is still in the queue, so it counts as not done.
				return (float)(I.mbrCacheDownloadNum - I.mbrDLTableName.Count)	/ (float)I.mbrCacheDownloadNum;
			}
			return 1f;
		}
		
		return 0f;
	}



	/// <summary>
	/// Determines whether master data exist.
	/// </summary>
	/// <returns><c>true</c> if master data exist; otherwise, <c>false</c>.</returns>
	/// <param name="eMasterType">Master table type.</param>
	public static bool IsMasterDataExists(HpDef.eMASTERTABLE eMasterType)
	{
		// Checks only that the table's local file exists at GetFilePath. It says nothing about
		// whether the table is loaded in memory or can be decrypted.
		string fullPathFile = GetFilePath( eMasterType );
		return File.Exists(fullPathFile);
	}



	/// <summary>
	/// Clears the master data from Memory.(DictionaryTable)
	/// </summary>
	public static void ClearMasterData(HpDef.eMASTERTABLE eMasterTable)
	{
		// Clears the dictionary in place, so dictionaries handed out earlier also become empty,
		// and the next getter call reparses from disk. Out-of-range or null slots are ignored.
		int index = (int)eMasterTable;
		if( index < I.mbrMasterTables.Count &&
			I.mbrMasterTables[index] != null)
		{
			I.mbrMasterTables[index].Clear();
		}
	}

	/// <summary>
	/// キャッシュされたpがあれば復号できるはず。
	/// ・ローカルのマスタが強制的に書き換えられた場合は起動フローで既にマスタが最初から行われているので
	/// </summary>
	/// <returns><c>true</c> if this instance can decryption; otherwise, <c>false</c>.</returns>
	public static bool CanDecryption()
	{
		// GetFileBinary decrypts with this same cached value, so this returns false when that
		// value is null or empty.
		return !string.IsNullOrEmpty(HpAPICacheData.GetPCache().p);
	}

	/// <summary>
	/// Each one-line typed getter in this group calls _GetMasterData with a fixed table, so it
	/// shares the lazy parse and returns the cached instance.
	/// </summary>
	public static Dictionary<int, HpMasterDummy>						GetMasterDataDummy()							{ return _GetMasterData<HpMasterDummy>(HpDef.eMASTERTABLE.DUMMY); }

	public static Dictionary<int, HpMasterLevel>						GetMasterDataLevel()							{ return _GetMasterData<HpMasterLevel>(HpDef.eMASTERTABLE.LEVEL); }

	public static Dictionary<int, HpMasterUnit>							GetMasterDataUnit()								{ return _GetMasterData<HpMasterUnit>(HpDef.eMASTERTABLE.UNIT); }
	public static Dictionary<int, HpMasterCharacter>					GetMasterDataCharacter()						{ return _GetMasterData<HpMasterCharacter> (HpDef.eMASTERTABLE.CHARACTER); }	
	public static Dictionary<int, HpMasterCharacterTrustLevel>			GetMasterDataCharacterTrustLevel()				{ return _GetMasterData<HpMasterCharacterTrustLevel> (HpDef.eMASTERTABLE.CHARACTER_TRUST_LEVEL); }
	public static Dictionary<int, HpMasterCharacterTrustEvent>			GetMasterDataCharacterTrustEvent()				{ return _GetMasterData<HpMasterCharacterTrustEvent> (HpDef.eMASTERTABLE.CHARACTER_TRUST_EVENT); }
	public static Dictionary<int, HpMasterCharacterWorkType>			GetMasterDataCharacterWorkType()				{ return _GetMasterData<HpMasterCharacterWorkType> (HpDef.eMASTERTABLE.CHARACTER_WORK_TYPE); }

	public static Dictionary<int, HpMasterCard>							GetMasterDataCard()								{ return _GetMasterData<HpMasterCard> (HpDef.eMASTERTABLE.CARD); }
	public static Dictionary<int, HpMasterCardLevel>					GetMasterDataCardLevel()						{ return _GetMasterData<HpMasterCardLevel> (HpDef.eMASTERTABLE.CARD_LEVEL); }
	public static Dictionary<int, HpMasterCardCostume>					GetMasterDataCardCostume()						{ return _GetMasterData<HpMasterCardCostume> (HpDef.eMASTERTABLE.CARD_COSTUME); }

	/// <summary>
	/// On the first call that finds the index empty, it builds a second index of the CONST rows,
	/// keyed by their key text with surrounding spaces trimmed. When trimmed keys collide, the last
	/// row seen wins. Later calls still run _GetMasterData but return the existing index unchanged.
	/// </summary>
	public static Dictionary<string, HpMasterConst>						GetMasterDataConst()
	{ 
		var dict = _GetMasterData<HpMasterConst> (HpDef.eMASTERTABLE.CONST); 
		if( 0 >= I.mbrMasterConstForSearch.Count ){
			foreach( var kv in dict ){
				// dict[kv.Key] gives the same row as kv.Value.
				var val = dict [kv.Key];
				I.mbrMasterConstForSearch [val.key.Trim ()] = val;
			}
		}
		return I.mbrMasterConstForSearch; 
	}

	public static Dictionary<int, HpMasterSong>							GetMasterDataSong()								{ return _GetMasterData<HpMasterSong> (HpDef.eMASTERTABLE.SONG); }
	public static Dictionary<int, HpMasterSongTiming>					GetMasterDataSongTiming()						{ return _GetMasterData<HpMasterSongTiming> (HpDef.eMASTERTABLE.SONG_TIMING); }
	public static Dictionary<int, HpMasterSongDifficulty>				GetMasterDataSongDifficulty()					{ return _GetMasterData<HpMasterSongDifficulty> (HpDef.eMASTERTABLE.SONG_DIFFICULTY); }
	public static Dictionary<int, HpMasterSongDifficultyMission>		GetMasterDataSongDifficultyMission()			{ return _GetMasterData<HpMasterSongDifficultyMission> (HpDef.eMASTERTABLE.SONG_DIFFICULTY_MISSION); }

	public static Dictionary<int, HpMasterCharacterFriendships>					GetMasterDataCharacterFriendships()				{ return _GetMasterData<HpMasterCharacterFriendships> (HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIPS); }
	public static Dictionary<int, HpMasterCharacterFriendshipLevels>			GetMasterDataCharacterFriendshipLevels()		{ return _GetMasterData<HpMasterCharacterFriendshipLevels> (HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_LEVELS); }
	public static Dictionary<int, HpMasterCharacterFriendshipEvents>			GetMasterDataCharacterFriendshipEvents()		{ return _GetMasterData<HpMasterCharacterFriendshipEvents> (HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_EVENTS); }
	public static Dictionary<int, HpMasterCharacterFriendshipPerformanceCoefficient> 
																										GetMasterDataCharacterFriendshipPerformanceCoefficients() { return _GetMasterData<HpMasterCharacterFriendshipPerformanceCoefficient> (HpDef.eMASTERTABLE.CHARACTER_FRIENDSHIP_PERFORMANCE_COEFFICIENTS); }

	public static Dictionary<int, HpMasterSpLessonMenus>                GetMasterDataSpLessonMenus()                    { return _GetMasterData<HpMasterSpLessonMenus>(HpDef.eMASTERTABLE.SP_LESSON_MENUS); }
	public static Dictionary<int, HpMasterSpLessonCells>                GetMasterDataSpLessonCells()                    { return _GetMasterData<HpMasterSpLessonCells>(HpDef.eMASTERTABLE.SP_LESSON_CELLS); }
	public static Dictionary<int, HpMasterSpLessonCellCondSetRelations> GetMasterDataSpLessonCellCondSetRelations()    { return _GetMasterData<HpMasterSpLessonCellCondSetRelations>(HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITION_SET_RELATIONS); }
	public static Dictionary<int, HpMasterSpLessonCellCond>             GetMasterDataSpLessonCellCond()                 { return _GetMasterData<HpMasterSpLessonCellCond>(HpDef.eMASTERTABLE.SP_LESSON_CELL_CONDITIONS); }
	public static Dictionary<int, HpMasterSpLessonMenuCondSetRelations> GetMasterDataSpLessonMenuCondSetRelations()    { return _GetMasterData<HpMasterSpLessonMenuCondSetRelations>(HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITION_SET_RELATIONS); }
	public static Dictionary<int, HpMasterSpLessonMenuCond>             GetMasterDataSpLessonMenuCond()                 { return _GetMasterData<HpMasterSpLessonMenuCond>(HpDef.eMASTERTABLE.SP_LESSON_MENU_CONDITIONS); }
	public static Dictionary<int, HpMasterSpLessonCellRewards>          GetMasterDataSpLessonCellRewards()              { return _GetMasterData<HpMasterSpLessonCellRewards>(HpDef.eMASTERTABLE.SP_LESSON_CELL_REWARDS); }
	public static Dictionary<int, HpMasterSpLessonCharaMessages>        GetMasterDataSpLessonCharaMessages()            { return _GetMasterData<HpMasterSpLessonCharaMessages>(HpDef.eMASTERTABLE.SP_LESSON_CHARACTER_MESSAGES); }
	public static Dictionary<int, HpMasterspLessonChibiCharaMessages>       GetMasterDataSpLessonChibiCharaMessages()       { return _GetMasterData<HpMasterspLessonChibiCharaMessages>(HpDef.eMASTERTABLE.SP_LESSON_CHIBI_CHARACTER_MESSAGES); }

	public static Dictionary<int, HpMasterMainArea>														GetMasterDataMainAreas()                        	{ return _GetMasterData<HpMasterMainArea>(HpDef.eMASTERTABLE.MAIN_AREA); }
	public static Dictionary<int, HpMasterMainChapter>													GetMasterDataMainChapters()                     	{ return _GetMasterData<HpMasterMainChapter>(HpDef.eMASTERTABLE.MAIN_CHAPTER); }
	public static Dictionary<int, HpMasterMainQuestConditionMissionRewardItem>							GetMasterDataMainQuestConditionMissionRewardItems()	{ return _GetMasterData<HpMasterMainQuestConditionMissionRewardItem>(HpDef.eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION_REWARD_ITEM); }
	public static Dictionary<int, HpMasterMainQuestConditionMission>									GetMasterDataMainQuestConditionMissions()	{ return _GetMasterData<HpMasterMainQuestConditionMission>(HpDef.eMASTERTABLE.MAIN_QUEST_CONDITION_MISSION); }
	public static Dictionary<int, HpMasterMainQuest>													GetMasterDataMainQuests()                    	{ return _GetMasterData<HpMasterMainQuest>(HpDef.eMASTERTABLE.MAIN_QUEST); }

	public static Dictionary<int, HpMasterMarathonPoints>												GetMasterDataMarathonPoints()					{ return _GetMasterData<HpMasterMarathonPoints>(HpDef.eMASTERTABLE.MARATHON_POINTS); }
	public static Dictionary<int, HpMasterMarathonPointRewards>											GetMasterDataMarathonPointRewards()				{ return _GetMasterData<HpMasterMarathonPointRewards>(HpDef.eMASTERTABLE.MARATHON_POINT_REWARDS); }
	public static Dictionary<int, HpMasterMarathonIteratingPoints>										GetMasterDataMarathonIteratingPoints()			{ return _GetMasterData<HpMasterMarathonIteratingPoints>(HpDef.eMASTERTABLE.MARATHON_ITERATING_POINTS); }
	public static Dictionary<int, HpMasterMarathonIteratingPointsRewards>								GetMasterDataMarathonIteratingPointsRewards()	{ return _GetMasterData<HpMasterMarathonIteratingPointsRewards>(HpDef.eMASTERTABLE.MARATHON_ITERATING_POINT_REWARDS); }
	public static Dictionary<int, HpMasterMarathonRankingRanges>										GetMasterDataMarathonRankingRanges()			{ return _GetMasterData<HpMasterMarathonRankingRanges>(HpDef.eMASTERTABLE.MARATHON_RANKING_RANGES); }
	public static Dictionary<int, HpMasterMarathonRankingRangesRewards>									GetMasterDataMarathonRankingRangesRewards()		{ return _GetMasterData<HpMasterMarathonRankingRangesRewards>(HpDef.eMASTERTABLE.MARATHON_RANKING_RANGE_REWARDS); }
	public static Dictionary<int, HpMasterMarathonFocusCard>											GetMasterDataMarathonFocusCards()				{ return _GetMasterData<HpMasterMarathonFocusCard>(HpDef.eMASTERTABLE.MARATHON_FOCUS_CARDS); }
	public static Dictionary<int, HpMasterMarathonFocusCardLevel>										GetMasterDataMarathonLevelFocusCards()			{ return _GetMasterData<HpMasterMarathonFocusCardLevel>(HpDef.eMASTERTABLE.MARATHON_FOCUS_CARD_LEVEL); }
	public static Dictionary<int, HpMasterMarathonSpecialCards>											GetMasterDataMarathonSpecialCards()				{ return _GetMasterData<HpMasterMarathonSpecialCards>(HpDef.eMASTERTABLE.MARATHON_SPECIAL_CARDS); }
	public static Dictionary<int, HpMasterMarathonPerformanceCoefficients>								GetMasterDataMarathonPerformanceCofficient()	{ return _GetMasterData<HpMasterMarathonPerformanceCoefficients>(HpDef.eMASTERTABLE.MARATHON_PERFORMANCE_COEFFICIENTS); }
	public static Dictionary<int, HpMasterMarathonLevel>												GetMasterMarathonLevels()						{ return _GetMasterData<HpMasterMarathonLevel>(HpDef.eMASTERTABLE.MARATHON_LEVELS); }
	public static Dictionary<int, HpMasterMarathonBoosts>												GetMasterMarathonBoosts()						{ return _GetMasterData<HpMasterMarathonBoosts>(HpDef.eMASTERTABLE.MARATHON_BOOSTS); }

	public static Dictionary<int, HpMasterTalks>														GetMasterDataTalks()                            { return _GetMasterData<HpMasterTalks>(HpDef.eMASTERTABLE.TALKS); }
	public static Dictionary<int, HpMasterCharacterWords>												GetMasterDataCharacterWords()                   { return _GetMasterData<HpMasterCharacterWords>(HpDef.eMASTERTABLE.CHARACTER_WORDS); }
	public static Dictionary<int, HpMasterCardTalkLayouts>												GetMasterDataCardTalkLayouts()					{ return _GetMasterData<HpMasterCardTalkLayouts>(HpDef.eMASTERTABLE.CARD_COSTUME_TALK_LAYOUTS); }
	public static Dictionary<int, HpMasterCardCostumeTalkCutins>										GetMasterDataCardCostumeTalkCutins()			{ return _GetMasterData<HpMasterCardCostumeTalkCutins>(HpDef.eMASTERTABLE.CARD_COSTUME_TALK_CUTINS); }
	
	public static Dictionary<int, HpMasterSpeaks>														GetMasterDataSpeaks()                            { return _GetMasterData<HpMasterSpeaks>(HpDef.eMASTERTABLE.SPEAKS); }
	public static Dictionary<int, HpMasterItems>														GetMasterItems()                            { return _GetMasterData<HpMasterItems>(HpDef.eMASTERTABLE.ITEMS); }
	public static Dictionary<int, HpMasterDescriptions>													GetMasterDescriptions()						{ return _GetMasterData<HpMasterDescriptions>(HpDef.eMASTERTABLE.DESCRIPTIONS); }
	public static Dictionary<int, HpMasterCardLimitBreakingCounts>										GetMasterCardLimitBreakCounts()					{ return _GetMasterData<HpMasterCardLimitBreakingCounts>(HpDef.eMASTERTABLE.CARD_LIMIT_BREAKING_COUNTS); }
	public static Dictionary<int, HpMasterCardLimitBreakingCountRewards>								GetMasterCardLimitBreakCountReward()			{ return _GetMasterData<HpMasterCardLimitBreakingCountRewards>(HpDef.eMASTERTABLE.CARD_LIMIT_BREAKING_COUNT_REWARDS); }

	public static Dictionary<int, HpMasterPerformance>													GetMasterPerformance()							{ return _GetMasterData<HpMasterPerformance>(HpDef.eMASTERTABLE.PERFORMANCE); }
	public static Dictionary<int, HpMasterPerformanceEffect>											GetMasterPerformanceEffect()					{ return _GetMasterData<HpMasterPerformanceEffect>(HpDef.eMASTERTABLE.PERFORMANCES_EFFECT); }
	public static Dictionary<int, HpMasterFriendShipPerformanceCoefficient>								GetMasterFriendShipPerformanceCoefficient()		{ return _GetMasterData<HpMasterFriendShipPerformanceCoefficient>(HpDef.eMASTERTABLE.FRIENDSHIP_PERFORMANCE_COEFFICIENT); }

	public static Dictionary<int, HpMasterDrama>														GetMasterDramas()									{ return _GetMasterData<HpMasterDrama>(HpDef.eMASTERTABLE.DRAMA); }
	public static Dictionary<int, HpMasterDramaCharacters>											 	GetMasterDramaCharacters()							{ return _GetMasterData<HpMasterDramaCharacters>(HpDef.eMASTERTABLE.DRAMA_CHARACTER); }

	public static Dictionary<int, HpMasterLive>															GetMasterLives()                                { return _GetMasterData<HpMasterLive>(HpDef.eMASTERTABLE.LIVE); }
	public static Dictionary<int, HpMasterLiveStage>													GetMasterLiveStages()                           { return _GetMasterData<HpMasterLiveStage>(HpDef.eMASTERTABLE.LIVE_STAGE); }
	public static Dictionary<int, HpMasterLiveStageDeco>												GetMasterLiveStageDecos()                       { return _GetMasterData<HpMasterLiveStageDeco>(HpDef.eMASTERTABLE.LIVE_STAGE_DECO); }
	public static Dictionary<int, HpMasterLiveCharacterVoice>											GetMasterLiveCharacterVoices()					{ return _GetMasterData<HpMasterLiveCharacterVoice>(HpDef.eMASTERTABLE.LIVE_CHARACTER_VOICE); }
	public static Dictionary<int, HpMasterCardLiveCostume>												GetMasterCardLiveCostumes()						{ return _GetMasterData<HpMasterCardLiveCostume>(HpDef.eMASTERTABLE.CARD_LIVE_COSTUME); }
	public static Dictionary<int, HpMasterLiveCharacterEx>												GetMasterLiveCharacterExs()						{ return _GetMasterData<HpMasterLiveCharacterEx>(HpDef.eMASTERTABLE.LIVE_CHARACTER_EX); }
	public static Dictionary<int, HpMasterLiveCharacterFriendship>										GetMasterLiveCharacterFriendships()				{ return _GetMasterData<HpMasterLiveCharacterFriendship>(HpDef.eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP); }
	public static Dictionary<int, HpMasterLiveCharacterFriendshipLevel>									GetMasterLiveCharacterFriendshipLevels()		{ return _GetMasterData<HpMasterLiveCharacterFriendshipLevel>(HpDef.eMASTERTABLE.LIVE_CHARACTER_FRIENDSHIP_LEVEL); }





	/// <summary>
	/// Main Function to Access Each Master-Data.
	/// </summary>
	/// <returns>The master data.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static Dictionary<int, T> GetMasterData<T>() where T : HpMasterData
	{
		// Maps the row type to its table through HpDef.s_MASTER_TABLETYPE. An unregistered T
		// returns null rather than throwing.
		Type t = typeof(T);
		if (!HpDef.s_MASTER_TABLETYPE.ContainsKey (t))
			return null;
		
		var eMasterTable = HpDef.s_MASTER_TABLETYPE [t];
		return _GetMasterData<T>(eMasterTable);
	}
	/// <summary>
	/// Returns the row with id sId, parsing the table synchronously if it is not cached. When the
	/// id is absent, it calls pOnFailure and returns default(T), which is null because rows are
	/// class objects.
	/// </summary>
	public static T GetMasterDataSingle<T>(int sId, Action pOnFailure = null) 
		where T : HpMasterData
	{
		// HashIndex -> KeyValue
		Dictionary<int, T> masterDict = GetMasterData<T> ();
		if(masterDict.ContainsKey(sId))
			return masterDict [sId];
		else{
			if( pOnFailure != null)
				pOnFailure();
			return default(T);
		}	
	}
	/// <summary>
	/// Delivers a whole table to pCallbackAction. A cached table is delivered synchronously before
	/// this method returns. Otherwise the callback joins a load of the same row type already
	/// running in HpLoadMasterDataAsync, or a new load is started. An unregistered T returns
	/// without ever calling back.
	/// </summary>
	public static void GetMasterDataAsync<T>(
		Action<Dictionary<int, T>> pCallbackAction, 
		int sOneTimeLoopNum = 100) where T : HpMasterData
	{
		Type convertType = typeof(T);
		if( false == HpDef.s_MASTER_TABLETYPE.ContainsKey(convertType))
		{
			return;
		}


		var eMasterTable = HpDef.s_MASTER_TABLETYPE[convertType];

		// MasterTable is already Cached.
		if (I.mbrMasterTables[(int)eMasterTable].Count > 0) 
		{
			// HpDef.ConvertCallbackActionType adapts the typed callback so it can take the
			// non-generic slot.
			var convertedDic = HpDef.ConvertCallbackActionType (pCallbackAction);
			convertedDic(I.mbrMasterTables[(int)eMasterTable]);
		}
		// Load Process does not done or Processing yet.
		else 
		{
			// Running loads are matched by row type. A joined callback is called by that load and
			// not through the wrapper below.
			var progresses = HpLoadMasterDataAsync.GetLoadingProgresses ();
			bool bIsLoading = false;

			if (progresses != null) {
				for (int i = 0; i < progresses.Count; i++) {
					if (progresses [i].mstType == convertType) {
						progresses [i].callbackActions.Add (HpDef.ConvertCallbackActionType (pCallbackAction));
						bIsLoading = true;
						break;
					}
				}
			}

			if(!bIsLoading)
			{
				Action<Dictionary<int, T>> act;

				// Runs when the async load finishes. It stores the result only if the slot is
				// still empty, so a table filled in the meantime by a synchronous getter or a load
				// request keeps its dictionary. It then passes the loaded dictionary to the caller
				// either way, so the caller may receive an instance other than the cached one.
				act = delegate(Dictionary<int, T> pDic){

					if (I.mbrMasterTables[(int)eMasterTable].Count <= 0) 
					{
						I.mbrMasterTables [(int)eMasterTable] = pDic;	
					}
					
					pCallbackAction.Invoke(pDic);
				};

				// sOneTimeLoopNum, 100 by default, is passed through unchanged.
				HpLoadMasterDataAsync.LoadAsync<T>(
					GetFilePath(eMasterTable), 
					act, 
					sOneTimeLoopNum);
			}
		}

	}
	/// <summary>
	/// Fetches one row through GetMasterDataAsync. A missing id calls pOnFailure. An unregistered T
	/// calls neither callback, since GetMasterDataAsync returns early. When the table is already
	/// cached, either callback may run before this method returns.
	/// </summary>
	public static void GetMasterDataSingleAsync<T>(int sId, Action<T> pOnSuccess, Action pOnFailure = null) where T : HpMasterData
	{
		GetMasterDataAsync<T>((pMstDic)=>{
			if(pMstDic.ContainsKey(sId))
			{
				if(pOnSuccess != null)
					pOnSuccess(pMstDic[sId]);
			}
			else{
				if(pOnFailure != null)
					pOnFailure();
			}
		});
	}
	



	/// <summary>
	/// This function to force stop Master Data Sync Process and Load.
	/// Status will be set to IDLE.
	/// </summary>
	public static void InternalForceStopSyncMaster()
	{
		// The flag is true only while a batch is running, that is, in any state other than IDLE
		// and END_FEEDBACK. Stopping during END_FEEDBACK is left to Update's own return to IDLE.
		bool bIsIdle = (false == IsStateFinish() && false == IsStateIdle());
		if( bIsIdle )
		{
			// Nothing here touches a download already started. If its callback arrives later, it
			// finds mbrCurrentDL empty and returns. mbrCacheDownloadNum is kept, so GetProgress
			// then reports total / total = 1, and dataVersion stays at its old value.
			I.mbrState = eSTATE.IDLE;
			I.mbrCurrentDL = string.Empty;	// Make sure this Master-Table processing is not Finished Yet.
			I.mbrDLTableName.Clear();		// Clear ALL Manifest of Master-Data.
		}
	}






	





	//
	// This section is for Debug Log Master Process.
	//
	private static Action<Dictionary<int, T>> GenerateActionLogMstDataDict<T>() 
		where T: HpMasterData
	{
		// Wraps LogMstDic as a typed callback so that GetMasterDataAsync can pass it the loaded
		// table.
		return (pDic) => {
			LogMstDic(pDic);
		};
	}

	private static void LogMstDic<T>(Dictionary<int, T> pMstDic) where T : HpMasterData
	{
		// Builds one text line per row from the key, ". " and the row's ToString; row 7, for
		// example, starts with "7. ".
		StringBuilder sbLog = new StringBuilder();
		sbLog.Append("[HpMasterManager] Output Master Data\n");
		foreach(var kv in pMstDic)
		{
			sbLog.Append(kv.Key + ". " + kv.Value.ToString() + "\n");
		}
	}


	public static void LogMstDataDict<T>() where T : HpMasterData
	{
		// Synchronous variant that parses the table now if it is not cached.
		LogMstDic(GetMasterData<T>());
	}


	public static void LogMstDataDictAsync<T>() where T : HpMasterData
	{
		// Asynchronous variant; a table that is not cached is loaded through
		// HpLoadMasterDataAsync.
		GetMasterDataAsync(GenerateActionLogMstDataDict<T>());
	}


	/// <summary>
	/// This function is Used to Validate ALL Master Table.
	/// </summary>
	public static void LogAllMstDataDictAsync()
	{
		// Finds LogMstDataDictAsync by name among the public static methods, closes it over each
		// registered row type and invokes it. Every table in HpDef.s_MASTER_TABLETYPE is thereby
		// loaded and walked once. The string must match the method name exactly, or method is
		// null.
		Type t = typeof(HpMasterManager);
		var flag = BindingFlags.Public | 
			BindingFlags.Static;
		var method = t.GetMethods(flag)
			.FirstOrDefault(pMethodInfo => pMethodInfo.Name == "LogMstDataDictAsync");

		foreach(Type key in HpDef.s_MASTER_TABLETYPE.Keys)
		{
			var genelicMethod = method.MakeGenericMethod(key);
			// The target is null because the method is static, and the arguments are null because
			// it takes none.
			genelicMethod.Invoke(null, null);
		}
	}
}
