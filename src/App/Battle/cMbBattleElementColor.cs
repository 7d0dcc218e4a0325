/*
 * Three colour banks per element, editable in the Inspector and looked up by GetColor. Index 0
 * selects the first bank, 1 the second, and any other value the third.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbBattleElementColor : aMb
	{
		/// <summary>
		/// Serialized, so values saved on the component replace these initialisers. The three banks
		/// start out identical.
		/// </summary>
		[SerializeField] private Color m_None = new Color(0.5f, 0.5f, 0.5f);
		[SerializeField] private Color m_Fire = new Color(0.564f, 0.000f, 0.000f);
		[SerializeField] private Color m_Water = new Color(0.000f, 0.066f, 0.572f);
		[SerializeField] private Color m_Thunder = new Color(0.933f, 0.807f, 0.000f);
		[SerializeField] private Color m_Wind = new Color(0.000f, 0.501f, 0.113f);
		[SerializeField] private Color m_Light = new Color(0.952f, 0.952f, 0.952f);
		[SerializeField] private Color m_Dark = new Color(0.345f, 0.000f, 0.564f);
		/// <summary>
		/// Fallback for any element that has no case of its own in GetColor.
		/// </summary>
		[SerializeField] private Color m_Almighty = new Color(1.000f, 1.000f, 1.000f);

		[SerializeField] private Color m_None2 = new Color(0.5f, 0.5f, 0.5f);
		[SerializeField] private Color m_Fire2 = new Color(0.564f, 0.000f, 0.000f);
		[SerializeField] private Color m_Water2 = new Color(0.000f, 0.066f, 0.572f);
		[SerializeField] private Color m_Thunder2 = new Color(0.933f, 0.807f, 0.000f);
		[SerializeField] private Color m_Wind2 = new Color(0.000f, 0.501f, 0.113f);
		[SerializeField] private Color m_Light2 = new Color(0.952f, 0.952f, 0.952f);
		[SerializeField] private Color m_Dark2 = new Color(0.345f, 0.000f, 0.564f);
		[SerializeField] private Color m_Almighty2 = new Color(1.000f, 1.000f, 1.000f);

		[SerializeField] private Color m_None3 = new Color(0.5f, 0.5f, 0.5f);
		[SerializeField] private Color m_Fire3 = new Color(0.564f, 0.000f, 0.000f);
		[SerializeField] private Color m_Water3 = new Color(0.000f, 0.066f, 0.572f);
		[SerializeField] private Color m_Thunder3 = new Color(0.933f, 0.807f, 0.000f);
		[SerializeField] private Color m_Wind3 = new Color(0.000f, 0.501f, 0.113f);
		[SerializeField] private Color m_Light3 = new Color(0.952f, 0.952f, 0.952f);
		[SerializeField] private Color m_Dark3 = new Color(0.345f, 0.000f, 0.564f);
		[SerializeField] private Color m_Almighty3 = new Color(1.000f, 1.000f, 1.000f);

		/// <summary>
		/// GetColor(Fire, 1) returns m_Fire2. GetColor(Water, 7) or GetColor(Water, -1) returns
		/// m_Water3. Any element outside the seven named cases, Almighty included, falls to the
		/// default and gets that bank's Almighty colour.
		/// </summary>
		public Color GetColor(Samurai.App.Common.eElement e, int index = 0)
		{
			if (index == 0)
			{
				switch (e)
				{
				case Common.eElement.None: return m_None;
				case Common.eElement.Fire: return m_Fire;
				case Common.eElement.Water: return m_Water;
				case Common.eElement.Thunder: return m_Thunder;
				case Common.eElement.Wind: return m_Wind;
				case Common.eElement.Light: return m_Light;
				case Common.eElement.Dark: return m_Dark;
				default: return m_Almighty;
				}
			}
			else if (1 == index)
			{
				switch (e)
				{
				case Common.eElement.None: return m_None2;
				case Common.eElement.Fire: return m_Fire2;
				case Common.eElement.Water: return m_Water2;
				case Common.eElement.Thunder: return m_Thunder2;
				case Common.eElement.Wind: return m_Wind2;
				case Common.eElement.Light: return m_Light2;
				case Common.eElement.Dark: return m_Dark2;
				default: return m_Almighty2;
				}
			}

			// Reached for every index other than 0 and 1.
			switch (e)
			{
			case Common.eElement.None: return m_None3;
			case Common.eElement.Fire: return m_Fire3;
			case Common.eElement.Water: return m_Water3;
			case Common.eElement.Thunder: return m_Thunder3;
			case Common.eElement.Wind: return m_Wind3;
			case Common.eElement.Light: return m_Light3;
			case Common.eElement.Dark: return m_Dark3;
			default: return m_Almighty3;
			}
		}

		};
}
