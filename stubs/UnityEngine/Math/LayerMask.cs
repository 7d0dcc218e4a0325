// Stand-in for Unity's engine: LayerMask, with Unity's built-in layers and the project's own (its TagManager settings).
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] s_LayerNames = new string[32];

		static LayerMask()
		{
			s_LayerNames[0] = "Default";
			s_LayerNames[1] = "TransparentFX";
			s_LayerNames[2] = "Ignore Raycast";
			s_LayerNames[4] = "Water";
			s_LayerNames[5] = "UI";
			s_LayerNames[8] = "UIEffect3D";
			s_LayerNames[9] = "UI_Over";
			s_LayerNames[10] = "Action3D";
			s_LayerNames[11] = "Generic";
			s_LayerNames[12] = "GenericUIEffect3D";
			s_LayerNames[13] = "Detail3D";
			s_LayerNames[14] = "UIEffect3D_Over";
			s_LayerNames[15] = "UI_Under";
			s_LayerNames[16] = "Action3D2nd";
			s_LayerNames[31] = "NoDisp";
		}

		/// <summary>
		/// Unlike Unity's LayerMask, there is no value property and no conversion back to int, so
		/// nothing outside can read this mask.
		/// </summary>
		private int m_Mask;

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= 32)
				return "";
			return s_LayerNames[layer] ?? "";
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			for (int i = 0; i < 32; i++)
				if (s_LayerNames[i] == layerName)
					return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null)
				throw new System.ArgumentNullException("layerNames");
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
