/*
 * Holds one record of a samurai skill trigger in PvP: the skill, its timing, its eType, and the
 * side and index of the character that owns the skill. It can also hold the actor and target of an
 * action. The three main constructors fill the actor and target fields in different ways: not at
 * all, from explicit arguments, or from a cPvpActionQueue entry. The copy constructor duplicates
 * every field. isActor and isActorSide compare the skill owner against the recorded actor.
 */
using UnityEngine;

using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Battle
{
	public class cBattlePvpSamuraiSkillInfo
	{
		public enum eType
		{
			None,

			Actor,			// skillで指定したキャラで発
			Target,			// skillとactorが指定したキャラで発
			Support,		// skillで指定したキャラで発 = Actor
							//                   ActorとTargetが一致した場合に発
		};

		public eSamuraiSkill	Skill;			// どの技
		public eSkillTiming		TimingWake;		// どの発動タイミング
		public eType			Type;			// どの系列
		public eActorSide		SkillActorSide;
		public int SkillActorIndex = -1;// skillで指定されているキャラ

		/// <summary>
		/// Stays -1 when the five-argument constructor is used, since only the other constructors
		/// fill the actor and target fields.
		/// </summary>
		public int ActorIndex = -1;		// Type==Actor = Support = ここが指定したキャラで発
		public int TargetIndex = -1;	// Type==Target =          ここに指定したキャラで発
		public eActorSide ActorSide;
		public eActorSide TargetSide;

		// Skill発火の条件をActorで見る場合
		public cBattlePvpSamuraiSkillInfo(eSamuraiSkill skill, eSkillTiming timingWake, eType type, eActorSide skillActorSide, int skillActorIndex)
		{
			Skill = skill;
			TimingWake = timingWake;
			Type = type;
			SkillActorSide = skillActorSide;
			SkillActorIndex = skillActorIndex;
		}

		// Skill発火の条件をTargetで見る場合
		public cBattlePvpSamuraiSkillInfo(eSamuraiSkill skill, eSkillTiming timingWake, eType type, eActorSide skillActorSide, int skillActorIndex, eActorSide actorSide, int actorIndex, eActorSide targetSide, int targetIndex)
		{
			Skill = skill;
			TimingWake = timingWake;
			Type = type;
			SkillActorSide = skillActorSide;
			SkillActorIndex = skillActorIndex;
			ActorSide = actorSide;
			ActorIndex = actorIndex;
			TargetSide = targetSide;
			TargetIndex = targetIndex;
		}

		/// <summary>
		/// Takes the actor and target sides and indexes from the queued action, so queue must not
		/// be null.
		/// </summary>
		public cBattlePvpSamuraiSkillInfo(eSamuraiSkill skill, eSkillTiming timingWake, eType type, eActorSide skillActorSide, int skillActorIndex, cPvpActionQueue queue)
		{
			Skill = skill;
			TimingWake = timingWake;
			Type = type;
			SkillActorSide = skillActorSide;
			SkillActorIndex = skillActorIndex;
			ActorSide = queue.ActorSide;
			ActorIndex = queue.ActorIndex;
			TargetSide = queue.TargetSide;
			TargetIndex = queue.TargetIndex;
		}

		/// <summary>
		/// Every field is a value type, so the new record shares nothing with data.
		/// </summary>
		public cBattlePvpSamuraiSkillInfo(cBattlePvpSamuraiSkillInfo data)
		{
			Skill = data.Skill;
			TimingWake = data.TimingWake;
			Type = data.Type;
			SkillActorSide = data.SkillActorSide;
			SkillActorIndex = data.SkillActorIndex;
			ActorSide = data.ActorSide;
			ActorIndex = data.ActorIndex;
			TargetSide = data.TargetSide;
			TargetIndex = data.TargetIndex;
		}

		/// <summary>
		/// True only when both side and index match. For example, equal sides with SkillActorIndex
		/// 2 and ActorIndex 2 gives true. After the five-argument constructor ActorIndex is still
		/// -1, so an owner index of 0 gives false.
		/// </summary>
		public bool isActor()
		{
			if ((isActorSide()) &&
				(SkillActorIndex == ActorIndex))
			{
				return true;
			}
			return false;
		}
		public bool isActorSide()
		{
			if (SkillActorSide == ActorSide)
			{
				return true;
			}
			return false;
		}

	};
};
