/*
 * Holds a special command's type and two add-status slots read from binary data, and scales their
 * parameters by command level. load reads the type and the main slot fields. loadHitRate reads the
 * hit-rate pair for both slots as a separate call, so the caller decides where those bytes lie in
 * the stream. The level-based getters interpolate linearly between a base value and a second
 * stored value through getCalcParam.
 */
using System;

namespace Samurai.App.Common
{
    public class cSpecialCommandActionData
    {
        /// <summary>
        /// Fixed slot count; every read loop and every index check uses it.
        /// </summary>
        public const int AddStatusMax = 2;

        public struct sAddStatus
        {
            public eBattleStatus Status;
            public eAttackRange Range;
            public eCommandStatusRate Rate;
            public ushort Param;
            public ushort STParam;
            public ushort STTurn;

            public eCommandActionAddParamType AddParamType;
            public ushort AddParam;

            public ushort HitRate;
            public ushort HitRateRage;
        };

        eSamuraiSpecialType m_Type;

        sAddStatus[] m_AddStatus;

        public cSpecialCommandActionData()
        {
            // The array holds structs, so each slot exists with zeroed fields before load runs.
            m_AddStatus = new sAddStatus[AddStatusMax];
        }

        public
        void load(cBinaryReader reader)
        {
            // Layout: a ushort type, then for each slot eight ushorts in field order Status,
            // Range, Rate, Param, STParam, STTurn, AddParamType, AddParam.
            m_Type = (eSamuraiSpecialType)reader.getUShort();

            for (int i = 0; i < AddStatusMax; i++)
            {
                m_AddStatus[i].Status = (eBattleStatus)reader.getUShort();
                m_AddStatus[i].Range = (eAttackRange)reader.getUShort();
                m_AddStatus[i].Rate = (eCommandStatusRate)reader.getUShort();
                m_AddStatus[i].Param = reader.getUShort();
                m_AddStatus[i].STParam = reader.getUShort();
                m_AddStatus[i].STTurn = reader.getUShort();

                m_AddStatus[i].AddParamType = (eCommandActionAddParamType)reader.getUShort();
                m_AddStatus[i].AddParam = reader.getUShort();
            }
        }

        public
        void loadHitRate(cBinaryReader reader)
        {
            // Reads two bytes per slot, so the stored hit-rate values are limited to 0 through
            // 255.
            for (int i = 0; i < AddStatusMax; i++)
            {
                m_AddStatus[i].HitRate = (byte)reader.getByte();
                m_AddStatus[i].HitRateRage = (byte)reader.getByte();
            }
        }

        public eSamuraiSpecialType Type { get { return m_Type; } }

        /// <summary>
        /// Each index getter returns a neutral default instead of throwing when index is outside 0
        /// to AddStatusMax - 1.
        /// </summary>
        public eBattleStatus getAddStatus(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return eBattleStatus.None;

            return m_AddStatus[index].Status;
        }
        public eAttackRange getAddStatusRange(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return eAttackRange.None;

            return m_AddStatus[index].Range;
        }
        public eCommandStatusRate getAddStatusRate(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return eCommandStatusRate.Param;

            return m_AddStatus[index].Rate;
        }

        public int getAddStatusParam(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return 0;

            return m_AddStatus[index].Param;
        }

        public int getAddStatusSTParam(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return 0;

            return m_AddStatus[index].STParam;
        }

        public int getAddStatusSTTurn(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return 0;

            return m_AddStatus[index].STTurn;
        }

        public eCommandActionAddParamType getAddStatusAddParamType(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return eCommandActionAddParamType.None;

            return m_AddStatus[index].AddParamType;
        }

        public int getAddStatusAddParam(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return 0;

            return m_AddStatus[index].AddParam;
        }

        public int getAddStatusHitRate(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return 0;

            return m_AddStatus[index].HitRate;
        }

        public int getAddStatusHitRateRage(int index)
        {
            if (index < 0 || index >= AddStatusMax)
                return 0;

            return m_AddStatus[index].HitRateRage;
        }

        /// <summary>
        /// Linear interpolation from p_min at level 1 to p_max at LevelMax, truncated by integer
        /// division; e.g. with LevelMax 10, p_min 20, p_max 50 and level 4, the result is 20 + 30 *
        /// 3 / 9 = 30. LevelMax must be above 1 or this divides by zero, and p_max may be below
        /// p_min for a falling curve.
        /// </summary>
        public int getCalcParam(int p_min, int p_max, int level)
        {
            int lvMax = cSamuraiCommand.LevelMax;
            
            int v = p_min + (p_max - p_min) * (level - 1) / (lvMax - 1);
            return v;
        }

        /// <summary>
        /// Only the ParamAdd and ParamDec types scale Param, with AddParam as the value at max
        /// level; every other type returns Param unchanged. For an out-of-range index both values
        /// are 0, so the result is 0.
        /// </summary>
        public int getAddStatusParam(int index, int level)
        {
            int param = getAddStatusParam(index);
            int add = getAddStatusAddParam(index);

            int res = param;
            switch (getAddStatusAddParamType(index))
            {
            case eCommandActionAddParamType.ParamAdd:
            case eCommandActionAddParamType.ParamDec:
                res = getCalcParam(param,add,level);
                break;
            }
            return res;
        }

        /// <summary>
        /// Same rule as the Param version, but keyed on STParamAdd and STParamDec.
        /// </summary>
        public int getAddStatusSTParam(int index, int level)
        {
            int stparam = getAddStatusSTParam(index);
            int add = getAddStatusAddParam(index);

            int res = stparam;
            switch (getAddStatusAddParamType(index))
            {
            case eCommandActionAddParamType.STParamAdd:
            case eCommandActionAddParamType.STParamDec:
                res = getCalcParam(stparam, add, level);
                break;
            }

            return res;
        }

        /// <summary>
        /// Always interpolates from HitRate at level 1 to HitRateRage at max level, whatever the
        /// AddParamType, and logs the result to the battle channel.
        /// </summary>
        public int getAddStatusHitRate(int index, int level)
        {
            int rate = getAddStatusHitRate(index);
            int rage = getAddStatusHitRateRage(index);
            int res = getCalcParam(rate, rage, level);
            Debug.LogInfo(eTTY.Battle,$"getAddStatusHitRate({index},{level}):{res}");
            return res;
        }
    };
}
