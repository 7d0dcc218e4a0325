/*
 * Stores one object per key name in PlayerPrefs. The object is serialized with BinaryFormatter,
 * XOR-masked by cXor and Base64-encoded, and a second PlayerPrefs entry hides the serialized
 * length inside 1 KB of random bytes. getMask derives both the mask words and the length-record
 * mask from the device ID, the secret key and the per-instance secret, so loading needs the same
 * three values that saving used. Every key saved through an ordinary instance is also added to a
 * shared key-name list, which this class stores under KeyNameList and which CleanCache walks to
 * delete everything. Save flushes pending PlayerPrefs writes.
 */
namespace Samurai
{
    using System.Collections.Generic;
    using System;
    using System.IO;
    using System.Text;
    using System.Security.Cryptography;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using Samurai.App;
    using Samurai.Network;
    using Samurai.Security;
    using UnityEngine;

    public class cDataCache
    {
        /// <summary>
        /// 지역변수처럼 쓰이기 때문에 로컬 저장 변수 할당
        /// </summary>
        List<uint> m_getMask_result = new List<uint>();
        /// <summary>
        /// Reused by FromDataLengthBase64 to track which offsets already hold a pointer; it is
        /// cleared at the start of each call.
        /// </summary>
        List<int> m_FromDataLengthBase64_addresses = new List<int>();
        /// <summary>
        /// Reused by Serialize and SerializeAsync to build the updated key-name list; in
        /// SerializeAsync a worker thread fills it, and it is read only after that worker reports
        /// Done.
        /// </summary>
        List<string> m_Serialize_newList = new List<string>();


        /// <summary>
        /// Size of the random buffer that hides the length: the highest pointer offset, 254 * 4 =
        /// 1016, plus a 4-byte slot still fits inside it.
        /// </summary>
        private const int LengthDataSize = 1024;
        /// <summary>
        /// Number of pointer hops chained before the length slot, each at a distinct offset.
        /// </summary>
        private const int AddressSize = 8;
        private string m_keyName;
        /// <summary>
        /// Third input to getMask, after the device ID and secret key, so two instances with the
        /// same key name but different secrets produce different masks.
        /// </summary>
        private string m_uniqueSecretKey = string.Empty;
        public cDataCache(string keyName, string uniqueSecretKey = "")
        {
            m_keyName = keyName;
            m_uniqueSecretKey = uniqueSecretKey;
        }
        /// <summary>
        /// Lengths in characters used by MakeKey and MakeIV when padding or truncating their input.
        /// </summary>
        private static readonly int KeyLength = 16;
        private static readonly int IVLength = 16;
        /// <summary>
        /// PlayerPrefs key under which the list of saved key names is stored; an instance created
        /// with this name holds that list itself and does not register itself in it.
        /// </summary>
        private static readonly string KeyNameList = "aaf9ff923c818e3151895f91f0ef4ead";

        # region == Tester ==

        /// <summary>
        /// Bounds-checked Array.Copy that logs and returns false instead of throwing. For example,
        /// copying 4 bytes into a 1024-byte array passes at offset 1020 and fails at 1021.
        /// </summary>
        bool ArrayCopy(Array src, int srcOfs, Array dst, int dstOfs, int count)
        {
            // tester may be null; when it is present, each of its three flags forces the matching
            // failure branch even if the bounds are fine.
            var tester = cNetworkErrorUnitTester.GetInstance();

            // Elements remaining after each offset; a negative value means the offset lies past
            // the end of the array.
            int src_Offset = src.Length - srcOfs;
            int dst_Offset = dst.Length - dstOfs;
            int src_check = src_Offset - count;
            int dst_check = dst_Offset - count;

            if (src_Offset < 0 || tester != null && tester.m_DataCacheErrorChecker_ArrayCopy1)
            {
                Debug.LogError("src length or src offset : " + src.Length + ", " + srcOfs);
                return false;
            }
            if ( dst_Offset < 0 || (tester != null && tester.m_DataCacheErrorChecker_ArrayCopy2))
            {
                Debug.LogError("dst length or dst offset : " + dst.Length + ", " + dstOfs);
                return false;
            }
            // A negative check value means fewer than count elements remain after that offset.
            if ( (src_check < 0 || dst_check < 0) || (tester != null && tester.m_DataCacheErrorChecker_ArrayCopy3))
            {
                Debug.LogError("count failure : " + count);
                return false;
            }
            Array.Copy(src, srcOfs, dst, dstOfs, count);
            return true;
        }

        #endregion


        # region == Mask & Encrypt Key Manager ==

        /// <summary>
        /// 저장 관련된 값을 이용하여 Mask를 생성한다 (Mask, lastMask)
        /// </summary>
        private uint[] getMask(out uint lastMask, string _uniqueID = null, string _uniqueKey = null)
        {
            // Packs the low byte of each character into 32-bit words, shifting 4 bits per
            // character so consecutive bytes overlap by a nibble. Every 8 characters complete a
            // word, and a trailing partial word is discarded. lastMask is the XOR of all words;
            // for example, 16 characters yield words w0 and w1 and lastMask = w0 ^ w1.
            try
            {
                string uniqueID = string.Empty, uniqueKey =string.Empty;
                // Explicit _uniqueID and _uniqueKey let SerializeAsync's workers avoid calling
                // cNetworkManager. The key-name list uses fixed strings instead, so it decodes
                // independently of the device identity.
                if (!isKeyNameList)
                {
                    uniqueID = _uniqueID != null ? _uniqueID : cNetworkManager.GetInstance().DeviceID;
                    uniqueKey = _uniqueKey != null ? _uniqueKey : cNetworkManager.GetInstance().SecretKey;
                }
                else
                {
                    uniqueID = "YOUR_KEY_LIST_ID";
                    uniqueKey = "YOUR_KEY_LIST_SECRET";
                }
                
                string[] p = new string[] { uniqueID, uniqueKey, this.m_uniqueSecretKey };

                var result = m_getMask_result;
                result.Clear();

                // count carries over between the three strings, so one word can mix characters
                // from two of them.
                int count = 0;
                uint val = 0;
                foreach (var src in p)
                {
                    foreach (var c in src)
                    {
                        // Example: 'A' (0x41) then 'B' (0x42) give 0x41 | (0x42 << 4) = 0x461.
                        val |= (uint)((int)((byte)c) << count);
                        count += 4;

                        if (count >= 32)
                        {
                            result.Add(val);
                            val = 0;
                            count = 0;
                        }
                    }
                }
                lastMask = 0;
                foreach (var v in result)
                {
                    // Assigning the first word and XOR-ing the rest is the same as XOR-ing every
                    // word. With no complete word, lastMask stays 0 and an empty array is
                    // returned.
                    if (lastMask == 0)
                        lastMask = v;
                    else
                        lastMask = lastMask ^ v;
                }

                // ToArray copies the words, so the caller holds no reference to the reused list.
                return result.ToArray();
            }
            catch (Exception e)
            {
                // A failure yields a null mask, which Serialize reports as false and Deserialize
                // as null.
                lastMask = 0;
                return null;
            }
        }
        
        /// <summary>
        /// 파일 암호화에 사용되는 Key를 생성한다.
        /// </summary>
        private byte[] MakeKey(string input)
        {
            // Pads with '0' or truncates to 16 characters, so "abc" becomes "abc0000000000000".
            // Non-ASCII characters encode to more than one UTF-8 byte, so the array can exceed 16
            // bytes.
            string key = input.PadRight(KeyLength, '0').Substring(0, KeyLength);
            return Encoding.UTF8.GetBytes(key);
        }

        /// <summary>
        /// 파일 암호화에 사용되는 IV를 생성한다.
        /// </summary>
        private byte[] MakeIV(string input)
        {
            // Same pad-or-truncate rule as MakeKey, using IVLength.
            string key = input.PadRight(IVLength, '0').Substring(0, IVLength);
            return Encoding.UTF8.GetBytes(key);
        }


        #endregion

        # region == Length Name Manager ==

        /// <summary>
        /// 키네임 리스트 체크
        /// </summary>
        private bool isKeyNameList
        {
            // True only for the instance that stores the key-name list itself.
            get { return KeyNameList == this.m_keyName; }
        }

        /// <summary>
        /// 외부로 노출될 길이데이터를 위한 키를 생성한다.
        /// </summary>
        static string GetLengthName(string n)
        {
            // The length entry's key is derived by cMd5 from the name plus "_length", so
            // CleanCache can rebuild it from a stored key name alone.
            cMd5 range = new cMd5(n + "_length");
            return range.get();
        }

        /// <summary>
        /// 외부로 노출될 길이데이터를 위한 키를 생성한다.
        /// </summary>
        private string LengthName
        {
            get { return GetLengthName(m_keyName); }
        }

        #endregion


        #region == Length 처리 ==

        /// <summary>
        /// 데이터의 길이 값을 Base64로 처리하기 위한 스트링 값을 생성한다.
        /// </summary>
        private string FromDataLengthBase64(int length, uint lastMask)
        {
            // Fills 1024 random bytes and hides the length as a pointer chain. Offset 0 holds the
            // first pointer, and each pointer, XOR-ed with lastMask, gives the offset of the next.
            // After eight hops the last slot holds length ^ lastMask. ToDataLength follows the
            // same chain, and any failure returns null.
            try
            {
                byte[] byteForLength = BitConverter.GetBytes(length ^ (int)lastMask);
                byte[] lengthData = new byte[LengthDataSize];
                System.Random rnd = new System.Random();

                for (int i = 0; i < lengthData.Length; i++)
                {
                    lengthData[i] = (byte)rnd.Next(0, 0xFF);
                }

                var addresses = m_FromDataLengthBase64_addresses;
                addresses.Clear();

                // Offset where the next pointer is written; it starts at 0 so the first pointer
                // lands at the start of the buffer.
                int addressPreLength = 0;
                for (int i = 0; i < AddressSize; i++)
                {
                    //Address
                    //Duplicate Prevent(1 ~ 255)
                    int address;
                    while (true)
                    {
                        bool isContinue = false;
                        // Offsets are multiples of 4 from 4 to 1016, so distinct 4-byte slots
                        // never overlap one another or the slot at 0.
                        address = ((byte)rnd.Next(1, 0xFF)) * 4;
                        foreach (var a in addresses)
                        {
                            if (a == address)
                            {
                                isContinue = true;
                                break;
                            }
                        }
                        if (isContinue == false)
                            break;
                    }

                    //[byte]Address
                    //Next Position Data
                    byte[] byteForNextPosition = BitConverter.GetBytes(address ^ (int)lastMask);
                    // Trace: the pointer to a0 goes at 0, the pointer to a1 at a0, and so on up to
                    // the pointer to a7 at a6. The length is then written at a7.
                    if (addresses.Count == 0)
                    {
                        Array.Copy(byteForNextPosition, lengthData, byteForNextPosition.Length);
                    }
                    else if(!ArrayCopy(byteForNextPosition, 0,lengthData, addressPreLength, byteForNextPosition.Length))
                        return null;
                    

                    addresses.Add(address);
                    addressPreLength = address;
                }

                //[byte]lenth
                //Final Length
                if (!ArrayCopy(byteForLength, 0, lengthData, addressPreLength, byteForLength.Length))
                    return null;

                return Convert.ToBase64String(lengthData);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
                return null;
            }
        }

        
        /// <summary>
        /// 데이터의 Base 64 스트링 값을 길이 값으로 변환한다.
        /// </summary>
        private int ToDataLength(string base64, uint lastMask)
        {
            // Starts at offset 0, and each of eight reads XOR-ed with lastMask gives the next
            // offset; a ninth read gives the length. A different lastMask leads to different
            // offsets. A bounds failure or exception returns 0, which Deserialize treats as
            // corrupt data.
            try
            {
                byte[] data = Convert.FromBase64String(base64);
                
                byte[] lengthData = new byte[4]; //Int32 = 4byte
                int address = 0;
                for (int i = 0; i < AddressSize; i++)
                {
                    if (!ArrayCopy(data, address, lengthData, 0, lengthData.Length))
                        return 0;

                    address = BitConverter.ToInt32(lengthData, 0) ^ (int)lastMask;
                }
                if (!ArrayCopy(data, address, lengthData, 0, lengthData.Length))
                        return 0;

                return BitConverter.ToInt32(lengthData, 0) ^ (int)lastMask;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return 0;
            }
        }

        #endregion

        #region == Text Save, Load ==

        /// <summary>
        /// Serializable wrapper so text goes through BinaryFormatter as an object; SaveText stores
        /// a one-element array in it.
        /// </summary>
        [Serializable]
        private class cStringArray
        {
            public string[] arr;

            public cStringArray() { }
        }

        /// <summary>
        /// Serializable wrapper so raw bytes use the same Serialize path as other objects.
        /// </summary>
        [Serializable]
        private class cByteArray
        {
            public byte[] arr;
            public cByteArray() { }
        }


        /// <summary>
        /// 텍스트 데이터를 저장한다.
        /// </summary>
        public bool SaveText(string text)
        {
            try
            {
                cStringArray arr = new cStringArray();
                arr.arr = new string[] { text };
                return this.Serialize(arr);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 텍스트 데이터를 불러온다.
        /// </summary>
        public string LoadText()
        {
            // Returns null when nothing is stored or decoding throws, and string.Empty when
            // Deserialize yields null after deleting a corrupt entry. Otherwise it returns the
            // first element.
            try
            {
                if (this.Exists())
                {
                    try
                    {
                        cStringArray result = this.Deserialize<cStringArray>();
                        if (result == null)
                            return string.Empty;
                        return result.arr[0];
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return null;
        }
        #endregion


        #region == Binary Save, Load ==


        /// <summary>
        /// 바이너리 데이터를 저장한다.
        /// </summary>
        public bool SaveBinary(byte[] bytes)
        {
            try
            {
                var byteArr = new cByteArray();
                byteArr.arr = bytes;
                return this.Serialize(byteArr);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 바이너리 데이터를 불러온다.
        /// </summary>
        public byte[] LoadBinary()
        {
            try
            {
                // Returns null both for a missing entry and for one that failed to decode;
                // Deserialize has already removed a corrupt entry.
                if (this.Exists())
                {
                    try
                    {
                        cByteArray result = this.Deserialize<cByteArray>();
                        if (result == null)
                            return null;
                        return result.arr;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return null;
        }
        #endregion



        #region == TextList Save, Load ==

        /// <summary>
        /// 텍스트 리스트 데이터를 저장한다.
        /// </summary>
        public bool SaveTextList(string[] text)
        {
            try
            {
                cStringArray arr = new cStringArray();
                arr.arr = text;
                return this.Serialize(arr);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 텍스트 리스트 데이터를 불러온다.
        /// </summary>
        public string[] LoadTextList()
        {
            // Reads Exists and GetData on the calling thread. SerializeAsync instead calls the
            // overload from a worker, with data read beforehand and explicit identity values.
            return LoadTextList(this.Exists(), this.GetData());
        }
        private string[] LoadTextList(bool hasKey, string[] data, string uniqueID = null, string uniqueKey = null)
        {
            try
            {
                if (hasKey)
                {
                    try
                    {
                        cStringArray result = this.Deserialize<cStringArray>(data, uniqueID, uniqueKey);
                        if (result == null)
                            return null;

                        return result.arr;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return null;
        }
        #endregion



        #region == Serialize, Deserialize ==

        /// <summary>
        /// 객체를 파일로 저장한다.
        /// </summary>
        public bool Serialize<T>(T obj) where T : class
        {
            // Writes the masked payload under m_keyName and the length record under LengthName.
            // For ordinary instances it then loads the key-name list, appends m_keyName only if
            // absent, and saves the list back through a separate instance.
            try
            {
                uint lastMask = 0;
                uint[] mask = getMask(out lastMask);
                if (mask == null)
                    return false;

                cXor xorMasker = new cXor(mask);
                IFormatter formatter = new BinaryFormatter();
                using (MemoryStream m = new MemoryStream())
                {
                    try
                    {
                        formatter.Serialize(m, obj);
                        // GetBuffer returns the stream's whole internal buffer, which can be
                        // longer than the data. The length record taken from m.Length lets
                        // Deserialize keep only the real bytes.
                        byte[] d = m.GetBuffer();

                        //Mask
                        d = xorMasker.process(d, d.Length);

                        // Base64 String
                        string base64 = Convert.ToBase64String(d);
                        //Base64 String
                        if (base64 == null)
                        {
                            Debug.LogError("base 64 generated failed!");
                            return false;
                        }

                        // Uses m.Length rather than d.Length, because d may include unused
                        // capacity.
                        string base64len = this.FromDataLengthBase64((int)m.Length, lastMask);  // Base64 String
                        
                        if (string.IsNullOrEmpty(base64len))
                        {
                            Debug.LogError("base 64 len generated failed!");
                            return false;
                        }


                        if (base64len == string.Empty)
                        {
                            Debug.LogError("base 64 len generated failed!");
                            return false;
                        }
                        

                        // Exists checks only m_keyName; the length entry under LengthName is
                        // written right after it.
                        PlayerPrefs.SetString(this.m_keyName, base64);
                        PlayerPrefs.SetString(LengthName, base64len);

                        // Skipped for the list instance itself, because saving the list goes
                        // through this same method and would otherwise re-enter it.
                        if (!isKeyNameList)
                        {
                            cDataCache cache_keyName = new cDataCache(KeyNameList, string.Empty);
                            var keyNameList = cache_keyName.LoadTextList();
                            var newList = m_Serialize_newList;
                            newList.Clear();
                            if (keyNameList != null)
                            {
                                foreach (var k in keyNameList)
                                    newList.Add(k);
                            }
                            bool isAlreadyHasKey = false;
                            foreach (var k in newList)
                            {
                                if (k == this.m_keyName)
                                {
                                    isAlreadyHasKey = true;
                                    break;
                                }
                            }
                            if(!isAlreadyHasKey)
                                newList.Add(this.m_keyName);

                            cache_keyName = null;
                            cache_keyName = new cDataCache(KeyNameList, string.Empty);
                            cache_keyName.SaveTextList(newList.ToArray());
                            cache_keyName = null;
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }

        /// <summary>
        /// 객체를 백그라운드 스레드에서 직렬화하여 저장한다.
        /// </summary>
        public void SerializeAsync<T>(T obj, Action<string> keySaveCallback) where T : class
        {
            // Starts the coroutine on cGameManager with a no-op result callback, so callers learn
            // of failure only through the log.
            cGameManager.StartCoroutine(this.SerializeAsync(obj, result => { }, keySaveCallback));
        }

        private System.Collections.IEnumerator SerializeAsync<T>(T obj, Action<bool> resultCallback, Action<string> keySaveCallback) where T : class
        {
            // Runs masking, serialization and length encoding on one cThread and the key-list
            // merge on another. It polls each frame until both are done, then writes PlayerPrefs
            // from the coroutine.
            uint lastMask = 0;
            uint[] mask = null;
            bool exception = false;
            string base64 = null;
            string base64len = null;
            cThread thread2 = null;
            var newList = m_Serialize_newList;
            newList.Clear();
            // Identity values are read before any worker starts and passed to getMask and
            // LoadTextList, so the workers do not call cNetworkManager.
            string uniqueID = cNetworkManager.GetInstance().DeviceID;
            string uniqueKey = cNetworkManager.GetInstance().SecretKey;

            cThread thread1 = cThread.Start(new Action(() =>
            {
                mask = getMask(out lastMask, uniqueID, uniqueKey);
                cXor xorMasker = new cXor(mask);
                IFormatter formatter = new BinaryFormatter();
                using (MemoryStream m = new MemoryStream())
                {
                    byte[] d = null;
                    formatter.Serialize(m, obj);
                    d = m.GetBuffer();
                    d = xorMasker.process(d, d.Length);
                    base64 = Convert.ToBase64String(d);
                    base64len = FromDataLengthBase64((int)m.Length, lastMask);
                    if (string.IsNullOrEmpty(base64len))
                    {
                        Debug.LogError("savedata broken!");
                    }
                }
            }), null);

            if (this.m_keyName != KeyNameList)
            {
                cDataCache listCache = new cDataCache(KeyNameList, string.Empty);
                // The list's stored strings and existence flag are read before thread2 starts; the
                // worker only decodes the values it is given.
                string[] data = listCache.GetData();
                bool hasKey = listCache.Exists();
                thread2 = cThread.Start(new Action(() =>
                {
                    var keyNameList = listCache.LoadTextList(hasKey, data, uniqueID, uniqueKey);
                    if (keyNameList != null)
                    {
                        foreach (var k in keyNameList)
                            newList.Add(k);
                    }
                    bool isAlreadyHasKey = false;
                    foreach (var k in newList)
                    {
                        if (k == this.m_keyName)
                        {
                            isAlreadyHasKey = true;
                            break;
                        }
                    }
                    if (!isAlreadyHasKey)
                        newList.Add(this.m_keyName);
                }), null);
            }

            // Yields one frame at a time until both workers report Done.
            while (!thread1.Done || !thread2.Done)
                yield return null;

            if (thread1.Error != null)
            {
                Debug.LogError(thread1.Error.Message);
                resultCallback(false);
                yield break;
            }
            if (thread2.Error != null)
            {
                Debug.LogError(thread2.Error.Message);
                resultCallback(false);
                yield break;
            }
            if (string.IsNullOrEmpty(base64))
            {
                resultCallback(false);
                yield break;
            }
            if (string.IsNullOrEmpty(base64len))
            {
                resultCallback(false);
                yield break;
            }

            // keySaveCallback receives the instance secret only once both encoded strings are
            // ready, and before they are written.
            if (keySaveCallback != null)
                keySaveCallback(this.m_uniqueSecretKey);

            try
            {
                PlayerPrefs.SetString(this.m_keyName, base64);
                PlayerPrefs.SetString(LengthName, base64len);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                exception = true;
            }
            if (exception)
            {
                resultCallback(false);
                yield break;
            }

            // newList, filled by thread2, is saved as the new key-name list after the data entry
            // itself.
            if (newList != null)
            {
                try
                {
                    cDataCache cache_keyName = null;
                    cache_keyName = new cDataCache(KeyNameList, string.Empty);
                    cache_keyName.SaveTextList(newList.ToArray());
                    cache_keyName = null;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    exception = true;
                }
            }
            if (exception)
            {
                resultCallback(false);
                yield break;
            }

            resultCallback(true);
        }

        /// <summary>
        /// 저장된 데이터와 길이 데이터를 읽어온다.
        /// </summary>
        private string[] GetData()
        {
            // Returns the payload and the length record, in that order. A missing entry gives
            // empty strings; the empty length record decodes to 0, which makes Deserialize return
            // null.
            string base64len = PlayerPrefs.GetString(this.LengthName, string.Empty);
            string base64 = PlayerPrefs.GetString(this.m_keyName, string.Empty);
            return new string[] { base64, base64len };
        }

        /// <summary>
        /// 파일을 객체화한다.
        /// </summary>
        public T Deserialize<T>() where T : class
        {
            return this.Deserialize<T>(this.GetData());
        }
        private T Deserialize<T>(string[] data, string uniqueID = null, string uniqueKey = null) where T : class
        {
            // Any decoding failure deletes both entries, so an entry that is corrupt or was saved
            // with other identity values is removed rather than retried.
            T result = null;
            try
            {
                uint lastMask = 0;
                uint[] mask = getMask(out lastMask, uniqueID, uniqueKey);
                if (mask == null)
                    return null;


                cXor xorMasker = new cXor(mask);
                IFormatter formatter = new BinaryFormatter();
                using (MemoryStream m = new MemoryStream())
                {
                    try
                    {
                        string base64 = data[0];
                        string base64len = data[1];

                        //Get Source Data Length
                        int length = this.ToDataLength(base64len, lastMask);
                        // 0 is ToDataLength's failure value, for example for an empty or altered
                        // length record.
                        if (length == 0)
                        {
                            this.Delete();
                            return null;
                        }

                        byte[] d = Convert.FromBase64String(base64);
                        if (xorMasker != null)
                            d = xorMasker.process(d, d.Length);


                        // Writes only the first length bytes, dropping the unused capacity that
                        // GetBuffer included when saving.
                        m.Write(d, 0, length);
                        m.Seek(0, SeekOrigin.Begin);
                        result = (T)formatter.Deserialize(m);
                        return result;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        this.Delete();
                        result = null;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                this.Delete();
                result = null;
            }
            return result;
        }



        #endregion



        #region == Delete ==

        /// <summary>
        /// 저장했던 파일을 삭제한다.
        /// </summary>
        public void Delete()
        {
            try
            {
                // Both keys are removed only when the main entry exists; a length entry without
                // its main entry is left in place.
                if (this.Exists())
                {
                    PlayerPrefs.DeleteKey(this.m_keyName);
                    PlayerPrefs.DeleteKey(LengthName);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        #endregion



        #region == Exists ==

        /// <summary>
        /// 파일이 존재하는지 여부를 판단한다.
        /// </summary>
        public bool Exists()
        {
            return PlayerPrefs.HasKey(this.m_keyName);
        }

        #endregion



        #region == CleanCache ==

        /// <summary>
        /// 전체 캐쉬를 삭제한다.
        /// </summary>
        public static void CleanCache()
        {
            // Deletes each listed key and its derived length key, then the list entry. If the list
            // cannot be loaded, only the list's own main key is deleted here.
            try
            {
                cDataCache cache_keyName = new cDataCache(KeyNameList, string.Empty);
                var keyNameList = cache_keyName.LoadTextList();
                if (keyNameList == null)
                {
                    PlayerPrefs.DeleteKey(KeyNameList);
                    return;
                }

                foreach (var key in keyNameList)
                {
                    PlayerPrefs.DeleteKey(key);
                    PlayerPrefs.DeleteKey(cDataCache.GetLengthName(key));
                }
                PlayerPrefs.DeleteKey(KeyNameList);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        #endregion



        #region == Save Function ==

        /// <summary>
        /// 현재까지 저장된 데이터를 확정한다.
        /// </summary>
        public static void Save()
        {
            // Flushes pending PlayerPrefs changes to storage; the save methods only set values.
            PlayerPrefs.Save();
        }

        #endregion

    }
}
