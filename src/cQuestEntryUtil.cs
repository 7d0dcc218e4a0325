/*
 * Static helpers for leaving quest entry. SyncQuestFlag refreshes quest state from the server for
 * a quest's genre. GotoField writes the quest, difficulty and companion into the shared
 * ParamManager, stops the home music and switches to the quest sequence. At its end it clears
 * Friend and GotoQuest on QuestEntryResult. GetHomeQuestSelectScene builds the scene string used
 * to return to the quest list.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Generic;

namespace Samurai
{
	namespace App.Home
	{
		public class cQuestEntryUtil
		{
			public static IEnumerator SyncQuestFlag( cQuestInfomation info )
			{
				cGameManager gm = cGameManager.GetInstance();
				// Only genres other than Scenario and Chara fetch event quest data first; every
				// genre then syncs flags for its own genre.
				if( info.Genre != eQuestGenre.Scenario && info.Genre != eQuestGenre.Chara )
				{
					Network.cGameServer	server = gm.ParamManager.GameServer;
					yield return server.updateEventQuest();
				}
				cQuestTable table = gm.ParamManager.QuestTable;
				yield return table.syncQuestFlag( info.Genre );
			}

			public static IEnumerator GotoField( int questID, eQuestDifficulty difficulty, cFriend friend, bool isWave )
			{
				cGameManager				gm = cGameManager.GetInstance();
				cGameParamManager			pm = gm.ParamManager;

				// ロード開始
				cGameManager.StartCoroutine( cFieldAssetCacheFromHome.get().load( gm.ResourceManager ) );
				
				// ジェネリックは閉じる
				cSceneControllerGenericMain	generic = gm.GenericUI;
				generic.UnloadGenericMenu();
				
				pm.FieldID			= questID;
				pm.QuestDifficulty	= difficulty;

				// The boost item is cleared on every entry, so nothing chosen earlier carries into
				// this quest.
				pm.BoostItem = eBoostItem.None;

				if( friend != null )
				{
					cFriend f = friend;
					// A Dummy-type companion is swapped for the full data fetched from the server;
					// if the server returns nothing, the passed friend is kept.
					if( f.Samurai.SamuraiType == eSamuraiType.Dummy )
					{
						List<cFriend> friend_list = new List<cFriend>();
						Network.cGameServer	server = pm.GameServer;
						yield return server.getFriend( f.ID, friend_list );
						if( friend_list.Count > 0 )
						{
							f = friend_list[0];
						}
					}
					if( f != null )
					{
						// The Guest value always comes from the passed friend, so a copy fetched
						// from the server keeps it.
						f.Samurai.Guest	= friend.Guest;
						pm.Player.Deck.setFriendSamurai( f.Samurai );
						pm.Player.QuestFriend = f;
					}
					else
					{
						pm.Player.Deck.clearFriendSamurai();
						pm.Player.QuestFriend = null;
					}
				}
				else
				{
					pm.Player.Deck.clearFriendSamurai();
					pm.Player.QuestFriend = null;
				}

				// ここで止める
				yield return cSceneControllerHomeMain.StopHomeBgm( true );
				
				// The companion's downloadable content is fetched in a separate coroutine that
				// this method does not wait for.
				if( friend != null )
				{
					cDlcDownloader friendDlcDownloader = cDlcDownloader.Start( cDlcDownloader.eType.FriendSamurai );
					if( friendDlcDownloader != null )
					{
						cGameManager.StartCoroutine( friendDlcDownloader.doneForFriendSamurai( pm.Player.QuestFriend.Samurai ) );
					}
				}

				// フィールド
				if( pm.FieldID > 0 )
				{
					// A FieldID of zero or less skips the sequence change, and the method only
					// resets the result fields.
					pm.setQuestSequence( pm.FieldID, isWave );
					pm.changeQuestSequence();
				}

				cQuestEntryResultParam resultParam = pm.QuestEntryResult;
				resultParam.Friend = null;
				resultParam.GotoQuest = false;
			}

			public static string GetHomeQuestSelectScene( int questID, eQuestDifficulty difficulty )
			{
				string scene = "HomeQuestSelect";
				cQuestTable questTable = cGameManager.GetInstance().ParamManager.QuestTable;
				// info is used without a null check, so questID must exist in the quest table.
				cQuestInfomation info = questTable.get( questID );

				int argument;
				int headvalue;
				switch( info.Genre )
				{
				case eQuestGenre.Scenario:
					argument = 0;
					headvalue = questTable.getScenarioPartHead( info.Story, info.Part );
					break;
				case eQuestGenre.Chara:
					argument = 1;
					headvalue = questTable.getPartHead( questID );
					break;
				default:
					argument = 2;
					headvalue = questTable.getPartHead( questID );
					break;
				}

				// Argument is 0 for Scenario, 1 for Chara, and 2 for anything else. For example, a
				// Chara quest 101 whose part head is 100, at a difficulty with int value 1, gives
				// "HomeQuestSelect?Argument=1&questID=100&stageQuestID=101&stageDifficulty=1".
				return scene + "?Argument=" + argument + "&questID=" + headvalue + "&stageQuestID=" + questID + "&stageDifficulty=" + (int)difficulty;
			}
		}
	}
}
