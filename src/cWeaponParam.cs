/*
 * Holds one weapon's values under the Network namespace. Serialize writes them as a JSON-style
 * text with eight fixed keys, and Deserialize reads the same keys back from a parsed dictionary
 * through aParam's Cast. Level, EffectRatio and Team are bytes, so they hold only 0 to 255.
 */
using System.Collections.Generic;

namespace Samurai
{
	namespace Network
	{
		public class cWeaponParam : aParam
		{
			// フィールド
			private uint	m_Serial;		// /*[Hidden]*/ UINT32	中に入っている武器のシリアル値
			private uint	m_ID;			// /*[ReadOnly]*/ UINT32	ID
			private byte	m_Level;		// /*[ReadOnly]*/ UINT8		レベル
			private uint	m_Exp;			// /*[ReadOnly]*/ UINT32	装備武器経験値(レベルアップ毎に経験値を解放しています)
			private uint	m_Effect;		// /*[ReadOnly]*/ UINT32	武器装備効果
			private byte	m_EffectRatio;	// /*[ReadOnly]*/ UINT8		武器装備効果割合
			private byte	m_Team;			// /*[ReadOnly]*/ UINT8		装備している隊番号
			private uint	m_DrillSet;		// /*[ReadOnly]*/ UINT32	ドリルセットイメージ
			
			// コンストラクタ.
			public cWeaponParam(){}
			
			// アクセサ
			public uint Serial{ get{ return m_Serial; } set{ m_Serial = value; } }
			public uint ID{ get{ return m_ID; } set{ m_ID = value; } }
			public byte Level{ get{ return m_Level; } set{ m_Level = value; } }
			public uint Exp{ get{ return m_Exp; } set{ m_Exp = value; } }
			public uint Effect{ get{ return m_Effect; } set{ m_Effect = value; } }
			public byte EffectRatio{ get{ return m_EffectRatio; } set{ m_EffectRatio = value; } }
			public byte Team{ get{ return m_Team; } set{ m_Team = value; } }
			public uint DrillSet{ get{ return m_DrillSet; } set{ m_DrillSet = value; } }

			public override string Serialize()
			{
				// Fields are written in a fixed order as bare numbers, for example
				// {"Serial":5,"ID":12,…,"DrillSet":0,}, ending with the trailing comma and brace
				// written here.
				return	"{\"Serial\":"+m_Serial.ToString()+
						",\"ID\":"+m_ID.ToString()+
						",\"Level\":"+m_Level.ToString()+
						",\"Exp\":"+m_Exp.ToString()+
						",\"Effect\":"+m_Effect.ToString()+
						",\"EffectRatio\":"+m_EffectRatio.ToString()+
						",\"Team\":"+m_Team.ToString()+
						",\"DrillSet\":"+m_DrillSet.ToString()+
						",}";
			}
			
			public override void Deserialize(Dictionary<string, object> familyList)
			{
				// Each key is converted with Cast to the field's own type, uint or byte, so a
				// value outside that type's range depends on Cast's conversion.
				m_Serial	= Cast<uint>(familyList,"Serial");
				m_ID		= Cast<uint>(familyList,"ID");
				m_Level		= Cast<byte>(familyList,"Level");
				m_Exp		= Cast<uint>(familyList,"Exp");
				m_Effect	= Cast<uint>(familyList,"Effect");
				m_EffectRatio = Cast<byte>(familyList,"EffectRatio");
				m_Team		= Cast<byte>(familyList,"Team");
				m_DrillSet	= Cast<uint>(familyList,"DrillSet");
			}
		}
	}
}
