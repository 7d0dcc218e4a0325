
/*
 * Holds the constants for samurai growth, read from binary master data: four formula strings, five
 * float bonus pairs, five int bonus pairs, a rarity-indexed experience table, a fifteen-entry
 * material table and six length-prefixed cost arrays. Each bonus pair is a cBonus with a same
 * value and a differ value, and every bonus getter takes a bool to choose between them. load reads
 * everything in a fixed order. It also assigns two static fields on cSamuraiQuestData, so loading
 * this block changes state outside this object. The array getters index directly with no bounds
 * checks, and the arrays created in load are null until it runs.
 */
namespace Samurai.App.Common {
	/// <summary>
	/// 武将成長システムで使用する定数のアクセサ
	/// </summary>
	public class cConstantsSamuraiLevelupData {
		/// <summary>
		/// Pair of values picked by a bool. The constructor takes the same value first and the
		/// differ value second. load builds each pair from two reader calls written as arguments,
		/// and C# evaluates arguments left to right, so the first value in the data becomes the
		/// same value.
		/// </summary>
		public class cBonus<T> {
			private T m_Same;
            private T m_Differ;
			public cBonus(T _same, T _differ) {
				m_Same = _same; m_Differ = _differ;
			}
			
			public T get(bool same) {
				// true picks the same value; false picks the differ value.
				return (same ? m_Same : m_Differ);
			}
		}

        // </summary>
        // レベルアップ経験値計算式
        // </summary>      
        private string m_ExpExpression;

        // </summary>
        // 技成長速度計算式
        // </summary>    
        private string m_CommandExpExpression;

        // </summary>
        // レベルアップ、技レベルアップコスト計算式
        // </summary>
        private string m_CostExpression1;

        // </summary>
        // レベルアップ、技レベルアップ最大コスト計算式
        // </summary>
        private string m_CostExpression2;

        // </summary>
        // 属性補正
        // </summary>
        private cBonus<float> m_ElementBonus;
        
        ///<summary>
        /// 武器補正
        ///</summary>
        private cBonus<float> m_WeaponBonus;

        ///<summary>
        /// 技IDボーナス
        ///</summary>
        private cBonus<float> m_CommandIDBonus;

        ///<summary>
        /// 技属性補正
        ///</summary>
        private cBonus<float> m_CommandElementBonus;

        ///<summary>
        /// 技タイプ補正
        ///</summary>
        private cBonus<float> m_CommandTypeBonus;

        ///<summary>
        /// コストタイプ１補正
        ///</summary>
        private cBonus<int> m_CommandLevelupFeedBonusType1;
        
        ///<summary>
        /// コストタイプ２補正
        ///</summary>
        private cBonus<int> m_CommandLevelupFeedBonusType2;

        ///<summary>
        /// コストタイプ３補正
        ///</summary>
        private cBonus<int> m_CommandLevelupFeedBonusType3;

        ///<summary>
        /// コストタイプ４補正
        ///</summary>
        private cBonus<int> m_CommandLevelupFeedBonusType4;

        ///<summary>
        /// コストタイプ５補正
        ///</summary>
        private cBonus<int> m_CommandLevelupFeedBonusType5;

        ///<summary>
        /// クノイチレベル系スケール補正
        ///</summary>
        private int[] m_CommandExpRarityBonus = new int[ (int)eRare.Max ];
        ///<summary>
        /// クノイチレベル補正
        ///</summary>
        public int RankUpBonusKunoichi {
			// This and the three properties below can be set only inside this class, and load
			// fills them from single bytes, so each lies in 0..255.
			get; private set;
		}
        ///<summary>
        /// クノイチスキル補正
        ///</summary>
		public int RankUpBonusSkill {
			get; private set;
		}
        
        ///<summary>
        /// ３レア以上覚醒ボーナスCP
        ///</summary>
        public int GradeUp3BonusCp {
			get; private set;
		}
        
        ///<summary>
        /// ７レア以上覚醒ボーナスCP
        ///</summary>
        public int GradeUp7BonusCp {
			get; private set;
		}

        ///<summary>
        /// 装備合成コスト
        ///</summary>
        private int[] m_EquipCompCost;
        
        ///<summary>
        /// パーツボーナスパラメータ
        ///</summary>
        private int[] m_PartsBonus;
        
        ///<summary>
        /// レアリティ変換コスト
        ///</summary>
        private int[] m_RarityUpCost;

        ///<summary>
        /// 合成数補正値１
        ///</summary>
        private int[] m_CompositeCost1;
        
        ///<summary>
        /// 合成数補正値２
        ///</summary>
        private int[] m_CompositeCost2;
       
        ///<summary>
        ///合成数補正値３
        ///</summary>
        private int[] m_CompositeCost3;

        ///<summary>
        /// 技合成経験値タイプ補正
        ///</summary>
        private int[] m_CommandUpMaterialExp;
        
        
        ///<summary>
        /// コンストラクタ
        ///</summary>
        public cConstantsSamuraiLevelupData() {
        }
        
        ///<summary>
        /// レベルアップ経験値計算式
        ///</summary>
        public string ExpExpression {
            get {
                return m_ExpExpression;
            }
        }
        
        ///<summary>
        /// 技成長速度計算式
        ///</summary>
        public string CommandExpExpression {
            get {
                return m_CommandExpExpression;
            }
        }
        
        ///<summary>
        /// レベルアップ、技レベルアップコスト計算式
        ///</summary>
        public string CostExpression1 {
            get {
                return m_CostExpression1;
            }
        }
        
        ///<summary>
        /// レベルアップ、技レベルアップ最大コスト計算式
        ///</summary>
        public string CostExpression2 {
            get {
                return m_CostExpression2;
            }
        }
        
        ///<summary>
        /// 属性補正
        ///</summary>
        public float getElementBonus(bool same) {
            return m_ElementBonus.get(same);
        }

        ///<summary>
        /// 武器補正
        ///</summary>
        public float getWeaponBonus(bool same) {
            return m_WeaponBonus.get(same);
        }

        ///<summary>
        /// 技IDボーナス
        ///</summary>
        public float getCommandIDBonus(bool same) {
            return m_CommandIDBonus.get(same);
        }
        
        ///<summary>
        /// 技属性補正
        ///</summary>
        public float getCommandElementBonus(bool same) {
            return m_CommandElementBonus.get(same);
        }

        ///<summary>
        /// 技タイプ補正
        ///</summary>
        public float getCommandTypeBonus(bool same) {
            return m_CommandTypeBonus.get(same);
        }
        
        ///<summary>
        /// コストタイプ１補正
        ///</summary>
        public int getCommandLevelupFeedBonusType1(bool same) {
            return m_CommandLevelupFeedBonusType1.get(same);
        }
        
        ///<summary>
        /// コストタイプ２補正
        ///</summary>
        public int getCommandLevelupFeedBonusType2(bool same) {
            return m_CommandLevelupFeedBonusType2.get(same);
        }
        
        ///<summary>
        /// コストタイプ３補正
        ///</summary>
        public int getCommandLevelupFeedBonusType3(bool same) {
            return m_CommandLevelupFeedBonusType3.get(same);
        }
        
        ///<summary>
        /// コストタイプ４補正
        ///</summary>
        public int getCommandLevelupFeedBonusType4(bool same) {
            return m_CommandLevelupFeedBonusType4.get(same);
        }
        
        ///<summary>
        /// コストタイプ５補正
        ///</summary>
        public int getCommandLevelupFeedBonusType5(bool same) {
            return m_CommandLevelupFeedBonusType5.get(same);
        }

        ///<summary>
        /// クノイチレベル系スケール補正
        ///</summary>
        public int[] CommandExpRarityBonus {
            get {
                // Returns the internal array, so writes by a caller change the loaded data.
                return m_CommandExpRarityBonus;
            }
        }

        ///<summary>
        /// 装備合成コスト
        ///</summary>
        public int getEquipCompCost(int count) {
            // count is used directly as the array index; a value outside the loaded length throws.
            return m_EquipCompCost[ count ];
        }
        
        ///<summary>
        /// パーツボーナスパラメータ
        ///</summary>
        public int getPartsBonus(eRare rare) {
            // The rarity's integer value is the index, so the loaded length must cover every
            // rarity passed in.
            return m_PartsBonus[(int)rare];
        }
        
        ///<summary>
        /// レアリティ変換コスト
        ///</summary>
        public int getRarityUpCost(eRare rare) {
            return m_RarityUpCost[(int)rare];
        }

        ///<summary>
        /// 合成数補正値
        ///</summary>
        public int getCompositeCost(eRare rare, eFeedType feed) {
            // Level uses table 1 and PramUp uses table 3; every other feed type, including
            // unlisted ones, falls back to table 2.
            switch ( feed ) {
            case eFeedType.Level:
                    return m_CompositeCost1[(int)rare];
                case eFeedType.PramUp:
                    return m_CompositeCost3[ (int)rare ];
                default:
                    return m_CompositeCost2[(int)rare];
            }
        }
        
        ///<summary>
        /// 技合成経験値タイプ補正
        ///</summary>
        public int getCommandUpMaterialExp(eCommandUpMaterial mat, eFeedType feed) {
            // The fifteen-entry table is grouped by material in blocks of three: Special 0-2,
            // Phisical 3-5, Magical 6-8, Cure 9-11, Support 12-14. A feed type outside the
            // material's block, or any other material, returns 0. For example, Magical with
            // MagicalCommandLevelupType2 reads index 7, while Magical with
            // PhysicalCommandLevelupType2 returns 0.
            if ( mat == eCommandUpMaterial.Special ) {
                switch ( feed ) {
                    case eFeedType.SpecialCommandLevelupType1: return m_CommandUpMaterialExp[0];
                    case eFeedType.SpecialCommandLevelupType2: return m_CommandUpMaterialExp[1];
                    case eFeedType.SpecialCommandLevelupType3: return m_CommandUpMaterialExp[2];
                }
            } else if ( mat == eCommandUpMaterial.Phisical ) {
                switch ( feed ) {
                    case eFeedType.PhysicalCommandLevelupType1: return m_CommandUpMaterialExp[3];
                    case eFeedType.PhysicalCommandLevelupType2: return m_CommandUpMaterialExp[4];
                    case eFeedType.PhysicalCommandLevelupType3: return m_CommandUpMaterialExp[5];
                }
            } else if ( mat == eCommandUpMaterial.Magical ) {
                switch ( feed ) {
                    case eFeedType.MagicalCommandLevelupType1: return m_CommandUpMaterialExp[6];
                    case eFeedType.MagicalCommandLevelupType2: return m_CommandUpMaterialExp[7];
                    case eFeedType.MagicalCommandLevelupType3: return m_CommandUpMaterialExp[8];
                }
            } else if ( mat == eCommandUpMaterial.Cure ) {
                switch ( feed ) {
                    case eFeedType.CureCommandLevelupType1: return m_CommandUpMaterialExp[9];
                    case eFeedType.CureCommandLevelupType2: return m_CommandUpMaterialExp[10];
                    case eFeedType.CureCommandLevelupType3: return m_CommandUpMaterialExp[11];
                }
            } else if ( mat == eCommandUpMaterial.Support ) {
                switch ( feed ) {
                    case eFeedType.SupportCommandLevelupType1: return m_CommandUpMaterialExp[12];
                    case eFeedType.SupportCommandLevelupType2: return m_CommandUpMaterialExp[13];
                    case eFeedType.SupportCommandLevelupType3: return m_CommandUpMaterialExp[14];
                }
            }
            return 0;
        }

        // 技強化で使うアイテムのコストを求める
        //
        public int getCommandUpMaterialCost( eFeedType feed ) {
            // Uses the same table and index mapping as getCommandUpMaterialExp but without the
            // material check, so any of the fifteen feed types returns its entry and other feed
            // types return 0.
            switch ( feed ) {
                case eFeedType.SpecialCommandLevelupType1: return m_CommandUpMaterialExp[0];
                case eFeedType.SpecialCommandLevelupType2: return m_CommandUpMaterialExp[1];
                case eFeedType.SpecialCommandLevelupType3: return m_CommandUpMaterialExp[2];            	
                case eFeedType.PhysicalCommandLevelupType1: return m_CommandUpMaterialExp[3];
                case eFeedType.PhysicalCommandLevelupType2: return m_CommandUpMaterialExp[4];
                case eFeedType.PhysicalCommandLevelupType3: return m_CommandUpMaterialExp[5];            	
                case eFeedType.MagicalCommandLevelupType1: 	return m_CommandUpMaterialExp[6];
                case eFeedType.MagicalCommandLevelupType2: 	return m_CommandUpMaterialExp[7];
                case eFeedType.MagicalCommandLevelupType3: 	return m_CommandUpMaterialExp[8];            	
                case eFeedType.CureCommandLevelupType1: 	return m_CommandUpMaterialExp[9];
                case eFeedType.CureCommandLevelupType2: 	return m_CommandUpMaterialExp[10];
                case eFeedType.CureCommandLevelupType3: 	return m_CommandUpMaterialExp[11];            	
                case eFeedType.SupportCommandLevelupType1: 	return m_CommandUpMaterialExp[12];
                case eFeedType.SupportCommandLevelupType2: 	return m_CommandUpMaterialExp[13];
                case eFeedType.SupportCommandLevelupType3:	return m_CommandUpMaterialExp[14];
                	
                default: break;
            }
            return 0;
        }

        /// <summary>
        /// The field order here defines the binary layout: four strings, five float pairs, five int
        /// pairs, eRare.Max ints, fifteen ints, six bytes, then six length-prefixed int arrays.
        /// </summary>
        public void load( cBinaryReader reader ) {
            m_ExpExpression                 = reader.getString( 1024 );
            m_CommandExpExpression          = reader.getString( 1024 );
            m_CostExpression1               = reader.getString( 1024 );
            m_CostExpression2               = reader.getString( 1024 );

            // 属性補正
            //
            m_ElementBonus                          = new cBonus<float>( reader.getFloat(), reader.getFloat() );
        
            // 武器補正
            //
            m_WeaponBonus                           = new cBonus<float>( reader.getFloat(), reader.getFloat() );

            // 技IDボーナス
            //
            m_CommandIDBonus                        = new cBonus<float>( reader.getFloat(), reader.getFloat() );
        
            // 技属性補正
            //
            m_CommandElementBonus                   = new cBonus<float>( reader.getFloat(), reader.getFloat() );

            // 技タイプ補正
            //
            m_CommandTypeBonus                      = new cBonus<float>( reader.getFloat(), reader.getFloat() );
        
            // コストタイプ１補正
            //
            m_CommandLevelupFeedBonusType1          = new cBonus<int>( reader.getInt(), reader.getInt() );
        
            // コストタイプ２補正
            //
            m_CommandLevelupFeedBonusType2          = new cBonus<int>( reader.getInt(), reader.getInt() );

            // コストタイプ３補正
            //
            m_CommandLevelupFeedBonusType3          = new cBonus<int>( reader.getInt(), reader.getInt() );

            // コストタイプ４補正
            //
            m_CommandLevelupFeedBonusType4          = new cBonus<int>( reader.getInt(), reader.getInt() );

            // コストタイプ５補正
            //
            m_CommandLevelupFeedBonusType5          = new cBonus<int>( reader.getInt(), reader.getInt() );

            // クノイチレベル系スケール補正
            //
            for ( int i = 0; i < (int)eRare.Max; i++ ) {
                // Reads exactly eRare.Max ints, one per rarity, into the array created by the
                // field initializer.
                m_CommandExpRarityBonus[ i ] = reader.getInt();
            }

            // 技合成経験値タイプ補正
            //
            m_CommandUpMaterialExp = new int[ 15 ];
            // The material table has a fixed size of fifteen, matching the indexes 0..14 used by
            // the two material getters.
            for ( int i = 0; i < 15; i++ ) {
                m_CommandUpMaterialExp[ i ] = reader.getInt();
            }

            // These two bytes go to static fields on cSamuraiQuestData, not to this object.
            cSamuraiQuestData.QuestKunoichiLevel        = reader.getByte();
            cSamuraiQuestData.CollaboQuestKunoichiLevel = reader.getByte();
			RankUpBonusKunoichi							= reader.getByte();
			RankUpBonusSkill							= reader.getByte();
			GradeUp3BonusCp								= reader.getByte();
			GradeUp7BonusCp								= reader.getByte();
            int length;
			
            // 装備合成コスト
            //
            length = reader.getInt();
            // Each array is preceded by an int count. A count of 0 gives an empty array that makes
            // its getter throw, and a negative count makes the allocation throw OverflowException.
            m_EquipCompCost = new int[ length ];
            for ( int i = 0; i < length; i++ ) {
                m_EquipCompCost[ i ] = reader.getInt();
            }

            // パーツボーナスパラメータ
            //
            length = reader.getInt();
            // Indexed by rarity in getPartsBonus, so the loaded count must exceed the largest
            // rarity value used.
            m_PartsBonus = new int[ length ];
            for ( int i = 0; i < length; i++ ) {
                m_PartsBonus[ i ] = reader.getInt();
            }

            // レアリティ変換コスト
            //
            length = reader.getInt();
            m_RarityUpCost = new int[ length ];
            for ( int i = 0; i < length; i++ ) {
                m_RarityUpCost[ i ] = reader.getInt();
            }

            // 合成数補正値１
            //
            length = reader.getInt();
            m_CompositeCost1 = new int[ length ];
            for ( int i = 0; i < length; i++ ) {
                m_CompositeCost1[ i ] = reader.getInt();
            }
        
            // 合成数補正値２
            //
            length = reader.getInt();
            m_CompositeCost2 = new int[ length ];
            for ( int i = 0; i < length; i++ ) {
                m_CompositeCost2[ i ] = reader.getInt();
            }
            
               // 合成数補正値３
            //
            length = reader.getInt();
            m_CompositeCost3 = new int[ length ];
            for ( int i = 0; i < length; i++ ) {
                m_CompositeCost3[ i ] = reader.getInt();
            }
        }
    } // cConstantsSamuraiLevelupData
}//namespace Samurai.App.Common
