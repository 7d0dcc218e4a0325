/*
 * Holds one DLC manifest entry: the bundle name, base name, content hash, Unity hash, DLC version,
 * the two file sizes, and the cache, download, data-type and ignore-category codes. An entry is
 * built from separate values, copied from another entry, or decoded from a fixed-width byte record
 * that is first passed through cXor. The name is joined with either hash to form fileName or
 * fileNameWithUnityHash. basename is read back with forward slashes, and baseDlcName also strips
 * the Assets/Fixdata/ prefix.
 */
using Samurai.Security;
using System.Text;

namespace Samurai
{
    public class cDlcManifest
    {
        /// <summary>
        /// Column widths of the decoded record; GetString trims the padding from the UTF-8 text
        /// columns.
        /// </summary>
        private const int NameColumnLength = 32;
        private const int BaseNameColumnLength = 64;
        private const int HashColumnLength = 32;
        private const int DlcVersionLength = 64;
        private static readonly uint[] DlcManifestKeys = { 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000, 0x00000000 };

        private string m_name;
        private string m_basename;
        private string m_hash;
        private string m_unityHash;

        private string m_DlcVersion;
        private eCacheType m_cache;
        private eDownloadType m_downloadType;
        private eDataType m_dataType;
        private long m_filesize;
        private long m_baseFilesize;
        private eIgnoreCategories m_ignoreCategory;

        // 微妙にインスタンス使い回されるんだけど、一時的にリスト作り直して干渉を避けたくない場合用
        public bool update = false;

        public cDlcManifest(string _name, string _hash, string _unityHash, string _dlcVersion, eCacheType _cache, eDownloadType _downloadType, string _basename, eDataType _dataType, eIgnoreCategories _ignoreCategory)
        {
            this.m_name = _name;
            // Every exact, case-sensitive occurrence of Assets/Fixdata/ is removed, so a backslash
            // form survives until baseDlcName.
            this.m_basename = _basename.Replace("Assets/Fixdata/",string.Empty);
            this.m_hash = _hash;
            this.m_unityHash = _unityHash;
            this.m_DlcVersion = _dlcVersion;
            this.m_cache = _cache;
            this.m_downloadType = _downloadType;
            this.m_dataType = _dataType;
            this.m_ignoreCategory = _ignoreCategory;
        }

        /// <summary>
        /// Copy writes into its argument, so this fills the new instance from baseData.
        /// </summary>
        public cDlcManifest(cDlcManifest baseData)
        {
            baseData.Copy(this);
        }

        public cDlcManifest(byte[] bytes)
        {
            this.Decode(bytes);
        }

        /// <summary>
        /// Base DLCから取ってきたやつを除外したアセットバンドル名
        /// 例： ASSETS/MAINASSETS/Backgrounds/BG_space.unity3d
        /// </summary>
        public string name
        {
            get
            {
                return this.m_name;
            }
        }

        public string basename
        {
            get
            {
                // Backslashes are normalised on every read, so Assets\Fixdata\bg\a becomes
                // Assets/Fixdata/bg/a.
                return m_basename.Replace ("\\", "/");
            }
        }
        public string baseDlcName{
            get{
                // The prefix is stripped after normalising, so that same value gives bg/a.
                return this.basename.Replace("Assets/Fixdata/",string.Empty);
            }
        }
        public string fileName
        {
            get
            {
                // Name bg with hash 1f gives bg_1f; fileNameWithUnityHash joins the Unity hash the
                // same way.
                return this.m_name + "_" + this.m_hash;
            }
        }

        public string fileNameWithUnityHash
        {
            get
            {
                return m_name + "_" + m_unityHash;
            }
        }

        public string hash
        {
            get
            {
                return this.m_hash;
            }
            set
            {
                this.m_hash = value;
            }
        }

        public string unityHash
        {
            get
            {
                return this.m_unityHash;
            }
            set
            {
                this.m_unityHash = value;
            }
        }

        public string DlcVersion
        {
            get
            {
                return this.m_DlcVersion;
            }
            set
            {
                this.m_DlcVersion = value;
            }
        }

        public eCacheType cache
        {
            get
            {
                // An unset None is turned into Cache on first read and stored, so later reads see
                // Cache.
                if (this.m_cache == eCacheType.None)
                {
                    this.m_cache = eCacheType.Cache;
                }
                return this.m_cache;
            }
            set
            {
                this.m_cache = value;
            }
        }

        public eDownloadType downloadType
        {
            get
            {
                return this.m_downloadType;
            }
            set
            {
                this.m_downloadType = value;
            }
        }

        public long fileSize
        {
            get {
                return this.m_filesize;
            }
        }

        public long baseFileSize
        {
            get {
                return this.m_baseFilesize;
            }
        }


        public eDataType dataType
        {
            get { return this.m_dataType; }
        }

        public eIgnoreCategories ignoreCategory
        {
            get { return this.m_ignoreCategory; }
            set { this.m_ignoreCategory = value; }
        }

        /// <summary>
        /// Copies from this instance into distData, stripping the base name prefix again on the
        /// way; the public update flag is not copied.
        /// </summary>
        public void Copy(cDlcManifest distData)
        {
            distData.m_name = this.m_name;
            distData.m_basename = this.m_basename.Replace("Assets/Fixdata/",string.Empty);
            distData.m_hash = this.m_hash;
            distData.m_unityHash = this.m_unityHash;
            distData.m_DlcVersion = this.m_DlcVersion;
            distData.m_filesize = this.m_filesize;
            distData.m_baseFilesize = this.m_baseFilesize;
            distData.m_cache = this.m_cache;
            distData.m_downloadType = this.m_downloadType;
            distData.m_dataType = this.m_dataType;
            distData.m_ignoreCategory = this.m_ignoreCategory;
        }

        public static int decodeDataSize
        {
            get { return 248; }
        }

        private string GetString(byte[] datas, int index, int length)
        {
            // Copies exactly length bytes from index, so a source that is too short makes
            // Array.Copy throw.
            byte[] values = new byte[length];

            System.Array.Copy (datas, index, values, 0, length);

            // Trim removes surrounding white space and CRLF pairs are dropped. Trailing NULs are
            // cut last, so bg followed by NUL bytes becomes bg.
            string str = Encoding.UTF8.GetString (values).Trim ().Replace ("\r\n", string.Empty).TrimEnd ('\0');

            return str;
        }

        private void Decode(byte[] bytes)
        {
            cXor cryptoXor = new cXor(DlcManifestKeys);
            // The whole array is processed before any field is read, so every offset below refers
            // to the processed bytes.
            bytes = cryptoXor.process(bytes, bytes.Length);

            // Fields are read in a fixed order. Name is at 0, basename at 32, hash at 96, Unity
            // hash at 128, version at 160, file size at 224 and base file size at 232. Cache,
            // download type, data type and ignore category follow as one byte each at 240 to 243.
            int index = 0;

            {
                m_name = GetString(bytes, index, cDlcManifest.NameColumnLength);
                index += cDlcManifest.NameColumnLength;
            }

            {
                m_basename = GetString(bytes, index, cDlcManifest.BaseNameColumnLength);
                index += cDlcManifest.BaseNameColumnLength;
            }

            {
                m_hash = GetString(bytes, index, cDlcManifest.NameColumnLength);
                index += cDlcManifest.HashColumnLength;
            }

            {
                m_unityHash = GetString(bytes, index, cDlcManifest.NameColumnLength);
                index += cDlcManifest.NameColumnLength;
            }

            {
                m_DlcVersion = GetString(bytes, index, cDlcManifest.DlcVersionLength);
                index += cDlcManifest.DlcVersionLength;
            }

            {
                // BitConverter reads eight bytes in the platform's byte order.
                m_filesize = System.BitConverter.ToInt64(bytes,index);
                index += 8;
            }

            {
                m_baseFilesize = System.BitConverter.ToInt64(bytes,index);
                index += 8;
            }

            {
                // Each byte is cast to its enum without a range check, so an unknown code gives an
                // undefined enum value.
                m_cache = (eCacheType)(bytes[index]);
                ++index;
            }

            {
                m_downloadType = (eDownloadType)(bytes[index]);
                ++index;
            }

            {
                m_dataType = (eDataType)(bytes[index]);
                ++index;
            }

            {
                m_ignoreCategory = (eIgnoreCategories)(bytes[index]);
                ++index;
            }
        }

    }
}
