/*
 * Decides which samurai skills and leader skills of the player's deck fire at a given battle
 * timing, records them, and later hands them out and applies their effects. A timing wrapper calls
 * calcActivateSkillForAll, which walks the regular deck slots plus the leader and friend and calls
 * calcActivateSamuraiSkill or calcActivateLeaderSkill. Each candidate skill passes through
 * calcActivate*SkillData and calcActivateBaseSamuraiSkillData, which check the use limit, timing,
 * dice roll and every term, before setActivatedSkill adds or re-arms an entry in m_ActivatedSkill
 * and follows the skill's Chain. Later callers drain that list with getActivateLeaderSkill or
 * getActivateSamuraiSkill and apply effects through the calcAdd*For* methods. The scratch lists
 * m_SamuraiList and m_EnemyList are reused by every getTerm* call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------
/// <summary>
/// バトルスキル算出クラス.
/// </summary>
//---------------------------------------
namespace Samurai {
	namespace App {
		namespace Battle {
			//---------------------------------------
			/// <summary>
			/// バトルスキル算出クラス.
			/// </summary>
			//---------------------------------------
			public class cBattleCalcSamuraiSkill {
				/// <summary>
				/// One recorded skill activation for one samurai: exactly one of SamuraiSkill or
				/// LeaderSkill is set by the constructors. Because it is a struct stored boxed in
				/// an ArrayList, every change is made on a copy and then written back into the
				/// list, as setActivatedSkill, getActivate* and ResetSamuraiSkillUseCount do;
				/// changing the copy alone would leave the stored entry untouched.
				/// </summary>
				public struct sActivatedSkill {
					public Common.cSamuraiSkill SamuraiSkill;
					public Common.cLeaderSkill	LeaderSkill;
					public Common.cSamurai		Samurai;
					/// <summary>
					/// Number of times the entry has been handed out by getActivateLeaderSkill or
					/// getActivateSamuraiSkill; checkSkillUseNumOver compares it against the skill
					/// data's Count.
					/// </summary>
					public int					Use;
					/// <summary>
					/// Set when the entry is handed out, so it is not returned twice;
					/// setActivatedSkill clears it again when the same skill triggers anew for the
					/// same samurai.
					/// </summary>
					public bool					Activated;
					/// <summary>
					/// Key given by calcActivateSamuraiSkill as the list size plus one at trigger
					/// time and shared by every skill in one chain; leader entries keep 0.
					/// </summary>
					public int					EffectKey;

					/// <summary>
					/// Stores a new cSamuraiSkill built from the given one but keeps the same
					/// samurai reference.
					/// </summary>
					public sActivatedSkill( Common.cSamuraiSkill skill, Common.cSamurai samurai, int key ) {
						SamuraiSkill    = new Common.cSamuraiSkill( skill );
						LeaderSkill	    = null;
						Samurai		    = samurai;
						Use			    = 0;
						Activated	    = false;
						EffectKey	    = key;
					}
                    /// <summary>
                    /// Leader-skill form: SamuraiSkill stays null and EffectKey is 0, so code that
                    /// tests SamuraiSkill == null treats this entry as a leader entry.
                    /// </summary>
                    public sActivatedSkill(Common.cLeaderSkill skill, Common.cSamurai samurai) {
						SamuraiSkill    = null;
						LeaderSkill	    = new Common.cLeaderSkill( skill );
						Samurai		    = samurai;
						Use			    = 0;
						Activated	    = false;
						EffectKey	    = 0;
					}
					/// <summary>
					/// Copy constructor: skill objects are rebuilt through their own copy
					/// constructors while the samurai reference is shared; the null branches keep a
					/// null skill null instead of copying it.
					/// </summary>
					public sActivatedSkill( sActivatedSkill skill ) {
						if( skill.SamuraiSkill != null ) {
							SamuraiSkill    = new Common.cSamuraiSkill( skill.SamuraiSkill );
						}
						else {
							SamuraiSkill    = null;
						}
						if( skill.LeaderSkill != null ) {
							LeaderSkill	    = new Common.cLeaderSkill( skill.LeaderSkill );
						}
						else {
							LeaderSkill	    = null;
						}
						if( skill.Samurai != null ) {
							Samurai		    = skill.Samurai;
						}
						else {						
							Samurai		    = null;
						}
						Use			    = skill.Use;
						Activated	    = skill.Activated;
						EffectKey	    = skill.EffectKey;
					}

					//---------------------------------------
					/// <summary>
					/// リーダースキルか判別
					/// </summary>
					/// <param name="id">スキルID</param>
					/// <param name="samurai">武将データ</param>
					/// <returns>true:リーダースキル</returns>
					//---------------------------------------
					public bool checkSameLeaderSkill( Common.eLeaderSkill id, Common.cSamurai samurai ) {
						// Matches only leader entries whose skill ID equals id and whose samurai
						// compares equal to the given one, so the same leader skill on two samurai
						// gives two separate entries.
						if(	LeaderSkill == null ) {
							return false;
						}
						if( LeaderSkill.Data.LeaderSkillID != id ) {
							return false;
						}
						if( Samurai != samurai ) {
							return false;
						}
						return true;
					}
					//---------------------------------------
					/// <summary>
					/// 武将スキルか判別
					/// </summary>
					/// <param name="id">スキルID</param>
					/// <param name="samurai">武将データ</param>
					/// <returns>true:武将スキル</returns>
					//---------------------------------------
					public bool checkSameSamuraiSkill( Common.eSamuraiSkill id, Common.cSamurai samurai ) {
						// Same matching rule as checkSameLeaderSkill, applied to samurai-skill
						// entries.
						if(	SamuraiSkill == null ) {
							return false;
						}
						if( SamuraiSkill.Data.SamuraiSkillID != id ) {
							return false;
						}
						if( Samurai != samurai ) {
							return false;
						}
						return true;
					}
					//---------------------------------------
					/// <summary>
					/// リーダースキルタイミング
					/// </summary>
					/// <returns>タイミング</returns>
					//---------------------------------------
					public Common.eSkillTiming getLeaderSkillTiming() {
						// TimingWake is the timing at which the recorded entry may be handed out;
						// entries without data report None and so never match a real timing.
						if( LeaderSkill != null && LeaderSkill.Data != null ) {
							return LeaderSkill.Data.TimingWake;
						}
						return Common.eSkillTiming.None;
					}
					//---------------------------------------
					/// <summary>
					/// 武将スキルタイミング
					/// </summary>
					/// <returns>タイミング</returns>
					//---------------------------------------
					public Common.eSkillTiming getSamuraiSkillTiming() {	
						if( SamuraiSkill != null && SamuraiSkill.Data != null ) {	
							return SamuraiSkill.Data.TimingWake;	
						}	
						return Common.eSkillTiming.None;	
					}
					//---------------------------------------
					/// <summary>
					/// スキルをまだ使用できるか
					/// </summary>
					/// <returns>true:使用可能</returns>
					//---------------------------------------
					public bool checkSkillUseNumOver() {
						// Returns true while the skill may still be used. count starts at -1, so
						// an entry with no skill data gives false. Count 0 means no limit. A
						// positive Count allows use while Use is below it: with Count 2, Use 1
						// gives true and Use 2 gives false. If both skills were set, the samurai
						// skill's Count would win because it is read last.
						int count = -1;
						if( LeaderSkill != null && LeaderSkill.Data != null ) {
							count = LeaderSkill.Data.Count;
						}
						if( SamuraiSkill != null && SamuraiSkill.Data != null ) {
							count = SamuraiSkill.Data.Count;
						}
						if( count == 0 ) {
							return true;
						}else if( count > 0 ) {
							if( count > Use ) {
								return true;
							}
						}
						return false;
					}
					//---------------------------------------
					/// <summary>
					/// 発動フラグを設定
					/// </summary>
					/// <param name="flag">true:発動</param>
					//---------------------------------------
					public void setActivatedFlag( bool flag ) {
						Activated = flag;
					}
				}

				//-------------------------
				// フィールド変数
				//-------------------------
				cSceneControllerBattleMain	m_BattleMain;	//!< バトルシーンクラス
				/// <summary>
				/// Taken from the parent scene in the constructor; supplies the current command,
				/// targets, Damage array, turn and the effect calls.
				/// </summary>
				cBattleCalc					m_BattleCalc;	//!< バトル計算クラス
				/// <summary>
				/// Source of skill, leader skill and battle status data, looked up by ID.
				/// </summary>
				cGameParamManager			m_GameParamManager;
				/// <summary>
				/// Player read once in the constructor; its Deck is read on each call.
				/// </summary>
				Common.cPlayer 				m_Player;
				
				/// <summary>
				/// Scratch list returned by getTermActorSamuraiList and getTermCoacteeSamuraiList;
				/// each call clears and refills this same object, so a list returned earlier shows
				/// the newer contents after the next call.
				/// </summary>
				List<Common.cSamurai>		m_SamuraiList;
				/// <summary>
				/// Scratch list shared by getTermActorEnemyList and getTermCoacteeEnemyList under
				/// the same clear-and-refill rule as m_SamuraiList.
				/// </summary>
				List<cEnemy>			m_EnemyList;

				/// <summary>
				/// Boxed sActivatedSkill entries that persist across calls; this class appends and
				/// updates them but never removes them, and list indices are the numbers used by
				/// getActivateSamuraiSkill.
				/// </summary>
				ArrayList 					m_ActivatedSkill;

				/// <summary>
				/// Visited-ID lists keyed "default", cleared per triggering skill, that stop a
				/// Chain from revisiting an ID and looping forever.
				/// </summary>
				cTempList<Common.eSamuraiSkill> 	m_SamuraiSkill = new cTempList<Common.eSamuraiSkill>();
				cTempList<Common.eLeaderSkill> 		m_leaderSkill = new cTempList<Common.eLeaderSkill>();
				/// <summary>
				/// Reused holder for the leader and friend samurai, cleared at the start of each
				/// calcActivateSkillForAll call.
				/// </summary>
				ArrayList 							m_calcActivateSkillForAll_leader = new ArrayList();
				//---------------------------------------
				/// <summary>
				/// コンストラクタ
				/// </summary>
				/// <param name="parent">バトルシーンクラス</param>
				//---------------------------------------
				public cBattleCalcSamuraiSkill( cSceneControllerBattleMain parent ) {
					// The parent's BattleCalc must already exist when this runs, since it is
					// copied here and used by almost every check.
					m_BattleMain    = parent;
					m_BattleCalc    = m_BattleMain.BattleCalc;

					m_GameParamManager = cGameManager.GetInstance().ParamManager;
					m_Player = m_GameParamManager.Player;
					m_SamuraiList = new List<Common.cSamurai>();
					m_EnemyList = new List<cEnemy>();

					m_ActivatedSkill = new ArrayList();
				}
				//---------------------------------------
				/// <summary>
				/// 発動したスキル
				/// </summary>
				/// <returns>発動したスキル</returns>
				//---------------------------------------
				public ArrayList ActivatedSkill {
					// Returns the live list itself, so changes made through it affect what
					// getActivate* hands out.
					get { return m_ActivatedSkill; }
				}
				//-------------------------
				// 関数
				//-------------------------
				//---------------------------------------
				/// <summary>
				/// バトル開始時にスキル算出
				/// </summary>
				//---------------------------------------
				public bool calcActivateSkillStartBattle() {
					// Battle start: no actor, so the overload without an actor is used and no
					// samurai is treated as the support side.
					return calcActivateSkillForAll( Common.eSkillTiming.StartBattle );
				}
				//---------------------------------------
				/// <summary>
				/// バトル終了時にスキル算出
				/// </summary>
				//---------------------------------------
				public bool calcActivateSkillEndBattle() {
					return calcActivateSkillForAll( Common.eSkillTiming.EndBattle );
				}
				//---------------------------------------
				/// <summary>
				/// 自分のターン終了時にスキル算出
				/// </summary>
				//---------------------------------------
				public bool calcActivateSkillEndTurn() {
					return calcActivateSkillForAll( Common.eSkillTiming.EndTurn );
				}
				//---------------------------------------
				/// <summary>
				/// 行動開始時にスキル算出
				/// </summary>
				//---------------------------------------
				public bool calcActivateSkillStartAction() {
					return calcActivateSkillForAll( Common.eSkillTiming.StartAction );
				}
				//---------------------------------------
				/// <summary>
				/// 行動終了時にスキル算出
				/// </summary>	
				/// <param name="samurai">発動対象の武将（範囲が複数の時は、指定なし）</param>	
				//---------------------------------------
				public bool calcActivateSkillEndAction( Common.cSamurai samurai = null ) {	
					// With the default null the actor overload still runs, and since every samurai
					// differs from null, all samurai are checked as the support side: only
					// SupportActive skills count and item skills are skipped.
					return calcActivateSkillForAll( Common.eSkillTiming.EndAction,samurai );
				}
				//---------------------------------------
				/// <summary>
				/// 自分のターン開始時にスキル算出
				/// </summary>
				//---------------------------------------
				public bool calcActivateSkillStartTurn() {
					return calcActivateSkillForAll( Common.eSkillTiming.StartTurn );
				}
				//---------------------------------------
				/// <summary>
				/// バトルリザルト時にスキル算出
				/// </summary>
				//---------------------------------------
				public bool calcActivateSkillBattleResult() {
					return calcActivateSkillForAll( Common.eSkillTiming.BattleResult );
				}
				//---------------------------------------
				/// <summary>
				/// ステータスチェック時にスキル算出
				/// </summary>
				/// <param name="samurai">武将データ</param>
				//---------------------------------------
				public bool calcActivateSkillCheckStatus( Common.cSamurai samurai ) {
					// Passes the samurai as the actor, so only that samurai is checked as the
					// acting side and may trigger skills from the current command item.
					return calcActivateSkillForAll( Common.eSkillTiming.CheckStatus, samurai );
				}
				//---------------------------------------
				/// <summary>
				/// 道具計算スキル算出
				/// </summary>
				/// <param name="samurai">武将データ</param>
				//---------------------------------------
				public bool calcActivateSkillCalcAction( Common.cSamurai samurai ) {
					return calcActivateSkillForAll( Common.eSkillTiming.CalcAction, samurai );
				}
				//---------------------------------------
				/// <summary>
				/// ダメージ計算スキル算出
				/// </summary>
				/// <param name="samurai">武将データ</param>
				//---------------------------------------
				public bool calcActivateSkillShowDirection( Common.cSamurai samurai ) {
					return calcActivateSkillForAll( Common.eSkillTiming.ShowDirection, samurai );
				}
				//---------------------------------------
				/// <summary>
				/// 武将スキルの有効化判定
				/// </summary>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <returns>true:有効</returns>
				//---------------------------------------
				public bool calcActivateSamuraiSkill( Common.eSkillTiming timing, Common.cSamurai samurai ) {
					// Checks every skill slot of the samurai. When a skill triggers, its Chain is
					// followed, recording each linked skill with the same effect key without
					// checking their own triggers. A visited list ends cycles: if A chains to B
					// and B back to A, A and B are recorded once each and then the loop stops.
					// result becomes true once any skill is recorded, because setActivatedSkill
					// returns true for any non-null data.
					bool result = false;
					if( !samurai.checkEnableSkillAllowDead() ) {
						return false;
					}
					for( int skilNo = 0 ; skilNo < Common.cSamuraiData.SamuraiSkillMax ; ++skilNo ) {
						Common.eSamuraiSkill skillID = samurai.getSamuraiSkill( skilNo );
						if( skillID == Common.eSamuraiSkill.None ) {
							continue;
						}
						Common.cSamuraiSkillData skill   = m_GameParamManager.getSamuraiSkillData( skillID );
						if( calcActivateSamuraiSkillData( skill, timing, samurai,null ) == true ) {
							List<Common.eSamuraiSkill> list = m_SamuraiSkill.ClearAndGet( "default" );
							// Example: with three entries already stored, every skill of this
							// chain gets key 4. An entry that already exists keeps its own older
							// key, because setActivatedSkill only re-arms it.
							int effectNum = m_ActivatedSkill.Count + 1;
							while( skill != null ) {
								result = setActivatedSkill( skill, samurai, effectNum );
								list.Add( skillID );
								skillID = (Common.eSamuraiSkill)skill.Chain;
								skill = null;
								if( skillID != Common.eSamuraiSkill.None && list.Contains( skillID ) == false ) {
									skill = m_GameParamManager.getSamuraiSkillData( skillID );
								}
							}
						}
					}

					if( result == true ) {
						Debug.Log( eTTY.Battle, string.Format( "added:{0} activatedSamuraiSkill:{1}", result, m_ActivatedSkill.Count ) );
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// リーダースキルの有効化判定
				/// </summary>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <returns>true:有効</returns>
				//---------------------------------------
				public bool calcActivateLeaderSkill( Common.eSkillTiming timing, Common.cSamurai samurai ) {
					// A samurai has a single leader skill; it and its Chain are recorded with the
					// same cycle guard as samurai skills, using m_leaderSkill as the visited list.
					bool result = false;
					Common.eLeaderSkill skillID = samurai.getLeaderSkill();
					if( skillID != Common.eLeaderSkill.None ) {
						Common.cLeaderSkillData skill	= m_GameParamManager.getLeaderSkillData( skillID );
						if( calcActivateLeaderSkillData( skill, timing, samurai ) == true ) {
							List<Common.eLeaderSkill> list = m_leaderSkill.ClearAndGet( "default" );
							while( skill != null ) {
								result = setActivatedSkill( skill, samurai );
								list.Add( skillID );
								skillID = (Common.eLeaderSkill)skill.Chain;
								skill = null;
								if( skillID != Common.eLeaderSkill.None && list.Contains( skillID ) == false ) {
									skill = m_GameParamManager.getLeaderSkillData( skillID );
								}
							}
						}
					}
					if( result == true ) {
						Debug.Log( eTTY.Battle, string.Format( "added:{0} activatedLeaderSkill:{1}", result, m_ActivatedSkill.Count ) );
					}
					return result;
				}

				//---------------------------------------
				/// <summary>
				/// 武将スキルの有効化判定
				/// </summary>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <param name="actor">行動者</param>
				/// <param name="isSupport">相手側の場合はtrue</param>
				/// <returns>true:有効</returns>
				//---------------------------------------
				public bool calcActivateSamuraiSkill( Common.eSkillTiming timing, Common.cSamurai samurai, Common.cSamurai actor, bool isSupport ) {
                    // Same as the two-argument form, with two extra rules. When isSupport is true,
                    // skills without SupportActive are skipped. When isSupport is false, skills
                    // attached to the current command item are also checked and credited to this
                    // samurai. When called from calcActivateSkillForAll, isSupport is false only
                    // for the actor.
                    bool result = false;
					if( !samurai.checkEnableSkillAllowDead() ) {
						return false;
					}
					for( int skilNo = 0 ; skilNo < Common.cSamuraiData.SamuraiSkillMax ; ++skilNo ) {
						Common.eSamuraiSkill skillID = samurai.getSamuraiSkill( skilNo );
						if( skillID == Common.eSamuraiSkill.None ) {
							continue;
						}
						Common.cSamuraiSkillData skill   = m_GameParamManager.getSamuraiSkillData( skillID );

						if( isSupport && !skill.SupportActive ) {
							continue;
						}
						if( calcActivateSamuraiSkillData( skill, timing, samurai, actor ) == true ) {
							List<Common.eSamuraiSkill> list = m_SamuraiSkill.ClearAndGet( "default" );
							int effectNum = m_ActivatedSkill.Count + 1;
							while( skill != null ) {
                                result = setActivatedSkill( skill, samurai, effectNum );
                                list.Add( skillID );
								skillID = (Common.eSamuraiSkill)skill.Chain;
								skill = null;
								if( skillID != Common.eSamuraiSkill.None && list.Contains( skillID ) == false ) {
									skill = m_GameParamManager.getSamuraiSkillData( skillID );
								}
							}
						}
					}
					//攻撃道具の場合、道具からスキル発動
					if( m_BattleCalc.CommandActionData != null && isSupport == false ) {
						for( int skillNo = 0 ; skillNo < Common.cActionCommonData.SkillMax ; ++skillNo ) {
							Common.eSamuraiSkill skillID = m_BattleCalc.CommandActionData.getSamuraiSkill( skillNo );
							if( skillID == Common.eSamuraiSkill.None ) {
								continue;
							}
							Common.cSamuraiSkillData skill   = m_GameParamManager.getSamuraiSkillData( skillID );
							
							if( calcActivateSamuraiSkillData( skill, timing, samurai, actor ) == true ) {
								List<Common.eSamuraiSkill> list = m_SamuraiSkill.ClearAndGet( "default" );
								int effectNum = m_ActivatedSkill.Count + 1;
								while( skill != null ) {
									result = setActivatedSkill( skill, samurai, effectNum );
									list.Add( skillID );
									skillID = (Common.eSamuraiSkill)skill.Chain;
									skill = null;
									if( skillID != Common.eSamuraiSkill.None && list.Contains( skillID ) == false ) {
										skill = m_GameParamManager.getSamuraiSkillData( skillID );
									}
								}
							}
						}
					}
                    if( result == true ) {
						Debug.Log( eTTY.Battle, string.Format( "added:{0} activatedSamuraiSkill:{1}", result, m_ActivatedSkill.Count ) );
					}               
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// リーダースキルの有効化判定
				/// </summary>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <param name="actor">行動者</param>
				/// <param name="isSupport">相手側の場合はtrue</param>
				/// <returns>true:有効</returns>
				//---------------------------------------
				public bool calcActivateLeaderSkill( Common.eSkillTiming timing, Common.cSamurai samurai, Common.cSamurai actor, bool isSupport ) {
					// The actor and isSupport arguments do not change the result; this behaves
					// like the two-argument leader overload.
					bool result = false;
					Common.eLeaderSkill skillID = samurai.getLeaderSkill();
					if( skillID != Common.eLeaderSkill.None ) {
						Common.cLeaderSkillData skill	= m_GameParamManager.getLeaderSkillData( skillID );
						if( calcActivateLeaderSkillData( skill, timing, samurai ) == true ) {
							List<Common.eLeaderSkill> list = m_leaderSkill.ClearAndGet( "default" );
							while( skill != null ) {
								result = setActivatedSkill( skill, samurai );
								list.Add( skillID );
								skillID = (Common.eLeaderSkill)skill.Chain;
								skill = null;
								if( skillID != Common.eLeaderSkill.None && list.Contains( skillID ) == false ) {
									skill = m_GameParamManager.getLeaderSkillData( skillID );
								}
							}
						}
					}
                    if( result == true ) {
						Debug.Log( eTTY.Battle, string.Format( "added:{0} activatedLeaderSkill:{1}", result, m_ActivatedSkill.Count ) );
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// スキル発動データを生成
				/// </summary>
				/// <param name="data">リーダースキルデータ</param>
				/// <param name="samurai">発動武将</param>
				/// <returns>true:成功</returns>
				//---------------------------------------
				bool setActivatedSkill( Common.cLeaderSkillData data, Common.cSamurai samurai ) {
					// If an entry for this leader skill and samurai already exists, only its
					// Activated flag is cleared so it can be handed out again, keeping its Use
					// count; otherwise a new entry is appended. Returns true for any non-null
					// data, including the re-arm case.
					if( data == null ) {
						return false;
					}
					bool exist   = false;
					bool result  = false;
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						if( ( (sActivatedSkill)m_ActivatedSkill[skillNo] ).checkSameLeaderSkill( data.LeaderSkillID, samurai ) ) {
							sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[skillNo];
							skill.setActivatedFlag( false );
							exist = true;
							m_ActivatedSkill[skillNo] = skill;
							exist = true;
							break;
						}
					}
					result = true;
					if( exist == false ) {
						Common.cLeaderSkill skill = new Common.cLeaderSkill( data );
						if( skill != null ) {
							sActivatedSkill activatedSkill = new sActivatedSkill( skill, samurai );
							m_ActivatedSkill.Add( activatedSkill );
						}	
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// スキル発動データを生成
				/// </summary>
				/// <param name="data">武将スキルデータ</param>
				/// <param name="samurai">発動武将</param>
				/// <param name="effectKey">エフェクトキー値</param>
				/// <returns>true:成功</returns>
				//---------------------------------------
				bool setActivatedSkill( Common.cSamuraiSkillData data, Common.cSamurai samurai, int effectKey ) {
					// Same add-or-re-arm rule as the leader version. A re-armed entry keeps its
					// earlier EffectKey and Use; only a new entry receives effectKey.
					if( data == null ) {
						return false;
					}
					bool exist   = false;
					bool result  = false;
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[skillNo];
						if( skill.checkSameSamuraiSkill( data.SamuraiSkillID, samurai ) ) {
							skill = (sActivatedSkill)m_ActivatedSkill[skillNo];
							skill.setActivatedFlag( false );
							exist = true;
							m_ActivatedSkill[skillNo] = skill;
							Debug.Log( eTTY.Battle, string.Format( "activated:{0}", ( (sActivatedSkill)m_ActivatedSkill[skillNo] ).Activated ) );
							break;
						}
					}
					result = true;
					if( exist == true ) {
						return result;
					}
					Common.cSamuraiSkill		 	samuraiSkill		 = new Common.cSamuraiSkill( data );
					if( samuraiSkill != null ) {
						sActivatedSkill activatedSkill = new sActivatedSkill( samuraiSkill, samurai, effectKey );
						m_ActivatedSkill.Add( activatedSkill );
						Debug.Log( eTTY.Battle, "activatedSkill skill:" + activatedSkill.SamuraiSkill.Data.Name + " samurai:" + activatedSkill.Samurai.Name );
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// スキル判別(全員)
				/// NOTE:基本的にスキルはターン中に一度のみ発動可能
				/// </summary>
				/// <param name="timing">発動タイミング</param>
				//---------------------------------------
				public bool calcActivateSkillForAll( Common.eSkillTiming timing ) {
					// Checks the samurai skills of each regular deck slot, then the leader skills
					// of the leader and of the non-guest friend. Returns true if any skill was
					// recorded or re-armed. How often a skill fires is otherwise limited through
					// Use and Count in checkSkillUseNumOver.
					bool result = false;
                    if( timing == Common.eSkillTiming.None ) {
                        return false;
                    }
					Common.cDeck deck = m_Player.Deck;
					for( int i = 0 ; i < Common.cDeck.RegularMax ; ++i ) {
						Common.cSamurai samurai = deck.getSamurai( i );
						if( samurai == null ) {
							continue;
						}
						// Damage is indexed by deck slot here. At EndAction a dead samurai is
						// still checked when its Damage entry is positive; at every other timing
						// dead samurai are skipped.
						bool isEndActionMove = ( (int)timing == (int)Common.eSkillTiming.EndAction && m_BattleCalc.Damage[i] > 0 );
                        if( samurai.IsDead && !isEndActionMove ) {
							continue;
						}
						if( !samurai.checkEnableSkillAllowDead() ) {
							continue;
						}
						if( calcActivateSamuraiSkill( timing, samurai ) == true ) {
							result = true;
						}
					}	
					// Leader skills are checked without an IsDead or checkEnableSkillAllowDead
					// test. A samurai that sits in a regular slot and is also the leader gets both
					// its samurai skills and its leader skill checked.
					ArrayList leader = m_calcActivateSkillForAll_leader;
					leader.Clear();
					leader.Add( deck.getLeaderSamurai() );
					leader.Add( deck.getFriendSamuraiNoGuest() );

					foreach( Common.cSamurai samurai in leader ) {
						if( samurai == null ) {
						}
						else if( calcActivateLeaderSkill( timing, samurai ) == true ) {
							result = true;
						}
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// スキル判別(全員)
				/// NOTE:基本的にスキルはターン中に一度のみ発動可能
				/// </summary>
				/// <param name="timing">発動タイミング</param>
				/// <param name="actor">実行者</param>
				//---------------------------------------
				public bool calcActivateSkillForAll( Common.eSkillTiming timing, Common.cSamurai actor ) {
					bool result = false;
					if( timing == Common.eSkillTiming.None ) {
						return false;
					}
					Common.cDeck deck = m_Player.Deck;
					for( int i = 0 ; i < Common.cDeck.RegularMax ; ++i ) {
						Common.cSamurai samurai = deck.getSamurai( i );
						if( samurai == null ) {
							continue;
						}
						bool isEndActionMove = ( (int)timing == (int)Common.eSkillTiming.EndAction && m_BattleCalc.Damage[i] > 0 );
						if( samurai.IsDead && !isEndActionMove ) {
							continue;
						}
						if( !samurai.checkEnableSkillAllowDead() ) {
							continue;
						}
						// isSupport is true for every samurai other than the actor, so only the
						// actor may trigger skills without SupportActive and skills from the
						// current command item.
						if( calcActivateSamuraiSkill( timing, samurai, actor, ( samurai != actor ? true : false ) ) == true ) {
							result = true;
						}
                    }
					ArrayList leader = m_calcActivateSkillForAll_leader;
					leader.Clear();
					leader.Add( deck.getLeaderSamurai() );
					leader.Add( deck.getFriendSamuraiNoGuest() );
					foreach( Common.cSamurai samurai in leader ) {
						if( samurai == null ) {
						}
						else if( calcActivateLeaderSkill( timing, samurai, actor, ( samurai != actor ? true : false ) ) == true ) {
							result = true;
						}
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// 判定開始タイミングが指定されているスキルか
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <param name="actor">行動者</param>
				/// <param name="rateBoost">発動率倍率</param>
				/// <returns>true:判定開始タイミング</returns>
				//---------------------------------------
				bool calcActivateBaseSamuraiSkillData( Common.cBaseSamuraiSkill2Data data, Common.eSkillTiming timing, Common.cSamurai samurai, Common.cSamurai actor, float rateBoost = 1f ) {
					// Shared final check for both skill kinds, run after the use-limit test. The
					// skill must be triggered by this timing. A skill whose EnableForAll is
					// Disable fails when the current action hits all targets. It then needs a dice
					// roll, and every term slot must pass, since terms are combined with AND.
					if( data == null ) {
						return false;
					}
					if( samurai == null ) {
						return false;
					}
					if( timing != data.TimingTrigger ) {
						return false;
					}
					if( data.EnableForAll != Common.eSamuraiSkillEnableForAll.None && data.EnableForAll == Common.eSamuraiSkillEnableForAll.Disable && m_BattleCalc.isActionForAll() ) {
						return false;
					}
					// Random.Range with int arguments returns 0 through 99; the debug flag forces
					// 0 so any skill with a non-negative boosted ratio passes.
					int diceResult = Random.Range( 0, 100 );
					if( m_BattleCalc.UIMain.DebugSkill100 ) {
						diceResult = 0;
					}
					// rateBoost shifts the ratio in percentage points. Example: Ratio 30 and
					// rateBoost 1.5 give 30 + 50 = 80, and dice 0 to 80 pass, which is 81 of 100.
					// A Ratio of 0 still passes on a dice of 0, a boost below 1 lowers the ratio,
					// and 99 or more always passes.
					int boostedRatio = data.Ratio + (int)(( rateBoost - 1f ) * 100);
					if( diceResult > boostedRatio ) {
						return false;
					}
					for( int i = 0 ; i < Common.cBaseSamuraiSkill2Data.TermMax ; ++i ) {
						Common.cBaseSamuraiSkill2Data.sTerm term = data.Term[i];
						if( !checkActivateSkillTerm( term, samurai, actor, data ) ) {
							return false;
						}
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 判定開始タイミングが指定されているスキルか
				/// </summary>
				/// <param name="skill">リーダースキルデータ</param>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <returns>true:判定開始タイミング</returns>
				//---------------------------------------
				public bool calcActivateLeaderSkillData( Common.cLeaderSkillData skill, Common.eSkillTiming timing, Common.cSamurai samurai ) {
					// Fails when an existing entry for this leader skill and samurai has no uses
					// left, then applies the base check with no actor and no rate boost.
					if( skill == null ) {
						return false;
					}
					if( samurai == null ) {
						return false;
					}
					if( timing != skill.TimingTrigger ) {
						return false;
					}
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						sActivatedSkill activatedSkill = (sActivatedSkill)m_ActivatedSkill[skillNo];
						if( activatedSkill.checkSameLeaderSkill( skill.LeaderSkillID, samurai ) ) {
							if( ( (sActivatedSkill)m_ActivatedSkill[skillNo] ).checkSkillUseNumOver() == false ) {
								return false;
							}
							break;
						}
					}
					// Leader skills roll at their plain Ratio; the default rateBoost of 1 adds 0
					// points.
					return calcActivateBaseSamuraiSkillData( skill, timing, samurai, null );
				}
				//---------------------------------------
				/// <summary>
				/// 判定開始タイミングが指定されているスキルか
				/// </summary>
				/// <param name="skill">武将スキルデータ</param>
				/// <param name="timing">判定開始タイミング</param>
				/// <param name="samurai">武将データ</param>
				/// <param name="actor">行動者</param>
				/// <returns>true:判定開始タイミング</returns>
				//---------------------------------------
				public bool calcActivateSamuraiSkillData( Common.cSamuraiSkillData skill, Common.eSkillTiming timing, Common.cSamurai samurai, Common.cSamurai actor ) {
					// Same use-limit test as the leader version. The dice ratio is then raised or
					// lowered by the samurai's battle-status skill rate, and the actor is passed
					// on for term checks.
					if( skill == null ) {
						return false;
					}
					if( samurai == null ) {
						return false;
					}
					if( timing != skill.TimingTrigger ) {
						return false;
					}
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						sActivatedSkill activatedSkill = (sActivatedSkill)m_ActivatedSkill[skillNo];
						if( activatedSkill.checkSameSamuraiSkill( skill.SamuraiSkillID, samurai ) ) {						
							if( ( (sActivatedSkill)m_ActivatedSkill[skillNo] ).checkSkillUseNumOver() == false ) {
								return false;
							}
							break;
						}
					}
					return calcActivateBaseSamuraiSkillData( skill, timing, samurai, actor, samurai.getBattleStatusSamuraiSkillRate() );
				}
				//---------------------------------------
				/// <summary>
				/// 判定内容に応じた精査
				/// </summary>	
				/// <param name="term">スキル判定条件</param>
				/// <param name="samurai">武将データ(発動できるかチェックする対象つまり自分)</param>	
				/// <param name="actor">行動者</param>
				/// <param name="data">武将基本スキルデータ</param>
				/// <returns>true:成功</returns>
				//---------------------------------------
				bool checkActivateSkillTerm( Common.cBaseSamuraiSkill2Data.sTerm term, Common.cSamurai samurai, Common.cSamurai actor, Common.cBaseSamuraiSkill2Data data ) {
					// Maps each term type to its check and fails on the first one that does not
					// hold. Term types not listed, including an empty slot, pass. Several types
					// share a check: No001 and No037 both use the party HP rate, No034 and No039
					// the reserve unique samurai, and No035, No036 and No041 the party unit check.
					switch( term.Term ) {
					case Common.eSkillTerm.No001:	//!< パーティHP %以下
						if( !checkActivateSkillTermPartyHPRate( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No002:	//!< シンボルエネミーに対して使用
						if( !checkActivateSkillTermSymbolEnemy() ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No003:	//!< 混乱状態武将がいる
						if( !checkActivateSkillTermConfuseSamurai() ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No004:	//!< CTを待機している武将がいる
						if( !checkActivateSkillTermWaitingSamurai( samurai ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No005:	//!< 戦闘不能武将以外で異常状態の武将がいる
						if( !checkActivateSkillTermNegativeStatus( samurai, data ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No006:	//!< 通常攻撃を行う時
						if( !checkActivateSkillTermAttackAction( samurai, actor, data ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No007:	//!< 物理攻撃を行う時
						if( !checkActivateSkillTermAttackAction( samurai, actor, data, Common.eAttackType.Physical ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No008:	//!< 法撃攻撃を行う時
						if( !checkActivateSkillTermAttackAction( samurai, actor, data, Common.eAttackType.Magic ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No009:	//!< 物理攻撃を与えた時
						if( !checkActivateSkillTermAttackAction( samurai, actor, data, Common.eAttackType.Physical, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No010:	//!< 法撃攻撃を与えた時
						if( !checkActivateSkillTermAttackAction( samurai, actor, data, Common.eAttackType.Magic, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No011:	//!< 異常状態を与える時
						if( !checkActivateSkillTermAddNegativeStatus() ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No012:	//!< 物理攻撃を与えられた
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.Physical, Common.eElement.None, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No013:	//!< 法撃攻撃を与えられた
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.Magic,    Common.eElement.None, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No014:	//!< 異常状態になった
						if( !checkActivateSkillTermReceiveNegativeStatus( samurai, data, false ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No015:	//!< 回復を行う時
						if( !checkActivateSkillTermHealAction( samurai, data ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No016:	//!< 合体技を行う時
						// Passes when BattleCalc reports that the combined follow-up attack is
						// being called for this action.
						if( !m_BattleCalc.checkCallKunoichiPursuit() ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No017:	//!< 戦闘不能武将がいる
						if( !checkActivateSkillTermDead( samurai, data ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No018:	//!< 戦闘終了時に戦闘不能武将がいる
						if( !checkActivateSkillTermDown( samurai ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No019:	//!< 戦闘終了予定時に戦闘不能武将がいる
						if( !checkActivateSkillTermWillDown( samurai ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No020:	//!< 行動時
						if( !checkActivateSkillTermAttackAction( samurai, actor, data, Common.eAttackType.None, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No021:	//!< 攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.None, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No022:	//!< 火属性の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.Fire ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No023:	//!< 水属性の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.Water ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No024:	//!< 雷属性の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.Thunder ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No025:	//!< 風属性の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.Wind ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No026:	//!< 光属性の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.Light ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No027:	//!< 闇属性の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttack( samurai, data, Common.eAttackType.None, Common.eElement.Dark ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No028:	//!< 特殊属性[%s]の攻撃を受けた時
						if( !checkActivateSkillTermUnderAttackSelectedElement( samurai, data ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No029:	//!< 異常状態を受けた
						if( !checkActivateSkillTermReceiveNegativeStatus( samurai, data, true ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No030:	//!< 異常状態[%s]を与える時
						if( !checkActivateSkillTermAddNegativeStatus( data ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No031:	//!< ○ターン目の場合
						// For the turn terms, term.Value is a turn number; for the HP terms it is
						// a percent and for the unique-unit terms an ID.
						if( !checkActivateSkillTermTriggerTurn( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No032:	//!< ○ターン目以上の場合
						if( !checkActivateSkillTermTriggerTurnOver( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No033:	//!< ○ターン目以下の場合
						if( !checkActivateSkillTermTriggerTurnBefore( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No034:	//!< 特殊武将「○」が控えに配置されている
						if( !checkActivateSkillTermUniqueSamuraiInDeck( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No035:	//!< 現在、特殊武将[%s]とパーティーを組んでいる
						if( !checkActivateSkillTermSpecificUnitInParty( data, actor, samurai ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No036:	//!< 現在、特殊武将[%s]とパーティを組んでいる
						if( !checkActivateSkillTermSpecificUnitInParty( data, actor, samurai ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No037:	//!< 控えも含まない全体パーティがHP %以下
						if( !checkActivateSkillTermPartyHPRate( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No038:	//!< 全体敵がHP %以下
						if( !checkActivateSkillTermEnemyHPRate( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No039:	//!< 特殊武将「○」が控えに配置されている
						if( !checkActivateSkillTermUniqueSamuraiInDeck( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No040:	//!< 特殊敵「○」がいる
						if( !checkActivateSkillTermUniqueEnemyInDeck( term.Value ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No041:	//!< 特殊武将[%s]がいるパーティかどうか
						if( !checkActivateSkillTermSpecificUnitInParty( data, actor, samurai ) ) {
							return false;
						}
						break;
					case Common.eSkillTerm.No042:	//!< 特殊敵[%s]がいる敵
						if( !checkActivateSkillTermSpecificUnitInEnemy( data ) ) {
							return false;
						}
						break;
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 指定属性の武将がいるかどうか
				/// </summary>	
				/// <param name="element">属性</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermSamuraiElement( Common.eElement element ) {
					// Scans SamuraiMax deck slots, not just the RegularMax slots the other party
					// checks use, and returns true for the first living samurai of the element.
					for( int idx = 0 ; idx < Common.cDeck.SamuraiMax ; ++idx ) {
						Common.cSamurai samurai = m_Player.Deck.getSamurai( idx );
						if( samurai == null ) {
							continue;
						}
						if( samurai.IsDead ) {
							continue;
						}
						if( samurai.Element == element ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// パーティのHP割合が%以下かどうか
				/// </summary>	
				/// <param name="rate">割合(%)</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermPartyHPRate( int rate ) {
					// Converts the percent to a fraction before asking the deck: 30 becomes 0.3.
					return m_Player.Deck.checkUnderHPRateIncludeDead( rate * 0.01f );
				}
				//---------------------------------------
				/// <summary>
				/// 全敵の合計HP割合が%未満かどうか
				/// </summary>	
				/// <param name="rate">割合(%)</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermEnemyHPRate( int rate ) {
					// Compares the summed HP of all non-null enemies with the rate, strictly
					// below. Example: 50/100 and 0/100 give 50/200 = 0.25, and with rate 30 this
					// is below 0.30, so it returns true. With no enemies both sums are 0; 0f/0f is
					// NaN and NaN never compares less, so the result is false.
					int nowHP = 0;
					int maxHP = 0;
					foreach( cEnemy enemy in m_BattleCalc.Enemy ) {
						if( enemy == null ) {
							continue;
						}
						nowHP += enemy.HP;
						maxHP += enemy.HPMax;
					}
					float per = (float)nowHP / (float)maxHP;
					if( per < rate * 0.01f ) {
						return true;
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// シンボルエネミーかどうか
				/// </summary>			
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermSymbolEnemy() {
					// True only when the current field's encounter party has BossFlag set; a
					// missing manager, field data or party gives false.
					cGameParamManager mgr	= cGameManager.GetInstance().ParamManager;
					if( mgr == null ) {
						return false;
					}
					Field.cFieldData fieldData  = mgr.FieldData;
					if( fieldData == null ) {
						return false;
					}
					Common.cEnemyParty enemyParty = fieldData.getEncountEnemyParty();
					if( enemyParty == null ) {
						return false;
					}
					if( enemyParty.BossFlag ) {
						return true;
					}
					return false;

				}
				//---------------------------------------
				/// <summary>
				/// 混乱している武将があるかどうか
				/// </summary>			
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermConfuseSamurai() {
					// Only living samurai in the regular slots are checked for Confuse.
					for( int idx = 0 ; idx < Common.cDeck.RegularMax ; ++idx ) {
						Common.cSamurai samurai = m_Player.Deck.getSamurai( idx );
						if( samurai == null ) {
							continue;
						}
						if( samurai.IsDead ) {
							continue;
						}
						if( samurai.checkBattleStatus( Common.eBattleStatus.Confuse ) ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// CTを待機している武将がいるかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermWaitingSamurai( Common.cSamurai samurai ) {
					return m_BattleCalc.checkSamuraiWaitPerform( samurai );
				}
				//---------------------------------------
				/// <summary>
				/// 異常状態の武将がいるかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermNegativeStatus( Common.cSamurai samurai, Common.cBaseSamuraiSkill2Data data ) {
					// Candidates come from the skill's actor range with no acting samurai. The
					// first loop looks for the negative statuses the skill names; the second
					// accepts any negative status. Either way, one matching candidate gives true.
					List<Common.cSamurai> actorList = getTermActorSamuraiList( data, null, samurai );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					foreach( Common.cSamurai sam in actorList ) {
						if( data.checkActorNegativeStatus( sam ) == true ) {
							return true;
						}
					}
					foreach( Common.cSamurai sam in actorList ) {
						if( sam.checkBattleStatusNegative() ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 通常攻撃をしたかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <param name="actor">行動者</param>
				/// <param name="data">発動条件</param>
				/// <param name="type">追加判定</param>
				/// <param name="damage">追加判定</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermAttackAction( Common.cSamurai samurai, Common.cSamurai actor, Common.cBaseSamuraiSkill2Data data, Common.eAttackType type = Common.eAttackType.None, bool damage = false ) {
					// Passes when the acting samurai is in the skill's actor list and the player
					// command targets enemies (single or all). The attack type and element must
					// also pass the skill's filters. With damage set, support actions do not
					// count. The targeted enemy, if any, must be in the coactee list, and that
					// list must be non-empty even with no target.
					List<Common.cSamurai> actorList = getTermActorSamuraiList( data, actor, samurai );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					if( !actorList.Contains( actor ) ) {
						return false;
					}
					Common.cCommandActionData command = m_BattleCalc.CommandActionData;
					if( command == null ) {
						return false;
					}
					if( command.Range != Common.eAttackRange.EnemySingle && command.Range != Common.eAttackRange.EnemyAll ) {
						return false;
					}
					if( type != Common.eAttackType.None && command.AttackType != type ) {
						return false;
					}
					if( damage && cBattleCalcCommon.checkSupportAction( command ) ) {
						return false;
					}
					if( !data.checkActionElement( command.Element ) ) {
						return false;
					}
					cEnemy enemy = m_BattleCalc.getTargetEnemy();
					List<cEnemy> coacteeList = getTermCoacteeEnemyList( data, enemy );
					if( coacteeList == null || coacteeList.Count == 0 ) {
						return false;
					}
					if( enemy != null ) {
						if( !coacteeList.Contains( enemy ) ) {
							return false;
						}
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 異常状態を与えるかどうか(汎用)
				/// </summary>			
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermAddNegativeStatus() {
					// True when the current command adds at least one status whose data marks it
					// Negative; None entries and statuses without data are skipped.
					Common.cCommandActionData command = m_BattleCalc.CommandActionData;
					if( command == null ) {
						return false;
					}
					if( command.Range != Common.eAttackRange.EnemySingle && command.Range != Common.eAttackRange.EnemyAll ) {
						return false;
					}
					foreach( Common.eBattleStatus status in command.AddStatusList ) {
						if( status == Common.eBattleStatus.None ) {
							continue;
						}
						Common.cBattleStatusData statusData = m_GameParamManager.getBattleStatusData( status );
						if( statusData == null ) {
							continue;
						}
						if( statusData.StatusTrend == Common.eStatusTrend.Negative ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 異常状態を与えるかどうか(対象場合の指定)
				/// </summary>			
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermAddNegativeStatus( Common.cBaseSamuraiSkill2Data skill ) {
					// Like the overload without arguments, but a status counts only if the skill's
					// own negative-status check accepts it.
					Common.cCommandActionData command = m_BattleCalc.CommandActionData;
					if( command == null ) {
						return false;
					}
					if( command.Range != Common.eAttackRange.EnemySingle && command.Range != Common.eAttackRange.EnemyAll ) {
						return false;
					}
					foreach( Common.eBattleStatus status in command.AddStatusList ) {
						if( status == Common.eBattleStatus.None ) {
							continue;
						}
						if( skill.checkNegativeStatus( status ) == true ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 異常状態になったかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <param name="skill">スキル</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermReceiveNegativeStatus( Common.cSamurai samurai, Common.cBaseSamuraiSkill2Data data, bool badStatus = false ) {
					// Checks an enemy action that adds a status: the acting enemy must be in the
					// actor list and the targeted samurai, if any, in the coactee list. With
					// badStatus false (term No014) any added status counts. With badStatus true
					// (No029) the skill must accept that status.
					if( samurai == null ) {
						return false;
					}
					cEnemy enemy = m_BattleCalc.getActorEnemy();
					if( enemy == null ) {
						return false;
					}
					List<cEnemy> actorList = getTermActorEnemyList( data, enemy );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					if( actorList.Contains( enemy ) == false ) {
						return false;
					}
					Common.cEnemyActionData command = m_BattleCalc.EnemyActionData;
					if( command == null ) {
						return false;
					}
					// The enemy command must use one of the same two Range values the player-side
					// checks use, or the term fails.
					if( command.Range != Common.eAttackRange.EnemySingle && command.Range != Common.eAttackRange.EnemyAll ) {
						return false;
					}
					Common.eBattleStatus status = command.AddStatus;
					if( status == Common.eBattleStatus.None ) {
						return false;
					}
					if( badStatus && data.checkNegativeStatus( status ) != true ) {
						return false;
					}
					Common.cSamurai coactee      = m_BattleCalc.getTargetSamurai();
					List<Common.cSamurai> coacteeList = getTermCoacteeSamuraiList( data, coactee, samurai );
					if( coacteeList == null || coacteeList.Count == 0 ) {
						return false;
					}
					if( coactee != null ) {
						if( coacteeList.Contains( coactee ) == false ) {
							return false;
						}
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 回復行動をしたかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <param name="skill">スキル</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermHealAction( Common.cSamurai samurai, Common.cBaseSamuraiSkill2Data data ) {
					// Which side acts is chosen by the skill's actor condition. On the player side
					// the command must show the heal icon or be the Heal1 special. On the enemy
					// side only the heal icon counts. On both sides the actor must be in the actor
					// list and the target, if any, in the coactee list.
					if( samurai == null ) {
						return false;
					}
					if( data.TermActor.isActorSide() ) {
						Common.cSamurai actor      = m_BattleCalc.getActorSamurai();
						if( actor == null ) {
							return false;
						}
						List<Common.cSamurai> actorList = getTermActorSamuraiList( data, actor, samurai );
						if( actorList == null || actorList.Count == 0 ) {
							return false;
						}
						if( actorList.Contains( actor ) == false ) {
							return false;
						}
						Common.cSamurai coactee      = m_BattleCalc.getTargetSamurai();
						// This call clears and refills m_SamuraiList, the same object actorList
						// refers to, so from here on actorList holds the coactee entries.
						List<Common.cSamurai> coacteeList = getTermCoacteeSamuraiList( data, coactee, samurai );
						if( coacteeList == null || actorList.Count == 0 ) {
							return false;
						}
						if( coactee != null ) {
							if( coacteeList.Contains( coactee ) == false ) {
								return false;
							}
						}
						Common.cCommandActionData command = m_BattleCalc.CommandActionData;
						if( command == null ) {
							return false;
						}
						if( command.Icon == Common.eCommandActionIcon.Heal ) {
							return true;
						}	
						if( command.SpecialDataType == Common.eSamuraiSpecialType.Heal1 ) {
							return true;
						}	
					}
					else {
						cEnemy actor      = m_BattleCalc.getActorEnemy();
						if( actor == null ) {
							return false;
						}
						List<cEnemy> actorList = getTermActorEnemyList( data, actor );
						if( actorList == null || actorList.Count == 0 ) {
							return false;
						}
						if( actorList.Contains( actor ) == false ) {
							return false;
						}
						cEnemy coactee      = m_BattleCalc.getTargetEnemy();
						// As on the player side, this refills m_EnemyList, which actorList also
						// refers to.
						List<cEnemy> coacteeList = getTermCoacteeEnemyList( data, coactee );
						if( coacteeList == null || actorList.Count == 0 ) {
							return false;
						}
						if( coactee != null ) {
							if( coacteeList.Contains( coactee ) == false ) {
								return false;
							}
						}
						Common.cEnemyActionData command = m_BattleCalc.EnemyActionData;
						if( command == null ) {
							return false;
						}	
						if( command.Icon == Common.eCommandActionIcon.Heal ) {
							return true;
						}	
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 戦闘不能武将がいるかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <param name="data">スキル</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermDead( Common.cSamurai samurai, Common.cBaseSamuraiSkill2Data data ) {
					// Uses the current target, or the skill owner or the acting enemy when there
					// is none, as the actor that must appear in the list. A listed unit counts
					// only if it is dead, the skill triggers at EndAction, and its Damage entry is
					// positive. At any other trigger timing this check always fails.
					if( samurai == null ) {
						return false;
					}
					if( data.TermActor.isActorSide() ) {
						Common.cSamurai actor      = m_BattleCalc.getTargetSamurai();
						if( actor == null ) {
							actor = samurai;
						}
						List<Common.cSamurai> actorList = getTermActorSamuraiList( data, actor, samurai );
						if( actorList == null || actorList.Count == 0 ) {
							return false;
						}
						if( actor != null ) {
							if( actorList.Contains( actor ) == false ) {
								return false;
							}
						}
						foreach( Common.cSamurai sam in actorList ) {
							int idx = m_BattleCalc.getSamuraiIndex( sam );
							// The index from getSamuraiIndex is used directly into Damage, the
							// same array calcActivateSkillForAll indexes by deck slot.
							bool isEndActionMove = ( (int)data.TimingTrigger == (int)Common.eSkillTiming.EndAction && m_BattleCalc.Damage[idx] > 0 );
							if( sam.IsDead ) {
								if( isEndActionMove ) {
									return true;
								}
							}
						}
					}
					else {
						cEnemy actor      = m_BattleCalc.getTargetEnemy();
						if( actor == null ) {
							actor = m_BattleCalc.getActorEnemy();
						}
						List<cEnemy> actorList = getTermActorEnemyList( data, actor );
						if( actorList == null || actorList.Count == 0 ) {
							return false;
						}
						if( actor != null ) {
							if( actorList.Contains( actor ) == false ) {
								return false;
							}
						}
						foreach( cEnemy enemy in actorList ) {
							int idx = m_BattleCalc.getEnemyIndex( enemy );
							bool isEndActionMove = ( (int)data.TimingTrigger == (int)Common.eSkillTiming.EndAction && m_BattleCalc.Damage[idx] > 0 );
							if( enemy.IsDead ) {
								if( isEndActionMove ) {
									return true;
								}
							}
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// この行動で戦闘不能になったかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermDown( Common.cSamurai samurai ) {
					return m_BattleCalc.checkDownThisAction( samurai );
				}
				//---------------------------------------
				/// <summary>
				/// 次回戦闘終了確定で、戦闘不能になった武将がいるかどうか
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermWillDown( Common.cSamurai samurai ) {
					return m_BattleCalc.checkWillDownThisAction( samurai );
				}
				//---------------------------------------
				/// <summary>
				/// 攻撃を受けた時
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <param name="skill">スキル</param>
				/// <param name="type">攻撃タイプ</param>
				/// <param name="element">属性タイプ</param>
				/// <param name="damage">攻撃ダメージ</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermUnderAttack( Common.cSamurai samurai, Common.cBaseSamuraiSkill2Data data, Common.eAttackType type = Common.eAttackType.None, Common.eElement element = Common.eElement.None, bool damage = false ) {	
					// Checks an enemy attack on the party. The acting enemy must be in the actor
					// list and the enemy command must have an enemy range. The attack type and
					// element filters apply only when not None, and with damage set support
					// actions are excluded. A physical attack fails when single-target and the
					// samurai has an Interrupt, or when its element is absorbed or reflected. The
					// targeted samurai, if any, must be in the coactee list.
					if( samurai == null ) {
						return false;
					}
					cEnemy enemy = m_BattleCalc.getActorEnemy();		
					if( enemy == null ) {		
						return false;	
					}
					List<cEnemy> actorList = getTermActorEnemyList( data, enemy );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					if( actorList.Contains( enemy ) == false ) {
						return false;
					}
					Common.cEnemyActionData command = m_BattleCalc.EnemyActionData;
					if( command == null ) {
						return false;
					}
					if( command.Range != Common.eAttackRange.EnemySingle && command.Range != Common.eAttackRange.EnemyAll ) {
						return false;
					}
					if( type != Common.eAttackType.None && command.AttackType != type ) {
						return false;
					}
					if( element != Common.eElement.None && command.Element != element ) {
						return false;
					}
					if( damage && cBattleCalcCommon.checkSupportAction( command ) ) {
						return false;
					}
					// Example: a physical single-target attack against a samurai whose Interrupt
					// is set fails here, while the same attack as a magic attack skips these two
					// tests.
					if( command.AttackType == Common.eAttackType.Physical ) {
						if( command.Range == Common.eAttackRange.EnemySingle && samurai.Interrupt != null ) {
							return false;
						}
						if( samurai.checkAbsorptionElement( command.Element ) || samurai.checkReflexElement( command.Element ) ) {
							return false;
						}
					}
					Common.cSamurai coactee      = m_BattleCalc.getTargetSamurai();
					List<Common.cSamurai> coacteeList = getTermCoacteeSamuraiList( data, coactee, samurai );
					if( coacteeList == null || coacteeList.Count == 0 ) {
						return false;
					}
					if( coactee != null ) {
						if( coacteeList.Contains( coactee ) == false ) {
							return false;
						}
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 攻撃を受けた時(対象場合の指定)
				/// </summary>			
				/// <param name="samurai">武将</param>
				/// <param name="skill">スキル</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				bool checkActivateSkillTermUnderAttackSelectedElement( Common.cSamurai samurai, Common.cBaseSamuraiSkill2Data data ) {
					// Same checks as checkActivateSkillTermUnderAttack, except that the element
					// must pass the skill's own element list instead of matching one fixed
					// element, and support actions are not excluded.
					if( samurai == null ) {
						return false;
					}
					cEnemy enemy = m_BattleCalc.getActorEnemy();
					if( enemy == null ) {
						return false;
					}
					List<cEnemy> actorList = getTermActorEnemyList( data, enemy );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					if( actorList.Contains( enemy ) == false ) {
						return false;
					}
					Common.cEnemyActionData command = m_BattleCalc.EnemyActionData;
					if( command == null ) {
						return false;
					}
					if( command.Range != Common.eAttackRange.EnemySingle && command.Range != Common.eAttackRange.EnemyAll ) {
						return false;
					}
					if( !data.checkActionElement( command.Element ) ) {
						return false;
					}
					if( command.AttackType == Common.eAttackType.Physical ) {
						if( command.Range == Common.eAttackRange.EnemySingle && samurai.Interrupt != null ) {
							return false;
						}
						if( samurai.checkAbsorptionElement( command.Element ) || samurai.checkReflexElement( command.Element ) ) {
							return false;
						}
					}
					Common.cSamurai coactee      = m_BattleCalc.getTargetSamurai();
					List<Common.cSamurai> coacteeList = getTermCoacteeSamuraiList( data, coactee, samurai );
					if( coacteeList == null || coacteeList.Count == 0 ) {
						return false;
					}
					if( coactee != null ) {
						if( coacteeList.Contains( coactee ) == false ) {
							return false;
						}
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 特定のターンかどうか
				/// </summary>			
				/// <param name="turn">ターン</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermTriggerTurn( int turn ) {
					// Example with Turn 3: this check passes for value 3; the at-least check
					// passes for 2; the at-most check fails for 2.
					if( m_BattleCalc.Turn == turn ) {
						return true;
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定のターン以上かどうか
				/// </summary>			
				/// <param name="turn">ターン</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermTriggerTurnOver( int turn ) {
					if( m_BattleCalc.Turn >= turn ) {
						return true;
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定のターン以下かどうか
				/// </summary>			
				/// <param name="turn">ターン</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermTriggerTurnBefore( int turn ) {
					if( m_BattleCalc.Turn <= turn ) {
						return true;
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定の武将が控えに配置されているかどうか
				/// </summary>			
				/// <param name="id">ID</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermUniqueSamuraiInDeck( int id ) {
					if( m_Player.Deck.checkUniqueSamuraiOnReserve( id ) ) {
						return true;
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定の敵がいるかどうか
				/// </summary>			
				/// <param name="id">ID</param>
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermUniqueEnemyInDeck( int id ) {
					// Compares each non-null enemy's ID, cast to int, with the term value.
					foreach( cEnemy enemy in m_BattleCalc.Enemy ) {
						if( enemy == null ) {
							continue;
						}
						if( (int)enemy.ID == id ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定の武将が配置されているかどうか
				/// </summary>	
				/// <param name="data">武将スキルデータ</param>		
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermElementSamuraiInDeck( Common.cBaseSamuraiSkill2Data data ) {
					// Tries every element below Max; true on the first one the skill's actor
					// condition accepts that also has a samurai in reserve.
					for( int i = 0 ; i < (int)Common.eElement.Max ; ++i ) {
						Common.eElement element = (Common.eElement)i;
						if( data.TermActor.checkElement(element) && m_Player.Deck.checkElementSamuraiOnReserve( element ) ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定の武将が配置されているかどうか
				/// </summary>	
				/// <param name="data">武将スキルデータ</param>		
				/// <returns>true:発動フラグ</returns>
				//---------------------------------------
				public bool checkActivateSkillTermWeaponTypeSamuraiInDeck( Common.cBaseSamuraiSkill2Data data ) {
					// Same pattern as the element check, over weapon types.
					for( int i = 0 ; i < (int)Common.eWeaponType.Max ; ++i ) {
						Common.eWeaponType weaponType = (Common.eWeaponType)i;
						if( data.TermActor.checkWeaponType(weaponType) && m_Player.Deck.checkWeaponTypeSamuraiOnReserve( weaponType ) ) {
							return true;
						}
					}
					return false;
				}
				//---------------------------------------
				/// <summary>
				/// 特定の武将とパーティーを組んでいるかどうか
				/// </summary>		
				/// <param name="data">武将スキルデータ</param>	
				/// <param name="actor">行動者</param>
				/// <param name="samurai">武将データ(発動できるかチェックする対象つまり自分)</param>
				/// <returns>true:発動</returns>
				//---------------------------------------
				public bool checkActivateSkillTermSpecificUnitInParty( Common.cBaseSamuraiSkill2Data data, Common.cSamurai actor, Common.cSamurai samurai ) {
					// True when the actor list is non-empty. With the Myself range the list always
					// holds the skill owner, so this check then always passes.
					List<Common.cSamurai> actorList = getTermActorSamuraiList( data, actor, samurai );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 特定の敵がいるかどうか
				/// </summary>		
				/// <param name="data">武将スキルデータ</param>	
				/// <returns>true:発動</returns>
				//---------------------------------------
				public bool checkActivateSkillTermSpecificUnitInEnemy(Common.cBaseSamuraiSkill2Data data) {
					// Prefers the acting enemy and falls back to the target, though
					// getTermActorEnemyList does not use the enemy argument; the result depends
					// only on whether any enemy passes the skill's actor condition.
					cEnemy actor      = m_BattleCalc.getActorEnemy();
					if( actor == null ) {
						actor = m_BattleCalc.getTargetEnemy();
					}
					List<cEnemy> actorList = getTermActorEnemyList( data, actor );
					if( actorList == null || actorList.Count == 0 ) {
						return false;
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 武将にリーダースキルの効果を付与
				/// </summary>
				/// <param name="actor">発動武将</param>
				/// <param name="skill">リーダースキル</param>
				/// <param name="samurai">対象武将</param>
				/// <param name="effect">エフェクト表示</param>
				/// <returns>true:付与した</returns>
				//---------------------------------------
				public bool calcAddLeaderSkillForSamurai( Common.cSamurai actor, Common.cLeaderSkill skill, Common.cSamurai samurai, bool effect = true ) {
					// Returns false both when the samurai is not a valid target and when the skill
					// was an immediate effect. checkOneShotSkill has already run that effect, so
					// no status is added. Otherwise a battle status is built from the skill and
					// added with effect key 0 and no skill ID.
					if( !checkSkillTarget( skill.Data, samurai ) ) {
						return false;
					}
					if( checkOneShotSkill( actor, skill.Data, samurai ) ) {
						return false;
					}
					Common.cBattleStatus status = calcBattleStatus( skill.Data, actor );
					m_BattleCalc.addBattleStatusForSamurai( samurai, status, 0, effect, null, Common.eSamuraiSkill.None, null, Common.eEnemySkill.None, true, string.Empty );
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 武将に武将スキルの効果を付与
				/// </summary>
				/// <param name="actor">発動武将</param>
				/// <param name="skill">武将スキル</param>
				/// <param name="samurai">対象武将</param>
				/// <param name="effect_key">エフェクトキー値</param>
				/// <returns>true:付与した</returns>
				//---------------------------------------
				public bool calcAddSamuraiSkillForSamurai( Common.cSamurai actor, Common.cSamuraiSkill skill, Common.cSamurai samurai, int effect_key ) {
					// With SimpleCutIn set, the cut-in path is "samurai" plus the actor's serial,
					// a slash, and the skill ID, and the status is added with its normal effect
					// turned off. Example: effect_key 4 requests the cut-in under key
					// "SAMURAI_SKILL_4".
					string cutinPath = string.Empty;
					if( skill.Data.SimpleCutIn ) {
						cutinPath = "samurai" + actor.Serial.ToString() + "/" + skill.Data.ID.ToString();
					}
					if( !checkSkillTarget( skill.Data, samurai ) ) {
						return false;
					}
					// For an immediate effect, which checkOneShotSkill has already run, only a
					// solo cut-in is requested and no status is added.
					if( checkOneShotSkill( actor, skill.Data, samurai ) ) {
						Common.eSamuraiSkill skillID = (Common.eSamuraiSkill)skill.Data.ID;
						if( skillID != Common.eSamuraiSkill.None && actor != null ) {
							string key = "SAMURAI_SKILL_" + effect_key.ToString();
							m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin( key, actor, skillID, cBattleEffectBuffer.eCutinType.Solo, cutinPath );
						}
						return false;
					}
					Common.cBattleStatus status = calcBattleStatus( skill.Data, actor );
					m_BattleCalc.addBattleStatusForSamurai( samurai, status, effect_key, !skill.Data.SimpleCutIn, actor, (Common.eSamuraiSkill)skill.Data.ID, null, Common.eEnemySkill.None, false, cutinPath );
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 敵にリーダースキルの効果を付与
				/// </summary>
				/// <param name="actor">発動武将</param>
				/// <param name="skill">リーダースキル</param>
				/// <param name="enemy">対象敵</param>
				/// <param name="effect">エフェクト表示</param>
				/// <returns>true:付与した</returns>
				//---------------------------------------
				public bool calcAddLeaderSkillForEnemy( Common.cSamurai actor, Common.cLeaderSkill skill, cEnemy enemy, bool effect = true ) {
					// For enemies checkOneShotSkill only classifies the skill and runs nothing, so
					// immediate-effect skills have no effect on enemies here.
					if( !checkSkillTarget( skill.Data, enemy ) ) {
						return false;
					}
					if( checkOneShotSkill( actor, skill.Data, enemy ) ) {
						return false;
					}
					Common.cBattleStatus status = calcBattleStatus( skill.Data, actor );
					m_BattleCalc.addBattleStatusForEnemy( enemy, status, effect, 0, null, Common.eSamuraiSkill.None, null, Common.eEnemySkill.None, string.Empty );
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 敵に武将スキルの効果を付与
				/// </summary>
				/// <param name="actor">発動武将</param>
				/// <param name="skill">武将スキル</param>
				/// <param name="enemy">対象敵</param>
				/// <param name="effect_key">エフェクトキー値</param>
				/// <returns>true:付与した</returns>
				//---------------------------------------
				public bool calcAddSamuraiSkillForEnemy( Common.cSamurai actor, Common.cSamuraiSkill skill, cEnemy enemy, int effect_key ) {
					// Mirrors calcAddSamuraiSkillForSamurai for an enemy target. Immediate-effect
					// skills still request the cut-in but do nothing to the enemy.
					string cutinPath = string.Empty;
					if( skill.Data.SimpleCutIn ) {
						cutinPath = "samurai" + actor.Serial.ToString() + "/" + skill.Data.ID.ToString();
					}
					if( !checkSkillTarget( skill.Data, enemy ) ) {
						return false;
					}
					if( checkOneShotSkill( actor, skill.Data, enemy ) ) {
						Common.eSamuraiSkill skillID = (Common.eSamuraiSkill)skill.Data.ID;
						if( skillID != Common.eSamuraiSkill.None && actor != null ) {
							string key = "SAMURAI_SKILL_" + effect_key.ToString();
							m_BattleCalc.BattleEffectBuffer.requestSamuraiSkillCutin( key, actor, skillID, cBattleEffectBuffer.eCutinType.Solo, cutinPath );
						}
						return false;
					}
					Common.cBattleStatus status = calcBattleStatus( skill.Data, actor );
					m_BattleCalc.addBattleStatusForEnemy( enemy, status, !skill.Data.SimpleCutIn, effect_key, actor, (Common.eSamuraiSkill)skill.Data.ID, null, Common.eEnemySkill.None, cutinPath );
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// スキルの対象武将か判定
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="samurai">対象武将</param>
				/// <returns>true:対象</returns>
				//---------------------------------------
				public bool checkSkillTarget( Common.cBaseSamuraiSkill2Data data, Common.cSamurai samurai ) {
					// The skill's own target filter runs first. The effect then adds a condition
					// for some kinds: each weapon boost needs that weapon, the men and women
					// boosts need that sex, and cures need the matching ailment. For example,
					// BoostSword on an Axe user gives false. Every other effect, listed or not,
					// accepts the target.
					bool result = false;
					if( samurai == null ) {
						return false;
					}
					if( !data.checkTargetSamurai( samurai ) ) {
						return false;
					}
					switch( data.Effect ) {
					case Common.eSkillEffect.BoostSword:
						if( samurai.WeaponType == Common.eWeaponType.Sword ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostAxe:
						if( samurai.WeaponType == Common.eWeaponType.Axe ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostSpear:
						if( samurai.WeaponType == Common.eWeaponType.Spear ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostBow:
						if( samurai.WeaponType == Common.eWeaponType.Bow ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostGun:
						if( samurai.WeaponType == Common.eWeaponType.Gun ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostStaff:
						if( samurai.WeaponType == Common.eWeaponType.Staff ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostMen:
						if( samurai.Sex == Common.eSex.Male ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostWomen:
						if( samurai.Sex == Common.eSex.Female ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.CureConfuse:
						if( samurai.checkBattleStatus( Common.eBattleStatus.Confuse ) ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.QuickActionMyself:
						if( m_BattleCalc.checkSamuraiWaitPerform( samurai ) ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.ClearNegativeStatus:
						if( samurai.checkBattleStatusNegative() ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.KunoichiPursuit:
						if( m_BattleCalc.checkCallKunoichiPursuit() ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.RecoveryDown:
						if( m_BattleCalc.checkDownThisAction( samurai ) ) {
							result = true;
						}
						break;
					case Common.eSkillEffect.BoostPhysical:
					case Common.eSkillEffect.BoostSamuraiSkillRate:
					case Common.eSkillEffect.BattleRewardNumber:
					case Common.eSkillEffect.BattleRewardBoostExp:
					case Common.eSkillEffect.SuccessHit:
					case Common.eSkillEffect.SuccessNegativeStatus:
					case Common.eSkillEffect.AvoidPhysical:
					case Common.eSkillEffect.AvoidMagic:
					case Common.eSkillEffect.AvoidNegativeStatus:
					case Common.eSkillEffect.BoostHealHP:
					case Common.eSkillEffect.AddAllAttackCount:
					case Common.eSkillEffect.LastmanStanding:
					case Common.eSkillEffect.UnderMagicDamage:
					default:
						result = true;
						break;
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// スキルの対象敵か判定
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="enemy">対象敵</param>
				/// <returns>true:対象</returns>
				//---------------------------------------
				bool checkSkillTarget( Common.cBaseSamuraiSkill2Data data, cEnemy enemy ) {
					// Dead enemies are never targets; living ones only need to pass the skill's
					// enemy filter.
					if( enemy == null ) {
						return false;
					}
					if( enemy.IsDead ) {
						return false;
					}
					if( !data.checkTargetEnemy( enemy ) ) {
						return false;
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 即時効果のスキルなら実行する(武将対象)
				/// </summary>
				/// <param name="actor">発動武将</param>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="samurai">対象武将</param>
				/// <returns>true:即時効果を実行した</returns>
				//---------------------------------------
				bool checkOneShotSkill( Common.cSamurai actor, Common.cBaseSamuraiSkill2Data data, Common.cSamurai samurai ) {
					// Runs the immediate effect on the samurai and returns true, or returns false
					// for effects that work through a battle status. QuickAction also makes the
					// scene pick the next actor again. LastmanStanding also clears the scene's
					// defeated flag. AddAllAttackCount uses the skill's Param and ignores the
					// samurai.
					bool result = true;
					switch( data.Effect ) {
					case Common.eSkillEffect.QuickActionMyself:
					case Common.eSkillEffect.QuickAction:
						m_BattleCalc.quickActorTurn( samurai );
						m_BattleMain.reSelectActor();
						break;
					case Common.eSkillEffect.CureConfuse:
						m_BattleCalc.cureConfuse( samurai );
						break;
					case Common.eSkillEffect.ClearNegativeStatus:
						m_BattleCalc.cureAllNegativeStatus( samurai );
						break;
					case Common.eSkillEffect.AvoidPhysical:
						m_BattleCalc.avoidAttackOverride( samurai, Common.eAttackType.Physical );
						break;
					case Common.eSkillEffect.AvoidMagic:
						m_BattleCalc.avoidAttackOverride( samurai, Common.eAttackType.Magic );
						break;
					case Common.eSkillEffect.KunoichiPursuit:
						m_BattleCalc.forceKunoichiPursuit();
						break;
					case Common.eSkillEffect.AvoidNegativeStatus:
						m_BattleCalc.avoidNegativeStatusOverride( samurai );
						break;
					case Common.eSkillEffect.AddAllAttackCount:
						m_BattleCalc.addAllAttackCount( data.Param );
						break;
					case Common.eSkillEffect.LastmanStanding:
						m_BattleCalc.lastmanStandingDamageOverride( samurai );
						m_BattleMain.DefeatedFlag = false;
						break;
					case Common.eSkillEffect.RecoveryDown:
						m_BattleCalc.recoveryDown( samurai, true );
						break;
					case Common.eSkillEffect.AvoidPhysicalAndMagic:
					case Common.eSkillEffect.AvoidAgainstAction:
						m_BattleCalc.avoidAttackOverride( samurai );
						break;
					default:
						result = false;
						break;
					}
					return result;
				}
				//---------------------------------------
				/// <summary>
				/// 即時効果のスキルか判定(敵対象)
				/// </summary>
				/// <param name="actor">発動武将</param>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="enemy">対象敵</param>
				/// <returns>true:即時効果</returns>
				//---------------------------------------
				bool checkOneShotSkill( Common.cSamurai actor, Common.cBaseSamuraiSkill2Data data, cEnemy enemy ) {
					// Only classifies the skill through cBattleCalcCommon; unlike the samurai
					// overload it runs no effect.
					if( !checkIsOneShotSkill( data ) ) {
						return false;
					}
					return true;
				}
				//---------------------------------------
				/// <summary>
				/// 即時効果のスキルか
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <returns>true:即時効果</returns>
				//---------------------------------------
				bool checkIsOneShotSkill( Common.cBaseSamuraiSkill2Data data ) {
					return cBattleCalcCommon.checkIsOneShotSkill( data );
				}
				//---------------------------------------
				/// <summary>
				/// スキルからバトルステータスを生成
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="actor">発動者</param>
				/// <returns>バトルステータス</returns>
				//---------------------------------------
				Common.cBattleStatus calcBattleStatus( Common.cBaseSamuraiSkill2Data data, Common.cBattleActor actor ) {
					return cBattleCalcCommon.createBattleStatus( data, actor );
				}
				//---------------------------------------
				/// <summary>
				/// 発動するリーダースキルを取得
				/// </summary>
				/// <param name="timing">発動タイミング</param>
				/// <returns>発動スキル(なければ既定値)</returns>
				//---------------------------------------
				public sActivatedSkill getActivateLeaderSkill( Common.eSkillTiming timing ) {
					// Hands out the first leader entry that is not yet Activated and whose
					// TimingWake equals timing, adding one to Use, setting Activated and writing
					// the copy back. Repeated calls return the next such entry. A default struct,
					// with LeaderSkill null, means none is left. The test uses TimingWake, not the
					// TimingTrigger checked when the skill was recorded.
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[skillNo];
						if( skill.LeaderSkill == null ) {
							continue;
						}
						if( !skill.Activated && timing == skill.getLeaderSkillTiming() ) {
							skill.Use = skill.Use + 1;
							skill.Activated = true;
							m_ActivatedSkill[skillNo] = skill;
							return skill;
						}
					}
					return default( sActivatedSkill );
				}
				//---------------------------------------
				/// <summary>
				/// 発動する武将スキルを全て取得
				/// </summary>
				/// <param name="timing">発動タイミング</param>
				/// <returns>発動スキル一覧</returns>
				//---------------------------------------
				public sActivatedSkill[] getActivateSamuraiSkill( Common.eSkillTiming timing ) {
					// The array has one slot per stored entry in list order. Slots that do not
					// qualify, including leader entries, hold default structs with SamuraiSkill
					// null, which callers must skip.
					sActivatedSkill[] skills = new sActivatedSkill[m_ActivatedSkill.Count];
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						skills[skillNo] = getActivateSamuraiSkill( timing, skillNo );
					}
					return skills;
				}
				//---------------------------------------
				/// <summary>
				/// 発動する武将スキルを取得
				/// </summary>
				/// <param name="timing">発動タイミング</param>
				/// <param name="number">発動スキル番号</param>
				/// <returns>発動スキル(なければ既定値)</returns>
				//---------------------------------------
				public sActivatedSkill getActivateSamuraiSkill( Common.eSkillTiming timing, int number ) {
					// number must be a valid index into m_ActivatedSkill, or ArrayList throws. A
					// handed-out entry gets Use plus one and Activated set, and is written back.
					sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[number];
					if( skill.SamuraiSkill == null ) {
						return default( sActivatedSkill );
					}
					if( !skill.Activated && timing == skill.getSamuraiSkillTiming() ) {
						skill.Use = skill.Use + 1;
						skill.Activated = true;
						m_ActivatedSkill[number] = skill;
						return skill;
					}
					return default( sActivatedSkill );
				}
				//---------------------------------------
				/// <summary>
				/// 武将スキルの使用回数をリセット
				/// </summary>
				//---------------------------------------
				public void ResetSamuraiSkillUseCount() {
					// Only samurai-skill entries get Use set to 0; leader entries keep their
					// counts, and Activated flags are left as they are.
					for( int skillNo = 0 ; skillNo < m_ActivatedSkill.Count ; ++skillNo ) {
						sActivatedSkill skill = (sActivatedSkill)m_ActivatedSkill[skillNo];
						if( skill.SamuraiSkill == null ) {
							continue;
						}
						skill.Use = 0;
						m_ActivatedSkill[skillNo] = skill;
					}
				}
				//---------------------------------------
				/// <summary>
				/// 条件に合う行動者の武将リストを取得
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="actor">行動者</param>
				/// <param name="skillActor">スキル発動武将</param>
				/// <returns>武将リスト(範囲外はnull)</returns>
				//---------------------------------------
				public List<Common.cSamurai> getTermActorSamuraiList( Common.cBaseSamuraiSkill2Data data, Common.cSamurai actor, Common.cSamurai skillActor ) {
					// Fills m_SamuraiList and returns that object. None, PartySingle and PartyAll
					// give every regular-slot samurai passing the actor condition. Myself gives
					// just skillActor without checking it. PartyWithoutMyself excludes skillActor.
					// Any other range gives null. The actor argument does not affect the result.
					if( data == null ) {
						return null;
					}
					List<Common.cSamurai> list = m_SamuraiList;
					m_SamuraiList.Clear();
					switch( data.TermActor.Range ) {
					case Common.eAttackRange.None:
					case Common.eAttackRange.PartySingle:
					case Common.eAttackRange.PartyAll:
						for( int i = 0 ; i < Common.cDeck.RegularMax ; ++i ) {
							Common.cSamurai samurai = m_Player.Deck.getSamurai( i );
							if( samurai == null ) {
								continue;
							}
							if( !data.TermActor.check( samurai ) ) {
								continue;
							}
							list.Add( samurai );
						}
						break;
					case Common.eAttackRange.Myself:
						list.Add( skillActor );
						break;
					case Common.eAttackRange.PartyWithoutMyself:
						for( int i = 0 ; i < Common.cDeck.RegularMax ; ++i ) {
							Common.cSamurai samurai = m_Player.Deck.getSamurai( i );
							if( samurai == null ) {
								continue;
							}
							if( samurai == skillActor ) {
								continue;
							}
							if( !data.TermActor.check( samurai ) ) {
								continue;
							}
							list.Add( samurai );
						}
						break;
					default:
						return null;
					}
					return list;
				}
				//---------------------------------------
				/// <summary>
				/// 条件に合う行動者の敵リストを取得
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="enemy">行動者</param>
				/// <returns>敵リスト(範囲外はnull)</returns>
				//---------------------------------------
				public List<cEnemy> getTermActorEnemyList( Common.cBaseSamuraiSkill2Data data, cEnemy enemy ) {
					// Fills m_EnemyList with every non-null enemy in the c_EnemyMax slots that
					// passes the actor condition, for None and the enemy ranges; party ranges give
					// null and the enemy argument is not used.
					if( data == null ) {
						return null;
					}
					List<cEnemy> list = m_EnemyList;
					m_EnemyList.Clear();
					switch( data.TermActor.Range ) {
					case Common.eAttackRange.None:
					case Common.eAttackRange.EnemySingle:
					case Common.eAttackRange.EnemyAll:
						for( int i = 0 ; i < Constants.c_EnemyMax ; ++i ) {
							cEnemy target = m_BattleCalc.Enemy[i];
							if( target == null ) {
								continue;
							}
							if( !data.TermActor.check( target ) ) {
								continue;
							}
							list.Add( target );
						}
						break;
					default:
						return null;
					}
					return list;
				}
				//---------------------------------------
				/// <summary>
				/// 条件に合う対象者の武将リストを取得
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="target">対象者</param>
				/// <param name="skillActor">スキル発動武将</param>
				/// <returns>武将リスト(範囲外はnull)</returns>
				//---------------------------------------
				public List<Common.cSamurai> getTermCoacteeSamuraiList( Common.cBaseSamuraiSkill2Data data, Common.cSamurai target, Common.cSamurai skillActor ) {
					// Same as getTermActorSamuraiList but driven by the skill's coactee condition;
					// target does not affect the result, and callers test target's membership
					// themselves.
					if( data == null ) {
						return null;
					}
					List<Common.cSamurai> list = m_SamuraiList;
					m_SamuraiList.Clear();
					switch( data.TermCoactee.Range ) {
					case Common.eAttackRange.None:
					case Common.eAttackRange.PartySingle:
					case Common.eAttackRange.PartyAll:
						for( int i = 0 ; i < Common.cDeck.RegularMax ; ++i ) {
							Common.cSamurai samurai = m_Player.Deck.getSamurai( i );
							if( samurai == null ) {
								continue;
							}
							if( !data.TermCoactee.check( samurai ) ) {
								continue;
							}
							list.Add( samurai );
						}
						break;
					case Common.eAttackRange.Myself:
						list.Add( skillActor );
						break;
					case Common.eAttackRange.PartyWithoutMyself:
						for( int i = 0 ; i < Common.cDeck.RegularMax ; ++i ) {
							Common.cSamurai samurai = m_Player.Deck.getSamurai( i );
							if( samurai == null ) {
								continue;
							}
							if( samurai == skillActor ) {
								continue;
							}
							if( !data.TermCoactee.check( samurai ) ) {
								continue;
							}
							list.Add( samurai );
						}
						break;
					default:
						return null;
					}
					return list;
				}
				//---------------------------------------
				/// <summary>
				/// 条件に合う対象者の敵リストを取得
				/// </summary>
				/// <param name="data">武将基本スキルデータ</param>
				/// <param name="enemy">対象者</param>
				/// <returns>敵リスト(範囲外はnull)</returns>
				//---------------------------------------
				public List<cEnemy> getTermCoacteeEnemyList( Common.cBaseSamuraiSkill2Data data, cEnemy enemy ) {
					// Enemy counterpart of getTermCoacteeSamuraiList, using the coactee condition
					// over the c_EnemyMax slots; party ranges give null.
					if( data == null ) {
						return null;
					}
					List<cEnemy> list = m_EnemyList;
					m_EnemyList.Clear();
					switch( data.TermCoactee.Range ) {
					case Common.eAttackRange.None:
					case Common.eAttackRange.EnemySingle:
					case Common.eAttackRange.EnemyAll:
						for( int i = 0 ; i < Constants.c_EnemyMax ; ++i ) {
							cEnemy target = m_BattleCalc.Enemy[i];
							if( target == null ) {
								continue;
							}
							if( !data.TermCoactee.check( target ) ) {
								continue;
							}
							list.Add( target );
						}
						break;
					default:
						return null;
					}
					return list;
				}
			}
		}
	}
}
