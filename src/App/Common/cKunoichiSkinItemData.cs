/*
 * Describes one kunoichi skin item. load fills its fields from a binary row and looks up its name
 * and flavor text by a three-digit id. The path properties build asset bundle names from the id.
 * The detail-view atlas is loaded as a coroutine, shared, and tracked by two counters: the atlas
 * asset's own reference count and m_DetailAtlasRefer. Each loadDetailAtlas or
 * AddReferenceDetailAtlas should be matched by one releaseDetailAtlas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common {
	/// <summary>
	/// くのいちスキンアイテムデータ
	/// </summary>
	public class cKunoichiSkinItemData : iItemData, iKunoichiSkin {
		/// <summary>
		/// Also returned as IDMaxThumb.
		/// </summary>
		public static int Count = 100;

		public cKunoichiSkinItemData() : base( "KunoichiSkin" ) {
		}

		protected override string IDtoString	{	get { return ID.ToString();				}	}
		/// <summary>
		/// Id 7 gives "No007".
		/// </summary>
		protected override string AssetBundleName	{	get { return string.Format( "No{0:000}", (int)ID );	}	}
		/// <summary>
		/// Thumbnails are grouped per hundred ids through integer division. Id 257 gives
		/// 257/100*100 = 200, so the name is "No200".
		/// </summary>
		protected override string ThumbAssetBundleName	{	get { return string.Format( "No{0:000}", (int)ID / ThumbFrac * ThumbFrac );	}	}
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return ( int)ID; } }
		public override int category { get { return (int)eItemCategory.KunoichiSkin; } }
		public override int IDMaxThumb	{	get { return Count;		}	}
		public eKunoichiSkinItem	ID { get; private set; }
		public eKunoichi		Kunoichi { get; private set; }
		public string			Name { get; private set; }
		public string			Flavor { get; private set; }
		public int				Price { get; private set; }	// 価格(0は非売)
		public override ushort		SortNo { get { return m_SortNo; } }

		private string			m_ActorPath;
		private string			m_Actor2DPath;
		private string			m_Actor2DPursuitPath;
		private ushort			m_SortNo;
		public string ActorPath			{ get { return cSkinData.CombineActor( m_ActorPath ); } }
		public string Actor2DPath		{ get { return cSkinData.CombineActor2D( m_Actor2DPath ); } }
		public string Actor2DPursuitPath { get { return cSkinData.CombineActor2D( m_Actor2DPursuitPath ); } }


		public uint				Priority { get; private set; }	// 優先度

																// ここは詳細UI用アトラスなので明示用Getterは使わず個別アクセス
		private cUIAtlas			m_DetailAtlasAsset;		// アトラスのアセットデータ
		private int					m_DetailAtlasRefer;		// アトラスの参照カウンタ

		/// <summary> 
		/// 【件数】合計12件  
		/// 
		///  No  項目名        型 
		///	#1  ID            数値
		///	#2  名称          文字列
		///	#3  説明文        文字列
		///	#4  くのいち      数値
		///	#5  価格          数値
		///	#6  優先度        数値
		///	#7  表示順        数値
		///	#8  アクターパス  文字列
		///	#9  アトラスパス	文字列
		///	#10  PCアトラスパス	文字列
		/// #11  強制開放フラグ  数値
		/// #12  潜入専用フラグ  数値
		/// </summary> 
		public void load( eKunoichiSkinItem id, cBinaryReader reader )
		{
			ID					= id;													// SQL末尾#1
			Name				= Text.Get( string.Format( "CommonKunoichiSkinItemName{0:000}",( int)ID ) );	// SQL末尾#2
			Flavor				= Text.Get( string.Format( "CommonKunoichiSkinItemFlavor{0:000}", (int)ID ) );	// SQL末尾#3
			Kunoichi			= (eKunoichi)	reader.getByte();						// SQL末尾#4
			Price				= (int)			reader.getUInt();						// SQL末尾#5
			m_SortNo			= 				reader.getUShort();						// SQL末尾#7
			m_ActorPath			= 				reader.getString();						// SQL末尾#8
			m_Actor2DPath		= 				reader.getString();						// SQL末尾#9
			m_Actor2DPursuitPath = 				reader.getString();						// SQL末尾#10
			// Priority is column #6 but is read last, because reads follow the order of the
			// stream, not the column numbers.
			Priority			= reader.getUInt();						// SQL末尾#6
		}

		public override string GetAtlasPath()
		{
			return Actor2DPath;
		}
		/// <summary> アトラスのパスを取得 </summary>
		public string GetDetailAtlasPath()
		{
			// The path repeats the bundle name as a folder and ends with the enum name from
			// IDtoString.
			return "Actor2D/" + m_baseName + "Detail/" + AssetBundleName + "/" + IDtoString;
		}

		/// <summary> アトラスのロード </summary>
		public System.Collections.IEnumerator loadDetailAtlas( bool DLCDownloadMode = false )
		{
			// The counter goes up on every call, whether this call loads the atlas or reuses one
			// that is already loaded.
			m_DetailAtlasRefer ++;
			// すでに他の人がロードしていたらロードしない
			if( m_DetailAtlasAsset == null )
			{
				cResourceManager rm = cGameManager.GetInstance().ResourceManager;
				// ロード
				cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync( GetDetailAtlasPath(), DLCDownloadMode );
				while( sync.IsLoading ) yield return null;
				// 格納
				m_DetailAtlasAsset = sync.UIAtlas;
				// Only the loader is released here. The atlas it produced is kept and counted
				// through its own references.
				sync.Release();
			}
			else
			{
				// When the atlas is already loaded, its reference count goes up and nothing is
				// loaded again.
				m_DetailAtlasAsset.AddReference();
			}
		}
		/// <summary> アトラスの解放 </summary>
		public void releaseDetailAtlas()
		{
			if( m_DetailAtlasAsset != null )
			{
				// Release returns how many references remain. At zero, the asset and the counter
				// are both cleared.
				int rest = m_DetailAtlasAsset.Release();
				if( rest == 0 )
				{
					m_DetailAtlasAsset = null;
					m_DetailAtlasRefer = 0;
				}
			}

			// 最後まで解放されていない場合も総カウントのおかげで二度と参照できることはない
			// でもInstantiateを行っていた場合は残存している場合もあるので強制的に切っておく
			if( m_DetailAtlasRefer > 0 )
			{
				m_DetailAtlasRefer --;
				// Example: the counter is 1 but the asset still reports one reference left after
				// Release. The counter drops to 0 here, and the atlas is dropped anyway.
				if( m_DetailAtlasRefer == 0 )
				{
					m_DetailAtlasAsset = null;
				}
			}
		}
		/// <summary> アトラスアセットの取得(これを操作して直接の参照に変わると解放タイミングを計れない) </summary>
		public UIAtlas getDetailAtlas()
		{
			// Returns null until loadDetailAtlas has finished, and again once the atlas has been
			// dropped.
			return m_DetailAtlasAsset != null?( m_DetailAtlasAsset.UIAtlas ):( null );
		}
		
		/// <summary> アトラスの矩形情報を取得 </summary>
		public Vector2 getDetailAtlasSize( string key )
		{
			return m_DetailAtlasAsset != null?( m_DetailAtlasAsset.GetSize( key ) ):( Vector2.zero );
		}
		
		/// <summary> アトラスの参照をするとカウントを加算 </summary>
		/// <remark> 戦闘用に一括参照するとき。そしてまとめて解放するときなど </remark>
		public void AddReferenceDetailAtlas()
		{
			// Does nothing while no atlas is loaded, so it cannot be used to reserve a reference
			// ahead of a load.
			if( m_DetailAtlasAsset != null )
			{
				m_DetailAtlasAsset.AddReference();
				m_DetailAtlasRefer ++;
			}
		}
	}
}
