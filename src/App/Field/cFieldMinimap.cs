/*
 * Turns field state into minimap drawing data for a caller that queries one tile at a time.
 * getFloorChip checks the four neighbours of a floor tile. It packs the sides without floor into a
 * four-bit mask, and the mask picks a sprite name and a Z rotation. getSymbol looks first for a
 * visible enemy on the tile, and only after that maps the floor object in the field data to a
 * symbol. getSymbolName turns that symbol into a sprite name through a table indexed by the enum's
 * numeric value. The class keeps the two references given at construction and holds no other
 * mutable state.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
    public class cFieldMinimap
    {
        #region Common

        /// <summary>
        /// フィールドデータ.
        /// </summary>
        private cFieldData m_Data = null;

        /// <summary>
        /// フィールドリソースコントローラー.
        /// </summary>
        private cFieldResourceController m_resourceController = null;

        /// <summary>
        /// 角度補間結果を取得しておく.
        /// </summary>
        Quaternion m_Rotation000 = Quaternion.identity;
        /// <summary>
        /// These are rotations about the Z axis in 90 degree steps, which turn a flat minimap
        /// sprite within the screen plane. getFloorChip assigns one of these four to every chip it
        /// fills.
        /// </summary>
        Quaternion m_Rotation090 = Quaternion.Euler( 0, 0, 90 );
        Quaternion m_Rotation180 = Quaternion.Euler( 0, 0, 180 );
        Quaternion m_Rotation270 = Quaternion.Euler( 0, 0, 270 );

        #endregion Common

        #region Constructor

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="data">フィールドデータ.</param>
        /// <param name="resourceController">フィールドリソースコントローラー.</param>
        public cFieldMinimap( cFieldData data, cFieldResourceController resourceController )
        {
            // Neither reference is checked here. getStamp reads m_Data, getFloorChip reads
            // m_resourceController, and getSymbol reads both, so a null argument surfaces as a
            // NullReferenceException on the first such call.
            m_Data = data;
            m_resourceController = resourceController;
        }

        #endregion Constructor

        #region Public Functions

        /// <summary>
        /// スタンプデータ取得.
        /// </summary>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        public byte getStamp( int x, int y )
        {
            // The coordinates are passed straight to the field data, with no bounds handling in
            // this class.
            return m_Data.getStamp( x, y );
        }

        /// <summary>
        /// 床ミニマップ情報取得.
        /// </summary>
        /// <returns>true# 取得成功.</returns>
        /// <param name="ch">床ミニマップ情報.</param>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        public bool getFloorChip( ref sFloorChip ch, int x, int y )
        {
            // 指定位置に床があるのか.
            if( !m_resourceController.checkFloor( x, y ) == true ) { return false; }

            // 床と床の隣り合わせのタイルは描画されないようにする.

            int top    = m_resourceController.checkFloor( x+0, y-1 ) == true ?  0x0 :  0x1;
            // Each neighbour without floor sets its own bit: the y-1 neighbour named top sets 0x1,
            // right sets 0x2, bottom sets 0x4 and left sets 0x8. A neighbour that has floor adds
            // 0, so edges shared between two floor tiles get no border.
            int right  = m_resourceController.checkFloor( x+1, y+0 ) == true ?  0x0 :  0x2;
            int bottom = m_resourceController.checkFloor( x+0, y+1 ) == true ?  0x0 :  0x4;
            int left   = m_resourceController.checkFloor( x-1, y+0 ) == true ?  0x0 :  0x8;

            // The four bits never overlap, so the mask is always in 0x0..0xf. Example: with floor
            // only above and to the left, top is 0, right is 0x2, bottom is 0x4 and left is 0,
            // giving mask 0x6, which selects fdf_mm_p003 rotated 180.
            int mask = top | right | bottom | left;

            // The sprite depends on how many sides lack floor. None uses p001, one uses p002, two
            // adjacent sides use p003, two opposite sides use p004, three use p005 and all four
            // use p006. The rotation turns the shared sprite for each case. For a single open
            // side, 0x1 uses 0, 0x2 uses 270, 0x4 uses 180 and 0x8 uses 90.
            switch( mask )
            {
            case 0x0000:
                {
                    ch.sprite = "fdf_mm_p001";
                    ch.rotate = m_Rotation000;
                }
                break;

            case 0x0001:
                {
                    ch.sprite = "fdf_mm_p002";
                    ch.rotate = m_Rotation000;
                }
                break;

            case 0x0002:
                {
                    ch.sprite = "fdf_mm_p002";
                    ch.rotate = m_Rotation270;
                }
                break;

            case 0x0003:
                {
                    ch.sprite = "fdf_mm_p003";
                    ch.rotate = m_Rotation270;
                }
                break;

            case 0x0004:
                {
                    ch.sprite = "fdf_mm_p002";
                    ch.rotate = m_Rotation180;
                }
                break;

            case 0x0005:
                {
                    ch.sprite = "fdf_mm_p004";
                    ch.rotate = m_Rotation000;
                }
                break;

            case 0x0006:
                {
                    ch.sprite = "fdf_mm_p003";
                    ch.rotate = m_Rotation180;
                }
                break;

            case 0x0007:
                {
                    ch.sprite = "fdf_mm_p005";
                    ch.rotate = m_Rotation270;
                }
                break;

            case 0x0008:
                {
                    ch.sprite = "fdf_mm_p002";
                    ch.rotate = m_Rotation090;
                }
                break;

            case 0x0009:
                {
                    ch.sprite = "fdf_mm_p003";
                    ch.rotate = m_Rotation000;
                }
                break;

            case 0x000a:
                {
                    ch.sprite = "fdf_mm_p004";
                    ch.rotate = m_Rotation090;
                }
                break;

            case 0x000b:
                {
                    ch.sprite = "fdf_mm_p005";
                    ch.rotate = m_Rotation000;
                }
                break;

            case 0x000c:
                {
                    ch.sprite = "fdf_mm_p003";
                    ch.rotate = m_Rotation090;
                }
                break;

            case 0x000d:
                {
                    ch.sprite = "fdf_mm_p005";
                    ch.rotate = m_Rotation090;
                }
                break;

            case 0x000e:
                {
                    ch.sprite = "fdf_mm_p005";
                    ch.rotate = m_Rotation180;
                }
                break;

            // All sixteen mask values have their own case, so default only shares the 0xf result
            // as a fallback.
            case 0x000f:
            default:
                {
                    ch.sprite = "fdf_mm_p006";
                    ch.rotate = m_Rotation000;
                }
                break;
            }

            // Returning true means ch was written. On the false path above, ch is left exactly as
            // the caller passed it.
            return true;
        }

        /// <summary>
        /// ミニマップ記号情報取得.
        /// </summary>
        /// <returns>ミニマップ記号.</returns>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        public eFieldSymbol getSymbol( int x, int y )
        {
            // 敵情報チェック.
            foreach( aMbFieldActorEnemy enemy in m_resourceController.Enemy )
            {
                // Null entries in the enemy collection are skipped. Enemies are checked before any
                // floor object, so an enemy marker hides whatever object lies on the same tile.
                if( enemy != null ) {
                    // The first visible enemy on the tile decides the result. An Invisible one is
                    // passed over with continue, so a visible enemy later in the collection on the
                    // same tile is still shown. If no visible enemy remains, the floor object is
                    // used.
                    if( enemy.X == x && enemy.Y == y )
                    {
                        // ステルス状態のエネミーは表示しない.
                        if( enemy.Move == eEnemyMove.Invisible ) { continue; }

                        // ボスなら特別な表示をするために分けて判定.
                        if( enemy.Boss == true ) { return eFieldSymbol.BossParty; }

                        // 通常の敵情報.
                        return eFieldSymbol.EnemyParty;
                    }
                }
            }

            // 記号情報取得.
            eFieldObject obj = m_Data.getFloor(x, y);

            // 記号情報判定.
            switch( obj )
            {
                // Chakra1 and Chakra2 share the small symbol, and Chakra3 alone gets the large
                // one. Power1 to Power3 below follow the same split.
                case eFieldObject.Chakra1:      { return eFieldSymbol.ChakraS; }	// チャクラS.
                case eFieldObject.Chakra2:      { return eFieldSymbol.ChakraS; }	// チャクラS.
                case eFieldObject.Chakra3:      { return eFieldSymbol.ChakraL; }	// チャクラL.
                // Item, locked and unique chests all take their symbol from the chest record at
                // the tile: Rare picks ChestRare, and otherwise ChestNormal is used. With no chest
                // record the case breaks out and the method returns None.
                case eFieldObject.ItemChest:	{
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.LockedChest1:	{
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.LockedChest2:	{
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.LockedChest3:	{
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.LockedChest4:	{
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                // Money chests map to Money directly, without looking up a chest record.
                case eFieldObject.MoneyChest:	{ return eFieldSymbol.Money;		}	// お金箱.
                case eFieldObject.UniqueChest1: {
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.UniqueChest2: {
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.UniqueChest3: {
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.UniqueChest4: {
                        // チャクラ箱POP情報確認.
                        cChest chest = m_Data.getChest( x, y );
                        if( chest != null )
                        {
                            return ( ( chest.Rare == true ) ? eFieldSymbol.ChestRare : eFieldSymbol.ChestNormal );
                        }
                    }
                    break;
                case eFieldObject.Goal:         { return eFieldSymbol.Goal;         }	// ゴール.
                case eFieldObject.Power1:       { return eFieldSymbol.PowerSpotS;   }	// パワースポットS.
                case eFieldObject.Power2:       { return eFieldSymbol.PowerSpotS;   }	// パワースポットS.
                case eFieldObject.Power3:       { return eFieldSymbol.PowerSpotL;   }	// パワースポットL.
                // All four Up variants and all four Down variants collapse to a single Up or Down
                // symbol.
                case eFieldObject.Up1:          { return eFieldSymbol.Up;           }	// 上の階.
                case eFieldObject.Up2:          { return eFieldSymbol.Up;           }	// 上の階.
                case eFieldObject.Up3:          { return eFieldSymbol.Up;           }	// 上の階.
                case eFieldObject.Up4:          { return eFieldSymbol.Up;           }	// 上の階.
                case eFieldObject.Down1:        { return eFieldSymbol.Down;         }	// 下の階.
                case eFieldObject.Down2:        { return eFieldSymbol.Down;         }	// 下の階.
                case eFieldObject.Down3:        { return eFieldSymbol.Down;         }	// 下の階.
                case eFieldObject.Down4:        { return eFieldSymbol.Down;         }	// 下の階.
                case eFieldObject.Portal:       { return eFieldSymbol.Portal;       }	// ポータル.
                default: break;
            }

            // Tiles with no visible enemy and no listed object end here, as do chests without a
            // chest record.
            return eFieldSymbol.None;
        }

        /// <summary>
        /// ミニマップ記号情報取得.
        /// </summary>
        /// <returns>スプライト名称.</returns>
        /// <param name="sym">ミニマップ記号情報.</param>
        public string getSymbolName( eFieldSymbol sym )
        {
            // The symbol's numeric value is used directly as an index into m_SymbolName, so the
            // table order must match the enum's values. A value outside 0..13 throws
            // IndexOutOfRangeException, and a symbol whose value is 0 yields null.
            return m_SymbolName[( int )sym];
        }

        #endregion Public Functions

        #region Private Variables

        //!< スプライト名称.
        private string[] m_SymbolName = new string[]
        {
            null,
            "fdf_mm_p007",
            "fdf_mm_p008",
            "fdf_mm_p014",
            "fdf_mm_p015",
            "fdf_mm_p013",
            "fdf_mm_p011",
            "fdf_mm_p012",
            "fdf_mm_p009",
            "fdf_mm_p010",
            "fdf_mm_p016",
            "fdf_mm_p_floor_up",
            "fdf_mm_p_floor_down",
            "fdf_mm_p_portal",
        };

        #endregion Private Variables
    }
}
