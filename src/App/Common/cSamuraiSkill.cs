using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Common
{
    /// <summary>
    /// 起動特技パラメータクラス
    /// サムライに設定された状態時のパラメータ
    /// コンストラクタで動的生成を推奨
    /// </summary>
	public class cSamuraiSkill
	{
        /// <summary>
        /// 起動特技パラメータ管理クラス
        /// </summary>
        cSamuraiSkillData m_Data;

        /// <summary>
        /// TURN 数 　(変数格納用)
        /// </summary>
        int m_Turn;

        /// <summary>
        /// 使用回数  (変数格納用)
        /// </summary>
        int m_Count;

        /// <summary>
        /// ON状態
        /// </summary>
        bool m_Active;

        /// <summary>
        /// サムライスキルコンストラクタ
        /// </summary>
        /// <param name="skill">元データコピー用</param>
        public cSamuraiSkill(cSamuraiSkill skill = null)
        {
            // A null skill, or a skill without data, leaves Data null and Turn and Count at 0.
            if (skill == null)
                return;

            if (skill.Data == null)
                return;

            initialize(skill.Data);
        }

        /// <summary>
        /// サムライスキルコンストラクタ
        /// スキルデータから生成
        /// </summary>
        public cSamuraiSkill(cSamuraiSkillData data)
        {
            if (data == null)
                return;

            initialize(data);
        }

        /// <summary>
        /// 起動特技パラメータ管理クラス
        /// </summary>
        public cSamuraiSkillData Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value;
            }
        }
            
        /// <summary>
        /// TURN 数
        /// </summary>
        public int Turn
        {
            get
            {
                return m_Turn;
            }
            set
            {
                m_Turn = value;
            }
        }

        /// <summary>
        /// 回数 
        /// </summary>
        public int Count
        {
            get
            {
                return m_Count;
            }
            set
            {
                m_Count = value;
            }
        }

        /// <summary>
        /// ON状態
        /// </summary>
        public bool Active
        {
            get
            {
                return m_Active;
            }
            set
            {
                m_Active = value;
            }
        }
        /// <summary>
        /// 初期化
        /// データコピーで生成
        /// </summary>
        /// <param name="data">元データのクラス</param>
        private void initialize(cSamuraiSkillData data)
        {
            if (data == null)
                return;

            // Copies the data so that changes to this instance never reach the shared table
            // record.
            m_Data = new cSamuraiSkillData(data);

            m_Turn = m_Data.Turn;
            m_Count = m_Data.Count;
            // A data count of 0 is stored as -1, keeping it apart from a count that has been used
            // up to 0.
            if (0 == m_Count) m_Count = -1;
        }
    }

    /// <summary>
    /// データバイナリのインスタンス参照クラス
    /// スキルのリンクリストが同一だとポインタが変わらないので
    /// Update処理等に使う場合には窓口クラスが必要
    /// </summary>
	public class cSamuraiSkillData : cBaseSamuraiSkill2Data
	{
        /// <summary>
        /// サムライスキルコンストラクタ
        /// 引数なし
        /// </summary>
		public cSamuraiSkillData() { }

        /// <summary>
        /// サムライスキルコンストラクタ
        /// データコピーで生成
        /// </summary>
        /// <param name="data">元データのクラス</param>
        public cSamuraiSkillData(cSamuraiSkillData data) : base(data) { }

        /// <summary>
        /// サムライスキルのID取得
        /// </summary>
        public eSamuraiSkill SamuraiSkillID
        {
            get
            {
                return (eSamuraiSkill)m_ID;
            }
            set
            {
                m_ID = (int)value;
            }
        }

        /// <summary>
        /// サムライスキルの名前取得
        /// </summary>
        public override string Name
        {
            get
            {
                return Text.Get(string.Format("CommonSamuraiSkillName{0:000}", m_ID));
            }
        }

        /// <summary>
        /// サムライスキルの説明
        /// </summary>
        public override string Flavor
        {
            get
            {
                return Text.Get(string.Format("CommonSamuraiSkillFlavor{0:000}", m_ID));
            }
        }

        /// <summary>
        /// サムライスキルのロード
        /// </summary>
        /// <param name="id">id番号指定</param>
        /// <param name="reader">データ読み込み用リーダー</param>
        public void load(eSamuraiSkill id, cBinaryReader reader)
		{
			m_ID = (int)id;
            load(reader);
        }
	}
}
