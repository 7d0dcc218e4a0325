/*
 * Holds a serialized list of atlas entries and a material, and turns the entries into two views: a
 * list of named sizes and a nested Hashtable. Each entry carries a key, a flag, a frame rectangle,
 * a sprite rectangle, a source size and a separate size. Both views first sort the stored list in
 * place by key, so reading either property reorders m_AtlasTableList itself. Hashtable values pass
 * through getMag, which scales by one, so they match the stored integers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Samurai.UI;

namespace Samurai.UI {
	public class cSoNGUIAtlasTP : aSo {

		#region 데이터 구조 저장.
	    [Serializable]
		public class cAtlasTable {

			public bool dbd;
			
			public string key;
			
			public int frameX;
			public int frameY;
			public int frameW;
			public int frameH;
			
			public int spriteX;
			public int spriteY;
			public int spriteW;
			public int spriteH;
			
			public int sourceW;
			public int sourceH;
			
			public int sizeW;
			public int sizeH;
			
			public cAtlasTable() {
				dbd = true;
				key = string.Empty;
				
				frameX = 0;
				frameY = 0;
				frameW = 0;
				frameH = 0;
				
				spriteX = 0;
				spriteY = 0;
				spriteW = 0;
				spriteH = 0;
				
				sourceW = 0;
				sourceH = 0;
				
				sizeW = 0;
				sizeH = 0;
			}
			
			/// <summary>
			/// Copies every field but appends an underscore to the key, so copying "btn" gives
			/// "btn_"; the copy can then sit in the same list without colliding in hashtable, where
			/// frames.Add throws on a repeated key.
			/// </summary>
			public void Copy(cAtlasTable source) {
				dbd = source.dbd;
				
				frameH = source.frameH;
				frameW = source.frameW;
				
				frameX = source.frameX;
				frameY = source.frameY;
				
				spriteH = source.spriteH;
				spriteW = source.spriteW;
				
				spriteX = source.spriteX;
				spriteY = source.spriteY;
				
				sourceW = source.sourceW;
				sourceH = source.sourceH;
				
				sizeW = source.sizeW;
				sizeH = source.sizeH;
				
				key = source.key + "_";
			}
		}
		#endregion
		
		[SerializeField] private List<cAtlasTable> m_AtlasTableList = new List<cAtlasTable>(); 
	    public List<cAtlasTable> AtlasTableList {
			get { return m_AtlasTableList; }
			set { m_AtlasTableList = value; }
		}
		
		[SerializeField] private Material m_Material = null;
		public Material material {
			get { return m_Material; }
			set { m_Material = value; }
		}
		
		/// <summary>
		/// Scale applied to every number in hashtable; at (1,1) a frameX of 37 becomes 37f * 1,
		/// cast back to 37.
		/// </summary>
		public Vector2 getMag() {
			return Vector2.one;
		}
		
		public List<cMbNGUIAtlasHelper.cSize> sizetable {
			get {
				// Sorting here reorders the serialized list, not a copy, so the sizes come out in
				// key order.
				m_AtlasTableList.Sort((x, y) => x.key.CompareTo(y.key));

				var sizeList = new  List<cMbNGUIAtlasHelper.cSize>();

				foreach (var i in m_AtlasTableList) {
					sizeList.Add(new cMbNGUIAtlasHelper.cSize(i.key, i.sizeW, i.sizeH));
				}

				return sizeList;
			}
		}
		
		/// <summary>
		/// Builds {"frames": {key: {"frame": {x,y,w,h}, "spriteSourceSize": {x,y,w,h},
		/// "sourceSize": {w,h}, "dbd": flag}}}, with one inner table per entry.
		/// </summary>
		public Hashtable hashtable {
			get {
				m_AtlasTableList.Sort((x, y) => x.key.CompareTo(y.key));
				
				var result = new Hashtable();
				
				var frames = new Hashtable();
				result.Add("frames", frames);
				
				foreach (var i in m_AtlasTableList) {
					var frame = new Hashtable();
					frame.Add("x", (int)((float)i.frameX * getMag().x));
					frame.Add("y", (int)((float)i.frameY * getMag().y));
					frame.Add("w", (int)((float)i.frameW * getMag().x));
					frame.Add("h", (int)((float)i.frameH * getMag().y));
					
					var spriteSourceSize = new Hashtable();
					spriteSourceSize.Add("x", (int)((float)i.spriteX * getMag().x));
					spriteSourceSize.Add("y", (int)((float)i.spriteY * getMag().y));
					spriteSourceSize.Add("w", (int)((float)i.spriteW * getMag().x));
					spriteSourceSize.Add("h", (int)((float)i.spriteH * getMag().y));
					
					var sourceSize = new Hashtable();
					sourceSize.Add("w", (int)((float)i.sourceW * getMag().x));
					sourceSize.Add("h", (int)((float)i.sourceH * getMag().y));
					
					var data = new Hashtable();
					data.Add("frame", frame);
					data.Add("spriteSourceSize", spriteSourceSize);
					data.Add("sourceSize", sourceSize);
					data.Add("dbd", i.dbd);
					
					// Hashtable.Add throws if two entries share a key, so keys must be unique.
					frames.Add(i.key, data);
				}
				
				return result;
			}
		}
	}
}
