/*
 * Keeps the objects and resources that a battle demo needs, looked up by a string key.
 * cBattleDemoDictionary holds three groups: common, enemy-specific and per-samurai, where each
 * samurai gets its own cBattleDemoSamuraiDictionary keyed by a uint serial. A samurai dictionary
 * is reference counted: AddSamuraiDict takes one reference for each deck index that uses the
 * serial, RemoveSamuraiDict gives one back, and once Release reaches zero the dictionary
 * uninitializes its particles and resources and is dropped from the registry. Lookups by key
 * search the common group first, then the enemy group, then the samurai dictionaries. Clear and
 * ClearEnemy tear the groups down in the same way.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Samurai.App.ActorSettings;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
    /// <summary>
    /// Per-serial store used by cBattleDemoDictionary. Besides objects and resources it records
    /// which deck indices share it. The constructor takes the first reference, and each later deck
    /// index added through AddSamuraiDict takes one more.
    /// </summary>
    public class cBattleDemoSamuraiDictionary : aReferenceObject {
        // 侍ごとのDictionaryに登録する前に summary_tag に対応する
        // summary_tagを登録するためのDictionary
        // cBattleDemoDictionaryでidに対応付けて使用する
        private Dictionary<string, UnityEngine.Object> m_Data;

        // 必要なリソース
        private Dictionary<string, cSoResource> m_Resource;

        // 対応付けたデッキのインデックス
        private List<int> m_DeckIndex;

        // コンストラクタ
        public cBattleDemoSamuraiDictionary() {
            m_Data = new Dictionary<string, UnityEngine.Object>();
            m_Resource = new Dictionary<string, cSoResource>();
            m_DeckIndex = new List<int>();
            // ReferenceCount を増やす
            this.AddReference();
        }

        // deckIndex に対応付けがある
        public bool ContainsDeck(int deckIndex) {
            // Linear search over the deck list, which returns false when the list is empty.
            if (-1 == this.m_DeckIndex.FindIndex(x => x == deckIndex))
            {
                return false;
            }else{
                return true;
            }
        }

        // 登録有無をチェックして登録する
        public void AddDeck(int deckIndex) {
            // A deck index is stored at most once. A repeat only logs an error and leaves the list
            // unchanged.
            if( -1 == this.m_DeckIndex.FindIndex( x => x == deckIndex ) ) {
                this.m_DeckIndex.Add(deckIndex);
            }else {
                Debug.LogError("Samurai Battle Demo Double registration! deckIndex = " + deckIndex);
            }
        }

        // 登録有無をチェックして削除する
        public void RemoveDeck(int deckIndex) {
            int index;
            // FindIndex gives the position of the first match, which RemoveAt then uses. An index
            // that is not present only logs an error.
            if( -1 != (index = this.m_DeckIndex.FindIndex( x => x == deckIndex )) ) {
                this.m_DeckIndex.RemoveAt(index);
            }else {
                Debug.LogError("Samurai Battle Demo remove failure! deckIndex = " + deckIndex);
            }
        }

        public void Add (String key, UnityEngine.Object obj) {
            // Uses the indexer, which returns null for a missing key. An existing entry with a
            // non-null value is kept, the call does nothing, and the caller gets no result to tell
            // it so.
            if( null == this[key] ) {
                this.m_Data.Add(key, obj);
            }
        }

        // 参照を解除する
        public override int Release() {
            // Teardown runs only when base.Release reports zero or fewer references. While other
            // deck indices still hold references, the contents stay in place.
            int ret = base.Release();
            if ( ret <= 0 ) {
                // データ類の解放
                foreach(UnityEngine.Object val in this.m_Data.Values) {
                    // Each stored object is treated as a GameObject carrying a
                    // cMbBattleDemoCameraEventListener, whose reserved particles are uninitialized
                    // before the entries are dropped.
                    var evt = (val as GameObject).GetComponent<cMbBattleDemoCameraEventListener>();
                    evt.ReservedParticleList.ForEach( p => p.Uninitialize());
                }
                this.m_Data.Clear();
                
                // リソースの解放
                foreach(cSoResource val in this.m_Resource.Values) {
                    // Each resource's So is taken as cSoCommonSettings and uninitialized before
                    // the resource itself is released.
                    var soSetting = val.So as cSoCommonSettings;
                    soSetting.Uninitialize();
                    val.Release();
                }
                this.m_Resource.Clear();

                // deckIndexリストのクリア(個々に対応付けているので全て解除しておく)
                this.m_DeckIndex.Clear();
            }
            return ret;
        }

        /// <summary>
        /// Returns true when the key is new. For an existing key it overwrites the stored resource,
        /// calls no Release on the replaced one, and returns false.
        /// </summary>
        public bool AddResource( String key, cSoResource value ) {
            if( this.m_Resource.ContainsKey(key) ) {
                this.m_Resource[key] = value;
                return false;
            }else {
                this.m_Resource.Add(key, value);
                return true;
            }
        }

        // --------------------- 
        // m_Dataの中にあるものを
        // Contains系以外のメソッドを、全てそのまま提供することで
        // 他のswitch文などを吸収する。    
        // --------------------- 
        public Dictionary<string, UnityEngine.Object>.KeyCollection Keys {
            get {
                return m_Data.Keys;
            }
        }
        public Dictionary<string, UnityEngine.Object>.ValueCollection Values {
            get { return m_Data.Values; }
        }
        public bool ContainsKey(string key){
            return this.m_Data.ContainsKey( key );
        }

        /// <summary>
        /// Returns null for a missing key instead of throwing, which Add relies on.
        /// </summary>
        public UnityEngine.Object this[String _key]
        {
            get {
                UnityEngine.Object value;
                if( m_Data.TryGetValue(_key, out value) ) {
                    return value;
                }
                return null;
            }
        }

        // --------------------- 
        // cBattleDemoDictionary 内で使用するメソッド
        // --------------------- 
        public bool ContainsResourceKey( String key ) {
            // Looks only at resource keys; ContainsKey looks only at object keys.
            return this.m_Resource.ContainsKey(key);
        }

        // --------------------- 
        // DEBUG
        // --------------------- 
        public override string ToString() {
            String val =  "{refCount:" + this.ReferenceCount + ",";
            val += "m_Data(" + this.m_Data.Count + "):" + CSObject.ToStringDict(this.m_Data) + ",";
            val += "m_Resource(" + this.m_Resource.Count + "):" + CSObject.ToStringDict(this.m_Resource) + ",";
            val += "m_DeckIndex(" + this.m_DeckIndex.Count + "):" + CSObject.ToStringList(this.m_DeckIndex) + ",}";
            return val;
        }
    }

    /// <summary>
    /// Callers must create a serial's dictionary with AddSamuraiDict before AddSamurai or
    /// AddSamuraiResource can store anything under it.
    /// </summary>
    public class cBattleDemoDictionary
    {
        // 共通の物
        private Dictionary<string, UnityEngine.Object> m_Common;

        // 共通のリソース
        private Dictionary<string, cSoResource> m_CommonResource;

        // シリアル番号をキーとした侍ごとのDictionary
        // 一体において以下の情報を登録する
        //  super
        //  CameraTrack
        //  ActorMecanim
        //  CutIn
        private Dictionary<uint, cBattleDemoSamuraiDictionary> m_Samurai;

        // 敵の物
        private Dictionary<string, UnityEngine.Object> m_Enemy;

        // 敵固有のリソース
        private Dictionary<string, cSoResource> m_EnemyResource;
        

        // コンストラクタ
        public cBattleDemoDictionary() {
            this.m_Common = new Dictionary<string, UnityEngine.Object>();
            this.m_CommonResource = new Dictionary<string, cSoResource>();
            this.m_Samurai = new Dictionary<uint, cBattleDemoSamuraiDictionary>();
            this.m_Enemy = new Dictionary<string, UnityEngine.Object>();
            this.m_EnemyResource = new Dictionary<string, cSoResource>();
        }

        // -------------- 共通 ---------------
        // 共通物の登録
        public bool AddCommon( String key, UnityEngine.Object value ) {
            // AddCommon, AddCommonResource, AddEnemy and AddEnemyResource share one rule. They
            // return true when the key is new, and false when an existing value was overwritten.
            if( this.m_Common.ContainsKey(key) ) {
                this.m_Common[key] = value;
                return false;
            }else {
                this.m_Common.Add(key, value);
                return true;
            }
        }

        // 共通リソースの登録
        public bool AddCommonResource( String key, cSoResource value ) {
            if( this.m_CommonResource.ContainsKey(key) ) {
                this.m_CommonResource[key] = value;
                return false;
            }else {
                this.m_CommonResource.Add(key, value);
                return true;
            }
        }

        // -------------- 敵固有 ---------------
        // 敵固有の物を登録
        public bool AddEnemy( String key, UnityEngine.Object value ) {
            if( this.m_Enemy.ContainsKey(key) ) {
                this.m_Enemy[key] = value;
                return false;
            }else {
                this.m_Enemy.Add(key, value);
                return true;
            }
        }

        // 敵固有のリソースを登録
        public bool AddEnemyResource( String key, cSoResource value ) {
            if( this.m_EnemyResource.ContainsKey(key) ) {
                this.m_EnemyResource[key] = value;
                return false;
            }else {
                this.m_EnemyResource.Add(key, value);
                return true;
            }
        }

        // -------------- 侍固有 ---------------
        // 追加
        public bool AddSamurai( uint ID, String key, UnityEngine.Object value ) {
            // Fails with a warning when no dictionary has been created for ID.
            if( !this.m_Samurai.ContainsKey(ID) ) {
                Debug.LogWarning("not generated samurai demo dictionary. ID=" + ID);
                return false;
            }
            
            cBattleDemoSamuraiDictionary samuraiDict = this.m_Samurai[ID];

            // Unlike the common and enemy adders, an existing key is never overwritten here; the
            // call just returns false.
            if( samuraiDict.ContainsKey(key) ) {        // 二重登録
                return false;
            }else {
                samuraiDict.Add(key, value);
                return true;
            }
        }

        // 追加(リソース)
        public bool AddSamuraiResource( uint ID, String key, cSoResource value ) {
            if( !this.m_Samurai.ContainsKey(ID) ) {
                Debug.LogWarning("not generated samurai demo dictionary. ID=" + ID);
                return false;
            }
            
            cBattleDemoSamuraiDictionary samuraiDict = this.m_Samurai[ID];

            // The duplicate check looks at the samurai's object keys, not its resource keys. A
            // resource key equal to an object key is refused, while AddResource overwrites a
            // resource that already exists under the same key.
            if( samuraiDict.ContainsKey(key) ) {        // 二重登録
                return false;
            }else {
                samuraiDict.AddResource(key, value);
                return true;
            }
        }

        // 侍ごとのDictionaryを作る
        public int AddSamuraiDict( int deckIndex, uint serial ) {
            // キーが登録されていないなら新しく作ってDictionaryに登録する
            if (!this.m_Samurai.ContainsKey(serial))
            {
                // The constructor already holds one reference, so a new dictionary gets no extra
                // AddReference.
                cBattleDemoSamuraiDictionary newDict = new cBattleDemoSamuraiDictionary();
                newDict.AddDeck(deckIndex);
                this.m_Samurai.Add( serial, newDict );
                return this.m_Samurai[serial].ReferenceCount;
            }else{
                // 既に存在するのでdeckIndexの登録を行う
                this.m_Samurai[serial].AddReference();
                // Each further deck index using the same serial adds one reference. Example:
                // serial 7 registered from decks 0 and 3 holds two references, and removing deck 0
                // releases one while the dictionary stays. The value returned is the count after
                // the change.
                this.m_Samurai[serial].AddDeck(deckIndex);
                return this.m_Samurai[serial].ReferenceCount;
            }
        }

        // 侍ごとのDictionaryを削除する
        public void RemoveSamuraiDict( int deckIndex ) {

            // 0 marks that nothing is to be removed. The removal itself waits until after the
            // loop, because the key collection cannot change while it is being enumerated.
            uint keyDel = 0;

            // どの侍と紐付いているのか探す
            foreach( uint key in this.m_Samurai.Keys ) {
                var samuraiDict = this.m_Samurai[key];
                // Only the first dictionary found containing deckIndex is handled, and the loop
                // stops there.
                if( samuraiDict.ContainsDeck(deckIndex) ) {
                    // 関係を解除して参照を解除する
                    samuraiDict.RemoveDeck(deckIndex);
                    // When Release reports no references left, the dictionary has already freed
                    // its contents and only needs removing from m_Samurai.
                    int val = samuraiDict.Release();
                    if( val <= 0 ) {
                        keyDel = key;
                    }
                    break;
                }
            }

            // 参照カウントが無くなっていたら削除登録
            if( keyDel != 0 ) {
                this.m_Samurai.Remove(keyDel);
            }
        }

        // 指定したデッキの情報が登録されているかを調べる
        public bool ContainSamuraiDict( int deckIndex, uint ID = 0 ) {
            // どの侍と紐付いているのか探す
            foreach( uint key in this.m_Samurai.Keys ) {
                var samuraiDict = this.m_Samurai[key];
                // ID 0 matches any serial. Any other ID requires deckIndex to belong to the
                // dictionary stored under that exact serial.
                if( 0 != ID ) {
                    if( samuraiDict.ContainsDeck(deckIndex) && key == ID ) {
                        return true;
                    }
                }else {
                    if( samuraiDict.ContainsDeck(deckIndex) ) {
                        return true;
                    }
                }
            }
            return false;
        }

        // summary_tag をキーにして登録するDictionaryに登録されている
        // 物を持ってくることが出来る
        public UnityEngine.Object this[String _key]
        {
            get {
                // If a key exists in several groups, the common entry wins over the enemy entry,
                // and both win over any samurai entry.
                UnityEngine.Object value = null;

                // 共通の物からの検索
                if( this.m_Common.TryGetValue(_key, out value) ) {
                    // 見つかった場合
                    return value;
                }

                // 敵の物からの検索
                if( this.m_Enemy.TryGetValue(_key, out value) ) {
                    // 見つかった場合
                    return value;
                }

                // Among samurai, the first dictionary in m_Samurai enumeration order that holds
                // the key answers. Dictionary does not define that order, so with a key under
                // several serials it is not fixed which one answers.
                foreach( cBattleDemoSamuraiDictionary s in this.m_Samurai.Values ) {
                    if( !s.ContainsKey(_key) ) {
                        continue;
                    }

                    return s[_key];
                }

                // 見つからなかった
                return null;
            }
        }

        public bool ContainsKey( String _key ) {
            // Follows the same search order as the indexer; the value read out is discarded.
            UnityEngine.Object value = null;
            // 共通の物からの検索
            if( this.m_Common.TryGetValue(_key, out value) ) {
                // 見つかった場合
                return true;
            }

            // 敵の物からの検索
            if( this.m_Enemy.TryGetValue(_key, out value) ) {
                // 見つかった場合
                return true;
            }

            foreach( cBattleDemoSamuraiDictionary s in this.m_Samurai.Values ) {
                if( !s.ContainsKey(_key) ) {
                    continue;
                }

                // 見つかった場合
                return true;
            }

            // 見つからなかった
            return false;
        }

        public bool ContainsResourceKey( String _key ) {
            // Searches resources in the same group order and never consults the object
            // dictionaries.
            cSoResource value = null;
            // 共通の物からの検索
            if( this.m_CommonResource.TryGetValue(_key, out value) ) {
                // 見つかった場合
                return true;
            }

            // 敵の物からの検索
            if( this.m_EnemyResource.TryGetValue(_key, out value) ) {
                // 見つかった場合
                return true;
            }

            foreach( cBattleDemoSamuraiDictionary s in this.m_Samurai.Values ) {
                if( s.ContainsResourceKey( _key ) ) {
                    // 見つかった場合
                    return true;
                }
            }

            // 見つからなかった
            return false;
        }

        // 演出オブジェクトが持っているパーティクルを解放する
        private void ReleaseReservedParticle( Dictionary<string, UnityEngine.Object> dict ) {

            // Expects every value to be a GameObject carrying cMbBattleDemoCameraEventListener.
            foreach( UnityEngine.Object val in dict.Values ) {
                var evt = (val as GameObject).GetComponent<cMbBattleDemoCameraEventListener>();
                evt.ReservedParticleList.ForEach( p => p.Uninitialize());
            }
        }

        // 登録内容のクリア
        public void Clear() {
            // 資源の解放（データ類)
            this.ReleaseReservedParticle( this.m_Common );
            // Common objects are dropped only after their reserved particles have been
            // uninitialized.
            this.m_Common.Clear();
            foreach( cBattleDemoSamuraiDictionary val in this.m_Samurai.Values ) {
                // Release every reference, so a dictionary shared by several slots also frees its
                // assets before it leaves the registry.
                while( val.Release() > 0 ) {
                }
            }
            // Each samurai dictionary has emptied itself through its final Release above, so the
            // registry can be emptied.
            this.m_Samurai.Clear();

            // 資源の解放（リソース)
            foreach( cSoResource val in this.m_CommonResource.Values ) {
                cSoCommonSettings soSetting = val.So as cSoCommonSettings;
                soSetting.Uninitialize();
                val.Release();
            }
            this.m_CommonResource.Clear();

            // ClearEnemy is also public, so the enemy group can be reset on its own while the
            // common and samurai entries remain.
            this.ClearEnemy();
        }

        // -------------- 敵固有 ---------------
        // 登録内容のクリア
        public void ClearEnemy() {
            // 資源の解放（データ類)
            this.ReleaseReservedParticle( this.m_Enemy );
            this.m_Enemy.Clear();

            // 資源の解放（リソース)
            foreach( cSoResource val in this.m_EnemyResource.Values ) {
                cSoCommonSettings soSetting = val.So as cSoCommonSettings;
                soSetting.Uninitialize();
                val.Release();
            }
            this.m_EnemyResource.Clear();
         }

        public override string ToString() {
            // Debug text covering the common and samurai groups; the enemy groups are not
            // included.
            return "{m_Common=" + "(" + m_Common.Count + "):" + CSObject.ToStringDict( this.m_Common ) + ", "
                + "m_CommonResource(" + this.m_CommonResource.Count + "):" + CSObject.ToStringDict(this.m_CommonResource) + ", "
                + "m_Samurai(" + this.m_Samurai.Count + "):" + CSObject.ToStringDict(this.m_Samurai) + ",}";
        }
    }
}
