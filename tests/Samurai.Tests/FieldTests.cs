using System;
using System.Collections;
using System.IO;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The quest field on a map written as a quest file and loaded by cFieldData itself: a
	/// corridor from the start (3,8) north to (3,2), and a branch east from the start to (5,8).
	/// </summary>
	public class FieldTests
	{
		/// <summary>
		/// Each field is written as a quest of its own, so no test reads another's file.
		/// </summary>
		static int s_QuestID;

		/// <summary>
		/// A quest file in the order cFieldData reads it: quest data, treasure, money, warps,
		/// stairs, gates, the enemy parties of each difficulty, the field types, and the 32x32
		/// cells.
		/// </summary>
		sealed class QuestFile
		{
			readonly byte[,] m_Obj1 = new byte[cFieldData.FieldSize, cFieldData.FieldSize];
			readonly byte[,] m_Obj2 = new byte[cFieldData.FieldSize, cFieldData.FieldSize];
			readonly short[] m_PartyEnemy = new short[cFieldData.EnemyMax];

			public QuestFile()
			{
				for (int y = 2; y <= 8; y++)
					Set(3, y, eFieldObject.Floor01);
				Set(4, 8, eFieldObject.Floor01);
				Set(5, 8, eFieldObject.Floor01);
				Set(3, 8, eFieldObject.Start, eFieldObject.Floor01);
			}

			public void Set(int x, int y, eFieldObject obj, eFieldObject under = eFieldObject.None)
			{
				m_Obj1[x, y] = (byte)obj;
				m_Obj2[x, y] = (byte)under;
			}

			/// <summary>
			/// Puts an enemy of the party's slot on a floor cell; the party holds one enemy that
			/// stands still.
			/// </summary>
			public void SetEnemy(int x, int y, int party, short enemy)
			{
				Set(x, y, eFieldObject.Boss + party, eFieldObject.Floor01);
				m_PartyEnemy[party] = enemy;
			}

			public void Write(int id)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Quest", string.Format("Quest{0:0000}.bytes", id));
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (BinaryWriter w = new BinaryWriter(File.Create(path)))
				{
					w.Write(new byte[8 + cQuestData.LevelCount * (14 + cQuestData.MissionCount * 10 + 4)]);
					w.Write(new byte[3 * cFieldData.RewardCount * 6]);
					w.Write(new byte[3 * cFieldData.RewardCount * 6]);
					w.Write(new byte[3 * cFieldData.UniqueTresureCount * 6]);
					w.Write(new byte[cFieldData.RewardCount * 4]);
					w.Write(new byte[cFieldData.WarpMax * 2]);
					w.Write(new byte[cFieldData.StairMax * 2]);
					w.Write(new byte[cFieldData.GateMax]);
					for (int difficulty = 0; difficulty < cFieldData.DifficultyMax; difficulty++)
					{
						for (int party = 0; party < cFieldData.EnemyMax; party++)
						{
							w.Write((byte)eEnemyMove.Fix);
							w.Write((sbyte)0);
							for (int member = 0; member < cEnemyParty.MemberMax; member++)
							{
								w.Write(member == 0 ? m_PartyEnemy[party] : (short)0);
								w.Write((short)1);
							}
							w.Write(new byte[cFieldData.RewardCount * 6]);
						}
					}
					w.Write(new byte[5 * 2]);
					for (int y = 0; y < cFieldData.FieldSize; y++)
					{
						for (int x = 0; x < cFieldData.FieldSize; x++)
						{
							w.Write((byte)0);
							w.Write(m_Obj1[x, y]);
							w.Write(m_Obj2[x, y]);
							w.Write((byte)0);
						}
					}
				}
			}
		}

		/// <summary>
		/// The single player field without the art and kunoichi data that create() loads: its
		/// enemies and its player.
		/// </summary>
		sealed class TestField : cFieldControllerSingleplay
		{
			public int Arrivals;

			public TestField(cFieldData data) : base(null, data)
			{
			}

			public override IEnumerator create(cQuestResumptionHandler resumptionHandler)
			{
				yield return cGameManager.StartCoroutine(m_resourceController.createEnemy(false));
				m_Player = new cFieldPlayerController(m_Data, m_resourceController);
			}

			public static TestField Open(QuestFile quest)
			{
				Boot();
				int id = ++s_QuestID;
				quest.Write(id);
				cFieldData data = new cFieldData();
				Run(data.load(id));
				TestField field = new TestField(data);
				Run(field.create(null));
				field.setCallback(x => field.Arrivals++);
				field.init();
				return field;
			}
		}

		/// <summary>
		/// Starts the game's managers once; the supervisor stops time at its start, so time runs
		/// again for every field.
		/// </summary>
		static void Boot()
		{
			if (cGameManager.GetInstance() == null)
			{
				UnityEngine.Player.dataFolder = Path.Combine(Path.GetTempPath(), "SamuraiFieldTests");
				new GameObject("Supervisor").AddComponent<cMbSupervisor>();
				UnityEngine.Player.Step();
			}
			UnityEngine.Time.timeScale = 1f;
		}

		/// <summary>
		/// Runs frames until the coroutine ends; cFieldData reads the file on a worker thread, so
		/// the wait is in real time.
		/// </summary>
		static void Run(IEnumerator routine)
		{
			bool done = false;
			cGameManager.StartCoroutine(Finish(routine, () => done = true));
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done && watch.Elapsed.TotalSeconds < 10)
			{
				UnityEngine.Player.Step();
				System.Threading.Thread.Sleep(1);
			}
			Assert.True(done);
		}

		static IEnumerator Finish(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
		}

		/// <summary>
		/// Gives the order, then runs frames with the field's update until the player stands.
		/// </summary>
		static void Walk(aFieldController field, Action order)
		{
			order();
			for (int i = 0; i < 60 && !field.Player.checkStay(); i++)
			{
				UnityEngine.Player.Step();
				field.update();
			}
			Assert.True(field.Player.checkStay());
		}

		[Fact]
		public void PlayerWalksUpTheCorridorAndArrivesOncePerStep()
		{
			TestField field = TestField.Open(new QuestFile());
			Assert.Equal(3, field.Player.X);
			Assert.Equal(8, field.Player.Y);
			Assert.Equal(eDir.Forward, field.Player.Dir);

			Walk(field, field.playerMove);
			Walk(field, field.playerMove);

			Assert.Equal(3, field.Player.X);
			Assert.Equal(6, field.Player.Y);
			Assert.Equal(2, field.Arrivals);
			Assert.Equal(6, field.FieldData.getPlayerInfo().Y);
			Assert.Equal(7, field.Player.PrevY);
			field.destroy();
		}

		[Fact]
		public void TurningIsRelativeToTheFacing()
		{
			TestField field = TestField.Open(new QuestFile());

			Walk(field, () => field.playerTurn(eDir.Right));
			Assert.Equal(eDir.Right, field.Player.Dir);
			Walk(field, field.playerMove);

			Assert.Equal(4, field.Player.X);
			Assert.Equal(8, field.Player.Y);
			field.destroy();
		}

		[Fact]
		public void ClosedGateBlocksTheWayUntilItIsSwitchedOpen()
		{
			QuestFile quest = new QuestFile();
			quest.Set(3, 6, eFieldObject.Gate1);
			TestField field = TestField.Open(quest);

			Walk(field, field.playerMove);
			Assert.False(field.Player.checkMove());
			field.playerMove();
			Assert.Equal(7, field.Player.Y);

			field.Symbol.switchGate(eFieldObject.Gate1, eFieldObject.Switch1, true);
			Walk(field, field.playerMove);
			Assert.Equal(6, field.Player.Y);
			field.destroy();
		}

		[Fact]
		public void WalkingOntoAnEnemyMeetsItsParty()
		{
			QuestFile quest = new QuestFile();
			quest.SetEnemy(3, 6, 1, 1);
			TestField field = TestField.Open(quest);
			Assert.Single(field.enemies);

			Walk(field, field.playerMove);
			Assert.False(field.checkEncount());
			Walk(field, field.playerMove);

			Assert.True(field.checkEncount());
			Assert.Same(field.FieldData.getEnemyParty(0), field.Encount);
			field.destroy();
		}
	}
}
