/*
 * Holds one UI lighting preset read from binary data. apply() pushes the ambient colour to the
 * global render settings and the main light's colour, intensity and rotation onto the given light.
 * applyRotation() rotates that light relative to the preset angle. Rim and outline values are only
 * exposed through getters.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// UI用環境設定.
	/// </summary>
	public class cUIEnvironment
    {
		/// <summary>
		/// 環境光量.
		/// </summary>
		private Color m_AmbientColor;

		/// <summary>
		/// メインライトカラー.
		/// </summary>
		private Color m_DiffuseColor;

		/// <summary>
		/// メインライトの光量.
		/// </summary>
		private float m_DiffuseIntensity;

		/// <summary>
		/// メインライトの角度.
		/// </summary>
		private Quaternion m_DiffuseAngle;

		/// <summary>
		/// リムカラー.
		/// </summary>
		private Color m_RimColor;

		/// <summary>
		/// リムの強さ.
		/// </summary>
		private float m_RimPower;

		/// <summary>
		/// マントシェーダーのカラー.
		/// </summary>
		private Color m_OutlineColor;

		/// <summary>
		/// マントシェーダーの強さ.
		/// </summary>
		private float m_OutlinePower;

        /// <summary>
		/// コンストラクタ.
		/// </summary>
		public cUIEnvironment()
        {
        }

		/// <summary>
		/// 環境光量の取得.
		/// </summary>
        public Color AmbientColor
        {
            get
            {
				// Alpha is always 1 after load(), because load() starts from white and reads only
				// RGB.
				return	m_AmbientColor;
            }
        }

		/// <summary>
		/// メインライトカラーの取得.
		/// </summary>
		public Color DirectionalLightColor
		{
			get
			{
				return	m_DiffuseColor;
			}
		}

		/// <summary>
		/// メインライトの光量の取得.
		/// </summary>
		public float DirectionalLightIntensity
		{
			get
			{
				return	m_DiffuseIntensity;
			}
		}

		/// <summary>
		/// メインライトの角度の取得.
		/// </summary>
		public Vector3 DirectionalLightAngleEuler
		{
			get
			{
				// Converts the stored rotation back to Euler angles, which may not equal the
				// angles that were read.
				return	m_DiffuseAngle.eulerAngles;
			}
		}

		/// <summary>
		/// リムカラーの取得.
		/// </summary>
		public Color RimColor
		{
			get
			{
				return	m_RimColor;
			}
		}

		/// <summary>
		/// リムの強さの取得.
		/// </summary>
		public float RimPower
		{
			get
			{
				return	m_RimPower;
			}
		}

		/// <summary>
		/// マントシェーダーのカラーの取得.
		/// </summary>
		public Color OutlineColor
		{
			get
			{
				return	m_OutlineColor;
			}
		}

		/// <summary>
		/// マントシェーダーの強さの取得.
		/// </summary>
		public float OutlinePower
		{
			get
			{
				return	m_OutlinePower;
			}
		}

		/// <summary>
		/// シーンに反映.
		/// </summary>
		/// <param name="light"></param>
		public void apply(Light light)
        {
			// Ambient light is a scene-wide setting, so applying one preset changes lighting for
			// everything rendered afterwards.
			RenderSettings.ambientLight		= m_AmbientColor;
			light.color						= m_DiffuseColor;
			light.intensity					= m_DiffuseIntensity;
			// Overwrites any previous rotation, including one set by applyRotation.
			light.transform.localRotation	= m_DiffuseAngle;
        }

		/// <summary>
		/// 角度の加算値を反映.
		/// </summary>
		/// <param name="light"></param>
		public void applyRotation(Light light, Quaternion quat)
		{
			// The extra rotation multiplies on the left, so it is applied on top of the preset
			// angle rather than being accumulated across calls.
			light.transform.localRotation	= quat * m_DiffuseAngle;
		}

		/// <summary>
		/// 読み込み.
		/// </summary>
		public void load(cBinaryReader reader)
        {
			// Starting from white keeps the ambient and diffuse alpha at 1, since only RGB bytes
			// follow.
			m_AmbientColor				= Color.white;
			m_DiffuseColor				= Color.white;
			m_AmbientColor.r			= (float)reader.getByte() / 255.0f;
			m_AmbientColor.g			= (float)reader.getByte() / 255.0f;
			m_AmbientColor.b			= (float)reader.getByte() / 255.0f;
			m_DiffuseColor.r			= (float)reader.getByte() / 255.0f;
			m_DiffuseColor.g			= (float)reader.getByte() / 255.0f;
			m_DiffuseColor.b			= (float)reader.getByte() / 255.0f;
			// Stored in hundredths: for example, 150 becomes 1.5.
			m_DiffuseIntensity			= (float)reader.getUShort() / 100.0f;
			// Signed tenths of a degree: for example, -450 becomes -45.0 degrees.
			float	angle_x				= (float)reader.getShort() / 10.0f;
			float	angle_y				= (float)reader.getShort() / 10.0f;
			float	angle_z				= (float)reader.getShort() / 10.0f;
			m_DiffuseAngle				= Quaternion.Euler(angle_x, angle_y, angle_z);
			// No alpha byte is read for the rim colour, so its alpha keeps its earlier value.
			m_RimColor.r				= (float)reader.getByte() / 255.0f;
			m_RimColor.g				= (float)reader.getByte() / 255.0f;
			m_RimColor.b				= (float)reader.getByte() / 255.0f;
			m_RimPower					= (float)reader.getUShort() / 100.0f;
			m_OutlineColor.r			= (float)reader.getByte() / 255.0f;
			m_OutlineColor.g			= (float)reader.getByte() / 255.0f;
			m_OutlineColor.b			= (float)reader.getByte() / 255.0f;
			m_OutlineColor.a			= (float)reader.getByte() / 255.0f;
			// Stored in ten-thousandths: for example, 25000 becomes 2.5. The record ends here, so
			// the next preset starts at the following byte.
			m_OutlinePower				= (float)reader.getUInt() / 10000.0f;
        }

    }
}
