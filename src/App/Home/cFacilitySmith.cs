/*
 * Implements the blacksmith facility: cost and experience calculations for repairing,
 * strengthening and evolving weapons, plus coroutines that send those actions to the game server.
 * Cost and experience values come from formula strings in the weapon constants, whose named tokens
 * are replaced with numbers before cMath.EvaluateInteger evaluates them. Preview methods such as
 * GetMaterialsExp and calcWeaponLevelup work on copies made with the cWeapon copy constructor and
 * pass them through checkWeaponLevel, which changes the weapon it is given. Each server coroutine
 * clears m_Result first and sets it only on response code 0, so Result is read once the coroutine
 * completes. load fills the progress cost table that GetEvolutionCost reads.
 */
using System.Collections;
using System.Linq;

namespace Samurai.App.Home
{
	public class cFacilitySmith : cFacilityBase
	{
		private const int SELECT_MAX	= 10;
		private const int CalcExpRateMax = 4;
		private int m_MakeCount;
		private byte[] m_MakeMax;
		private int[] m_WeaponCalcExpRate;
		private int[] m_WeaponProgressCost;

		/// <summary>
		/// Outcome of the most recent server coroutine; false from its start until a response code
		/// of 0 arrives, and false after any other code.
		/// </summary>
		private bool m_Result;

		public	cFacilitySmith(): base( Common.eFacility.Smith )
		{
		}
		/// <summary>
		/// setDrillParam returns early when this is null or empty; GetDrillParam expects it to be
		/// set.
		/// </summary>
		public Network.cDrillParam[] DrillParams { get; set; }
		public bool Result { get { return m_Result; } }

		// 修理にかかる金額
		public int GetRepairCost( Common.cWeapon w )
		{
			Common.cConstantsWeapon cw = cGameManager.GetInstance().ParamManager.ConstantsWeapon;
			
			// とりあえずいつもの式
			string str = cw.RpairPriceEval;
			int price = w.Data.Price;
			int level = this.Level;
			// The formula's Price and SmithLevel tokens become the weapon's base price and this
			// facility's level; for example a formula such as Price*SmithLevel/10 with price 500
			// and level 3 evaluates to 150.
			str = str.Replace( "Price", price.ToString() );
			str = str.Replace( "SmithLevel", level.ToString() );
			int cost = cMath.EvaluateInteger( str );
			return cost;
		}
		// 複数の武器の修理の合計金額
		public int GetTotalRepairCost( System.Collections.Generic.List<Common.cWeapon> w )
		{
			int all_cost = 0;
			
			for( int i = 0; i < w.Count; ++i )
			{
				// Plain sum of the per-weapon costs; an empty list gives 0.
				all_cost += GetRepairCost( w[i] );
			}

			return all_cost;
		}
		// 武器の修理
		public IEnumerator repair( System.Collections.Generic.List<Common.cWeapon> wpn )
		{
			// 鍛冶屋処理実行中に別の行為をしないように変数を用意
			m_Result = false;

			// サーバーへのコマンド実行
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Waits for the repair request to finish before reading the server's response code.
			yield return cGameManager.StartCoroutine( server.repairWeapon( this, wpn ) );

			// 実行結果の取得
			if( server.ResponseCode == 0 )
			{
				m_Result = true;
			}
		}

		// 武器の強化にかかる金額
		public int GetStrengtheningCost( Common.cWeapon base_weapon, System.Collections.Generic.List<Common.cWeapon> materials, bool campaign )
		{
			// No materials means no cost, and the price formula is not evaluated.
			if( materials.Count <= 0 ) return 0;

			// 追加される経験値を取得
			int add_exp = GetStrengtheningExp( base_weapon, materials );

			// パラメータを取得
			Common.cConstantsWeapon cw = cGameManager.GetInstance().ParamManager.ConstantsWeapon;

			// 式を用意
			string str = cw.CompositePriceEval;
			// Only the experience gain feeds the price formula, so two material sets giving the
			// same experience cost the same.
			str = str.Replace( "AddExp", add_exp.ToString() );

			// 式を評価
			int cost = cMath.EvaluateInteger( str );

			// キャンペーン適用
			if( campaign )
			{
				Common.cCampaignData cam = cGameManager.GetInstance().ParamManager.ManagementData.getOpenCampaignData( Common.eCampaignType.No013 );
				if( cam != null )
				{
					// Integer percentage discount from the campaign's first parameter: cost 999
					// with a parameter of 20 loses 999*20/100 = 199, leaving 800, because the
					// fraction of the discount is dropped.
					cost -= ( cost * cam.getParam( 0 ) / 100 );
				}
			}
			
			return cost;
		}
		// 武器の強化にどれだけ経験値が入るか計算
		public int GetStrengtheningExp( Common.cWeapon baseWeapon, System.Collections.Generic.List<Common.cWeapon> materials )
		{
			// パラメータを取得
			Common.cConstantsWeapon cw = cGameManager.GetInstance().ParamManager.ConstantsWeapon;

			int add_exp = 0;	// 追加される経験値
			// Each material is evaluated on its own and the results summed, so the total grows
			// linearly with copies of the same material.
			foreach( Common.cWeapon material in materials )
			{
				// 素材の強化ポイントを取り出す
				int value = material.MixValue;
				int exp = material.Exp;

				// 式を用意
				int power_sum =  cw.CompositeExpBase;
				// PowerSum starts at the base value and gains one bonus per match with the base
				// weapon: same ID, same type, and same effect or element only when the base
				// weapon's value is nonzero; a material sharing type and element but not ID gets
				// base + type bonus + element bonus.
				power_sum += ( baseWeapon.ID	== material.ID ) ? cw.CompositeExpSame : 0;
				power_sum += ( baseWeapon.Type	== material.Type ) ? cw.CompositeExpType : 0;
				power_sum += ( baseWeapon.Effect != 0 && baseWeapon.Effect == material.Effect ) ? cw.CompositeExpEffect : 0;
				power_sum += ( baseWeapon.Element != 0 && baseWeapon.Element == material.Element ) ? cw.CompositeExpElement : 0;
				
				string str = cw.CompositeExpEval;
				// Tokens are replaced as plain substrings, CompositeParam first, then Exp, then
				// PowerSum.
				str = str.Replace( "CompositeParam", value.ToString() );
				str = str.Replace( "Exp", exp.ToString() );
				str = str.Replace( "PowerSum", power_sum.ToString() );
				
				// 式を評価
				add_exp += cMath.EvaluateInteger( str );
			}
			return add_exp;
		}
		// 強化する際にどれだけの素材が必要か計算
		public int GetMaterialsExp( Common.cWeapon baseWeapon, Common.cWeapon material, int value, System.Collections.Generic.List<Common.cWeapon> materials, out bool is_max )
		{
			// 素材を追加する
			System.Collections.Generic.List<Common.cWeapon> temp = Enumerable.Repeat( material, value ).ToList();
			temp.AddRange( materials );
			
			// 強化した際のレベルを計算
			Common.cWeapon after;
			// calcWeaponLevelup works on a copy, so baseWeapon keeps its Exp; the difference
			// returned already reflects the experience cap and the max-level reset done in
			// checkWeaponLevel.
			calcWeaponLevelup( baseWeapon, temp, out after, out is_max );

			// 経験値の差を返す
			return after.Exp - baseWeapon.Exp;
		}
		// 一番追加される経験値が大きくなるように1種類の素材の数を計算
		public int GetMaxMaterial( Common.cWeapon baseWeapon, Common.cWeapon material, System.Collections.Generic.List<Common.cWeapon> materials, int max )
		{
			bool is_max;

			// 現在の素材で追加される経験値を取得
			int value = GetStrengtheningExp( baseWeapon, materials );
			
			// 強化素材1個で追加される経験値を取得
			Common.cWeapon baseTemp = baseWeapon;
			// Experience from one copy of the candidate; since GetStrengtheningExp sums per
			// material, i extra copies add value_m * i.
			int value_m = GetStrengtheningExp( baseTemp, (new Common.cWeapon[] { material }).ToList() );

			// 現在の素材に何個足すのが最大かを取得
			for( int i = 0; i < max; ++i )
			{
				// A fresh copy each pass, because checkWeaponLevel changes the Exp and Level of
				// the weapon it receives.
				Common.cWeapon temp = new Common.cWeapon( baseWeapon );

				// Returns the smallest extra count that reaches max level: with value 100, value_m
				// 50 and max level reached once 250 experience is added, i = 0, 1, 2 fail and 3 is
				// returned; 0 comes back when the current materials alone already reach it.
				checkWeaponLevel( temp, value + ( value_m * i ), out is_max );
				if( is_max )
				{
					// MAXになった
					return i;
				}
			}

			// MAXなし
			return max;
		}
		// 武器の強化
		public IEnumerator Strengthening( Common.cWeapon baseWeapon, System.Collections.Generic.List<Common.cWeapon> materials, bool cam_saccess, bool cam_discount )
		{
			// 強化処理実行中に別の行為をしないように変数を用意
			m_Result = false;
			
			// サーバーへのコマンド実行
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Both campaign flags go to the server as given; GetStrengtheningCost computes its
			// discount locally.
			yield return cGameManager.StartCoroutine( server.compositeWeapon( this, baseWeapon, materials, cam_saccess, cam_discount ) );
			
			// 実行結果の取得
			if( server.ResponseCode == 0 )
			{
				m_Result = true;
			}
		}

		// 進化にかかる金額
		public int GetEvolutionCost( Common.cWeapon w )
		{
			// Indexed by rarity into the table read in load, so load must run first and Rare must
			// be below eRare.Max.
			int price = m_WeaponProgressCost[(int)w.Rare];
			return price;
		}
		// 進化必要素材取得
		public void GetEvolutionMaterials( Common.cWeapon w, Common.eWeaponProgressItem[] item )
		{
			// Always ProgressItemMax progress item slots; item must hold at least ProgressItemMax entries.
			for( int i = 0; i < Common.cWeaponData.ProgressItemMax; ++i )
			{
				item[i] = w.Data.getProgressItem( i );
			}
		}
		// 所持している進化素材が足りているかを判定
		public bool CheckEvolMaterials( Common.cWeapon w )
		{
			// Required item per slot; a zero entry marks an unused slot.
			Common.eWeaponProgressItem[] wpitem = new Common.eWeaponProgressItem[Common.cWeaponData.ProgressItemMax];
			GetEvolutionMaterials( w, wpitem );
			
			// アイテムリストを取得
			System.Collections.Generic.List<Common.cItem> ss_item = new System.Collections.Generic.List<Common.cItem>();
			
			// 所持している進化素材を数える
			Common.cItem find;
			for( int i = 0; i < Common.cWeaponData.ProgressItemMax; i++ )
			{
				// 必要数を１レコードで記載しているので数え上げる
				if( wpitem[i] == 0 ) continue;
				// Repeated items are tallied: a slot naming an item already in ss_item bumps that
				// entry's Count instead of adding another entry.
				find = ss_item.Find( delegate( Common.cItem x )
				{
					return( ( x.Category == Common.eItemCategory.WeaponProgress && x.ID == (int)wpitem[i] ) );
				});
				if( find == null )
				{
					ss_item.Add( new Common.cItem( Common.eItemCategory.WeaponProgress, (uint)wpitem[i] ) );
				}
				else
				{
					find.Count += 1;
				}
			}
			Common.cItemList player_item_list = cGameManager.GetInstance().ParamManager.Player.ItemList;
			for( int i = 0; i < ss_item.Count; ++i )
			{
				// Fails on the first required item the player lacks or holds too few of; when no
				// slot names an item the method returns true.
				Common.cItem player_item = player_item_list.find( Common.eItemCategory.WeaponProgress, ss_item[i].ID );
				if( player_item == null )
				{
					// 持ってない
					return false;
				}
				if( player_item.Count < ss_item[i].Count )
				{
					// 足りない
					return false;
				}
			}
			
			return true;
		}
		// 所持している進化素材が足りているかを判定（壊し方判定）
		public void CheckEvolutionMaterials( Common.cWeapon w, bool[] enough )
		{
			Common.eWeaponProgressItem[] wpitem = new Common.eWeaponProgressItem[Common.cWeaponData.ProgressItemMax];
			// Same slot collection and tally as CheckEvolMaterials, but each slot gets its own
			// result instead of one overall answer.
			GetEvolutionMaterials( w, wpitem );

			// アイテムリストを取得
			System.Collections.Generic.List<Common.cItem> ss_item = new System.Collections.Generic.List<Common.cItem>();
			
			// 所持している進化素材を数える
			Common.cItem find;
			for( int i = 0; i < Common.cWeaponData.ProgressItemMax; i++ )
			{
				// 必要数を１レコードで記載しているので数え上げる
				if( wpitem[i] == 0 ) continue;
				find = ss_item.Find( delegate( Common.cItem x )
				{
					return( ( x.Category == Common.eItemCategory.WeaponProgress && x.ID == (int)wpitem[i] ) );
				});
				if( find == null )
				{
					ss_item.Add( new Common.cItem( Common.eItemCategory.WeaponProgress, (uint)wpitem[i] ) );
				}
				else
				{
					find.Count += 1;
				}
			}
			Common.cItemList player_item_list = cGameManager.GetInstance().ParamManager.Player.ItemList;
			for( int i = 0; i < ss_item.Count; ++i )
			{
				Common.cItem player_item = player_item_list.find( Common.eItemCategory.WeaponProgress, ss_item[i].ID );
				int count;
				if( player_item == null )
				{
					count = 0;
				}
				else
				{
					count = player_item.Count;
				}
				// Each entry's Count now holds owned minus required, negative when the player is
				// short.
				int temp = count - ss_item[i].Count;
				ss_item[i].Count = temp;
			}
			
			// Walks slots from index 5 down to 0; adding 1 after each checked slot hands one
			// required unit back, so owned units cover the lowest-index slots: needing 3 of an
			// item and owning 1 gives -2, and its slots from high to low are marked false, false,
			// true.
			for( int i = 5; i >= 0; --i )
			{
				if( wpitem[i] == 0 )
				{
					enough[i] = true;
				}
				else
				{
					find = ss_item.Find( delegate( Common.cItem x )
					{
						return( ( x.Category == Common.eItemCategory.WeaponProgress && x.ID == (int)wpitem[i] ) );
					});
					if(find.Count < 0)
					{
						enough[i] = false;
					}
					else
					{
						enough[i] = true;
					}
					find.Count += 1;
				}
			}
		}
		// 進化
		public IEnumerator Evolution( Common.cWeapon baseWeapon )
		{
			// 処理実行中に別の行為をしないように変数を用意
			m_Result = false;

			// サーバーへのコマンド実行
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Same pattern as repair: Result is true only when the evolution request returns code
			// 0.
			yield return cGameManager.StartCoroutine( server.progressWeapon( this, baseWeapon ) );

			// 実行結果の取得
			if( server.ResponseCode == 0 )
			{
				m_Result = true;
			}
		}

		// 穴開けの実行
		public IEnumerator Drilling( uint id )
		{
			// 処理実行中に別の行為をしないように変数を用意
			m_Result = false;
			
			// サーバーへのコマンド実行
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// Same pattern as repair, for the hole with the given id.
			yield return cGameManager.StartCoroutine( server.drillWeapon( this, id ) );
			
			// 実行結果の取得
			if( server.ResponseCode == 0 )
			{
				m_Result = true;
			}
		}
	
		public override void load( cBinaryReader reader )
		{
			// The read order is fixed by the binary data: amount table, 20 make-max bytes,
			// CalcExpRateMax exp-rate ints, then eRare.Max progress-cost ints.
			loadAmountTable( reader );
			
			m_MakeMax = new byte[20];
			for( int i = 0; i < 20; i++ )
			{
				m_MakeMax[i] = reader.getByte();
			}
			
			m_WeaponCalcExpRate = new int[CalcExpRateMax];
			for(int i = 0 ; i < CalcExpRateMax ; ++i)
			{
				m_WeaponCalcExpRate[i]	= reader.getInt();
			}

			m_WeaponProgressCost = new int[(int)Common.eRare.Max];
			for( int i = 0; i < (int)Common.eRare.Max; i++ )
			{
				m_WeaponProgressCost[i]	= reader.getInt();
			}
		}
		
		/// <summary>
		/// <para>武器のレベルの確認（経験値増加時、レベルを更新する）</para>
		/// </summary>
		/// <param name="weapon">武器</param>
		/// <param name="exp">追加する経験値</param>
		public bool checkWeaponLevel( Common.cWeapon weapon, int exp, out bool is_max )
		{
			// 経験値テーブル
			cExpTable exp_table = cGameManager.GetInstance().ParamManager.ExpTable;

			// Changes weapon in place: adds exp, caps the total at WeaponExpMax, then raises Level
			// while the total meets the current level's threshold; an already max-level weapon is
			// left as it is.
			bool is_level_up = false;

			// レベルマックスなら経験値が増加しないため、チェックここから
			if( !weapon.CheckLevelMax() )
			{
				// 武器単品の経験値
				// 既にある経験値 + 新たに得た経験値 = 経験値
				exp += weapon.Exp;
				
				//MAX越えチェック
				if(exp > exp_table.WeaponExpMax)
				{
					exp = exp_table.WeaponExpMax;
				}
				// Exp is cumulative and compared with per-level thresholds: if level 2's threshold
				// is 300 and level 3's is 600, a total of 650 takes a level 2 weapon to at least
				// level 4 unless max level stops it.
				weapon.Exp = exp;
				
				// レベルアップチェック
				while( exp >= exp_table.getWeaponExpCurrentMax( weapon.Level ) )
				{
					// マックスレベル
					if( weapon.CheckLevelMax() )
					{
						break;
					}
					
					// レベルアップ
					weapon.Level++;
					is_level_up = true;
				}

				// 経験値の初期化ここから
				if( weapon.CheckLevelMax() )
				{
					// レベルマックス時に、レベルに対応したEXP値を進呈して未経験状態にする（-> 経験値のEXPBARを初期化）
					weapon.Exp = exp_table.getWeaponExpFromLevel( weapon.Level, weapon.Rare );
				}
			}

			// MAXフラグ
			is_max = weapon.CheckLevelMax();

			// True if at least one level was gained; is_max reports max level whether or not it
			// changed here.
			return is_level_up;
		}
		
		/// <summary>
		/// <para>強化により経験値を追加した値とレベルアップ状態の判定を行う</para>
		/// </summary>
		/// <param name="myWeapon">強化対象の武器</param>
		/// <param name="feedWeaponList">強化素材の武器</param>
		public void calcWeaponLevelup( Common.cWeapon myWeapon, System.Collections.Generic.List<Common.cWeapon> feedWeaponList, out Common.cWeapon afterData, out bool is_max )
		{
			// 計算された後に情報が入る
			// 最初は今のものを複製
			afterData = new Common.cWeapon( myWeapon );

			// 追加される経験値を計算
			int exp = GetStrengtheningExp( myWeapon, feedWeaponList );

			// The level-up result is discarded; callers read afterData and is_max.
			if( checkWeaponLevel( afterData, exp, out is_max ) )
			{
			}
		}
		
		/// <summary>
		/// <para>進化後の武器情報を取得</para>
		/// </summary>
		/// <param name="baseWeapon">元となる武器</param>
		/// <param name="afterWeapon">進化後の武器</param>
		public void calcWeaponEvoltion( Common.cWeapon baseWeapon, out Common.cWeapon afterWeapon )
		{
			Common.eWeapon newWeaponID = baseWeapon.Data.ProgressWeapon;
			// Built from the base weapon's ProgressWeapon ID, then given the base's LevelMax and
			// its effect and effect ratio.
			afterWeapon = new Common.cWeapon( newWeaponID, 0 );
			
			// 最大レベルは同一
			afterWeapon.Level = baseWeapon.LevelMax;
			
			// エフェクト・増加率は元の武器を引き継ぐ
			afterWeapon.setEffect( baseWeapon.BaseEffect, baseWeapon.EffectRatio );
		}
		
		/// <summary>
		/// <para>今の武器レベルの経験値増加中の経験値表示を取得</para>
		/// </summary>
		/// <param name="weapon">武器情報</param>
		/// <param name="now">現在の経験値</param>
		/// <param name="max">レベルアップまでの経験値</param>
		public void getNowlevelExp( Common.cWeapon weapon, out int now, out int max )
		{
			cExpTable exp_table = cGameManager.GetInstance().ParamManager.ExpTable;
			if( weapon.CheckLevelMax() )
			{
				now = max = 0;
				return;
			}
			
			// Progress within the current level: with thresholds 300 for the previous level and
			// 600 for this one and Exp 450, max is 300 and now is 150; a max-level weapon gets 0
			// and 0.
			max = exp_table.getWeaponExpCurrentMax( weapon.Level ) - exp_table.getWeaponExpCurrentMax( weapon.Level - 1 );
			now = weapon.Exp - exp_table.getWeaponExpCurrentMax( weapon.Level - 1 );
		}

		public IEnumerator updateDrillParam()
		{
			// サーバーへのコマンド実行
			Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.updateDrillParam( this ) );
		}

		public void setDrillParam( Network.cDrillParam param )
		{
			// Replaces only the first entry whose ID matches; a param with an ID not in the array
			// is ignored.
			if (this.DrillParams == null || this.DrillParams.Length <= 0) return;

			for (int i = 0; i < this.DrillParams.Length; i++)
			{
				if (this.DrillParams[i].ID != param.ID) continue;
				this.DrillParams[i] = param;
				break;
			}
		}

		// 穴あけプレゼント所持フラグ
		private bool m_IsPresentBox;
		public bool IsPresentBox
		{
			get { return m_IsPresentBox; }
			set { m_IsPresentBox = value; }
		}

		public Network.cDrillParam GetDrillParam(uint id)
		{
			// Returns the default value when no entry has this ID.
			return this.DrillParams.FirstOrDefault(x => x.ID == id);
		}
	}
}
