/*
 * Describes one conditional actor swap for a samurai. load reads the priority, the target, the
 * weapon, level, grade and rank conditions, an actor name and a table of demo entries. CompareTo
 * sorts entries highest priority first, and each check method tests a candidate against one
 * condition on its own.
 */
using System.Collections.Generic;
using System;

namespace Samurai.App.Common
{
    public class cSwitchSamuraiActorData : System.IComparable
    {
        int m_Priority;
        eSamurai m_TargetESamurai;
        eWeapon m_ConditionWeapon;
        int m_ConditionLevel;
        int m_ConditionGrade;
        int m_ConditionRank;
        string m_ActorName;
        Dictionary<string, string> m_Demo = new Dictionary<string, string>();

        public int Priority { get { return m_Priority; } }
        public eSamurai TargetESamurai { get { return m_TargetESamurai; } }
        public eWeapon ConditionWeapon { get { return m_ConditionWeapon; } }
        public int ConditionLevel { get { return m_ConditionLevel; } }
        public int ConditionGrade { get { return m_ConditionGrade; } }
        public int ConditionRank { get { return m_ConditionRank; } }
        public string ActorName { get { return m_ActorName; } }
        public Dictionary<string, string> Demo { get { return m_Demo; } }

        public cSwitchSamuraiActorData()
        {
        }

        public
        void load(cBinaryReader reader)
        {
            // Layout: seven ushorts (priority, target, weapon, level, grade, rank, demo count),
            // then the actor name string, then demoCount pairs of key and file name strings.
            int demoCount = 0;
            m_Priority = reader.getUShort();
            m_TargetESamurai = (eSamurai)reader.getUShort();
            m_ConditionWeapon = (eWeapon)reader.getUShort();
            m_ConditionLevel = reader.getUShort();
            m_ConditionGrade = reader.getUShort();
            m_ConditionRank = reader.getUShort();
            demoCount = reader.getUShort();
            m_ActorName = reader.getString();

            for (int i = 0; i < demoCount; i++)
            {
                string key = reader.getString();
                string filename = reader.getString();
                // Assigns through the indexer, so a repeated key keeps the last file name instead
                // of throwing.
                m_Demo[key] = filename;
            }
        }
        
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException();
            }

            cSwitchSamuraiActorData d = obj as cSwitchSamuraiActorData;
            if (d == null)
            {
                //比較相手が同じ型ではない
                throw new ArgumentException();
            }

            // Negated so that higher priority sorts first; e.g. 5 against 3 gives -1.
            return m_Priority.CompareTo(d.m_Priority) * -1;
        }

        public bool checkWeapon(eWeapon weapon)
        {
            // A condition of eWeapon.None matches any weapon.
            return (m_ConditionWeapon == eWeapon.None || m_ConditionWeapon == weapon);
        }

        public bool checkLevel(int level)
        {
            // Level, grade and rank conditions are inclusive minimums, so a condition of 0 passes
            // any non-negative value.
            return m_ConditionLevel <= level;
        }

        public bool checkGrade(int grade)
        {
            return m_ConditionGrade <= grade;
        }

        public bool checkRank(int rank)
        {
            return m_ConditionRank <= rank;
        }
    }
}
