/*
 * Reads the lighting and fog settings for a quest from a binary stream in a fixed field order,
 * then pushes them into Unity's RenderSettings, a directional Light and the Mb3D root object. The
 * battle flag of apply switches between the field and battle fog and field-ambient values, while
 * ambient and light values stay shared. off pushes fog far away and resets the ambient colour to
 * white. cQuestEnvironmentTable reads three back-to-back lists of records, for normal, hard and
 * PvP, and looks records up by field type. sQuestEvent pairs an event type with a numeric ID.
 */
using UnityEngine;
using Samurai.ThreeD;

namespace Samurai.App.Common
{
    ///<summary>クエスト環境</summary>
    public class cQuestEnvironment
    {
        private Color	m_FogColor;					//フォグ色
        private float	m_FogNear;					//フォグ開始位置
        private float	m_FogFar;					//フォグ終了位置
        private Color	m_BattleFogColor;			//戦闘時フォグ色
        private float	m_BattleFogNear;			//戦闘時フォグ開始位置
        private float	m_BattleFogFar;				//戦闘時フォグ終了位置
		private Color	m_FieldAmbientColor;
		private Color	m_BattleFieldAmbientColor;
        private Color	m_AmbientColor;				//アンビエント色
        private Color	m_DiffuseColor;				//ライト色
        private float	m_DiffuseIntensity;			//ライト明るさ
        private Quaternion	m_DiffuseAngle;				//ライト方向
		private Color	m_RimColor;
		private float	m_RimPower;
		private short	m_Clip;
		private short	m_Clip2;
		private Color	m_OutlineColor;
		private float	m_OutlinePower;

        public cQuestEnvironment()
        {
        }

		///<summary>フィールドのアンビエント色</summary>
		public Color FieldAmbientColor{ get { return m_FieldAmbientColor; } }
		///<summary>戦闘時フィールドのアンビエント色</summary>
		public Color BattleFieldAmbientColor{ get { return m_BattleFieldAmbientColor; } }

		///<summary>アンビエント色</summary>
		public Color AmbientColor{ get { return m_AmbientColor; } }
		///<summary>ライト色</summary>
		public Color DirectionalLightColor{ get { return m_DiffuseColor; } }
		///<summary>ライト明るさ</summary>
		public float DirectionalLightIntensity{ get { return m_DiffuseIntensity; } }
		///<summary>ライト方向</summary>
		public Vector3 DirectionalLightAngleEuler { get{ return m_DiffuseAngle.eulerAngles; } }

		///<summary>リム色</summary>
		public Color RimColor{ get { return m_RimColor; } }
		///<summary>リム強度</summary>
		public float RimPower{ get { return m_RimPower; } }
		///<summary>アウトライン色</summary>
		public Color OutlineColor{ get { return m_OutlineColor; } }
		///<summary>アウトライン強度</summary>
		public float OutlinePower{ get { return m_OutlinePower; } }
		///<summary>ソフトシャドウ</summary>
		public int Clip{ get { return m_Clip; } }
		///<summary>ソフトシャドウ</summary>
		public int Clip2{ get { return m_Clip2; } }
		
		/// <summary>
		/// フォグの設定と光源を変更
		/// </summary>
		public void apply( Light light, bool battle = false )
		{
			RenderSettings.fog = false;
			RenderSettings.fogMode = FogMode.Linear;
			// RenderSettings fog is switched off, but its distances and colour are still written;
			// the Mb3D root receives the same fog values below.
			RenderSettings.fogStartDistance = !battle ? m_FogNear : m_BattleFogNear;
			RenderSettings.fogEndDistance = !battle ? m_FogFar : m_BattleFogFar;
			RenderSettings.fogColor = !battle ? m_FogColor : m_BattleFogColor;
			RenderSettings.ambientLight = m_AmbientColor;
			if( light != null )
			{
				light.color = m_DiffuseColor;
				light.intensity = m_DiffuseIntensity;
				// The light is skipped when null, but the fog and ambient values are still
				// applied.
				light.transform.localRotation = m_DiffuseAngle;
			}
			
			//Mb3D
			GameObject go = cUtility.GetRoot( eLayer.Action3D, true );
			if( go != null )
			{
				// Each value has to be set before its Update call, since UpdateFog and
				// UpdateFieldAmbient are called after the assignments.
				cMb3DRoot mb3d = go.GetComponent<cMb3DRoot>();
				mb3d.FogStart = !battle ? m_FogNear : m_BattleFogNear;
				mb3d.FogEnd = !battle ? m_FogFar : m_BattleFogFar;
				mb3d.FogColor = !battle ? m_FogColor : m_BattleFogColor;
				mb3d.UpdateFog();
			    mb3d.FieldAmbient = !battle ? m_FieldAmbientColor : m_BattleFieldAmbientColor;
			    mb3d.UpdateFieldAmbient();
			}
		}

		public void off()
		{
			// Start and end distances of 100000 place the fog far beyond normal view distance.
			RenderSettings.fogEndDistance = RenderSettings.fogStartDistance = 100000.0f;
			RenderSettings.ambientLight = Color.white;
			
			GameObject go = cUtility.GetRoot( eLayer.Action3D, true );
			if( go != null )
			{
				cMb3DRoot mb3d = go.GetComponent<cMb3DRoot>();
				mb3d.FogEnd = mb3d.FogStart = 100000.0f;
				// Keeps the normal fog colour, so only the distances change.
				mb3d.FogColor = m_FogColor;
				mb3d.UpdateFog();
			    mb3d.FieldAmbient = Color.white;
			    mb3d.UpdateFieldAmbient();
			}
		}
		
		public void applyRotation( Light light, Quaternion quat )
		{
			//ライト方向
			light.transform.localRotation = quat * m_DiffuseAngle;
		}

		/// <summary>
		/// バイナリから読み込み
		/// </summary>
		public void load( cBinaryReader reader )
		{
			//初期化
			m_FogColor = Color.white;
			// Starting from white gives these six colours an alpha of 1, since load reads only r,
			// g and b for them.
			m_BattleFogColor = Color.white;
			m_AmbientColor = Color.white;
			m_DiffuseColor = Color.white;
			m_FieldAmbientColor = Color.white;
			m_BattleFieldAmbientColor = Color.white;
			
			//フォグ色
			m_FogColor.r = (float)reader.getByte() / 255.0f;
			m_FogColor.g = (float)reader.getByte() / 255.0f;
			m_FogColor.b = (float)reader.getByte() / 255.0f;
			//フォグ開始位置
			m_FogNear = (float)reader.getUShort() / 100.0f;
			//フォグ終了位置
			m_FogFar = (float)reader.getUShort() / 100.0f;
			
			//アンビエント色
			m_AmbientColor.r = (float)reader.getByte() / 255.0f;
			m_AmbientColor.g = (float)reader.getByte() / 255.0f;
			m_AmbientColor.b = (float)reader.getByte() / 255.0f;
			
			//ライト色
			m_DiffuseColor.r = (float)reader.getByte() / 255.0f;
			m_DiffuseColor.g = (float)reader.getByte() / 255.0f;
			m_DiffuseColor.b = (float)reader.getByte() / 255.0f;
			//ライト明るさ
			m_DiffuseIntensity = (float)reader.getUShort() / 100.0f;
			//ライトの向き
			float x = (float)reader.getShort() / 10.0f;
			float y = (float)reader.getShort() / 10.0f;
			float z = (float)reader.getShort() / 10.0f;
			m_DiffuseAngle = Quaternion.Euler( x, y, z );
			//フィールドのアンビエント色
			m_FieldAmbientColor.r = (float)reader.getByte() / 255.0f;
			m_FieldAmbientColor.g = (float)reader.getByte() / 255.0f;
			m_FieldAmbientColor.b = (float)reader.getByte() / 255.0f;
			m_BattleFieldAmbientColor.r = (float)reader.getByte() / 255.0f;
			m_BattleFieldAmbientColor.g = (float)reader.getByte() / 255.0f;
			m_BattleFieldAmbientColor.b = (float)reader.getByte() / 255.0f;
			//リム色
			m_RimColor.r = (float)reader.getByte() / 255.0f;
			m_RimColor.g = (float)reader.getByte() / 255.0f;
			m_RimColor.b = (float)reader.getByte() / 255.0f;
			//リム強度
			m_RimPower = (float)reader.getUShort() / 100.0f;
			//ソフトシャドウ
			m_Clip = reader.getShort();
			m_Clip2 = reader.getShort();
			//アウトライン色
			m_OutlineColor.r = (float)reader.getByte() / 255.0f;
			m_OutlineColor.g = (float)reader.getByte() / 255.0f;
			m_OutlineColor.b = (float)reader.getByte() / 255.0f;
			// Outline colour is the only colour that reads its alpha byte, so the stream holds
			// four bytes here.
			m_OutlineColor.a = (float)reader.getByte() / 255.0f;
			//アウトライン強度
			m_OutlinePower = (float)reader.getUInt() / 10000.0f;
			
			//戦闘時フォグ色
			m_BattleFogColor.r = (float)reader.getByte() / 255.0f;
			m_BattleFogColor.g = (float)reader.getByte() / 255.0f;
			m_BattleFogColor.b = (float)reader.getByte() / 255.0f;
			//戦闘時フォグ開始位置
			m_BattleFogNear = (float)reader.getUShort() / 100.0f;
			//戦闘時フォグ終了位置
			m_BattleFogFar = (float)reader.getUShort() / 100.0f;
		}
	}
	
	///<summary>クエスト環境</summary>
	public class cQuestEnvironmentTable
    {
        cQuestEnvironment[] m_TableNormal;
        cQuestEnvironment[] m_TableHard;
		cQuestEnvironment[] m_TablePVP;
			
		public cQuestEnvironmentTable()
        {
		}
		
		public void load( cBinaryReader reader )
        {
            // The three tables are read in sequence, so the stream must hold the normal, hard and
            // PvP blocks in that order.
            m_TableNormal = loadOne( reader );
            m_TableHard = loadOne( reader );
            m_TablePVP = loadOne( reader );
		}
		
		private cQuestEnvironment[] loadOne( cBinaryReader reader )
        {
			// Each block is a count followed by that many fixed-layout environment records.
			int len = reader.getInt();
			cQuestEnvironment[] table = new cQuestEnvironment[len];
			for( int i = 0; i < len; ++i )
            {
				table[i] = new cQuestEnvironment();
				table[i].load( reader );
			}
			return table;
		}
		
		public cQuestEnvironment getEnvironment(
			eFieldType id,
			eQuestDifficulty d = eQuestDifficulty.Normal
			)
        {
			// Field type values start at 1, so a value of 1 maps to slot 0. Any difficulty other
			// than Normal uses the hard table.
			int index = (int)id - 1;
			if( d == eQuestDifficulty.Normal )
            {
				return m_TableNormal[index];
			}
            else
            {
				return m_TableHard[index];
			}
		}

        public cQuestEnvironment getEnvironmentPVP()
        {
            // PvP always uses the first record of its table.
            return m_TablePVP[0];
        }
	}

	/// <summary>
	/// An event kind together with its ID, set through the constructor.
	/// </summary>
	public struct sQuestEvent
    {
		public eQuestEventType Type;
		public uint ID;
		
		public sQuestEvent( eQuestEventType type, uint id )
        {
			Type = type;
			ID = id;
		}
	}
}
