/*
 * Holds the live state of one quest map: its 32x32 floor grid, the chests, gates, barriers, placed
 * and random enemy parties, footstamps, battle counters and mission progress. The load coroutine
 * reads the quest file through loadProc, which builds the grid and sorts each placed object into
 * its list. Difficulty should be set before load, because parsing reads the current difficulty's
 * tables. During play, setEncount picks the current opponent, winEnemyParty, loseEnemyParty or
 * escapeEnemyParty record the outcome, and putStamp marks explored cells. SaveLocalStrage
 * serializes the progress under a fresh random key. After a fresh load, LoadLocalStrage reads it
 * back and reapplies chests, stamps, gates and deck state.
 */
namespace Samurai{namespace App{namespace Field{
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.Security;
using eFieldObject=Samurai.App.Common.eFieldObject;
using eQuestDifficulty=Samurai.App.Common.eQuestDifficulty;
using Samurai.Network;
/// <summary>
/// Only the class's own methods change its fields; other code reads them through properties and
/// through the bit-flag and array accessors near the end.
/// </summary>
public class cFieldData
{	//------------------------------------------------------
	public const int EnemyMax=13;
	public const int DifficultyMax=3;
	public const int RandomEnemyID=9;
	public const int WarpMax=8;
	public const int StairMax=8;
	public const int GateMax=8;
	public const int FieldSize=32;
	/// <summary>
	/// Per-cell bit flags in m_Stamp, combined with OR: Seek 8, Fill 4, Stamp 2, Look 1. Each
	/// feature tests its own mask.
	/// </summary>
	public const byte FloorSeek=8;
	public const byte FloorFill=4;
	public const byte FloorStamp=2;
	public const byte FloorLook=1;
	/// <summary>
	/// Encounter indices at or above this value stand for random parties, and the party slot is
	/// index minus 1024. It is also the byte length of the saved footstamp buffer, since 1024
	/// equals FieldSize*FieldSize.
	/// </summary>
	public const int RandomEnemyIndex=1024;
	public const int KunoichiMax=10;
	public const int RewardCount=10;
	public const int UniqueTresureCount=4;
	public const int BoxMax=20;
	public const int LockedTresureMax=5;
	public const int UniqueTresureMax=4;
	//------------------------------------------------------
	const float EncountLifeDecRate=0.9f;
	//------------------------------------------------------
	static public int MoneyMax;
	static public int SamuraiHPDec;
	static public float EnemyAppearAdd;
	static public float EnemyAppearGaugeMax;
	static public float EnemyAppearMax;
	static public int PreemptParamA;
	static public int PreemptParamB;
	static public int PreemptParamC;
	static public int[] CureMP=new int[3];
	static public int[] CureLife=new int[3];
	//------------------------------------------------------
	eQuestDifficulty m_Difficulty;
	//------------------------------------------------------
	eFieldType m_Fore;
	eFieldType m_Back;
	eFieldType m_Sky;
	eFieldType m_Plane;
	int m_Bgm;
	int m_Level=0;
	//------------------------------------------------------
	int m_ID;
	bool m_GameClear;
	//------------------------------------------------------
	sRect m_Rect;
	/// <summary>
	/// Indexed [x,y], with x as the column and y as the row. loadProc fills it as m_Floor[j,i],
	/// where i is the row read in the outer loop.
	/// </summary>
	sFloorData[ , ]  m_Floor;
	/// <summary>
	/// Indexed [difficulty, slot]. Slot 0 is built with the flag true, slots below RandomEnemyID
	/// hold placed enemies, and slots from RandomEnemyID up hold random-encounter parties.
	/// </summary>
	Common.cEnemyParty[ , ] m_EnemyParty;
	/// <summary>
	/// Holds up to RewardCount start cells, in the order the map scan finds them (row by row, left
	/// to right).
	/// </summary>
	sPoint2[] m_StartPoint;
	//------------------------------------------------------
	cRewardList m_MoneyList;
	cRewardList[] m_TreasureList;
	cRewardList[] m_LockedTreasureList;
	cRewardList[] m_UniqueTreasureList;
	List<cChest> m_TreasureChestList;
	List<cChest> m_LockedTreasureChestList;
	List<cChest> m_UniqueTreasureChestList;
	List<cChest> m_MoneyChestList;
	List<cChest> m_TrophyList;
	List<cLockedObject> m_LockedGate;
	/// <summary>
	/// Null until MissionResult first computes it. After that it is a cache, which
	/// ignoreMissionClear and checkMissionPointQuest overwrite.
	/// </summary>
	bool[] m_MissionClear=null;
	//------------------------------------------------------
	List<cItem> m_RewardResult;
	List<cItem> m_BattleBonusResult;
	List<cItem> m_LuckBonusResult;
	List<cItem> m_MissionRewardResult;
	cItem m_QuestRewardResult;
	int m_MoneyResult=0;
	//------------------------------------------------------
	float m_EnemyAppear;
	//------------------------------------------------------
	float m_Time;
	//------------------------------------------------------
	int m_MoneyUpCampaign;
	int m_LifeDecrease;
	//------------------------------------------------------
	int m_ChestCount;
	int m_RareChestCount;
	int m_TrophyCount;
	int m_RareTrophyCount;
	int m_MoneyCount;
	int m_BossCount;
	int m_EnemyCount;
	int m_BossCountMax;
	int m_EnemyCountMax;
	//------------------------------------------------------
	int m_TargetCount;
	int m_TreasureCount;
	//------------------------------------------------------
	int[] m_SamuraiExp=null;// サムライの経験値.初回フィールド開始時に記録しておく。セーブデータはセーブしない。
	int m_PlayerExp=0;		// プレイヤーの経験値.初回フィールド開始時に記録しておく。セーブデータはセーブしない。
	//------------------------------------------------------
	bool m_UseChakra;
	//------------------------------------------------------
	int m_WinCount;
	//------------------------------------------------------
	uint m_QuestUniqueID;
	//------------------------------------------------------
	int m_RandomEnemyCount;
	//------------------------------------------------------
	bool m_UseItem;
	bool m_UseAllAttack;
	bool m_SamuraiDead;
	int m_BattleTurnMax;
	int m_BattleTurnTotal;
	//------------------------------------------------------
	Common.cKunoichiSkillCount[] m_KunoichiSkillCount;
	//------------------------------------------------------
	int m_PlayerCount;
	sPoint2[] m_WarpData;
	int[] m_StairData;
	/// <summary>
	/// Exploration bits per cell, indexed [x,y] like m_Floor, and written only through putStamp or
	/// on restore.
	/// </summary>
	byte[,]	m_Stamp;
	cFieldCharaInfo m_PlayerInfo;
	List<cFieldCharaInfo> m_EnemyInfo;
	//------------------------------------------------------
	int m_EncountEnemyIndex;
	/// <summary>
	/// Battle outcome from the last win, lose or escape call. It is reset to None by
	/// clearBattleResult.
	/// </summary>
	eBattleResult m_Result;
	bool[] m_GateState;
	bool[] m_BarrierState;
	cQuestData m_QuestData;
	//------------------------------------------------------
	bool m_IsWave;
	int m_WaveEnemyCount;
	int m_WaveChestCount;
	//------------------------------------------------------
	bool m_IsInitialize;
	//------------------------------------------------------
	bool m_UseEscapeItem;
	//------------------------------------------------------
	public class cBattleInfo
	{
		public bool	m_isEncount;
	}
	cBattleInfo m_BattleInfo=new cBattleInfo();
	//------------------------------------------------------
	public enum eCompass : int
	{
		South=0,
		West=1,
		North=2,
		East=3,
	}
	//------------------------------------------------------
	cPointQuest m_PointQuest;
	cPointQuestParam m_PointQuestParam;
	cPointQuestResultParam m_PointQuestResultParam;
	//------------------------------------------------------
	cFieldLocalSaveData m_LocalSaveData;
	//------------------------------------------------------
	bool m_ContinueFlag;
	//------------------------------------------------------
	static readonly string[] OldPlayerPrefsKey_FieldData = new string[] {
	    "386796e4a4c520245bd79979cf487e82",
	    "1713472e6ffeb4426f2f9bf3e40fb424"
    };
	/// <summary>
	/// The local save is stored under this key together with the per-save secret held under
	/// UniqueSecretKeyName. Both are used as opaque identifiers.
	/// </summary>
	public const string PlayerPrefsKey_FieldData="fa759d26555fb810d1e768064d5396ac";
	public const string UniqueSecretKeyName="12afc04ed78daecd37aabbf639af7d2a";
	const string PlayerPrefsKey_MultiplayData="b108e69c686aa9c95874a9eef4891d18";
	bool m_KegareAnnounceFlag;
	//------------------------------------------------------
	cEnemyKilled m_EnemyKilled;
	//------------------------------------------------------
	byte[] m_ItemUseCount = new byte[5];
	//------------------------------------------------------
	public cFieldData(){
        // Allocates every fixed-size table up front so that loadProc and the accessors can index
        // them without null checks. The lists start empty and are filled by loadProc.
        m_Floor = new sFloorData[FieldSize , FieldSize];
        m_EnemyParty=new Common.cEnemyParty[DifficultyMax,EnemyMax];
        m_StartPoint=new sPoint2[RewardCount];
        m_TreasureList=new cRewardList[DifficultyMax];
        m_LockedTreasureList=new cRewardList[DifficultyMax];
        m_UniqueTreasureList=new cRewardList[DifficultyMax];
        m_TreasureChestList=new List<cChest>();
        m_LockedTreasureChestList=new List<cChest>();
        m_UniqueTreasureChestList=new List<cChest>();
        m_MoneyChestList=new List<cChest>();
        m_TrophyList=new List<cChest>();
        m_LockedGate=new List<cLockedObject>();
        m_WarpData=new sPoint2[WarpMax];
        m_StairData=new int[StairMax];
        m_Stamp=new byte[FieldSize,FieldSize];
        m_PlayerInfo=new cFieldCharaInfo();
        m_EnemyInfo=new List<cFieldCharaInfo>();
        m_GateState=new bool[GateMax];
        m_BarrierState=new bool[GateMax];
        m_QuestData=new cQuestData();
		m_Level=0;
		m_SamuraiExp=null;
		m_PlayerExp=0;
	}
	//------------------------------------------------------
	public int ID 				{		get{	return m_ID;	}	}
	//------------------------------------------------------
	public eFieldType Fore		{		get{	return m_Fore;	}	}
	public eFieldType Back		{		get{	return m_Back;	}	}
	public eFieldType Sky		{		get{	return m_Sky;	}	}
	public eFieldType Plane		{		get{	return m_Plane;	}	}
	public int Bgm				{		get{	return m_Bgm;	}	}
	public int Level			{		get{	return m_Level;	}	}
	//------------------------------------------------------
	public uint QuestUniqueID		{	get{	return m_QuestUniqueID;	}	set{m_QuestUniqueID=value; }	}
	//------------------------------------------------------
	public int[] SamuraiExp		{	get{return m_SamuraiExp;	}	set{ m_SamuraiExp=value;}	}	//!<	フィールド開始時点のサムライ経験値(初回フィールドインスタンス生成時にセットしておく)
	public int PlayerExp		{	get{return m_PlayerExp;		}	set{ m_PlayerExp=value;	}	}	//!<	フィールド開始時点のプレイヤー経験値(初回フィールドインスタンス生成時にセットしておく)
	//------------------------------------------------------
	public int xMin				{	get{	return m_Rect.xMin;	}	}
	public int xMax				{	get{	return m_Rect.xMax;	}	}
	public int yMin				{	get{	return m_Rect.yMin;	}	}
	public int yMax				{	get{	return m_Rect.yMax;	}	}
	/// <summary>
	/// Center is the integer midpoint of the occupied bounding box. For xMin 3 and xMax 10 it is
	/// 13/2 = 6.
	/// </summary>
	public int xCenter			{	get{	return (m_Rect.xMin + m_Rect.xMax)/2;	}	}
	public int yCenter			{	get{	return (m_Rect.yMin + m_Rect.yMax)/2;	}	}
	/// <summary>
	/// The size is inclusive: cells 3 to 10 give xSize 8.
	/// </summary>
	public int xSize			{	get{	return m_Rect.xMax - m_Rect.xMin + 1;	}	}
	public int ySize			{	get{	return m_Rect.yMax - m_Rect.yMin + 1;	}	}
	//------------------------------------------------------
	public cRewardList TreasureList
	{
		// Returns the reward table for the current difficulty. Changing Difficulty switches which
		// table setTreasureList draws from.
		get{
			int index=(int)m_Difficulty;
			return m_TreasureList[index];
		}
	}
	public cRewardList LockedTreasureList
	{
		get{
			int index=(int)m_Difficulty;
			return m_LockedTreasureList[index];
		}
	}
	//------------------------------------------------------
	public List<cItem> RewardResult{	get{	return m_RewardResult;		}	set{	m_RewardResult=value;	}	}
	public List<cItem> BattleBonusResult{	get{	return m_BattleBonusResult;		}	set{	m_BattleBonusResult=value;	}	}
	public List<cItem> LuckBonusResult{	get{	return m_LuckBonusResult;	}	set{	m_LuckBonusResult=value;	}	}
	public List<cItem> MissionRewardResult{	get{	return m_MissionRewardResult;	}	set{	m_MissionRewardResult=value;	}	}
	public cItem QuestRewardResult{	get{	return m_QuestRewardResult;	}	set{	m_QuestRewardResult=value;	}	}
	public int MoneyResult{	get{	return m_MoneyResult;	}	set{	m_MoneyResult=value;	}	}
	public int MoneyUpCampaign{	get{	return m_MoneyUpCampaign;	}	set{	m_MoneyUpCampaign=value;	}	}
	public int LifeDecrease{	get{	return m_LifeDecrease;	}	set{	m_LifeDecrease=value;	}	}
	public bool useChakra{	get{	return m_UseChakra;	}	set{	m_UseChakra=value;	}	}
	public bool IsWave{	get{	return m_IsWave;	}	set{	m_IsWave=value;	}	}
	public int WaveEnemyCount{	get{	return m_WaveEnemyCount;	}	set{	m_WaveEnemyCount=value;	}	}
	public int WaveChestCount{	get{	return m_WaveChestCount;	}	set{	m_WaveChestCount=value;	}	}
	//------------------------------------------------------
	public cKunoichiSkillCount[] KunoichiSkillCount{	get{	return m_KunoichiSkillCount;	}	set{	m_KunoichiSkillCount=value;	}	}
	//------------------------------------------------------
	public cBattleInfo BattleInfo{	get{	return m_BattleInfo;}}
	public bool IsInitialize {  get { return m_IsInitialize; } }
	public bool UseEscapeItem { get { return m_UseEscapeItem; } set { m_UseEscapeItem = value; } }
	public bool UseItem { get { return m_UseItem; } set { m_UseItem = value; } }
	public bool UseAllAttack { get { return m_UseAllAttack; } set { m_UseAllAttack = value; } }
	public bool SamuraiDead { get { return m_SamuraiDead; } set { m_SamuraiDead = value; } }
	public int BattleTurnMax { get { return m_BattleTurnMax; } set { m_BattleTurnMax = value; } }
	public int BattleTurnTotal { get { return m_BattleTurnTotal; } set { m_BattleTurnTotal = value; } }
	//------------------------------------------------------
	public cPointQuest PointQuest { get { return m_PointQuest; } }
	public cPointQuestParam PointQuestParam{ get { return m_PointQuestParam; } set { m_PointQuestParam = value; } }
	public cPointQuestResultParam PointQuestResultParam { get { return m_PointQuestResultParam; } }
	//------------------------------------------------------
	public eFieldObject getFloor( int x , int y )
	{
		int ret;
		// Coordinates outside 0..31 return object 0, so callers can probe neighbours past the edge
		// without checking bounds.
		if( x>=0 && y>=0 && x<FieldSize && y<FieldSize ){
			ret=m_Floor[ x , y ].obj1;
		}
		else
		{
			ret=0;
		}
		return (eFieldObject)ret;
	}
    public int getFloorModelAngle( int x , int y )
    {
	    if( x>=0 && y>=0 && x<FieldSize && y<FieldSize ){
			// The stored rotation is shifted by two quarter turns before it becomes degrees. rot1
			// 0 gives (0+2)&3 = 2, which is 180 degrees, and rot1 3 gives 5&3 = 1, which is 90
			// degrees.
			int ret=(m_Floor[ x , y ].rot1+2)&0x3;
			return ret*90;
	    }
	    return 0;
    }
    public bool getFloorNoClip( int x , int y )
    {
	    // True only for an in-range cell whose rotation byte had bit 0x10 set when the map was
	    // read.
	    return (x>=0 && y>=0 && x<FieldSize && y<FieldSize && m_Floor[ x , y ].noclip ) ;
    }
    public eDir getSlideDir( int x , int y )
    {
	    if( x>=0 && y>=0 && x<FieldSize && y<FieldSize ){
			// The same table as toActorDir, indexed by the 0..3 rotation of the first layer.
			// Out-of-range cells default to Forward.
			eDir[] array=new eDir[]{eDir.Back,eDir.Left,eDir.Forward,eDir.Right};
			return array[m_Floor[ x , y ].rot1];
	    }
	    return eDir.Forward;
    }
	/// <summary>
	/// Reads the second object layer, which cleanFloor promotes into the first layer when the top
	/// object is removed.
	/// </summary>
	public eFieldObject getFloor2( int x , int y )
	{
		int ret;
		if( x>=0 && y>=0 && x<FieldSize && y<FieldSize ){
			ret=m_Floor[ x , y ].obj2;
		}
		else
		{
			ret=0;
		}
		return (eFieldObject)ret;
	}
    public int getFloorModelAngle2( int x , int y )
    {
	    if( x>=0 && y>=0 && x<FieldSize && y<FieldSize ){
			int ret=(m_Floor[ x , y ].rot2+2)&0x3;
			return ret*90;
	    }
	    return 0;
    }
    public float getFloorHeight( int x , int y )
    {
	    return ( x>=0 && y>=0 && x<FieldSize && y<FieldSize )?(m_Floor[ x , y ].height) : 0.0f ;
    }
    
    public  float getHeightAroundCoord(float x , float y)
    {
		// Rounds a world position to the nearest cell by adding 0.5 and truncating. For example,
		// 3.6 becomes 4 and 3.4 becomes 3.
		int Ix = (int)(x+0.5f);
		int Iy = (int)(y+0.5f);
		return getFloorHeight(Ix , Iy);
    }
	//------------------------------------------------------
	public void cleanFloor( int x , int y )
	{
		// Removes the top object by moving layer two into layer one. A cell whose obj2 is 0 is
		// left untouched, so the top object stays.
		if( x>=0 && y>=0 && x<FieldSize && y<FieldSize && m_Floor[ x , y ].obj2!=0 ){
			m_Floor[ x , y ].obj1=m_Floor[ x , y ].obj2;
			m_Floor[ x , y ].rot1=m_Floor[ x , y ].rot2;
			m_Floor[ x , y ].obj2=0;
		}
	}
	//------------------------------------------------------
	public string getFilename()
	{
		//------------------------------------------------------
		cGameParamManager paramMgr=cGameManager.GetInstance().ParamManager;
		// Builds the quest file path from the configured quest folder and the zero-padded ID. ID
		// 42 becomes QuestPath + "Quest0042".
		string filename=paramMgr.QuestPath+"Quest"+getNumber();
		return filename;
	}
	//------------------------------------------------------
	public string getNumber()
	{
		// Pads the ID to four digits. Larger IDs simply print more digits.
		return string.Format("{0:0000}" , m_ID );
	}
    //------------------------------------------------------
	public void putStamp( int x, int y )
	{
		// Marks the stepped cell with FloorStamp and its four orthogonal neighbours with
		// FloorLook. The bits are ORed in, so earlier marks are kept.
		putStamp( x , y , FloorStamp );
		putStamp( x + 1, y , FloorLook );
		putStamp( x - 1, y , FloorLook );
		putStamp( x , y + 1, FloorLook );
		putStamp( x , y - 1, FloorLook );
	}
    //------------------------------------------------------
	public void putStamp( int x , int y , byte value )
	{
		// The lower bound is strict (x>0, y>0), so row 0 and column 0 never receive a stamp, and
		// getStamp always reports 0 for them.
		if( x>0 && y>0 && x<FieldSize && y<FieldSize ){
			m_Stamp[ x , y ]|=value;
		}
	}
	//------------------------------------------------------
    //------------------------------------------------------
	public byte getStamp( int x , int y )
	{
		// Uses the same strict bounds as putStamp, so stamp reads and writes agree on which cells
		// exist.
		if( x>0 && y>0 && x<FieldSize && y<FieldSize ){
			return m_Stamp[ x , y ]; 
		}
		return 0;
	}
    //------------------------------------------------------
	void loadProc( cBinaryReader Reader )
	{
		//------------------------------------------------------
		m_QuestData.load(Reader);
		//------------------------------------------------------
		for( int i=0;i<DifficultyMax;i++){
			m_TreasureList[i]=new cRewardList(RewardCount);
			m_TreasureList[i].loadItem(Reader);
		}
		for( int i=0;i<DifficultyMax;i++){
			m_LockedTreasureList[i]=new cRewardList(RewardCount);
			m_LockedTreasureList[i].loadItem(Reader);
		}
		for( int i=0;i<DifficultyMax;i++){
			m_UniqueTreasureList[i]=new cRewardList(UniqueTresureCount);
			m_UniqueTreasureList[i].loadItem(Reader);
		}
		//------------------------------------------------------
		m_MoneyList=new cRewardList(RewardCount);
		m_MoneyList.loadMoney(Reader);
		//------------------------------------------------------
		for( int i=0;i<WarpMax;i++){
			m_WarpData[i]=new sPoint2();
			m_WarpData[i].x=Reader.getByte();
			m_WarpData[i].y=Reader.getByte();
		}
		for( int i=0;i<StairMax;i++ ){
			m_StairData[i]=Reader.getUShort();
		}
		for( int i=0;i<GateMax;i++){
			m_GateState[i]=(Reader.getByte()!=0);
		}
		// Every party is followed directly by its own reward list, so each party record and its
		// rewards are read as a pair.
		for( int i=0;i<DifficultyMax;i++){
			for( int j=0;j<EnemyMax ;j++ ){
				m_EnemyParty[i,j]=new Common.cEnemyParty(j==0);
				m_EnemyParty[i,j].load(Reader);
				m_EnemyParty[i,j].RewardList=new cRewardList(RewardCount);
				m_EnemyParty[i,j].RewardList.loadItem(Reader);
			}
		}
		// Counts the consecutive random-party slots, starting at RandomEnemyID, whose first enemy
		// ID is non-zero, checked at difficulty 0. The first empty slot stops the count, so the
		// result is between 0 and EnemyMax-RandomEnemyID (4).
		m_RandomEnemyCount=0;
		for( int i=RandomEnemyID ; i<EnemyMax ;i++){
			if( m_EnemyParty[0,i].getEnemyID(0)==0 ){
				break;
			}
			m_RandomEnemyCount++;
		}
		//------------------------------------------------------
		m_Fore =(eFieldType)Reader.getShort();
		m_Back =(eFieldType)Reader.getShort();
		m_Sky  =(eFieldType)Reader.getShort();
		m_Plane=(eFieldType)Reader.getShort();
		m_Bgm =Reader.getShort();
		//------------------------------------------------------
		int index=0;
		// The grid is stored row-major: the outer i is y and the inner j is x, with four bytes per
		// cell.
		for( int i=0;i<FieldSize;i++){
			for( int j=0;j<FieldSize;j++){
				//------------------------------------------------------
				byte rotInfo=Reader.getByte();
				byte obj1=Reader.getByte();
				byte obj2=Reader.getByte();
				byte height=Reader.getByte();
				m_Floor[ j , i ].obj1=obj1;
				m_Floor[ j , i ].obj2=obj2;
				// The rotation byte packs rot1 in bits 0-1, rot2 in bits 2-3 and the no-clip flag
				// in bit 4. For example, 0x16 gives rot1 2, rot2 1 and no-clip true.
				m_Floor[ j , i ].rot1=(byte)(rotInfo &0x3);
				m_Floor[ j , i ].rot2=(byte)((rotInfo>>2)&0x3);
				// The height byte is scaled by 0.05, so 20 becomes 1.0.
				m_Floor[ j , i ].height=height*0.05f;
				m_Floor[ j , i ].noclip=((rotInfo &0x10)>0);
				//-------------------
				if( obj1!=0 ){
					if(j<m_Rect.xMin){
						m_Rect.xMin=j;
					}
					if(i<m_Rect.yMin){
						m_Rect.yMin=i;
					}
					if(j>m_Rect.xMax){
						m_Rect.xMax=j;
					}
					if(i>m_Rect.yMax){
						m_Rect.yMax=i;
					}
				}
				//------------------------------------------------------
				int type=(int)m_Difficulty;
				//------------------------------------------------------
				if( obj1>=(int)eFieldObject.Enemy01 && obj1<=(int)eFieldObject.Enemy09 ){
					//-------------------
					int enemyID=(int)obj1-(int)eFieldObject.Enemy01;
					cFieldCharaInfo data;
					// The facing comes from the cell's first-layer rotation, read as a compass
					// value.
					data=new cFieldCharaInfo(enemyID,j,i,toActorDir((cFieldData.eCompass)m_Floor[ j , i ].rot1));
					data.EnemyMove=m_EnemyParty[ type , enemyID ].Move;
					m_EnemyInfo.Add(data);
					//---
					cleanFloor( j , i );
					// Only Enemy01 markers count as bosses. The totals become the Max values used
					// later by mission progress.
					if( obj1==(int)eFieldObject.Enemy01 ){
						m_BossCount++;
					}
					m_EnemyCount++;
				}
				else if( obj1==(int)eFieldObject.TreasureA1  ){
					// Plain chests get their contents later from setTreasureList, matched by their
					// position in this list.
					cChest chest=new cChest();
					chest.setPosition((byte)j,(byte)i);
					m_TreasureChestList.Add(chest);
					m_TreasureCount++;
				}
				else if( obj1>=(int)eFieldObject.TreasureA2 && obj1<=(int)eFieldObject.TreasureA5 ){
					//-------------------
					cChest chest=new cChest();
					chest.setPosition((byte)j,(byte)i);
					m_LockedTreasureChestList.Add(chest);
					m_TreasureCount++;
				}
				else if( obj1>=(int)eFieldObject.TreasureB1 && obj1<=(int)eFieldObject.TreasureB4 ){
					//-------------------
					int uniqueID=(int)obj1-(int)eFieldObject.TreasureB1+0;
					sReward item=m_UniqueTreasureList[type].Get( uniqueID );
					cChest chest=new cChest();
					chest.setPosition((byte)j,(byte)i);
					// Unique chest contents are always flagged rare.
					chest.set(
						item.Category,
						item.ID,
						item.Count,
						true
					);
					m_UniqueTreasureChestList.Add(chest);
					m_TreasureCount++;
				}
				else if( obj1==(int)eFieldObject.Money1 ){
					//-------------------
					cChest chest=new cChest();
					chest.setPosition((byte)j,(byte)i);
					m_MoneyChestList.Add(chest);
					m_TreasureCount++;
				}
				else if( obj1>=(int)eFieldObject.KeyA1B && obj1<=(int)eFieldObject.KeyA1F ){
					//-------------------
					int Key=(int)obj1;
					// Locked gates keep their marker value as the key. The Get and Set
					// LockedGateState methods later match both this key and the position.
					cLockedObject item=new cLockedObject();
					item.set(Key,false);
					item.setPosition((byte)j,(byte)i);
					m_LockedGate.Add(item);
				}
				else if( obj1==(int)eFieldObject.Start && index<RewardCount )
				{
					//-------------------
					m_StartPoint[index]=new sPoint2((byte)j,(byte)i);
					index++;
					cleanFloor( j , i );
				}
				else if( obj1==(int)eFieldObject.EventTarget )
				{
					//-------------------
					m_TargetCount++;
				}
			}    
		}
		// These totals are fixed here, while BossCount and EnemyCount fall as enemies are
		// defeated, and their difference drives getMissionProgress.
		m_BossCountMax=m_BossCount;
		m_EnemyCountMax=m_EnemyCount;
	}
	//------------------------------------------------------
	public IEnumerator load( int id , bool forEditor=false )
	{
		//------------------------------------------------------
		m_IsInitialize=false;
		//------------------------------------------------------
		m_Rect.xMin=m_Rect.yMin=FieldSize;
		m_Rect.xMax=m_Rect.yMax=0;
		m_GameClear=false;
		//------------------------------------------------------
		m_ID=id;
		cBinaryReader Reader=new cBinaryReader();
		if( forEditor)
			throw new System.Exception("cFieldData.load failure!");
		// The read starts asynchronously, and the loop yields one frame at a time until the reader
		// reports that it is no longer loading.
		Reader.loadAndOpen( getFilename() );
		while( Reader.IsLoading )
		{
			yield return null;
		}
		if(forEditor)
		{
			loadProc(Reader);
		}else
		{
			// Parsing is wrapped in cThread.Start, and the coroutine yields on its result. Callers
			// should run load as a coroutine and wait for IsInitialize to become true.
			yield return cThread.Start(()=>{
				loadProc(Reader);
			});
		}
		// The reader is closed and unloaded only after parsing has finished with it.
		Reader.close();
		Reader.unload();
		//------------------------------------------------------
		clearEncount();
		//------------------------------------------------------
		if( m_TreasureChestList.Count > BoxMax )
			Debug.LogError("Too Many Treasure box. : id="+id );
		// Chest state arrays and the saved state are sized by BoxMax. A map with more chests only
		// logs an error and still loads.
		if( m_MoneyChestList.Count > BoxMax )
			Debug.LogError("Too Many Money box. : id="+id );
		//------------------------------------------------------
		initPlayerInfo();
		//------------------------------------------------------
		m_IsInitialize=true;
	}
	//------------------------------------------------------
	eDir toActorDir(eCompass rot)
	{
		// Maps the four compass rotations to actor facings. Any value other than 0, 1 or 2 becomes
		// Right.
		switch(rot)
		{
		case eCompass.South:	return eDir.Back;
		case eCompass.West:		return eDir.Left;
		case eCompass.North:	return eDir.Forward;
		default:				return eDir.Right;
		}
	}
	//------------------------------------------------------
	public void setTreasureList(int[] list )
	{
		//------------------------------------------------------
		int count=(list.Length >=m_TreasureChestList.Count)?m_TreasureChestList.Count:list.Length;
		// Fills plain chests in list order from the caller's draw values, up to whichever count is
		// smaller, and leaves extra chests or extra values unused.
		for(int i=0;i<count;i++)
		{
			// Each draw is wrapped into the 10-entry reward table, so 23 selects entry 3.
			int value=list[i]%RewardCount;
			sReward reward=TreasureList.Get(value);
			m_TreasureChestList[i].set(
				reward.Category,
				reward.ID,
				reward.Count,
				reward.Rare
			);
		}
	}
	//------------------------------------------------------
	public void setLockedTreasureList(int[] list )
	{
		//------------------------------------------------------
		if( list==null ){
			return;
		}
		int count=(list.Length >=m_LockedTreasureChestList.Count) ? m_LockedTreasureChestList.Count:list.Length;
		for( int i=0;i<count;i++)
		{
			int value=list[i]%RewardCount;
			sReward reward=LockedTreasureList.Get(value);
			m_LockedTreasureChestList[i].set(
				reward.Category,
				reward.ID,
				reward.Count,
				reward.Rare
			);
		}
	}
	//------------------------------------------------------
	public bool[] getTreasureListState()
	{
		// The result always has BoxMax entries. Chests past the list count read false, and chests
		// past BoxMax are omitted.
		int count=(BoxMax>=m_TreasureChestList.Count) ? (m_TreasureChestList.Count): BoxMax;
		bool[] result=new bool[BoxMax];
		for( int i=0;i<count;i++)
		{
			result[i]=m_TreasureChestList[i].Got;
		}
		return result;
	}
	//------------------------------------------------------
	public bool[] getLockedTreasureListState()
	{
		int count=(LockedTresureMax>=m_LockedTreasureChestList.Count) ? (m_LockedTreasureChestList.Count):LockedTresureMax;
		bool[] result=new bool[LockedTresureMax];
		for( int i=0;i<count;i++)
		{
			result[i]=m_LockedTreasureChestList[i].Got;
		}
		return result;
	}
	//------------------------------------------------------
	public bool[] getUniqueTreasureListState()
	{
		int count=(UniqueTresureMax>=m_UniqueTreasureChestList.Count) ? (m_UniqueTreasureChestList.Count):UniqueTresureMax;
		bool[] result=new bool[UniqueTresureMax];
		for( int i=0;i<count;i++)
		{
			result[i]=m_UniqueTreasureChestList[i].Got;
		}
		return result;
	}
	//------------------------------------------------------
	public void setMoneyList( int[] list )
	{
		//------------------------------------------------------
		int count=(list.Length >=m_MoneyChestList.Count)?m_MoneyChestList.Count:list.Length;
		for(int i=0;i<count;i++)
		{
			// The value indexes the money table directly, without wrapping. Entries 6 and above
			// mark the chest as rare.
			int value=list[i];
			sReward reward=m_MoneyList.Get(value);
			m_MoneyChestList[i].set(
				reward.Category,
				reward.ID,
				reward.Count,
				value>=6
			);
		}
	}
	//------------------------------------------------------
	public bool[] getMoneyListState()
	{
		int count=(BoxMax>=m_MoneyChestList.Count)?(m_MoneyChestList.Count):BoxMax;
		bool[] result=new bool[BoxMax];
		for( int i=0;i<count;i++)
		{
			result[i]=m_MoneyChestList[i].Got;
		}
		return result;
	}
	//------------------------------------------------------
	public cFieldCharaInfo getPlayerInfo()
	{
		return m_PlayerInfo;
	}
	//------------------------------------------------------
	public void initPlayerInfo( int id=0)
	{
		// An ID outside the start-point table is ignored, which leaves the player where they were.
		if(id>=RewardCount)
		{
			return;
		}
		//------------------------------------------------------
		int ix=m_StartPoint[id].x;
		int iy=m_StartPoint[id].y;
		// The facing defaults to Back. The cells above, left and right are then tried in that
		// order, and the first whose object is below NormalC2 decides the facing.
		eDir dir=eDir.Back;
		//------------------------------------------------------
		if( getFloor( ix , iy - 1 ) < eFieldObject.NormalC2 )	{	dir=eDir.Forward;		}
		else if( getFloor( ix - 1, iy ) < eFieldObject.NormalC2 )	{	dir=eDir.Right;	}
		else if( getFloor(ix +1,iy) < eFieldObject.NormalC2 )	{	dir=eDir.Left;		}
		//------------------------------------------------------
		m_PlayerInfo.set(m_StartPoint[id].x,m_StartPoint[id].y,dir);
	}
	//------------------------------------------------------
	public void setPlayerInfo( int x , int y , eDir dir )
	{
		m_PlayerInfo.set( x , y , dir );
	}
	//------------------------------------------------------
	public void setPlayerInfo(eFieldObject obj)
	{
		// Places the player on the first cell, in row-major scan order, whose top object equals
		// the given PlayerS1..PlayerS8 marker. Other objects, or no match, leave the player
		// unchanged.
		if( eFieldObject.PlayerS1<=obj && obj<=eFieldObject.PlayerS8 )
		{
			for( int i=0;i<FieldSize;i++ )
			{
				for( int j=0;j<FieldSize;j++ )
				{
					if( m_Floor[j,i].obj1 == (byte)obj){
						eDir dir=toActorDir((cFieldData.eCompass)m_Floor[j,i].rot1);
						m_PlayerInfo.set(j,i,dir);
						return;
					}
				}
			}
		}
	}
	//------------------------------------------------------
	public void initPointQuest()
	{
		// Creates the point-quest state only once, and only when the quest table marks this quest
		// as a point quest.
		if( m_PointQuest==null && Infomation.IsPointQuest)
		{
			m_PointQuest=new cPointQuest();
			m_PointQuestResultParam = new cPointQuestResultParam();
		}
	}
	//------------------------------------------------------
	public void initPower( int power , int agi )
	{
		//------------------------------------------------------
		int type=(int)m_Difficulty;
		//------------------------------------------------------
		m_PlayerInfo.Power=power;
		m_PlayerInfo.Agility=agi;
		//------------------------------------------------------
		int len_0=m_EnemyParty.GetLength(1);
		int[] Powers=new int[len_0];
		int[] Agilitys=new int[len_0];
		for(int i=0;i<len_0;i++)
		{
			Powers[i]=m_EnemyParty[type,i].getTotalPower();
			Agilitys[i]=m_EnemyParty[type,i].getTotalAgility();
		}
		foreach( cFieldCharaInfo item in m_EnemyInfo ){
			// Entries with ID -1 have their power zeroed and keep their agility.
			if( item.ID!=-1 ){
				item.Power=Powers[item.ID];
				item.Agility=Agilitys[item.ID];
			}
			else
			{
				item.Power=0;
			}
		}
	}
	//------------------------------------------------------
	public void initKunoichiSkill(Common.cKunoichi kunoichi)
	{
		//------------------------------------------------------
		cGameParamManager skillMgr=cGameManager.GetInstance().ParamManager;
		//------------------------------------------------------
		if(m_KunoichiSkillCount==null){
			m_KunoichiSkillCount=new Common.cKunoichiSkillCount[Common.cKunoichiData.SkillMax];
		}
		//------------------------------------------------------
		for(int i=0;i<Common.cKunoichiData.SkillMax;i++){
			if( m_KunoichiSkillCount[i] == null ){
				m_KunoichiSkillCount[i]=new Common.cKunoichiSkillCount();
				Common.eKunoichiSkill id=kunoichi.getSkill(i);
				m_KunoichiSkillCount[i].Set( skillMgr.getKunoichiSkillData(id) );
			}
		}
		//------------------------------------------------------
	}
	//------------------------------------------------------
	public int EnemyCount
	{
		// This counts every placed-enemy entry, including defeated ones, so indices stay stable
		// for the save data and EnemyFlag.
		get{ return m_EnemyInfo.Count; }
	}
	//------------------------------------------------------
	public int RandomEnemyCount
	{
		get{ return m_RandomEnemyCount; }
	}
	//------------------------------------------------------
	public cFieldCharaInfo getEnemyInfo(int index)
	{
		if( 0<= index && index < EnemyCount )
		{
			// A defeated entry (negative ID) reads as null, even though its slot still exists.
			return (m_EnemyInfo[index].ID<0)?null: m_EnemyInfo[index];
		}
		return null;
	}
	//------------------------------------------------------
	public void setEnemyInfo( int index , int x , int y , eDir dir )
	{
		if( 0<= index && index < EnemyCount )
		{
			m_EnemyInfo[index].set(x,y,dir);
		}
	}
	//------------------------------------------------------
	public cEnemyParty getEnemyParty( int index ){
		// Placed-enemy indices resolve through that enemy's ID. Any other index is taken as
		// RandomEnemyIndex plus a slot. An unset encounter (-1) becomes slot -1025, which
		// getEnemyPartyByID rejects with null.
		if( 0<= index && index < EnemyCount ){
			return getEnemyPartyByID( m_EnemyInfo[index].ID );
		}
		//------------------------------------------------------
		return getEnemyPartyByID( index-RandomEnemyIndex );
	}
	//------------------------------------------------------
	public cEnemyParty getRandomEnemyParty( int index )
	{
		// Random party k maps to slot RandomEnemyID+k. Index 0 resolves to slot 9.
		return getEnemyParty(RandomEnemyIndex+RandomEnemyID+index);
	}
	//------------------------------------------------------
	public cEnemyParty getEnemyPartyByID( int id )
	{
		int difficulty=(int)m_Difficulty;
		// A slot whose first enemy ID is 0 counts as empty and returns null, just like an
		// out-of-range ID.
		if( 0<= id && id < EnemyMax && (int)m_EnemyParty[difficulty,id].getEnemyID(0)!=0 )
		{
			return m_EnemyParty[ difficulty,id ];
		}
		return null;
	}
	//------------------------------------------------------
	public void setEncount( int index )
	{
		m_EncountEnemyIndex=index;
	}
	//------------------------------------------------------
	public void clearEncount()
	{
		// The value -1 means no current encounter. The win, lose and escape methods then do
		// nothing, and getEncountEnemyID returns -1.
		m_EncountEnemyIndex=-1;
	}
	//------------------------------------------------------
	public cEnemyParty getEncountEnemyParty()
	{
		return getEnemyParty(m_EncountEnemyIndex);
	}
	//------------------------------------------------------
	public int getEncountEnemyID(){
		// For a placed enemy this returns its OriginalID, which the entry keeps even after erase.
		// For a random encounter it returns the party slot, and otherwise -1.
		if( m_EncountEnemyIndex>=0 && m_EncountEnemyIndex < EnemyCount ){
			return m_EnemyInfo[m_EncountEnemyIndex].OriginalID;
		}
		if( m_EncountEnemyIndex>=RandomEnemyIndex ){
			return m_EncountEnemyIndex-RandomEnemyIndex;
		}
		return -1;
	}
	//------------------------------------------------------
	public bool isRandomEncountEnemy()
	{
		return (m_EncountEnemyIndex>=RandomEnemyIndex);
	}
	//------------------------------------------------------
	public bool isBossEnemy()
	{
		// This tests only whether the encounter index is 0, the first placed-enemy entry. It does
		// not check the party's BossFlag.
		return (m_EncountEnemyIndex==0);
	}
	//------------------------------------------------------
	public void winEnemyParty()
	{
		// A win against a placed enemy records the kill, lowers the boss and enemy counters, and
		// erases the map entry. A random encounter only records the win.
		if( m_EncountEnemyIndex>=0 ){
			//------------------------------------------------------
			if( m_EncountEnemyIndex<EnemyCount ){
				cEnemyParty party=getEncountEnemyParty();
				if(party!=null){
					AddEnemyKilled(party);
					if(party.BossFlag){
						m_BossCount--;
					}
					m_EnemyCount--;
				}
				// The erase happens even if the party lookup returned null, so the map marker
				// disappears either way.
				m_EnemyInfo[m_EncountEnemyIndex].erase();
			}
			//------------------------------------------------------
			m_Result=eBattleResult.Win;
			m_WinCount++;
		}
	}
	//------------------------------------------------------
	public void loseEnemyParty()
	{
		// Loss and escape only set the result, and only while an encounter is active. Counters and
		// enemy entries stay unchanged.
		if( m_EncountEnemyIndex>=0 ){
			m_Result=eBattleResult.Lose;
		}
	}
	//------------------------------------------------------
	public void escapeEnemyParty()
	{
		if( m_EncountEnemyIndex>=0 ){
			m_Result=eBattleResult.Escape;
		}
	}
	//------------------------------------------------------
	public void clearBattleResult()
	{
		m_Result=eBattleResult.None;
	}
	//------------------------------------------------------
	public eBattleResult BattleResult { get{	return m_Result;	} }
	//------------------------------------------------------
	public bool GameClear{	get{	return m_GameClear;	}	set{	m_GameClear=value;	}}
	//------------------------------------------------------
	public eQuestDifficulty Difficulty{	get{	return m_Difficulty;	}	set{	m_Difficulty=value;	}}
	//------------------------------------------------------
	public string GetBaseName(eFieldType id)
	{
		// ID 7 gives "Field/No007/F007_". Asset names append a suffix to this prefix.
		string no=string.Format("{0:000}",(int)id);
		string stageName = "Field/No"+no+"/F"+no+"_";
		return stageName;
	}
	//------------------------------------------------------
	public string[] GetBaseDirectoryAndName(eFieldType id , string prefix )
	{
		string no=string.Format("{0:000}",(int)id);
		string baseDir = "Field/No"+no;
		string baseFilename = "F"+no+"_";
		return new string[]{ baseDir , baseFilename + prefix };
	}
	//------------------------------------------------------
	public string GetBattleName()
	{
		// Every difficulty other than Normal selects the "_H" battle scene.
		if(m_Difficulty==eQuestDifficulty.Normal)
		{
			return GetBaseName(Fore)+"Battle";
		}
		else
		{
			return GetBaseName(Fore)+"Battle_H";
		}
	}
	//------------------------------------------------------
	public eFieldType GetBattleFieldType()
	{
		return Fore;
	}
	//------------------------------------------------------
	public sPoint2 GetWarpPoint(Common.eFieldObject obj)
	{
		// Object values from Warp0 onwards index the eight warp slots. Anything else returns
		// (255,255), which lies outside the 32-cell grid.
		int id=(int)obj-(int)Common.eFieldObject.Warp0;
		if( 0 <= id && id < m_WarpData.Length ){
			return m_WarpData[ id ];
		}
		return new sPoint2(255,255);
	}
	//------------------------------------------------------
	public int GetStairQuest(Common.eFieldObject obj)
	{
		// TrapE1 always leads to the next quest ID.
		if(obj==Common.eFieldObject.TrapE1)
		{
			return ID+1;
		}
		//------------------------------------------------------
		int id=(int)obj-(int)Common.eFieldObject.StairLeft;
		if( 0 <= id && id < m_StairData.Length ){
			int nextID=m_StairData[ id ];
			if(nextID!=0)
			{
				return nextID;
			}
			// A stair slot holding 0 falls back to a neighbouring quest. Objects from StairLeft
			// through IceCaveDownC go to ID-1, and the rest go to ID+1, so a quest with ID 12 goes
			// to 11 or 13. Objects outside the eight stair slots return 0.
			if(obj >= Common.eFieldObject.StairLeft && obj <= Common.eFieldObject.IceCaveDownC)
			{
				return ID-1;
			}
			return ID+1;
		}
		return 0;
	}
	//------------------------------------------------------
	public bool GetGateState(Common.eFieldObject obj)
	{
		// Open and closed gate objects with the same offset share one state entry, so a gate reads
		// the same whichever sprite is placed.
		int id=(int)obj-(int)Common.eFieldObject.OpenGate0;
		if( 0 <= id && id < m_GateState.Length ){
			return m_GateState[ id ];
		}
		id=(int)obj-(int)Common.eFieldObject.CloseGate0;
		if( 0 <= id && id < m_GateState.Length ){
			return m_GateState[ id ];
		}
		return false;
	}
	//------------------------------------------------------
	public void SetGateState(Common.eFieldObject obj,bool state)
	{
		// Only offsets from OpenGate0 are accepted here. Passing a CloseGate object writes nothing
		// unless its value also falls in that range.
		int id=(int)obj-(int)Common.eFieldObject.OpenGate0;
		if( 0 <= id && id < m_GateState.Length ){
			m_GateState[ id ]=state;
		}
	}
	//------------------------------------------------------
	public bool GetBarrierState(Common.eFieldObject obj)
	{
		// As with gates, the male and female barrier variants share one state array by offset.
		int id=(int)obj-(int)Common.eFieldObject.OnlyMaleBarrier0;
		if( 0 <= id && id < m_BarrierState.Length ){
			return m_BarrierState[ id ];
		}
		id=(int)obj-(int)Common.eFieldObject.OnlyFemaleBarrier0;
		if( 0 <= id && id < m_BarrierState.Length ){
			return m_BarrierState[ id ];
		}
		return false;
	}
	//------------------------------------------------------
	public void SetBarrierState(Common.eFieldObject obj,bool state)
	{
		int id=(int)obj-(int)Common.eFieldObject.OnlyMaleBarrier0;
		if( 0 <= id && id < m_BarrierState.Length ){
			m_BarrierState[ id ]=state;
		}
	}
	//------------------------------------------------------
	public bool GetLockedGateState(Common.eFieldObject obj,int x,int y)
	{
		//------------------------------------------------------
		int id=(int)obj;
		//------------------------------------------------------
		foreach( cLockedObject gate in m_LockedGate)
		{
			// A gate matches only if both the key and the position are the same. An unknown gate
			// reads as closed.
			if( gate.Key==id && gate.checkPosition((byte)x,(byte)y) )
			{
				return gate.Opened;
			}
		}
		return false;
	}
	//------------------------------------------------------
	public void SetLockedGateState(Common.eFieldObject obj,int x,int y,bool state)
	{
		//------------------------------------------------------
		int id=(int)obj;
		//------------------------------------------------------
		foreach( cLockedObject gate in m_LockedGate)
		{
			if( gate.Key==id && gate.checkPosition((byte)x,(byte)y) ){
				gate.Opened=state;
				return;
			}
		}
	}
	//------------------------------------------------------
	public float EnemyAppear
	{
		get{	return m_EnemyAppear;	}
		set{	m_EnemyAppear=value;	}
	}
	public void AddEnemyAppear( float value )
	{
		// The gauge only rises on maps with random parties. It is clamped to EnemyAppearMax, and
		// once it reaches the cap, further adds do nothing.
		if( m_RandomEnemyCount>0  ){
			//------------------------------------------------------
			if( m_EnemyAppear < EnemyAppearMax ){
				m_EnemyAppear+=value;
				if( m_EnemyAppear > EnemyAppearMax ){
					m_EnemyAppear = EnemyAppearMax;
				}
			}
		}
	}
	public void DecEnemyAppear( float value )
	{
		// The gauge never goes below zero. Subtracting 3 from 2 leaves 0.
		m_EnemyAppear-=value;
		if( m_EnemyAppear < 0.0f ){
			m_EnemyAppear = 0;
		}
	}
	//------------------------------------------------------
	public bool CheckRandomEncount()
	{
		if( m_RandomEnemyCount<= 0 )
		{
			return false;
		}
		// The encounter chance grows with the square of the gauge: a gauge of 5 gives 25 × 0.01 =
		// 0.25, a 25% chance per check. A gauge of 10 or more passes on nearly every call.
		float value=m_EnemyAppear*m_EnemyAppear*0.010f;
		float random=UnityEngine.Random.value;
		if( random < value ){
			return true;
		}
		return false;
	}
	//------------------------------------------------------
	public int GetRandomEnemyIndex()
	{
		// Encodes a random party as RandomEnemyIndex + RandomEnemyID + k. getEnemyParty subtracts RandomEnemyIndex to get
		// slot 9+k, so k=2 gives 1035 and then slot 11.
		return RandomEnemyIndex+RandomEnemyID+UnityEngine.Random.Range(0,m_RandomEnemyCount);
	}
	//------------------------------------------------------
	public cQuestData QuestData
	{
		get{
			return m_QuestData;
		}
	}
	//------------------------------------------------------
	public int TresureDrawIndex
	{
		get{
			// Difficulty-specific offsets (0, 3, 5). Any other difficulty falls back to 0.
			switch(m_Difficulty){
			case eQuestDifficulty.Normal:	return 0;
			case eQuestDifficulty.Hard:	return 3;
			case eQuestDifficulty.VeryHard:	return 5;
			}
			return 0;
		}
	}
	//------------------------------------------------------
	public cChest getChest(int x,int y)
	{
		//------------------------------------------------------
		byte bx=(byte)x;
		byte by=(byte)y;
		//------------------------------------------------------
		foreach( cChest item in m_TreasureChestList)
		{
			if( item.checkPosition(bx,by) ){
				if(item.Got==false){
					return item;
				}
				// The first chest found at that position ends the search in its list, even if it
				// was already taken. The next list is then searched, and null means no untaken
				// chest is there.
				break;
			}
		}
		//------------------------------------------------------
		foreach(	cChest item in m_MoneyChestList)
		{
			if( item.checkPosition(bx,by) ){
				if(item.Got==false){
					return item;
				}
				break;
			}
		}
		//------------------------------------------------------
		foreach( cChest item in m_LockedTreasureChestList)
		{
			if( item.checkPosition(bx,by) ){
				if(item.Got==false){
					return item;
				}
				break;
			}
		}
		//------------------------------------------------------
		foreach( cChest item in m_UniqueTreasureChestList)
		{
			if( item.checkPosition(bx,by) ){
				if(item.Got==false){
					return item;
				}
				break;
			}
		}
		return null;
	}
	//------------------------------------------------------
	public void addTrophy(eItemCategory category,uint ID,int count,bool rare)
	{
		//------------------------------------------------------
		if( category == eItemCategory.BattleCure )
		{
			// Battle cure items are never recorded as trophies or counted.
			return;
		}
		//------------------------------------------------------
		if( category == eItemCategory.Money )
		{
			// Money goes only into MoneyCount through its setter, which caps it at MoneyMax. No
			// trophy entry is made for it.
			MoneyCount+=count;
		}else{
			//------------------------------------------------------
			cChest Trophy=new cChest();
			Trophy.set(category,ID,count,rare);
			// Trophies are stored as already-got chests, so getRewardArray and the saved trophy
			// list include them unconditionally.
			Trophy.Got=true;
			Trophy.Rare=rare;
			m_TrophyList.Add(Trophy);
			//------------------------------------------------------
			if( rare ){
				RareTrophyCount++;
			}else{
				TrophyCount++;
			}
		}
	}
	//------------------------------------------------------
	public int ItemChestCount
	{
		get{ return m_ChestCount; }
		set{ m_ChestCount=value; }
	}
	//------------------------------------------------------
	public int RareItemChestCount
	{
		get{ return m_RareChestCount; }
		set{ m_RareChestCount=value; }
	}
	//------------------------------------------------------
	public int TrophyCount
	{
		get{ return m_TrophyCount; }
		set{ m_TrophyCount=value; }
	}
	//------------------------------------------------------
	public int RareTrophyCount
	{
		get{ return m_RareTrophyCount; }
		set{ m_RareTrophyCount=value; }
	}
	//------------------------------------------------------
	public int MoneyCount
	{
		get{ return m_MoneyCount; }
		// The setter clamps to the static MoneyMax, so any path adding money cannot exceed it.
		set{ m_MoneyCount=value;
			//------------------------------------------------------
			if(m_MoneyCount>MoneyMax)
			{
				m_MoneyCount=MoneyMax;
			}
		}
	}
	//------------------------------------------------------
	public int BossCount
	{
		get{ return m_BossCount; }
		set{ m_BossCount=value; }
	}
	//------------------------------------------------------
	public int TargetCount
	{
		get{ return m_TargetCount; }
		set{ m_TargetCount=value; }
	}
	//------------------------------------------------------
	public int updateTime()
	{
		//------------------------------------------------------
		m_Time+=Time.deltaTime;
		//------------------------------------------------------
		return LimitTime;
	}
	//------------------------------------------------------
	public int LimitTime
	{
		get{
			if( m_QuestData.TimeLimit>0.0f ){
				// -1 means the quest has no time limit. Otherwise this returns the whole seconds
				// left, never below 0: a 300-second limit with 120.7 elapsed returns 179.
				int limit=(int)(m_QuestData.TimeLimit-m_Time);
				return (limit>=0)?limit:0;
			}
			return -1;
		}
	}
	//------------------------------------------------------
	public void initTime()
	{
		m_Time=0;
	}
	//------------------------------------------------------
	public bool checkMission(int index)
	{
		//------------------------------------------------------
		cQuestInfomation info=Infomation;
		// A mission already cleared earlier reports false here, so MissionResult only marks
		// missions newly cleared on this run.
		if( info.checkMissionClear(m_Difficulty,index) )
		{
			return false;// already clear.
		}
		cQuestData.sMissionParam mission=m_QuestData.getMissionParam((int)m_Difficulty,index);
		//------------------------------------------------------
		cPlayer player=cGameManager.GetInstance().ParamManager.Player;
		cDeck cd=player.Deck;
		switch( mission.Term )
		{
		// Only plain and money chests must all be taken. Locked and unique chests are not checked.
		case eMissionTerm.No002:
			//------------------------------------------------------
			foreach( cChest item in m_TreasureChestList )
			{
				if( item.Got==false ){
					return false;
				}
			}
			//------------------------------------------------------
			foreach( cChest item in m_MoneyChestList )
			{
				if( item.Got==false ){
					return false;
				}
			}
			return true;
		case eMissionTerm.No001:
			// These compare live counters that winEnemyParty lowers, so these missions pass once
			// every boss or every enemy is defeated.
			return m_BossCount==0;
		case eMissionTerm.No003:
			return m_EnemyCount==0;
		case eMissionTerm.No004:
			return (getFootStampRatio() >= mission.X);
		case eMissionTerm.No005:
			return !m_UseChakra;
		case eMissionTerm.No006:
			return cd.checkElementSet(eElement.Fire);
		case eMissionTerm.No007:
			return cd.checkElementSet(eElement.Water);
		case eMissionTerm.No008:
			return cd.checkElementSet(eElement.Thunder);
		case eMissionTerm.No009:
			return cd.checkElementSet(eElement.Wind);
		case eMissionTerm.No010:
			return cd.checkElementSet(eElement.Light);
		case eMissionTerm.No011:
			return cd.checkElementSet(eElement.Dark);
		case eMissionTerm.No012:
			return cd.checkTypeSet(eSamuraiType.Attack);
		case eMissionTerm.No013:
			return cd.checkTypeSet(eSamuraiType.Defence);
		case eMissionTerm.No014:
			return cd.checkTypeSet(eSamuraiType.Balance);
		case eMissionTerm.No015:
			return cd.checkTypeSet(eSamuraiType.Physical);
		case eMissionTerm.No016:
			return cd.checkTypeSet(eSamuraiType.Agile);
		case eMissionTerm.No017:
			return cd.checkTypeSet(eSamuraiType.Lucky);
		case eMissionTerm.No018:
			return cd.checkSexSet(eSex.Male);
		case eMissionTerm.No019:
			return cd.checkSexSet(eSex.Female);
		//------------------------------------------------------
		case eMissionTerm.No020:
			// Clearing time must be strictly below X seconds. Turn-count missions below use
			// less-than-or-equal.
			return m_Time<mission.X;
		case eMissionTerm.No021:
			return m_WinCount>=mission.X;
		case eMissionTerm.No022:
			return (int)(cd.Kunoichi.LifeRate*100)>=mission.X;
		case eMissionTerm.No023:
			return cd.checkWeaponTypeSet(eWeaponType.Sword);
		case eMissionTerm.No024:
			return cd.checkWeaponTypeSet(eWeaponType.Bow);
		case eMissionTerm.No025:
			return cd.checkWeaponTypeSet(eWeaponType.Spear);
		case eMissionTerm.No026:
			return cd.checkWeaponTypeSet(eWeaponType.Axe);
		case eMissionTerm.No027:
			return cd.checkWeaponTypeSet(eWeaponType.Staff);
		case eMissionTerm.No028:
			return cd.checkWeaponTypeSet(eWeaponType.Gun);
		case eMissionTerm.No029:
			return UseAllAttack;
		case eMissionTerm.No030:
			return !m_SamuraiDead;
		case eMissionTerm.No031:
			return !UseItem;
		case eMissionTerm.No032:
			return player.QuestFriend==null;
		case eMissionTerm.No033:
			return BattleTurnMax<=mission.X;
		case eMissionTerm.No034:
			return BattleTurnTotal<=mission.X;
		case eMissionTerm.No035:
			// Point-total missions are never satisfied here. checkMissionPointQuest handles them
			// after MissionResult is built.
			break;

		}
		return false;
	}
	//------------------------------------------------------
	public string getMissionProgress(int index,bool cleared)
	{
		//------------------------------------------------------
		int count=0;
		int max=0;
		//------------------------------------------------------
		cQuestData.sMissionParam mission=m_QuestData.getMissionParam((int)m_Difficulty,index);
		//------------------------------------------------------
		cPlayer player=cGameManager.GetInstance().ParamManager.Player;
		cDeck cd=player.Deck;
		switch( mission.Term )
		{
		// Progress uses the same chest lists as the No002 check: got chests out of plain plus
		// money chests, e.g. 3 of 5.
		case eMissionTerm.No002:
			//------------------------------------------------------
			max=m_TreasureChestList.Count+m_MoneyChestList.Count;
			//------------------------------------------------------
			foreach( cChest item in m_TreasureChestList)
			{
				if( item.Got ){
					count++;
				}
			}
			foreach( cChest item in m_MoneyChestList ){
				if( item.Got ){
					count++;
				}
			}
			break;
		case eMissionTerm.No001:
			//------------------------------------------------------
			count=m_BossCountMax-m_BossCount;
			max=m_BossCountMax;
			//------------------------------------------------------
			break;
		case eMissionTerm.No003:
			//------------------------------------------------------
			count=m_EnemyCountMax-m_EnemyCount;
			max=m_EnemyCountMax;
			//------------------------------------------------------
			break;
		case eMissionTerm.No004:
			//------------------------------------------------------
			count=getFootStampRatio();
			max=mission.X;
			break;
		case eMissionTerm.No005:
			break;
		case eMissionTerm.No006:
			break;
		case eMissionTerm.No007:
			break;
		case eMissionTerm.No008:
			break;
		case eMissionTerm.No009:
			break;
		case eMissionTerm.No010:
			break;
		case eMissionTerm.No011:
			break;
		case eMissionTerm.No012:
			break;
		case eMissionTerm.No013:
			break;
		case eMissionTerm.No014:
			break;
		case eMissionTerm.No015:
			break;
		case eMissionTerm.No016:
			break;
		case eMissionTerm.No017:
			break;
		case eMissionTerm.No018:
			break;
		case eMissionTerm.No019:
			break;
		//------------------------------------------------------
		case eMissionTerm.No020:
			count=(int)m_Time;
			max=mission.X;
			break;
		case eMissionTerm.No021:
			count=m_WinCount;
			max=mission.X;
			break;
		case eMissionTerm.No022:
			count=(int)(cd.Kunoichi.LifeRate*100);
			max=mission.X;
			break;
		case eMissionTerm.No023:
			break;
		case eMissionTerm.No024:
			break;
		case eMissionTerm.No025:
			break;
		case eMissionTerm.No026:
			break;
		case eMissionTerm.No027:
			break;
		case eMissionTerm.No028:
			break;
		case eMissionTerm.No029:
			break;
		case eMissionTerm.No030:
			break;
		case eMissionTerm.No031:
			break;
		case eMissionTerm.No032:
			break;
		case eMissionTerm.No033:
			count=BattleTurnMax;
			max=mission.X;
			break;
		case eMissionTerm.No034:
			count=BattleTurnTotal;
			max=mission.X;
			break;
		case eMissionTerm.No035:
			break;

		}
		//------------------------------------------------------
		if( max == 0 ){
			// Missions without a numeric target (max 0) show only their text, with no counter.
			return QuestData.getMissionText((int)m_Difficulty,index,cleared);
		}
		//------------------------------------------------------
		if( count>max ){
			// The counter is capped at the target, so 12 wins on a 10-win mission shows 10/10.
			count=max;
		}
		//------------------------------------------------------
		return QuestData.getMissionText((int)m_Difficulty,index,cleared)+string.Format(Text.Get("FieldMissionCount"),count,max);
	}
	//------------------------------------------------------
	public bool[] MissionResult{	get{
			//------------------------------------------------------
			if( m_MissionClear==null ){
				//------------------------------------------------------
				m_MissionClear=new bool[cQuestData.MissionCount];
				// The result is evaluated once and cached. Later changes to counters do not update
				// it unless m_MissionClear is replaced.
				for(int i=0;i<cQuestData.MissionCount;i++){
					m_MissionClear[i]=checkMission(i);
				}
			}
			return m_MissionClear;
		}
	}
	//------------------------------------------------------
	//--ポイントクエストですでにクリアされてる為クエストミッションクリア条件による再checkは弊害を起こす
	public void checkMissionPointQuest()
	{
		//------------------------------------------------------
		if( m_MissionClear==null || m_PointQuestResultParam == null){
			// This only upgrades an existing result. MissionResult must be read first, and the
			// point-quest result must exist.
			return;
		}
		//------------------------------------------------------
		int point=m_PointQuestResultParam.SubTotalPoint;
		//------------------------------------------------------
		for(int i=0;i<cQuestData.MissionCount;i++){
			//------------------------------------------------------
			cQuestInfomation info=Infomation;
			if( !info.checkMissionClear(m_Difficulty,i) )
			{
				//------------------------------------------------------
				cQuestData.sMissionParam mission=m_QuestData.getMissionParam((int)m_Difficulty,i);
				//------------------------------------------------------
				switch( mission.Term )
				{
				case eMissionTerm.No035:
					//------------------------------------------------------
					if( point>=mission.X ){
						// This can set a mission to true, never to false. Missions already cleared
						// in earlier runs are skipped.
						m_MissionClear[i]=true;
					}
					break;
				}
			}
		}
	}
	//------------------------------------------------------
	public void ignoreMissionClear()
	{
		// This replaces the cache with an all-false array, so MissionResult then reports no clears
		// without evaluating anything.
		m_MissionClear=new bool[cQuestData.MissionCount];
	}
	//------------------------------------------------------
	public int getFootStampRatio()
	{
		int count=0;
		int filled=0;
		// A cell counts as explored if it has either the Seek or the Fill bit. Stamp and Look bits
		// alone do not count.
		byte fill=FloorSeek | FloorFill;
		for(int i=0 ; i< FieldSize ; i++)
		{
			for(int j=0;j<FieldSize;j++)
			{
				int obj=m_Floor[j,i].obj1;
				// Empty cells and objects in the Item..EventTarget range are left out of both
				// totals.
				if(obj==0 || (obj >= (int)eFieldObject.Item && obj <= (int)eFieldObject.EventTarget) )
				{
					//------------------------------------------------------
					continue;
				}
				count++;
				if( (m_Stamp[j,i] & fill) != 0)
				{
					filled++;
				}
			}
		}
		// Integer percentage, truncated: 150 explored out of 200 counted gives 75.
		return 100*filled/count;
	}
	//------------------------------------------------------
	public bool checkGoal()
	{
		// Reads the player's cell directly, so the player position must be inside the grid.
		var obj=m_Floor[m_PlayerInfo.X,m_PlayerInfo.Y].obj1;
		return (obj==(int)eFieldObject.Goal);
	}
	//------------------------------------------------------
	public Common.cQuestInfomation Infomation{	get{	return cGameManager.GetInstance().ParamManager.QuestTable.get(ID);	}	}
	//------------------------------------------------------
	public int getWaveEnemyIndex()
	{
		//------------------------------------------------------
		if(m_WaveEnemyCount==1){
			// When only one wave enemy remains and the quest defines a wave boss, the boss entry
			// is chosen if it is still on the map.
			cQuestInfomation info=Infomation;
			if( info.getWaveBoss(m_Difficulty)>=0)
			{
				//------------------------------------------------------
				int i=0;
				foreach(cFieldCharaInfo item in m_EnemyInfo){
					//------------------------------------------------------
					if( item.ID == info.getWaveBoss(m_Difficulty) ){
						return i;
					}
					i++;
				}
			}
		}
		//------------------------------------------------------
		if( m_RandomEnemyCount>0 ){
			// Otherwise a random party is preferred whenever the map has any.
			return this.GetRandomEnemyIndex();
		}
		//------------------------------------------------------
		cQuestInfomation info2=Infomation;
		// The last fallback is the first placed enemy that is neither the wave boss nor defeated.
		int index=0;
		foreach(cFieldCharaInfo item in m_EnemyInfo){
			if( item.ID != info2.getWaveBoss(m_Difficulty) && item.ID >=0)
			{
				return index;
			}
			index++;
		}
		// With no candidate left, this logs an error and returns 0, the first entry.
		Debug.LogError("No enemy at wave.");
		return 0;
	}
	//------------------------------------------------------
	public cChest getWaveChest()
	{
		//------------------------------------------------------
		List<cChest> list=new List<cChest>();
		// Collects untaken plain and money chests. Locked and unique chests are never handed out
		// in waves.
		foreach(cChest item in m_TreasureChestList){
			if(item.Got==false)
			{
				list.Add(item);
			}
		}
		foreach(cChest item in m_MoneyChestList){
			if(item.Got==false)
			{
				list.Add(item);
			}
		}
		//------------------------------------------------------
		if(list.Count==0)
		{
			return null;
		}
		//------------------------------------------------------
		int no=UnityEngine.Random.Range(0,list.Count);
		cChest result=list[no];
		// The picked chest is marked taken here, so each call removes one chest from the pool.
		result.Got=true;
		return result;
	}
	//------------------------------------------------------
	public void clearStampSeek()
	{
		for(int i=0;i< FieldSize ;i++)
		{
			for(int j=0 ; j<FieldSize ; j++ )
			{
				// Only the Seek bit is cleared. Fill, Stamp and Look marks stay, so explored ratio
				// can still count Fill.
				if((m_Stamp[j,i]&FloorSeek)!=0)
				{
					m_Stamp[j,i]&=unchecked((byte)~FloorSeek);
				}
			}
		}
	}
	//------------------------------------------------------
	//------------------------------------------------------
	public bool KegareAnnounceFlag
	{
		get{ return m_KegareAnnounceFlag; }
		set{ m_KegareAnnounceFlag=value; }
	}
	//------------------------------------------------------
	public void SetupEnemyKilled(bool continueFlag=false)
	{
		// The tracker is created once per field. On a continue it first reloads the persisted
		// kills.
		if(m_EnemyKilled==null){
			m_EnemyKilled=new cEnemyKilled();
			if( continueFlag ){
				m_EnemyKilled.Load();
			}
		}
	}
	//------------------------------------------------------
	public void AddEnemyKilled(Common.cEnemyParty party)
	{
		// Each kill is saved immediately after it is added. Before SetupEnemyKilled, kills are
		// silently not tracked.
		if(m_EnemyKilled!=null){
			m_EnemyKilled.Add(party);
			m_EnemyKilled.Save();
		}
	}
	public void RemoveEnemyKilled()
	{
		// This clears the tracker's contents and drops it, so a later SetupEnemyKilled starts
		// fresh.
		if(m_EnemyKilled!=null){
			m_EnemyKilled.Clear();
			m_EnemyKilled=null;
		}
	}
	//------------------------------------------------------
	public cEnemyKilled EnemyKilled{	get{return m_EnemyKilled;	}}
	//------------------------------------------------------
	public cChest[] treasureChestGot{
		get{
			// The getters return a new array holding the same chest objects. Changing a chest
			// through the array changes field state.
			return m_TreasureChestList.ToArray();
		}
		set{
			// The setters rebuild the list from the given chests in order, and that order is what
			// the bit flags and state arrays index.
			m_TreasureChestList=new List<cChest>();
			for(int i=0;i<value.Length;i++)
			{
				var item=value[i];
				m_TreasureChestList.Add(item);
			}
		}
	}
	//------------------------------------------------------
	public cChest[] lockedTreasureChestGot{
		get{
			return m_LockedTreasureChestList.ToArray();
		}
		set{
			m_LockedTreasureChestList=new List<cChest>();
			for(int i=0;i<value.Length;i++)
			{
				var item=value[i];
				m_LockedTreasureChestList.Add(item);
			}
		}
	}
	//------------------------------------------------------
	public cChest[] uniqueTreasureChestGot{
		get{
			return m_UniqueTreasureChestList.ToArray();
		}
		set{
			m_UniqueTreasureChestList=new List<cChest>();
			for(int i=0;i<value.Length;i++)
			{
				var item=value[i];
				m_UniqueTreasureChestList.Add(item);
			}
		}
	}
	//------------------------------------------------------
	public cChest[] moneyChestGot{
		get{
			return m_MoneyChestList.ToArray();
		}
		set{
			m_MoneyChestList=new List<cChest>();
			for(int i=0;i<value.Length;i++)
			{
				var item=value[i];
				m_MoneyChestList.Add(item);
			}
		}
	}
	//------------------------------------------------------
	public cChest[] trophyGot{
		get{
			return m_TrophyList.ToArray();
		}
		set{
			m_TrophyList=new List<cChest>();
			for(int i=0;i<value.Length;i++)
			{
				var item=value[i];
				m_TrophyList.Add(item);
			}
		}
	}
	//------------------------------------------------------
	public cLockedObject[] lockedGateState
	{
		get{
			return m_LockedGate.ToArray();
		}
		set{
			m_LockedGate=new List<cLockedObject>();
			for(int i=0;i<value.Length;i++){
				var item=value[i];
				m_LockedGate.Add(item);
			}
		}
	}
	//------------------------------------------------------
	public cChest[] getRewardArray(){
		// The array is sized for every trophy and chest, but only trophies and taken chests are
		// written, in that order. Any untaken chests leave null entries at the end. Money chests
		// are not included.
		int len=m_TrophyList.Count+m_TreasureChestList.Count+m_LockedTreasureChestList.Count+m_UniqueTreasureChestList.Count;
		cChest[] array=new cChest[len];
		int index=0;
		//------------------------------------------------------
		foreach(var item in m_TrophyList)
		{
			array[index++]=item;
		}
		//------------------------------------------------------
		foreach(var item in m_TreasureChestList)
		{
			if(item.Got==true)
			{
				array[index++]=item;
			}
		}
		//------------------------------------------------------
		foreach(var item in m_LockedTreasureChestList)
		{
			if(item.Got==true)
			{
				array[index++]=item;
			}
		}
		//------------------------------------------------------
		foreach(var item in m_UniqueTreasureChestList)
		{
			if(item.Got==true)
			{
				array[index++]=item;
			}
		}
		//------------------------------------------------------
		return array;
	}
	//------------------------------------------------------
	static string GetUniqueSecretKey()
	{
		// The key for the current save is read from its own cache entry. A missing value becomes
		// an empty string.
		cDataCache cacheData=new cDataCache(UniqueSecretKeyName,"");
		string key=cacheData.LoadText();
		return key??"";
	}
	//------------------------------------------------------
	static void SetUniqueSecretKey(string UniqueSecretKey="")
	{
		// An empty argument is replaced by a new UUID before being stored.
		// SaveLocalStrageMainProcess passes its fresh key here as the save callback.
		if(UniqueSecretKey=="")
		{
			UniqueSecretKey = cUUID.create();
		}
		cDataCache cacheData=new cDataCache(UniqueSecretKeyName,"");
		cacheData.SaveText(UniqueSecretKey);
	}
	//------------------------------------------------------
	public void SaveEnabled(bool enabled,cBattleInfomation battleinfo=null,bool continueFlag=false)
	{
		// Re-saves the existing save with a new enabled flag while keeping its position, enemies
		// and encounter flag. m_ContinueFlag is set only for this call so that BattleContinue
		// records it.
		m_ContinueFlag=continueFlag;
		//------------------------------------------------------
		cFieldLocalSaveData localsaveData=LoadLocalStrage(false,true);
		//------------------------------------------------------
		if( localsaveData!=null )
		{
			//------------------------------------------------------
			SaveLocalStrageMainProcess(localsaveData.x, localsaveData.y, localsaveData.dir, enabled, localsaveData.enemy, localsaveData.Encount, battleinfo);
		}
		m_ContinueFlag=false;
	}
	//------------------------------------------------------
	public void SaveEncount(bool enabled,bool win=false,cBattleInfomation battleinfo=null){
		//------------------------------------------------------
		cFieldLocalSaveData localsaveData=LoadLocalStrage(false,true);
		// Does nothing if no save exists. A won battle with encounter off saves the live player
		// position and enemy entries. Otherwise the saved position is kept, only the encounter
		// flag changes, and the saved battle info is reused when none is passed.
		if( localsaveData!=null ){
			//------------------------------------------------------
			if( win && !enabled ){
				//------------------------------------------------------
				SaveLocalStrageMainProcess(
					m_PlayerInfo.X,
					m_PlayerInfo.Y,
					m_PlayerInfo.Dir,
					localsaveData.enabled,
					m_EnemyInfo.ToArray(),
					enabled
				);
			}else{
				//------------------------------------------------------
				if(battleinfo==null)
					battleinfo =localsaveData.BattleInformation;
				//------------------------------------------------------
				SaveLocalStrageMainProcess(
					localsaveData.x, 
					localsaveData.y, 
					localsaveData.dir, 
					localsaveData.enabled, 
					localsaveData.enemy, 
					enabled, 
					battleinfo
				);
			}
		}
	}
	//------------------------------------------------------
	public void SaveLocalStrage(int x,int y,eDir dir,bool enabled,List<aMbFieldActorEnemy> enemies,bool encount=false,cBattleInfomation battleinfo=null,string ip="",int port=0,string playerId="",string secretKey="")
	{
		cFieldCharaInfo[] array=null;
		//------------------------------------------------------
		if(enemies!=null){
			// CopyTo copies references to the live entries, so setting each actor's position also
			// updates m_EnemyInfo. A null enemies list saves a null enemy array.
			array=new cFieldCharaInfo[ m_EnemyInfo.Count ];
			m_EnemyInfo.CopyTo(array);
			//------------------------------------------------------
			foreach(var item in enemies){
				// Each actor's Index must be a valid position in m_EnemyInfo.
				array[item.Index].set(item.X,item.Y,item.Dir);
			}
		}
		SaveLocalStrageMainProcess(
			x,
			y,
			dir,
			enabled,
			array,
			encount,
			battleinfo,
			ip,
			port,
			playerId,
			secretKey
		);

    }
	//------------------------------------------------------
	void SaveLocalStrageMainProcess(int x,int y,eDir dir,bool enabled,cFieldCharaInfo[] enemy,bool encount, cBattleInfomation battleinfo=null,string ip="",int port=0,string playerId="",string secretKey="")
	{
		//------------------------------------------------------
		cGameParamManager paramMgr=cGameManager.GetInstance().ParamManager;
		// The first call builds m_LocalSaveData and records per-quest data that does not change
		// mid-run: connection details, difficulty, campaign values, deck, friend and custom
		// commands. Later calls reuse it and overwrite only progress fields.
		cPlayer player=paramMgr.Player;
		Common.cDeck deck=player.Deck;
		//------------------------------------------------------
		cFieldLocalSaveData localsaveData=m_LocalSaveData;
		//------------------------------------------------------
		int max;
		cSamurai hero;
		if(localsaveData==null)
		{
			//------------------------------------------------------
			m_LocalSaveData=new cFieldLocalSaveData();
			localsaveData=m_LocalSaveData;
			//------------------------------------------------------
			localsaveData.enabled=enabled;
			localsaveData.ip=ip;
			localsaveData.port=port;
			localsaveData.playerId=playerId;
			localsaveData.secretKey=secretKey;
			localsaveData.questID=ID;
			localsaveData.difficulty=Difficulty;
			//------------------------------------------------------
			localsaveData.MoneyUpCampaign=m_MoneyUpCampaign;
			localsaveData.LifeDecrease=m_LifeDecrease;
			//------------------------------------------------------
			localsaveData.BoostItem=paramMgr.BoostItem;
			//------------------------------------------------------
			localsaveData.CurrentDeckNo = paramMgr.Player.DeckNo;
			//------------------------------------------------------
			localsaveData.QuestFlag=paramMgr.QuestTable.getQuestFlag(ID);
			//------------------------------------------------------
			if(paramMgr.Player.QuestFriend!=null && paramMgr.Player.QuestFriend.ID!=localsaveData.friend.ID)
				localsaveData.friend=paramMgr.Player.QuestFriend.convertToAtom();
			//------------------------------------------------------
			max=cDeck.SamuraiMax;
			for(int i=0;i<max;i++)
			{
				hero=deck.getSamurai(i);
				if(hero!=null)
				{
					localsaveData.CustomCommand[i]=hero.getCommandActionMultiCustom(false);
				}
			}
		}
		// Progress fields below are rewritten on every save.
		localsaveData.time=m_Time;
		//------------------------------------------------------罠を回避していたら回避の経験地が付く余地があるのでセーブする
		localsaveData.TrapStatus=deck.TrapStatus;
		//------------------------------------------------------
		max=cDeck.SamuraiMax;
		for(int i=0;i<max;i++){
			hero=deck.getSamurai(i);
			//------------------------------------------------------
			if(hero==null){
				continue;
			}
			// Friend samurai are saved with serial 0. LoadLocalStrage uses 0 to restore that slot
			// from the deck's friend samurai.
			localsaveData.SamuraiSerial[i] =hero.Friend?0:hero.Serial;
			localsaveData.SamuraiHP[i]=hero.HP;
			localsaveData.SamuraiMP[i]=hero.MP;
			//------------------------------------------------------
			for(int j=0;j<cSamurai.SAMURAI_COMMAND_MAX;j++){
				if(hero.Command[j]!=null){
					localsaveData.SamuraiCommandUsageCount[i,j]=hero.Command[j].getUsageCount();
				}
			}
		}
		localsaveData.x=x;
		localsaveData.y=y;
		localsaveData.dir=dir;
		//------------------------------------------------------
		localsaveData.questUniqueID=QuestUniqueID;
		//------------------------------------------------------
		localsaveData.life=player.Kunoichi.Life;
		//------------------------------------------------------
		localsaveData.treasureChestGot=treasureChestGot;
		localsaveData.lockedTreasureChestGot=lockedTreasureChestGot;
		localsaveData.uniqueTreasureChestGot=uniqueTreasureChestGot;
		localsaveData.moneyChestGot=moneyChestGot;
		//------------------------------------------------------
		localsaveData.trophyGot=trophyGot;
		//------------------------------------------------------
		localsaveData.ChestCount=m_ChestCount;
		localsaveData.RareChestCount=m_RareChestCount;
		localsaveData.TrophyCount=m_TrophyCount;
		localsaveData.RareTrophyCount=m_RareTrophyCount;
		localsaveData.MoneyCount=m_MoneyCount;
		localsaveData.EnemyCount=m_EnemyCount;
		localsaveData.BossCount=m_BossCount;
		localsaveData.TreasureCount=m_TreasureCount;
		localsaveData.TargetCount=m_TargetCount;
		//------------------------------------------------------
		localsaveData.WinCount=m_WinCount;
		//------------------------------------------------------
		localsaveData.EnemyAppear=m_EnemyAppear;
		//------------------------------------------------------
		localsaveData.EncountEnemyIndex=m_EncountEnemyIndex;
		localsaveData.BattleResult=m_Result;
		//------------------------------------------------------
		localsaveData.IsWave=m_IsWave;
		localsaveData.WaveChestCount=m_WaveChestCount;
		localsaveData.WaveEnemyCount=m_WaveEnemyCount;
		//------------------------------------------------------
		localsaveData.Encount=encount;
		//------------------------------------------------------
		localsaveData.footStamp=new byte[RandomEnemyIndex];
		//------------------------------------------------------
		int len_0=m_Stamp.GetLength(0);
		int len_1=m_Stamp.GetLength(1);
		for(int i=0;i<len_0;i++)
		{
			for(int j=0;j<len_1;j++)
			{
				// Cell [3,5] goes to index 3*32+5 = 101.
				localsaveData.footStamp[i*len_1+j]=m_Stamp[i,j];
			}
		}
		//------------------------------------------------------
		localsaveData.gateState=m_GateState;
		localsaveData.barrierState=m_BarrierState;
		localsaveData.lockedGateState=lockedGateState;
		//------------------------------------------------------
		localsaveData.KunoichiSkillCount=m_KunoichiSkillCount;
		//------------------------------------------------------
		localsaveData.enemy=enemy;
		//------------------------------------------------------
		localsaveData.kunoichiMP=player.Kunoichi.MP;
		//------------------------------------------------------
		localsaveData.UseEscapeItem=UseEscapeItem;
		//------------------------------------------------------
		if(localsaveData.BattleInformation==null)
			localsaveData.BattleInformation=new cBattleInfomation();
		// battleinfo is passed straight to copy, so a null argument is handled by copy itself.
		localsaveData.BattleInformation.copy(battleinfo);
		localsaveData.BattleContinue=m_ContinueFlag;
		//------------------------------------------------------
		localsaveData.AllAttackCount=player.AllAttackCount;
		localsaveData.ReserveSamuraiIndex=0;
		//------------------------------------------------------
		localsaveData.UseItem = m_UseItem;
		localsaveData.UseAllAttack = m_UseAllAttack;
		localsaveData.SamuraiDead = m_SamuraiDead;
		localsaveData.BattleTurnMax = m_BattleTurnMax;
		localsaveData.BattleTurnTotal = m_BattleTurnTotal;
		//------------------------------------------------------
		Array.Copy(m_ItemUseCount, localsaveData.ItemUseCount, 5);
		//------------------------------------------------------
		if(PointQuest!=null){
			localsaveData.PointQuest.Copy(PointQuest.Point);
		}
		//------------------------------------------------------
		localsaveData.versionUpdate();
		// Each save uses a new random key. SetUniqueSecretKey is the completion callback that
		// stores it, and later loads look it up with GetUniqueSecretKey.
		string UniqueSecretKey = cUUID.create();

		var cacheData=new cDataCache(PlayerPrefsKey_FieldData,UniqueSecretKey);
		cacheData.SerializeAsync<cFieldLocalSaveData>(localsaveData,SetUniqueSecretKey);
	}

	//------------------------------------------------------
	static public int LoadQuestIDLocalStrage(out bool enabled,out bool isWave){
		cFieldLocalSaveData result = null;
		var cacheData=new cDataCache(PlayerPrefsKey_FieldData,GetUniqueSecretKey());
		// Both out values default to false, so every early return leaves them defined.
		enabled=false;
		isWave=false;
		try
		{
			// A missing or outdated save is deleted and yields -1. An exception yields -1 without
			// deleting anything.
			result = cacheData.Deserialize<cFieldLocalSaveData>();
			//------------------------------------------------------
			if(result==null || result.IsVersionValid()==false)
			{
				//------------------------------------------------------
				DeleteLocalStrage();
				return -1;
			}
			//------------------------------------------------------
			enabled=result.enabled;
			isWave=result.IsWave;
			//------------------------------------------------------
			return result.questID;
		}catch( Exception )
		{
		}
		return -1;
	}

	//------------------------------------------------------
	public cFieldLocalSaveData LoadLocalStrage(bool isMultiplay=false, bool loadOnly=false){
		//------------------------------------------------------
		cGameParamManager paramMgr=cGameManager.GetInstance().ParamManager;
		cPlayer player=paramMgr.Player;

		cFieldLocalSaveData result = null;

		var cacheData=new cDataCache(PlayerPrefsKey_FieldData,GetUniqueSecretKey());
		//------------------------------------------------------
		try
		{
			// Reads the save under the current secret key. Invalid or outdated data is deleted and
			// null is returned before any field is touched.
			result = cacheData.Deserialize<cFieldLocalSaveData>();
			//------------------------------------------------------
			if(result==null || result.IsVersionValid()==false)
			{
				//------------------------------------------------------
				DeleteLocalStrage();
				return null;
			}
			//------------------------------------------------------
			if(loadOnly)
				return result;
			//------------------------------------------------------
			if(this.ID != result.questID)
			{
				// A save for a different quest is discarded. A loadOnly request returns earlier,
				// before this check and without applying anything.
				DeleteLocalStrage();
				return null;
			}
			//------------------------------------------------------
			paramMgr.BoostItem=result.BoostItem;
			// The boost item, current deck and quest flags come from the save, so the resumed run
			// uses the state from when it started.
			paramMgr.Player.setCurrentDeck(result.CurrentDeckNo,false);
			//------------------------------------------------------// クエストフラグを保存しておいて、再開時は、
			paramMgr.QuestTable.setQuestFlagDirect(ID,result.QuestFlag);
			//------------------------------------------------------// そのフラグで更新するように変更
			var deck=paramMgr.Player.Deck;
			// Multiplay restores skip the friend, trap status and per-samurai HP, MP and command
			// counts.
			if(!isMultiplay)
			{
				paramMgr.Player.Kunoichi.InQuest=true;
				//------------------------------------------------------
				if(result.friend.ID!=0){
					var friend=new cFriend(result.friend);
					paramMgr.Player.Deck.setFriendSamurai(friend.Samurai);
					paramMgr.Player.QuestFriend=friend;
				}else{
					paramMgr.Player.Deck.clearFriendSamurai();
					paramMgr.Player.QuestFriend=null;
				}
				//------------------------------------------------------
				paramMgr.Player.Deck.attachKunoichiGrade();
				//------------------------------------------------------
				deck.TrapStatus.copy(result.TrapStatus);
				//------------------------------------------------------
				int samCount=deck.Count;
				for(int i=0;i< samCount ;i++)
				{
					uint serial=result.SamuraiSerial[i];
					// Serial 0 stands for the friend samurai. A serial that is no longer in the
					// deck skips that slot.
					cSamurai hero=(serial!=0) ? deck.getSamuraiBySerial(serial):deck.getFriendSamurai();
					if(hero==null){
						continue;
					}
					hero.HP=result.SamuraiHP[i];
					hero.MP=result.SamuraiMP[i];
					//------------------------------------------------------
					for(int j=0 ; j<cSamurai.SAMURAI_COMMAND_MAX; j++ ){
						if(hero.Command[j]!=null){
							hero.Command[j].setUsageCount(result.SamuraiCommandUsageCount[i,j]);
						}
					}
					deck.resumeSamurai(i,hero);
				}
			}
			// Kunoichi MP is restored in both single and multiplay.
			player.Kunoichi.MP=result.kunoichiMP;
			//------------------------------------------------------
			m_QuestUniqueID=result.questUniqueID;
			//------------------------------------------------------
			m_GateState=result.gateState;
			m_BarrierState=result.barrierState;
			lockedGateState=result.lockedGateState;
			m_KunoichiSkillCount=result.KunoichiSkillCount;
			initKunoichiSkill( paramMgr.Player.Deck.Kunoichi );
			//------------------------------------------------------
			if(!isMultiplay && result.enemy!=null ){
				// Outside multiplay, the enemy entries loaded from the map are replaced wholesale
				// by the saved ones, including defeated entries.
				m_EnemyInfo.Clear();
				for( int i=0 ; i< result.enemy.Length ; i++ ){
					m_EnemyInfo.Add( result.enemy[i]);
				}
			}
			//------------------------------------------------------
			int len_0=m_Stamp.GetLength(0);
			int len_1=m_Stamp.GetLength(1);
			//------------------------------------------------------
			for( int i=0 ; i<len_0 ; i++){
				for( int j=0 ; j<len_1 ; j++ ){
					//------------------------------------------------------
					m_Stamp[i,j]=result.footStamp[i*len_1+j];
					//------------------------------------------------------
					if((getStamp(i,j) & FloorStamp)>0)
					{
						//------------------------------------------------------
						cleanFloorObject( i , j );
					}
					//------------------------------------------------------
				}
			}
			//------------------------------------------------------
			m_MoneyUpCampaign=result.MoneyUpCampaign;
			m_LifeDecrease=result.LifeDecrease;
			//------------------------------------------------------
			m_Difficulty=result.difficulty;
			//------------------------------------------------------
			m_Time=result.time;
			//------------------------------------------------------
			m_ChestCount=result.ChestCount;
			m_RareChestCount=result.RareChestCount;
			m_TrophyCount=result.TrophyCount;
			m_RareTrophyCount=result.RareTrophyCount;
			m_MoneyCount=result.MoneyCount;
			m_EnemyCount=result.EnemyCount;
			m_BossCount=result.BossCount;
			m_TreasureCount=result.TreasureCount;
			m_TargetCount=result.TargetCount;
			//------------------------------------------------------
			m_WinCount=result.WinCount;
			//------------------------------------------------------
			m_EnemyAppear=result.EnemyAppear;
			//------------------------------------------------------
			m_EncountEnemyIndex=result.EncountEnemyIndex;
			// The encounter index and result are restored, so a battle interrupted by the save can
			// be resolved after resuming.
			m_Result=result.BattleResult;
			//------------------------------------------------------
			m_IsWave=result.IsWave;
			m_WaveChestCount=result.WaveChestCount;
			m_WaveEnemyCount=result.WaveEnemyCount;
			//------------------------------------------------------
			treasureChestGot=result.treasureChestGot;
			lockedTreasureChestGot=result.lockedTreasureChestGot;
			uniqueTreasureChestGot=result.uniqueTreasureChestGot;
			moneyChestGot=result.moneyChestGot;
			trophyGot=result.trophyGot;
			//------------------------------------------------------
			foreach(var chest in m_TreasureChestList)
			{
				// Taken plain, locked and money chests are removed from the grid. Unique chests
				// are not cleaned here.
				if(chest.Got==true)
				{
					cleanFloor(chest.X,chest.Y);
				}
			}
			//------------------------------------------------------
			foreach(var chest in m_LockedTreasureChestList)
			{
				if(chest.Got==true)
				{
					cleanFloor(chest.X,chest.Y);
				}
			}
			//------------------------------------------------------
			foreach(var chest in m_MoneyChestList)
			{
				if(chest.Got==true)
				{
					cleanFloor(chest.X,chest.Y);
				}
			}
			//------------------------------------------------------
			player.Kunoichi.Life=result.life;
			//------------------------------------------------------
			if(result.Encount==true && !isMultiplay)
			{
				//------------------------------------------------------
				player.Kunoichi.Life=(int)(player.Kunoichi.Life*cFieldData.EncountLifeDecRate);
			}
			//------------------------------------------------------
			player.AllAttackCount=result.AllAttackCount;
			//------------------------------------------------------
			initPlayerInfo();
			// Before this, life is restored and, if the save was made during an encounter outside
			// multiplay, reduced to 90% (250 becomes 225). The start point is then applied first
			// so that the saved position and facing override it.
			setPlayerInfo(result.x,result.y,result.dir);
			//------------------------------------------------------
			UseEscapeItem=result.UseEscapeItem;
			//------------------------------------------------------
			m_UseItem = result.UseItem;
			m_UseAllAttack = result.UseAllAttack;
			m_SamuraiDead = result.SamuraiDead;
			m_BattleTurnMax = result.BattleTurnMax;
			m_BattleTurnTotal = result.BattleTurnTotal;
			//------------------------------------------------------
			Array.Copy(result.ItemUseCount, m_ItemUseCount, 5);
			// The restored per-slot item counts are deducted from the player's mobile items again.
			ApplyMobileItemCount();
			//------------------------------------------------------
			initPointQuest();
			if(PointQuest != null){
				// Point-quest progress is copied in only when this quest is a point quest.
				PointQuest.Point.Copy(result.PointQuest);
			}
		}catch( Exception e ){
			//------------------------------------------------------
			DeleteLocalStrage();
			// Any failure while restoring deletes the save, logs the exception and returns null.
			// Fields set before the failure stay changed.
			Debug.LogException(e);
			//------------------------------------------------------
			result = null;
		}
		//------------------------------------------------------
		m_LocalSaveData = result;
		//------------------------------------------------------
		cQuestInfomation info=cGameManager.GetInstance().ParamManager.QuestTable.get(ID);
		// This runs on every path that reaches the end of the method. Continuous quests also load
		// their shared data, or get a new empty one.
		if( info.Continuous ){
			paramMgr.ContinuousFieldData=cContinuousFieldData.LoadLocalStrage();
			if(paramMgr.ContinuousFieldData == null)
			{
				paramMgr.ContinuousFieldData=new cContinuousFieldData();
			}
		}
		return result;
	}

	// フィールドオブジェクトの歩行フラグのみ取るようにする（タワーバグの時の一時的な処置）
	private void cleanFloorObject(int x, int y){
		var obj=getFloor(x,y);
		// Only the listed single-use floor objects are removed from cells the player stepped on.
		// Every other object stays.
		switch(obj){
		case eFieldObject.TrapC2:	// 火床
		case eFieldObject.Power1:	// 力「大」
		case eFieldObject.Power2:	// 法「大」
		case eFieldObject.Power3:	// 力法「大」
		case eFieldObject.EventTarget:
		case eFieldObject.Chakra1:	// 気力回復「小」
		case eFieldObject.Chakra2:	// 気力回復「中」
		case eFieldObject.Chakra3:	// 気力回復「大」
		case eFieldObject.TrapA1:
			cleanFloor(x, y);
			break;
		default:
			// それ以外は処理しない
			break;
		}
	}

	//------------------------------------------------------
	static public void DeleteLocalStrage(bool clearFriend=true)
	{
		//------------------------------------------------------
		var cacheData=new cDataCache(PlayerPrefsKey_FieldData,GetUniqueSecretKey());
		// Deletes the save under the current key. Data under the current secret key entry is not
		// touched here, because DeleteSecretKey handles that.
		cacheData.Delete();
		//--------------------------------------
		if(clearFriend)
		{
			cGameManager gameMgr = cGameManager.GetInstance();
			if(gameMgr != null)
			{
				cGameParamManager paramMgr = gameMgr.ParamManager;
				if(paramMgr != null)
				{
					cPlayer player = paramMgr.Player;
					if(player != null){
						// Each manager level is checked for null, so this also works before the
						// game manager exists.
						player.Deck.clearFriendSamurai();
					}
				}
			}
		}
		//------------------------------------------------------
		for (int i = 0; i < OldPlayerPrefsKey_FieldData.Length; ++i)
		{
			// Data under the older key names is deleted whenever it exists.
			var oldKey = OldPlayerPrefsKey_FieldData[i];
			var oldCacheData=new cDataCache(oldKey,"");
			if (oldCacheData.Exists())
				oldCacheData.Delete();
		}
	}

	//------------------------------------------------------
	public void SaveMultiplayData()
	{
		// Multiplay data has its own key and an empty secret, separate from the single-player
		// save.
		var cacheData=new cDataCache(PlayerPrefsKey_MultiplayData,"");
		cacheData.Serialize<cMultiplayFieldData>(cGameManager.GetInstance().ParamManager.MultiplayFieldData);
	}
	//------------------------------------------------------
	public bool LoadMultiplayData()
	{
		// Only a saved state of the current version is taken back.
		var cacheData=new cDataCache(PlayerPrefsKey_MultiplayData,"");
		cMultiplayFieldData data=cacheData.Deserialize<cMultiplayFieldData>();
		if(data==null || data.IsVersionValid()==false)
		{
			return false;
		}
		cGameManager.GetInstance().ParamManager.MultiplayFieldData=data;
		return true;
	}
	//------------------------------------------------------
	static public void DeleteSecretKey()
	{
		// Removes the stored per-save key. Saves written under it can no longer be located by the
		// other methods.
		var cacheData=new cDataCache(UniqueSecretKeyName,"");
		cacheData.Delete();
	}

	//------------------------------------------------------
	static public bool ExistsLocalStrage()
	{
		// Checks only whether data exists under the current key. Validity is checked during
		// deserialization.
		var cacheData=new cDataCache(PlayerPrefsKey_FieldData,GetUniqueSecretKey());
		return cacheData.Exists();
	}

	//------------------------------------------------------
	public void ReadMap(uint[] map, byte stamp=FloorFill)
	{
		// A map must have exactly one 32-bit row per grid row. Any other length is ignored
		// entirely.
		if(map.Length != FieldSize)
		{
			return;
		}
		//------------------------------------------------------
		for(int i=0 ; i<map.Length ; i++)
		{
			uint Line =map[i];
			uint mask=1;
			for(int j=0 ; j<FieldSize ; j++)
			{
				// Bit j of row i marks cell (x=j, y=i). Row 3 = 0b101 marks (0,3) and (2,3), but
				// putStamp skips column 0, so only (2,3) changes.
				if( (Line &mask)!=0)
				{
					putStamp(j,i,stamp);
					// Applying FloorStamp also removes pickups on those cells, matching the
					// restore path in LoadLocalStrage.
					if(stamp==FloorStamp)
						cleanFloorObject(j,i);
				}
				mask <<= 1;
			}
		}
	}

	//------------------------------------------------------
	public uint[] GetMap(){
		// Any stamp bit sets the cell's bit, so cells that were only looked at are included.
		uint[] result=new uint[FieldSize];
		for(int i=0;i<FieldSize;i++)
		{
			uint line=0;
			for(int j=0;j<FieldSize;j++)
			{
				if(getStamp(j,i)>0)
				{
					line |= (uint)1<<(j&0x1f);
				}
			}
			result[i]=line;
		}
		return result;
	}

	//------------------------------------------------------
	public void WriteMap(uint[] map)
	{
		for(int i=0 ; i<FieldSize ; i++)
		{
			uint line=0;
			for(int j=0;j<FieldSize;j++)
			{
				// Unlike GetMap, only cells actually stepped on (FloorStamp) are written, directly
				// into the caller's array.
				if((getStamp(j,i) & FloorStamp)>0)
				{
					line |= (uint)1<<(j&0x1f);
				}
			}
			map[i]=line;
		}
	}

	//------------------------------------------------------
	public void OpenMap()
	{
		for(int i=0 ; i< FieldSize ; i++)
		{
			for(int j=0 ; j< FieldSize ; j++)
			{
				// Marks every occupied cell as filled, which counts toward the explored ratio.
				if(m_Floor[j, i].obj1 != 0){
					putStamp(j,i,FloorFill);
				}
			}
		}
	}

	//------------------------------------------------------
	public int GateFlag
	{
		get{
			// Bit i mirrors gate i. For example, gates 0 and 2 open give 0b101 = 5.
			int sum=0;
			for(int i=0 ; i< GateMax ; i++)
			{
				if(m_GateState[i])
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			for(int i=0 ; i< GateMax ; i++)
			{
				// The setter overwrites all eight gate states from the bits.
				m_GateState[i] = ((value & (1<<i)) == 0) ? false : true ;
			}
		}
	}

	//------------------------------------------------------
	public int LockedGateFlag
	{
		get{
			int sum=0;
			// Locked gates are numbered by their order in m_LockedGate, which is the map scan
			// order or the order from the save.
			int maxGate=m_LockedGate.Count;
			for(int i=0 ; i< maxGate ; i++)
			{
				if(m_LockedGate[i].Opened)
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			int maxGate=m_LockedGate.Count;
			for(int i=0 ; i< maxGate ; i++)
			{
				m_LockedGate[i].Opened= ((value & (1<<i)) == 0) ? false : true ;
			}
		}
	}

	//------------------------------------------------------
	public int BarrierFlag
	{
		get{
			int sum=0;
			for(int i=0 ; i< GateMax ; i++)
			{
				if(m_BarrierState[i])
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			for(int i=0 ; i< GateMax ; i++)
			{
				m_BarrierState[i] = ((value & (1<<i)) == 0) ? false : true ;
			}
		}
	}

	//------------------------------------------------------
	public int TreasureFlag
	{
		get{
			int sum=0;
			// Bit i is set when the i-th plain chest is taken. Positions past 31 wrap through the
			// &0x1f mask.
			int maxBox=m_TreasureChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				if(m_TreasureChestList[i].Got)
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			int maxBox=m_TreasureChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				// Setting a bit marks the chest taken and removes its object from the grid.
				// Clearing a bit does not put the object back.
				bool got=((value & (1<<i)) == 0) ? false : true ;
				m_TreasureChestList[i].Got=got;
				if(got){
					cleanFloor(m_TreasureChestList[i].X,m_TreasureChestList[i].Y);
				}
			}
		}
	}

	//------------------------------------------------------
	public int LockedTreasureFlag
	{
		get{
			int sum=0;
			int maxBox=m_LockedTreasureChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				if(m_LockedTreasureChestList[i].Got)
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			int maxBox=m_LockedTreasureChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				bool got=((value & (1<<i)) == 0) ? false : true ;
				m_LockedTreasureChestList[i].Got=got;
				if(got){
					cleanFloor(m_LockedTreasureChestList[i].X,m_LockedTreasureChestList[i].Y);
				}
			}
		}
	}

	//------------------------------------------------------
	public int UniqueTreasureFlag
	{
		get{
			int sum=0;
			int maxBox=m_UniqueTreasureChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				if(m_UniqueTreasureChestList[i].Got)
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			int maxBox=m_UniqueTreasureChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				// Only the taken flag is set here. The unique chest objects stay on the grid.
				m_UniqueTreasureChestList[i].Got= ((value & (1<<i)) == 0) ? false : true ;
			}
		}
	}
	//------------------------------------------------------
	public int MoneyBoxFlag
	{
		get{
			int sum=0;
			int maxBox=m_MoneyChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				if(m_MoneyChestList[i].Got)
				{
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			int maxBox=m_MoneyChestList.Count;
			for(int i=0 ; i< maxBox ; i++)
			{
				bool got=((value & (1<<i)) == 0) ? false : true ;
				m_MoneyChestList[i].Got=got;
				if(got){
					cleanFloor(m_MoneyChestList[i].X,m_MoneyChestList[i].Y);
				}
			}
		}
	}

	//------------------------------------------------------
	public int EnemyFlag
	{
		get{
			int sum=0;
			for(int i=0 ; i<m_EnemyInfo.Count ; i++)
			{
				// A bit is set for each defeated enemy entry (negative ID).
				if(m_EnemyInfo[i].ID <0){
					sum |=1<<(i&0x1f);
				}
			}
			return sum;
		}
		set{
			for(int i=0 ; i<m_EnemyInfo.Count ; i++)
			{
				// Set bits erase the matching entries. Clear bits leave them as they are, so this
				// cannot revive an enemy.
				if((value & (1<<i))!=0){
					m_EnemyInfo[i].erase();
				}
			}
		}
	}
	//------------------------------------------------------
	public void addRareItem(eQuestDifficulty difficulty , List<cItem> list)
	{
		// Collects the rare rewards possible on this field at the given difficulty, not the
		// current one.
		int type=(int)difficulty;
		//------------------------------------------------------
		if(m_IsWave)
		{
			// In wave mode only the plain treasure table counts, and only while wave chests
			// remain. Locked and unique tables are skipped.
			if(m_WaveChestCount>0)
			{
				addRareItem(list,m_TreasureList[ type ] );
			}
		}
		else
		{
			addRareItem(list,m_TreasureList[ type ] );
			addRareItem(list,m_LockedTreasureList[ type ]);
			addRareItem(list,m_UniqueTreasureList[type]);
		}
		// Enemy reward tables are always included, except for slots that were never loaded.
		for(int i=0;i<EnemyMax;i++)
		{
			if(m_EnemyParty[type,i]!=null){
				addRareItem(list,m_EnemyParty[type,i].RewardList);
			}
		}
	}
	//------------------------------------------------------
	private void addRareItem(List<cItem> list,cRewardList reward)
	{
		// Adds each entry flagged rare whose item lookup is not null. Duplicates across tables are
		// kept.
		if(reward!=null && reward.Count>0)
		{
			for(int i=0;i<reward.Count ; i++ )
			{
				bool tmp=reward.GetRarity(i);
				if(tmp)
				{
					cItem item=reward.GetItem(i);
					if(item!=null){
						list.Add(item);
					}
				}
			}
		}
	}
	//------------------------------------------------------
	public void UseMobileItem( cItem item )
	{
		// Records one use in the item's slot. Items with no slot (negative) are not counted but
		// still set the flags.
		cMobileItemList list=cGameManager.GetInstance().ParamManager.Player.MobileItemList;
		int slot=list.getSlot( (eMobileItem)item.ID );
		if(slot>=0)
		{
			// Counts are bytes, and they are saved and re-applied through ApplyMobileItemCount on
			// resume.
			m_ItemUseCount[slot]++;
		}
		cMobileItemData dat=item.MobileItem;
		if(dat!=null && dat.Effect==eMobileItemEffect.Escape)
		{
			UseEscapeItem=true;
		}else
		if(dat!=null && dat.Effect!=eMobileItemEffect.TreasureKey && dat.Effect!=eMobileItemEffect.GateKey)
		{
			//脱出以外で戦闘中に使ったら
			UseItem = true;
		}
		return;
	}
	//------------------------------------------------------
	public void ApplyMobileItemCount()
	{
		//------------------------------------------------------
		cMobileItemList list=cGameManager.GetInstance().ParamManager.Player.MobileItemList;
		// Deducts each slot's recorded uses from the player's item list.
		for( int i=0 ; i<5 ; i++ )
		{
			if(m_ItemUseCount[i]>0)
			{
				list.consume(i,m_ItemUseCount[i]);
			}
		}
	}

	public void ClearMobileItemCount(){
		// Resets all five slot counters to zero.
		for (int i = 0; i < 5; ++i) {
			m_ItemUseCount[i] = 0;
		}
	}

	//------------------------------------------------------
	public cItemParam[] GetItemParams()
	{
		//------------------------------------------------------
		cMobileItemList list=cGameManager.GetInstance().ParamManager.Player.MobileItemList;
		// The first pass counts the used slots so that the result array is exactly sized. For
		// example, counts {2,0,1,0,0} give two entries.
		int count=0;
		int i;
		for( i=0 ; i<5 ; i++ )
		{
			if(m_ItemUseCount[i]>0)
			{
				count++;
			}
		}
		// The second pass fills entries in slot order with each slot's item ID and use count.
		cItemParam[] array=new cItemParam[count];
		count=0;
		for( i=0 ; i<5 ; i++ )
		{
			if(m_ItemUseCount[i]>0)
			{
				cItemParam dat=new cItemParam();
				dat.Category=2;
				dat.ID=(uint)list.getID(i);
				dat.Count=m_ItemUseCount[i];
				array[count]=dat;
				count++;
			}
		}
		return array;
	}
	//------------------------------------------------------
	public cItem[] GetItems()
	{
		//------------------------------------------------------
		cMobileItemList list=cGameManager.GetInstance().ParamManager.Player.MobileItemList;
		// Same two-pass scheme as GetItemParams, producing item objects instead.
		int count=0;
		int i;
		for(i=0;i<5;i++)
		{
			if(m_ItemUseCount[i]>0)
			{
				count++;
			}
		}
		cItem[] array=new cItem[count];
		count=0;
		for( i=0 ; i<5 ; i++ )
		{
			if(m_ItemUseCount[i]>0)
			{
				// Each entry is a mobile item with the slot's item ID and use count.
				array[count]=new cItem( eItemCategory.Mobile , (uint)list.getID(i) , (int)m_ItemUseCount[i]);
				count++;
			}
		}
		return array;
	}
	//------------------------------------------------------
}}}}
