/*
 * Holds up to four material requirements for a composition, each an item ID with a count, read
 * from binary data. The same object checks them against, or deducts them from, the player's item
 * list. load reads all four IDs, then all four counts, then merges slots that name the same item.
 * check is meant to precede consume: check confirms every non-empty slot is owned in enough
 * quantity. consume deducts slot by slot and stops at the first shortfall, keeping deductions
 * already made. Both skip slots whose ID is None or whose count is 0.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common {
    public class cCompositeMaterials {
        // 合成素材の最大数は4種類。
        //
        public const int SlotMax = 4;
        /// <summary>
        /// Alias with the same value as SlotMax.
        /// </summary>
        public const int MAXNUM = SlotMax;

        // 合成素材アイテムのID
        //
        private eMaterialItem[] m_Item = new eMaterialItem[SlotMax];

        // 合成素材アイテムの数
        //
        private byte[] m_Count = new byte[SlotMax];

        public cCompositeMaterials() {
        }

        // idxの合成素材アイテムのIDを返す
        //
        public eMaterialItem getItem( int slot ) {
            // No bounds check: slots are 0..SlotMax-1, and any other index throws.
            return m_Item[ slot ];
        }

        // idxの合成素材アイテムの数を返す
        //
        public int getCount( int slot ) {
            return m_Count[ slot ];
        }
        
        // データのロード
        //
        public void load( cBinaryReader reader ) {
            // The layout is not interleaved: four ushort IDs come first, then four byte counts.
            for ( int i = 0; i < SlotMax; i++ ) {
                m_Item[ i ] = (eMaterialItem)reader.getUShort();
            }
            
            for ( int i = 0; i < SlotMax; i++ ) {
                m_Count[ i ] = reader.getByte();
                
            }
            
            // Merges duplicate IDs. For each slot i, later slots j are scanned from last down to
            // i+1; a match adds its count into slot i, shifts the following slots left and clears
            // the last slot. Example: items [A,B,A,C] with counts [1,2,3,4] become [A,B,C,None]
            // with [4,2,4,0].
            for ( int i = 0; i < ( cCompositeMaterials.SlotMax - 1 ); i++ ) {
                for ( int j = ( cCompositeMaterials.SlotMax - 1 ); j >= ( i + 1 ); j-- ) {
                    // Only slot j is tested for emptiness, so an empty slot is never merged into
                    // an earlier one.
                    if (( m_Item[ j ] == eMaterialItem.None    ) ||
                        ( m_Count[ j ] == 0 )) {
                        continue;
                    }
                    
                    if ( m_Item[ i ] != m_Item[ j ]) {
                        continue;
                    }

                    Debug.LogWarning( "WORNING: 合成素材に同一IDのアイテムが複数指定されています" );
                    
                    // The sum is cast to byte and wraps above 255; for example 200 + 100 is stored
                    // as 44.
                    m_Count[ i ] = (byte)( m_Count[ i ] + m_Count[ j ]);
                    
                    for ( int k = j; k < ( cCompositeMaterials.SlotMax - 1 ); k++ ) {
                       m_Item[ k ]    = m_Item[ k + 1 ];
                       m_Count[ k ]   = m_Count[ k + 1 ];
                    }
                    
                    m_Item[ cCompositeMaterials.SlotMax - 1 ]   = eMaterialItem.None;
                    m_Count[ cCompositeMaterials.SlotMax - 1 ]  = 0;
                }
            }
        }
        
        public bool check() {
            // Reads the player's item list from the global game manager, so the result depends on
            // current player state.
            cGameParamManager param = cGameManager.GetInstance().ParamManager;
            cItemList list = param.Player.ItemList;
            
            for ( int i = 0; i < SlotMax; i++ ) {
                
                if (( m_Item[ i ] == eMaterialItem.None    ) ||
                    ( m_Count[ i ] == 0 )) {
                    continue;
                }
                
                // A missing item or too small a stack fails the whole check.
                cItem item = list.find( m_Item[ i ] );
                if ( item == null ) {
                    return false;
                }

                if ( item.Count < m_Count[ i ] ) {
                    return false;
                }
            }

            return true;
        }
        
        public void consume() {
            cGameParamManager param = cGameManager.GetInstance().ParamManager;
            cItemList list = param.Player.ItemList;
            
            for ( int i = 0; i < SlotMax; i++ ) {
                
                if (( m_Item[ i ] == eMaterialItem.None    ) ||
                    ( m_Count[ i ] == 0 )) {
                    continue;
                }
                
               cItem item = list.find( m_Item[ i ] );
               if ( item == null ) {
                   // Returns without deducting this slot or any later slot.
                   return;
               }
    
               if ( item.Count < m_Count[ i ] ) {
                   return;
               }
    
               // Deducts the slot's count, then reports the spend through cMetaps.TrackSpendItem
               // with the item's category and ID as strings and the amount.
               item.Count -= m_Count[ i ];
               cMetaps.TrackSpendItem(item.Category.ToString(), item.ID.ToString(), (int)m_Count[ i ]);

               // A stack that reaches zero or below is removed from the list.
               if ( item.Count <= 0 ) {
                   list.remove( item );
               }
           }
        }
    }
}
