using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The story demos: a demo scene's cut list playing the steps of each cut over the frames, and
	/// a 2D demo script read from its file by cDemo2DData with its choices' jumps.
	/// </summary>
	public class DemoTests
	{
		static int s_Script = 9000;

		static void Boot()
		{
			if (cGameManager.GetInstance() == null)
			{
				UnityEngine.Player.dataFolder = Path.Combine(Path.GetTempPath(), "SamuraiDemoTests");
				new GameObject("Supervisor").AddComponent<cMbSupervisor>();
				UnityEngine.Player.Step();
			}
			UnityEngine.Time.timeScale = 1f;
		}

		static void Run(IEnumerator routine)
		{
			bool done = false;
			cGameManager.StartCoroutine(Finish(routine, () => done = true));
			StepUntil(() => done, 100);
		}

		static IEnumerator Finish(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
		}

		/// <summary>Runs frames until done; returns the seconds of game time they took.</summary>
		static float StepUntil(Func<bool> done, int maxFrames)
		{
			float start = Time.time;
			for (int i = 0; i < maxFrames && !done(); i++)
				UnityEngine.Player.Step();
			Assert.True(done());
			return Time.time - start;
		}

		//-----------------------------------------------------------------------------------------
		// A demo scene as its asset holds it: the cut list, and the steps of each cut
		//-----------------------------------------------------------------------------------------

		static readonly FieldInfo s_Steps = typeof(SubSequenceList).GetField("subSequences", BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>A step of a cut, with the fields the demo's asset gives it.</summary>
		static SubSequence Step(SubSequenceType type, int cut, int frames, params object[] fields)
		{
			SubSequence step = new SubSequence();
			Set(step, "m_type", type);
			Set(step, "m_id", cut);
			Set(step, "m_time", (float)frames);
			for (int i = 0; i < fields.Length; i += 2)
				Set(step, (string)fields[i], fields[i + 1]);
			return step;
		}

		static void Set(SubSequence step, string field, object value)
		{
			typeof(SubSequence).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(step, value);
		}

		sealed class DemoScene
		{
			public readonly GameObject Root = new GameObject("DemoScene");
			public readonly MainSequenceList Cuts;
			public readonly UILabel Caption;
			public readonly GameObject Heroine;
			public bool Ended;

			public DemoScene(MainSequence[] cuts, Func<DemoScene, SubSequence[]> steps)
			{
				Boot();
				Root.AddComponent<cMbCommonStoryDemoScene>();
				Cuts = Root.AddComponent<MainSequenceList>();
				Cuts.mainSequences = new List<MainSequence>(cuts);
				GameObject caption = new GameObject("Caption");
				caption.transform.parent = Root.transform;
				Caption = caption.AddComponent<UILabel>();
				caption.SetActive(false);
				Heroine = new GameObject("Heroine");
				Heroine.transform.parent = Root.transform;
				Heroine.SetActive(false);
				GameObject director = new GameObject("Director");
				director.transform.parent = Root.transform;
				s_Steps.SetValue(director.AddComponent<SubSequenceList>(), steps(this));
			}

			/// <summary>Loads the scene's lists and starts the cuts, as the story demo scene does.</summary>
			public void Play()
			{
				Run(Cuts.load());
				cGameManager.StartCoroutine(Finish(Cuts.exec(), () => Ended = true));
			}

			public void Destroy()
			{
				UnityEngine.Object.Destroy(Root);
				UnityEngine.Player.Step();
			}
		}

		/// <summary>
		/// Cut 1 (one second) shows a caption and, half a second later, the heroine; cut 2 (half a
		/// second) hides the caption. The demo ends when its last cut has had its time.
		/// </summary>
		[Fact]
		public void StoryDemoPlaysEachCutForItsTimeAndEnds()
		{
			DemoScene demo = new DemoScene(
				new[] { new MainSequence(1, "Morning", 30, MainSequenceType.Demo3D), new MainSequence(2, "Leave", 15, MainSequenceType.Demo3D) },
				d => new[] {
					Step(SubSequenceType.UI, 1, 15, "m_UI", d.Caption, "m_UIControl", UIControl.setActive_true, "m_message", "Good morning."),
					Step(SubSequenceType.Gameobject, 1, 0, "m_gameobject", d.Heroine, "m_gameobjectControl", GameobjectControl.setActive_true),
					Step(SubSequenceType.UI, 2, 0, "m_UI", d.Caption, "m_UIControl", UIControl.setActive_false),
				});
			demo.Play();

			StepUntil(() => demo.Caption.gameObject.activeSelf, 5);
			Assert.Equal("Good morning.", demo.Caption.text);
			Assert.False(demo.Heroine.activeSelf);
			Assert.InRange(StepUntil(() => demo.Heroine.activeSelf, 30), 0.45f, 0.55f);
			Assert.InRange(StepUntil(() => !demo.Caption.gameObject.activeSelf, 30), 0.45f, 0.55f);
			Assert.False(demo.Ended);
			Assert.InRange(StepUntil(() => demo.Ended, 30), 0.45f, 0.6f);
			Assert.True(demo.Heroine.activeSelf);
			demo.Destroy();
		}

		/// <summary>
		/// A cut that begins while the previous cut still has steps waiting stops them: the heroine
		/// that cut 1 would show after two seconds never appears.
		/// </summary>
		[Fact]
		public void NextCutStopsTheStepsThePreviousCutHasLeft()
		{
			DemoScene demo = new DemoScene(
				new[] { new MainSequence(1, "Morning", 15, MainSequenceType.Demo3D), new MainSequence(2, "Leave", 30, MainSequenceType.Demo3D) },
				d => new[] {
					Step(SubSequenceType.UI, 1, 60, "m_UI", d.Caption, "m_UIControl", UIControl.setActive_true, "m_message", "Good morning."),
					Step(SubSequenceType.Gameobject, 1, 0, "m_gameobject", d.Heroine, "m_gameobjectControl", GameobjectControl.setActive_true),
					Step(SubSequenceType.UI, 2, 0, "m_UI", d.Caption, "m_UIControl", UIControl.setActive_true, "m_message", "Goodbye."),
				});
			demo.Play();

			StepUntil(() => demo.Ended, 120);
			UnityEngine.Player.Run(60);

			Assert.Equal("Goodbye.", demo.Caption.text);
			Assert.False(demo.Heroine.activeSelf);
			demo.Destroy();
		}

		//-----------------------------------------------------------------------------------------
		// 2D demo scripts
		//-----------------------------------------------------------------------------------------

		sealed class Script
		{
			readonly MemoryStream m_Stream = new MemoryStream();
			readonly BinaryWriter m_Writer;
			public Script() { m_Writer = new BinaryWriter(m_Stream); }
			public Script Command(eDemo2DCommand id) { m_Writer.Write((ushort)id); return this; }
			public Script N(int v) { m_Writer.Write((short)v); return this; }
			public Script S(string s) { m_Writer.Write(Encoding.Unicode.GetBytes(s + "\0")); return this; }

			/// <summary>Writes the script where the game reads 2D demo scripts; returns its id.</summary>
			public int Write()
			{
				int id = ++s_Script;
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Demo2D", string.Format("dm{0:0000}.bytes", id));
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				m_Writer.Flush();
				File.WriteAllBytes(path, m_Stream.ToArray());
				return id;
			}
		}

		/// <summary>
		/// A script with a line of talk and a choice, read from its file: every command comes with
		/// its arguments, and each answer of the choice jumps to its own label.
		/// </summary>
		[Fact]
		public void ScriptIsReadWithItsArgumentsAndAChoiceJumpsToItsLabel()
		{
			Boot();
			int id = new Script()
				.Command(eDemo2DCommand.FadeIn).N(50)
				.Command(eDemo2DCommand.CharaTalk).N(1).N(2).S("{0}").S("Shall we go?")
				.Command(eDemo2DCommand.Select2).S("Yes").N(10).S("No").N(20)
				.Command(eDemo2DCommand.Label).N(10)
				.Command(eDemo2DCommand.Print).S("Off we go.")
				.Command(eDemo2DCommand.Exit)
				.Command(eDemo2DCommand.Label).N(20)
				.Command(eDemo2DCommand.Exit)
				.Write();
			cDemo2DData data = new cDemo2DData();
			Run(data.load(id));

			Assert.Equal(id, data.ID);
			Assert.Equal(8, data.Count);
			Assert.True(data.FadeUsing);
			cDemo2DCommand talk = data.getCommand(1);
			Assert.Equal(eDemo2DCommand.CharaTalk, talk.ID);
			Assert.Equal(2, talk.getNumber(1));
			Assert.Equal("Shall we go?", talk.getString(3));
			cDemo2DCommand choice = data.getCommand(2);
			Assert.Equal("No", choice.getString(2));

			data.gotoLabel(choice.getNumber(3));
			Assert.Equal(6, data.Index);
			data.gotoLabel(choice.getNumber(1));
			Assert.Equal(3, data.Index);
			data.gotoNext();
			Assert.Equal("Off we go.", data.Command.getString(0));
			data.gotoLabel(99);
			Assert.Equal(4, data.Index);
		}
	}
}
