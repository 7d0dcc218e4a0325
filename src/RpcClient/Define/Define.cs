/*
 * Declares plain data classes for chat rooms, client statistics, multiplayer authentication, field
 * and battle state, rewards, chat messages and debug logs. Each class has only public fields and
 * an empty constructor, so callers fill an instance by assignment, and nothing here checks ranges,
 * array lengths or nulls. Each class overrides ToString to build a one-line summary. Scalars are
 * written as they are, null strings as empty parentheses, arrays only as an element count in
 * brackets, and nested objects through their own ToString. The classes reuse one another: auth
 * results and field units carry login, enemy and quest-result arrays, battle queues nest both
 * condition classes, and rewards nest MultiplayItemParam.
 */
namespace RpcClient.Define {
    using System;
    using System.Text;
    
    
    /// <summary>
    /// チャット部屋情報
    /// </summary>
    public class Room
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id;
        
        /// <summary>
        /// 名前
        /// </summary>
        public string Name;
        
        /// <summary>
        /// The empty constructor leaves Id at 0 and Name at null, and ToString below still works in
        /// that state.
        /// </summary>
        public Room() {
        }
        
        public override string ToString() {
            // The prefix ends in a space and each label begins with one, so the output has two
            // spaces after the colon; for Id 3 and a null Name the result is "Room:  Id(3)
            // Name()".
            StringBuilder __sb = new StringBuilder("Room: ");
            __sb.Append(" Id(");
            __sb.Append(Id);
            __sb.Append(")");
            __sb.Append(" Name(");
            // A null Name and an empty Name both print as empty parentheses, so the text cannot
            // tell them apart.
            if ((Name == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(Name);
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// クライアント情報
    /// </summary>
    public class ClientStatistics
    {
        /// <summary>
        /// CPU使用率
        /// </summary>
        public int CpuUsage;
        
        public ClientStatistics() {
        }
        
        /// <summary>
        /// The int is printed in full with no scaling or percent sign, so a stored 42 gives
        /// "ClientStatistics:  CpuUsage(42)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("ClientStatistics: ");
            __sb.Append(" CpuUsage(");
            __sb.Append(CpuUsage);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// 特殊な型をサポートしていないシリアライザのテストにつかいます。
    /// </summary>
    public class SupportedType
    {
        /// <summary>
        /// byte
        /// </summary>
        public byte Byte;
        
        /// <summary>
        /// Each scalar field below keeps its declared width, so short covers -32768..32767, ushort
        /// 0..65535 and byte 0..255, and a value out of range has to be cast in by the caller.
        /// </summary>
        public short Short;
        
        public ushort UnsignedShort;
        
        public int Integer;
        
        public long Long;
        
        public uint UnsignedInteger;
        
        public ulong UnsignedLong;
        
        public float Float;
        
        public double Double;
        
        public bool Bool;
        
        public string String;
        
        public EnumSupport EnumValue;
        
        /// <summary>
        /// Left unset, this holds DateTime.MinValue, and ToString then prints that value rather
        /// than an empty field.
        /// </summary>
        public System.DateTime Datetime;
        
        /// <summary>
        /// The array fields start as null; ToString treats null the same as an empty array.
        /// </summary>
        public byte[] ByteArray;
        
        public short[] ShortArray;
        
        public ushort[] UnsignedShortArray;
        
        public int[] IntegerArray;
        
        public uint[] UnsignedIntegerArray;
        
        public long[] LongArray;
        
        public ulong[] UnsignedLongArray;
        
        public float[] FloatArray;
        
        public double[] DoubleArray;
        
        public bool[] BoolArray;
        
        public string[] StringArray;
        
        public EnumSupport[] EnumValueArray;
        
        /// <summary>
        /// This is the only array here whose elements are a class type, yet ToString still reports
        /// only its length and never calls Room.ToString on the elements.
        /// </summary>
        public Room[] RoomArray;
        
        public System.DateTime[] DatetimeArray;
        
        public SupportedType() {
        }
        
        /// <summary>
        /// Numbers, the float, the double and the DateTime go through StringBuilder overloads that
        /// format with the current culture, so the decimal separator and date layout depend on the
        /// machine's settings.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("SupportedType: ");
            __sb.Append(" Byte(");
            __sb.Append(Byte);
            __sb.Append(")");
            __sb.Append(" Short(");
            __sb.Append(Short);
            __sb.Append(")");
            __sb.Append(" UnsignedShort(");
            __sb.Append(UnsignedShort);
            __sb.Append(")");
            __sb.Append(" Integer(");
            __sb.Append(Integer);
            __sb.Append(")");
            __sb.Append(" Long(");
            __sb.Append(Long);
            __sb.Append(")");
            __sb.Append(" UnsignedInteger(");
            __sb.Append(UnsignedInteger);
            __sb.Append(")");
            __sb.Append(" UnsignedLong(");
            __sb.Append(UnsignedLong);
            __sb.Append(")");
            __sb.Append(" Float(");
            // Under a culture that uses a comma, a Float of 1.5 prints as "Float(1,5)" rather than
            // "Float(1.5)".
            __sb.Append(Float);
            __sb.Append(")");
            __sb.Append(" Double(");
            __sb.Append(Double);
            __sb.Append(")");
            __sb.Append(" Bool(");
            // Booleans are written as "True" or "False", with a capital first letter.
            __sb.Append(Bool);
            __sb.Append(")");
            __sb.Append(" String(");
            if ((String == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(String);
            }
            __sb.Append(")");
            __sb.Append(" EnumValue(");
            // This goes through Append(object), so the text is whatever the value's own ToString
            // returns.
            __sb.Append(EnumValue);
            __sb.Append(")");
            __sb.Append(" Datetime(");
            __sb.Append(Datetime);
            __sb.Append(")");
            __sb.Append(" ByteArray(");
            // Only the length is shown: an array holding 3 values prints "[3]", while both a null
            // array and an empty one print "[0]".
            if ((this.ByteArray != null)) {
                // The length is joined to "]" first and then to "[", so a length of 3 becomes "3]"
                // and then "[3]".
                __sb.Append(("[" 
                            + (this.ByteArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" ShortArray(");
            if ((this.ShortArray != null)) {
                __sb.Append(("[" 
                            + (this.ShortArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" UnsignedShortArray(");
            if ((this.UnsignedShortArray != null)) {
                __sb.Append(("[" 
                            + (this.UnsignedShortArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" IntegerArray(");
            if ((this.IntegerArray != null)) {
                __sb.Append(("[" 
                            + (this.IntegerArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" UnsignedIntegerArray(");
            if ((this.UnsignedIntegerArray != null)) {
                __sb.Append(("[" 
                            + (this.UnsignedIntegerArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" LongArray(");
            if ((this.LongArray != null)) {
                __sb.Append(("[" 
                            + (this.LongArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" UnsignedLongArray(");
            if ((this.UnsignedLongArray != null)) {
                __sb.Append(("[" 
                            + (this.UnsignedLongArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" FloatArray(");
            if ((this.FloatArray != null)) {
                __sb.Append(("[" 
                            + (this.FloatArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" DoubleArray(");
            if ((this.DoubleArray != null)) {
                __sb.Append(("[" 
                            + (this.DoubleArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" BoolArray(");
            if ((this.BoolArray != null)) {
                __sb.Append(("[" 
                            + (this.BoolArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" StringArray(");
            if ((this.StringArray != null)) {
                __sb.Append(("[" 
                            + (this.StringArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" EnumValueArray(");
            if ((this.EnumValueArray != null)) {
                __sb.Append(("[" 
                            + (this.EnumValueArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" RoomArray(");
            // Only the count appears here, so one Room with a long Name still prints as
            // "RoomArray([1])".
            if ((this.RoomArray != null)) {
                __sb.Append(("[" 
                            + (this.RoomArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" DatetimeArray(");
            if ((this.DatetimeArray != null)) {
                __sb.Append(("[" 
                            + (this.DatetimeArray.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// クエスト結果
    /// </summary>
    public class MultiplayQuestResult
    {
        /// <summary>
        /// As a ushort, id covers 0..65535.
        /// </summary>
        public ushort id;
        
        /// <summary>
        /// A byte counter holds 0..255, so assigning a larger count needs a cast, which wraps in an
        /// unchecked context: (byte)300 gives 44.
        /// </summary>
        public byte count;
        
        public MultiplayQuestResult() {
        }
        
        /// <summary>
        /// For id 7 and count 2 this returns "MultiplayQuestResult:  id(7) count(2)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayQuestResult: ");
            __sb.Append(" id(");
            __sb.Append(id);
            __sb.Append(")");
            __sb.Append(" count(");
            __sb.Append(count);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイサーバへの認証要求
    /// </summary>
    public class MultiplayAuthRequest
    {
        /// <summary>
        /// アクセストークン
        /// </summary>
        public string accessToken;
        
        /// <summary>
        /// ユーザーエージェント
        /// </summary>
        public string userAgent;
        
        /// <summary>
        /// プラットフォーム
        /// </summary>
        public string platform;
        
        /// <summary>
        /// クエストトークン
        /// </summary>
        public string questToken;
        
        /// <summary>
        /// クエスト個別ID
        /// </summary>
        public uint questUniqueID;
        
        /// <summary>
        /// マルチクエストID
        /// </summary>
        public int multiplayQuestID;
        
        /// <summary>
        /// DLCバージョン
        /// </summary>
        public string dlc_version;
        
        /// <summary>
        /// アプリバージョン
        /// </summary>
        public string app_version;
        
        /// <summary>
        /// 再認証処理を拒否
        /// </summary>
        public bool reauthCancel;
        
        /// <summary>
        /// After construction every string is null, both IDs are 0 and reauthCancel is false; the
        /// caller has to assign whatever it means to send.
        /// </summary>
        public MultiplayAuthRequest() {
        }
        
        /// <summary>
        /// Each string field is written in full, accessToken and questToken included, and a null
        /// one shows as empty parentheses.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayAuthRequest: ");
            __sb.Append(" accessToken(");
            if ((accessToken == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(accessToken);
            }
            __sb.Append(")");
            __sb.Append(" userAgent(");
            if ((userAgent == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(userAgent);
            }
            __sb.Append(")");
            __sb.Append(" platform(");
            if ((platform == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(platform);
            }
            __sb.Append(")");
            __sb.Append(" questToken(");
            if ((questToken == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(questToken);
            }
            __sb.Append(")");
            // questUniqueID is unsigned and multiplayQuestID is signed, so the two IDs do not
            // share a range even though both print as plain decimals.
            __sb.Append(" questUniqueID(");
            __sb.Append(questUniqueID);
            __sb.Append(")");
            __sb.Append(" multiplayQuestID(");
            __sb.Append(multiplayQuestID);
            __sb.Append(")");
            __sb.Append(" dlc_version(");
            if ((dlc_version == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(dlc_version);
            }
            __sb.Append(")");
            __sb.Append(" app_version(");
            if ((app_version == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(app_version);
            }
            __sb.Append(")");
            // The flag prints as True or False after the six text and number fields.
            __sb.Append(" reauthCancel(");
            __sb.Append(reauthCancel);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイフィールド上のユニット情報
    /// </summary>
    public class MultiplayFieldUnit
    {
        /// <summary>
        /// The three arrays start as null, and ToString counts them without touching their
        /// elements.
        /// </summary>
        public MultiplayFieldPlayerLogin[] logins;
        
        public MultiplayFieldEnemyUnit[] enemies;
        
        /// <summary>
        /// クエスト結果
        /// </summary>
        public MultiplayQuestResult[] questResult;
        
        public MultiplayFieldUnit() {
        }
        
        /// <summary>
        /// With two logins, a null enemies array and one quest result, the output ends with "
        /// logins([2]) enemies([0]) questResult([1])".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayFieldUnit: ");
            __sb.Append(" logins(");
            if ((this.logins != null)) {
                __sb.Append(("[" 
                            + (this.logins.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" enemies(");
            if ((this.enemies != null)) {
                __sb.Append(("[" 
                            + (this.enemies.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" questResult(");
            if ((this.questResult != null)) {
                __sb.Append(("[" 
                            + (this.questResult.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイサーバへの認証結果
    /// </summary>
    public class MultiplayAuthResult
    {
        /// <summary>
        /// clientId and nowHp are signed ints, while encountId below is a byte limited to 0..255.
        /// </summary>
        public int clientId;
        
        public int nowHp;
        
        public byte encountId;
        
        /// <summary>
        /// 前回のメッセージで全滅して地点復帰していたら True　そうでなければ False
        /// </summary>
        public bool battleLose;
        
        /// <summary>
        /// 認証結果
        /// </summary>
        public AuthResult result;
        
        /// <summary>
        /// 認証ticks
        /// </summary>
        public long authTicks;
        
        /// <summary>
        /// リクエストを受け取ったときのticks
        /// </summary>
        public long nowTicks;
        
        /// <summary>
        /// プレイヤー情報
        /// </summary>
        public MultiplayFieldPlayerLogin[] logins;
        
        /// <summary>
        /// エネミー情報
        /// </summary>
        public MultiplayFieldEnemyUnit[] enemies;
        
        /// <summary>
        /// クエスト結果
        /// </summary>
        public MultiplayQuestResult[] questResult;
        
        /// <summary>
        /// Before anything is assigned, battleLose is false, both tick counts are 0, the three
        /// arrays are null and result holds the default value of its type.
        /// </summary>
        public MultiplayAuthResult() {
        }
        
        /// <summary>
        /// Tick fields are printed as raw long numbers and are not turned into dates or durations,
        /// so two results can be compared by subtracting the printed values.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayAuthResult: ");
            __sb.Append(" clientId(");
            __sb.Append(clientId);
            __sb.Append(")");
            __sb.Append(" nowHp(");
            __sb.Append(nowHp);
            __sb.Append(")");
            __sb.Append(" encountId(");
            __sb.Append(encountId);
            __sb.Append(")");
            __sb.Append(" battleLose(");
            __sb.Append(battleLose);
            __sb.Append(")");
            __sb.Append(" result(");
            __sb.Append(result);
            __sb.Append(")");
            __sb.Append(" authTicks(");
            __sb.Append(authTicks);
            __sb.Append(")");
            __sb.Append(" nowTicks(");
            __sb.Append(nowTicks);
            __sb.Append(")");
            // The array parts show only counts, so a result with 4 logins and no enemy array reads
            // "logins([4]) enemies([0])".
            __sb.Append(" logins(");
            if ((this.logins != null)) {
                __sb.Append(("[" 
                            + (this.logins.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" enemies(");
            if ((this.enemies != null)) {
                __sb.Append(("[" 
                            + (this.enemies.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" questResult(");
            if ((this.questResult != null)) {
                __sb.Append(("[" 
                            + (this.questResult.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイサーバへの再認証結果
    /// </summary>
    public class MultiplayResumeResult
    {
        /// <summary>
        /// 結果
        /// </summary>
        public ResumeResult result;
        
        /// <summary>
        /// nowTicks is a raw long with no unit conversion applied here; ToString prints the number
        /// as it is.
        /// </summary>
        public long nowTicks;
        
        public MultiplayResumeResult() {
        }
        
        /// <summary>
        /// For the default state this returns the result type's default text followed by "
        /// nowTicks(0)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayResumeResult: ");
            __sb.Append(" result(");
            __sb.Append(result);
            __sb.Append(")");
            __sb.Append(" nowTicks(");
            __sb.Append(nowTicks);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイフィールドログイン情報
    /// </summary>
    public class MultiplayFieldPlayerLogin
    {
        public int Id;
        
        public string Name;
        
        /// <summary>
        /// ResourceId is a byte, so it can only hold values 0..255.
        /// </summary>
        public byte ResourceId;
        
        /// <summary>
        /// プレイヤー固有ID。99999 を超えない数字
        /// </summary>
        public uint playerId;
        
        /// <summary>
        /// This class does not check the bound stated for playerId; as a uint the field accepts
        /// anything up to 4294967295.
        /// </summary>
        public MultiplayFieldPlayerLogin() {
        }
        
        /// <summary>
        /// The Name field follows the same null rule as the other string fields, so an unnamed
        /// login prints "Name()".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayFieldPlayerLogin: ");
            __sb.Append(" Id(");
            __sb.Append(Id);
            __sb.Append(")");
            __sb.Append(" Name(");
            if ((Name == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(Name);
            }
            __sb.Append(")");
            __sb.Append(" ResourceId(");
            __sb.Append(ResourceId);
            __sb.Append(")");
            __sb.Append(" playerId(");
            __sb.Append(playerId);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// フィールドプレイヤー情報
    /// </summary>
    public class MultiplayFieldPlayerUnit
    {
        public int Id;
        
        /// <summary>
        /// Direction and the fields after it are bytes limited to 0..255, apart from Encount, which
        /// is an int.
        /// </summary>
        public byte Direction;
        
        public byte X;
        
        public byte Y;
        
        /// <summary>
        /// warp is a byte rather than a bool, so any value 0..255 can be stored and printed.
        /// </summary>
        public byte warp;
        
        /// <summary>
        /// This Encount is an int, while the field of the same name in MultiplayFieldEnemyUnit is a
        /// byte, so copying a value above 255 across needs a cast that wraps.
        /// </summary>
        public int Encount;
        
        public MultiplayFieldPlayerUnit() {
        }
        
        /// <summary>
        /// All six fields are printed as decimals in declaration order, for example
        /// "MultiplayFieldPlayerUnit:  Id(1) Direction(2) X(10) Y(4) warp(0) Encount(0)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayFieldPlayerUnit: ");
            __sb.Append(" Id(");
            __sb.Append(Id);
            __sb.Append(")");
            __sb.Append(" Direction(");
            __sb.Append(Direction);
            __sb.Append(")");
            __sb.Append(" X(");
            __sb.Append(X);
            __sb.Append(")");
            __sb.Append(" Y(");
            __sb.Append(Y);
            __sb.Append(")");
            __sb.Append(" warp(");
            __sb.Append(warp);
            __sb.Append(")");
            __sb.Append(" Encount(");
            __sb.Append(Encount);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// フィールドエネミー情報
    /// </summary>
    public class MultiplayFieldEnemyUnit
    {
        public byte Id;
        
        public byte EnemyPartyId;
        
        /// <summary>
        /// Disappear is a byte and not a bool, so values other than 0 and 1 pass through unchanged.
        /// </summary>
        public byte Disappear;
        
        public byte Direction;
        
        public byte X;
        
        public byte Y;
        
        public byte Encount;
        
        public MultiplayFieldEnemyUnit() {
        }
        
        /// <summary>
        /// Every field is a byte, so each printed number falls between 0 and 255.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayFieldEnemyUnit: ");
            __sb.Append(" Id(");
            __sb.Append(Id);
            __sb.Append(")");
            __sb.Append(" EnemyPartyId(");
            __sb.Append(EnemyPartyId);
            __sb.Append(")");
            __sb.Append(" Disappear(");
            __sb.Append(Disappear);
            __sb.Append(")");
            __sb.Append(" Direction(");
            __sb.Append(Direction);
            __sb.Append(")");
            __sb.Append(" X(");
            __sb.Append(X);
            __sb.Append(")");
            __sb.Append(" Y(");
            __sb.Append(Y);
            __sb.Append(")");
            __sb.Append(" Encount(");
            __sb.Append(Encount);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイフィールド情報
    /// </summary>
    public class MultiplayField
    {
        /// <summary>
        /// プレイヤーリスト
        /// </summary>
        public MultiplayFieldPlayerUnit[] Players;
        
        /// <summary>
        /// エネミーリスト
        /// </summary>
        public MultiplayFieldEnemyUnit[] Enemys;
        
        /// <summary>
        /// ログアウトプレイヤーリスト
        /// </summary>
        public int[] logouts;
        
        public MultiplayField() {
        }
        
        /// <summary>
        /// Players, Enemys and logouts are all reported by count only, so the output says how many
        /// entries each list holds but not which ones.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayField: ");
            __sb.Append(" Players(");
            if ((this.Players != null)) {
                __sb.Append(("[" 
                            + (this.Players.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" Enemys(");
            if ((this.Enemys != null)) {
                __sb.Append(("[" 
                            + (this.Enemys.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" logouts(");
            if ((this.logouts != null)) {
                __sb.Append(("[" 
                            + (this.logouts.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// フィールドプレイヤー情報送信用
    /// </summary>
    public class MultiplayFieldPlayerInfo
    {
        /// <summary>
        /// The new position, direction and warp are bytes, limited to 0..255.
        /// </summary>
        public byte newX;
        
        public byte newY;
        
        public byte newDirection;
        
        public byte warp;
        
        /// <summary>
        /// itembox and moneybox are bool arrays that start as null.
        /// </summary>
        public bool[] itembox;
        
        public bool[] moneybox;
        
        public MultiplayFieldPlayerInfo() {
        }
        
        /// <summary>
        /// For an itembox of {true, false, true}, ToString shows "itembox([3])", so which entries
        /// are true never appears in the text.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayFieldPlayerInfo: ");
            __sb.Append(" newX(");
            __sb.Append(newX);
            __sb.Append(")");
            __sb.Append(" newY(");
            __sb.Append(newY);
            __sb.Append(")");
            __sb.Append(" newDirection(");
            __sb.Append(newDirection);
            __sb.Append(")");
            __sb.Append(" warp(");
            __sb.Append(warp);
            __sb.Append(")");
            __sb.Append(" itembox(");
            if ((this.itembox != null)) {
                __sb.Append(("[" 
                            + (this.itembox.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" moneybox(");
            if ((this.moneybox != null)) {
                __sb.Append(("[" 
                            + (this.moneybox.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイの勝利判定時の報酬(サーバ→クライアント）
    /// </summary>
    public class MultiplayResult
    {
        /// <summary>
        /// code and success are separate fields, and nothing in this class keeps them consistent
        /// with each other.
        /// </summary>
        public DjangoStatusCode code;
        
        public bool success;
        
        /// <summary>
        /// プレイヤー獲得経験値
        /// </summary>
        public int playerExp;
        
        /// <summary>
        /// 侍獲得経験値UIndex=0（プレイヤー）対応
        /// </summary>
        public int[] samuraiExp;
        
        /// <summary>
        /// 獲得お金
        /// </summary>
        public int money;
        
        /// <summary>
        /// クエスト共通報酬でもらうアイテム
        /// </summary>
        public MultiplayItemParam[] item;
        
        /// <summary>
        /// 戦闘報酬でもらうﾚｱー（※多段強化対象）
        /// </summary>
        public MultiplayItemParam[] battleReward;
        
        /// <summary>
        /// ミッション報酬でもらうアイテム
        /// </summary>
        public MultiplayItemParam[] missionReward;
        
        /// <summary>
        /// Unlike the three reward arrays above it, questReward is a single object and starts as
        /// null.
        /// </summary>
        public MultiplayItemParam questReward;
        
        /// <summary>
        /// フラグ(LSB->一周目報酬もらったかどうか,一周目クリア,武士団に入る,トレーナーに合う,修行所,掲示板)
        /// </summary>
        public uint flag;
        
        /// <summary>
        /// The constructor leaves money and playerExp at 0, every array null and questReward null.
        /// </summary>
        public MultiplayResult() {
        }
        
        /// <summary>
        /// The reward arrays print only counts, but questReward prints in full through its own
        /// ToString.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayResult: ");
            __sb.Append(" code(");
            __sb.Append(code);
            __sb.Append(")");
            __sb.Append(" success(");
            __sb.Append(success);
            __sb.Append(")");
            __sb.Append(" playerExp(");
            __sb.Append(playerExp);
            __sb.Append(")");
            __sb.Append(" samuraiExp(");
            if ((this.samuraiExp != null)) {
                __sb.Append(("[" 
                            + (this.samuraiExp.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" money(");
            __sb.Append(money);
            __sb.Append(")");
            __sb.Append(" item(");
            if ((this.item != null)) {
                __sb.Append(("[" 
                            + (this.item.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" battleReward(");
            if ((this.battleReward != null)) {
                __sb.Append(("[" 
                            + (this.battleReward.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" missionReward(");
            if ((this.missionReward != null)) {
                __sb.Append(("[" 
                            + (this.missionReward.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" questReward(");
            // A null questReward adds nothing, giving "questReward()", while one with Category 1,
            // ID 2 and Count 3 gives "questReward(MultiplayItemParam:  Category(1) ID(2)
            // Count(3))".
            __sb.Append(questReward);
            __sb.Append(")");
            __sb.Append(" flag(");
            // flag prints as a plain decimal, so a value with bits 0 and 2 set appears as
            // "flag(5)" rather than as a bit pattern.
            __sb.Append(flag);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイアイテム・侍入手情報
    /// </summary>
    public class MultiplayItemParam
    {
        /// <summary>
        /// Category is a signed int, while ID and Count are uint and cannot hold negative values.
        /// </summary>
        public int Category;
        
        public uint ID;
        
        public uint Count;
        
        public MultiplayItemParam() {
        }
        
        /// <summary>
        /// For Category 1, ID 20 and Count 3 this returns "MultiplayItemParam:  Category(1) ID(20)
        /// Count(3)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayItemParam: ");
            __sb.Append(" Category(");
            __sb.Append(Category);
            __sb.Append(")");
            __sb.Append(" ID(");
            __sb.Append(ID);
            __sb.Append(")");
            __sb.Append(" Count(");
            __sb.Append(Count);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// 勝利時もろもろの抽選対象
    /// </summary>
    public class MultiplayBattleRewardList
    {
        /// <summary>
        /// The entries are bytes, each from 0 to 255; the array starts as null.
        /// </summary>
        public byte[] reward;
        
        public MultiplayBattleRewardList() {
        }
        
        /// <summary>
        /// Only the number of entries appears, so a list of 6 rewards prints "reward([6])".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleRewardList: ");
            __sb.Append(" reward(");
            if ((this.reward != null)) {
                __sb.Append(("[" 
                            + (this.reward.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }

    /// <summary>
    /// マルチプレイリプレイデータキュー
    /// </summary>
    public class MultiplayBattleQueue
    {
        /// <summary>
        /// 行動対象がプレイヤー側ならTrue
        /// </summary>
        public bool isPlayer;

        /// <summary>
        /// カウンタだったらtrue
        /// </summary>
        public bool isCounter;

        /// <summary>
        /// actionId and the three index fields are shorts, covering -32768..32767, while
        /// actorIndexInt is a full int.
        /// </summary>
        public short actionId;

        public short samuraiIndex;

        public short weaponIndex;

        public short skillIndex;

        public int actorIndexInt;

        /// <summary>
        /// 行動前の空白時間（ウエイト）[ms]未使用
        /// </summary>
        public long waitTime;

        /// <summary>
        /// ターゲットユニットに対する実行条件ですが、
        /// 多対多の攻撃の場合は配列で渡されます。
        /// </summary>
        public MultiplayBattleActionCondition[] Condition;

        /// <summary>
        /// 行動ユニットに対する実行条件
        /// </summary>
        public MultiplayBattleExecutorCondition ConditionExecutor;

        /// <summary>
        /// Condition and ConditionExecutor start as null, and the bool flags start as false.
        /// </summary>
        public MultiplayBattleQueue() {
        }
        
        /// <summary>
        /// The scalar fields print in order, then the Condition count, then the nested executor
        /// text.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleQueue: ");
            __sb.Append(" isPlayer(");
            __sb.Append(isPlayer);
            __sb.Append(")");
            __sb.Append(" isCounter(");
            __sb.Append(isCounter);
            __sb.Append(")");
            __sb.Append(" actionId(");
            __sb.Append(actionId);
            __sb.Append(")");
            __sb.Append(" samuraiIndex(");
            __sb.Append(samuraiIndex);
            __sb.Append(")");
            __sb.Append(" weaponIndex(");
            __sb.Append(weaponIndex);
            __sb.Append(")");
            __sb.Append(" skillIndex(");
            __sb.Append(skillIndex);
            __sb.Append(")");
            __sb.Append(" actorIndexInt(");
            __sb.Append(actorIndexInt);
            __sb.Append(")");
            __sb.Append(" waitTime(");
            __sb.Append(waitTime);
            __sb.Append(")");
            __sb.Append(" Condition(");
            // Condition is reported only by its length, so a hit on three targets shows
            // "Condition([3])".
            if ((this.Condition != null)) {
                __sb.Append(("[" 
                            + (this.Condition.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" ConditionExecutor(");
            // ConditionExecutor goes through Append(object): a null one leaves
            // "ConditionExecutor()", and an assigned one inserts its full
            // MultiplayBattleExecutorCondition text between the parentheses.
            __sb.Append(ConditionExecutor);
            __sb.Append(")");
            return __sb.ToString();
        }
    }

    /// <summary>
    /// 行動結果のパラメータ
    /// </summary>
    public class MultiplayBattleActionCondition
    {
        /// <summary>
        /// 攻撃対象のインデックス 未使用
        /// </summary>
        public int targetIndex;

        /// <summary>
        /// 実行後HP
        /// </summary>
        public int AfterHP;

        /// <summary>
        /// SkillSamurai and SkillID are ushorts, covering 0..65535.
        /// </summary>
        public ushort SkillSamurai;

        public ushort SkillID;

        /// <summary>
        /// 命中したらTrue
        /// </summary>
        public bool Hit;

        /// <summary>
        /// 助太刀命中したらＴＲＵＥ
        /// </summary>
        public bool SupportHit;

        /// <summary>
        /// クリティカル情報
        /// </summary>
        public bool Critical;

        /// <summary>
        /// 属性クリティカル情報
        /// </summary>
        public bool ElementCritical;

        public MultiplayBattleActionCondition() {
        }
        
        /// <summary>
        /// The four bool flags print as True or False after the two ints and two ushorts.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleActionCondition: ");
            __sb.Append(" targetIndex(");
            __sb.Append(targetIndex);
            __sb.Append(")");
            __sb.Append(" AfterHP(");
            __sb.Append(AfterHP);
            __sb.Append(")");
            __sb.Append(" SkillSamurai(");
            __sb.Append(SkillSamurai);
            __sb.Append(")");
            __sb.Append(" SkillID(");
            __sb.Append(SkillID);
            __sb.Append(")");
            __sb.Append(" Hit(");
            __sb.Append(Hit);
            __sb.Append(")");
            __sb.Append(" SupportHit(");
            __sb.Append(SupportHit);
            __sb.Append(")");
            __sb.Append(" Critical(");
            __sb.Append(Critical);
            __sb.Append(")");
            __sb.Append(" ElementCritical(");
            __sb.Append(ElementCritical);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// 行動の実行条件パラメータ
    /// </summary>
    public class MultiplayBattleExecutorCondition
    {
        /// <summary>
        /// 毒かどうか
        /// </summary>
        public bool Poison;
        
        /// <summary>
        /// 実行後HP
        /// </summary>
        public int AfterHP;
        
        /// <summary>
        /// A new instance has Poison false and AfterHP 0.
        /// </summary>
        public MultiplayBattleExecutorCondition() {
        }
        
        /// <summary>
        /// For a poisoned actor left at 15, this returns "MultiplayBattleExecutorCondition:
        /// Poison(True) AfterHP(15)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleExecutorCondition: ");
            __sb.Append(" Poison(");
            __sb.Append(Poison);
            __sb.Append(")");
            __sb.Append(" AfterHP(");
            __sb.Append(AfterHP);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイ戦闘条件
    /// </summary>
    public class MultiplayBattleStartCondition
    {
        public bool isDown;
        
        /// <summary>
        /// point is a byte, 0..255, while the next field is a signed int.
        /// </summary>
        public byte point;
        
        public int HP;

        public MultiplayBattleStartCondition() {
        }
        
        /// <summary>
        /// With the default state this prints "MultiplayBattleStartCondition:  isDown(False)
        /// point(0) HP(0)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleStartCondition: ");
            __sb.Append(" isDown(");
            __sb.Append(isDown);
            __sb.Append(")");
            __sb.Append(" point(");
            __sb.Append(point);
            __sb.Append(")");
            __sb.Append(" HP(");
            __sb.Append(HP);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイバトルプレイヤー情報
    /// </summary>
    public class MultiplayBattlePlayerLogin
    {
        /// <summary>
        /// The two strings here, questToken and Name, start as null, and the numeric fields start
        /// at 0.
        /// </summary>
        public string questToken;
        /// <summary>
        /// Kunoichi is a short, narrower than the int fields that follow.
        /// </summary>
        public short Kunoichi;
        public int Id;
        public int Hp;
        public int HpMax;
        public int TotalPower;
        public string Name;
        
        public MultiplayBattlePlayerLogin() {
        }
        
        /// <summary>
        /// questToken and Name are printed in full, with null shown as empty parentheses, and the
        /// numbers sit between them in declaration order.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattlePlayerLogin: ");
            __sb.Append(" questToken(");
            if ((questToken == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(questToken);
            }
            __sb.Append(")");
            __sb.Append(" Kunoichi(");
            __sb.Append(Kunoichi);
            __sb.Append(")");
            __sb.Append(" Id(");
            __sb.Append(Id);
            __sb.Append(")");
            __sb.Append(" Hp(");
            __sb.Append(Hp);
            __sb.Append(")");
            __sb.Append(" HpMax(");
            __sb.Append(HpMax);
            __sb.Append(")");
            __sb.Append(" TotalPower(");
            __sb.Append(TotalPower);
            __sb.Append(")");
            __sb.Append(" Name(");
            if ((Name == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(Name);
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチバトル開始持ちかけ情報
    /// </summary>
    public class MultiplayBattleStartInfo
    {
        /// <summary>
        /// The three arrays below start as null; the counts given in their comments are not checked
        /// here.
        /// </summary>
        public int Id;
        
        /// <summary>
        /// 戦闘発生時刻ms
        /// </summary>
        public long nowTicks;
        
        /// <summary>
        /// プレイヤー情報
        /// </summary>
        public MultiplayBattlePlayerLogin[] logins;
        
        /// <summary>
        /// プレイヤー戦闘条件5体
        /// </summary>
        public MultiplayBattleStartCondition[] PlayerCondition;
        
        /// <summary>
        /// エネミー戦闘条件5体
        /// </summary>
        public MultiplayBattleStartCondition[] EnemyCondition;
        
        public MultiplayBattleStartInfo() {
        }
        
        /// <summary>
        /// The arrays print only their counts, so a start with two logins and five conditions on
        /// each side reads "logins([2]) PlayerCondition([5]) EnemyCondition([5])".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleStartInfo: ");
            __sb.Append(" Id(");
            __sb.Append(Id);
            __sb.Append(")");
            __sb.Append(" nowTicks(");
            __sb.Append(nowTicks);
            __sb.Append(")");
            __sb.Append(" logins(");
            if ((this.logins != null)) {
                __sb.Append(("[" 
                            + (this.logins.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" PlayerCondition(");
            if ((this.PlayerCondition != null)) {
                __sb.Append(("[" 
                            + (this.PlayerCondition.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            __sb.Append(" EnemyCondition(");
            if ((this.EnemyCondition != null)) {
                __sb.Append(("[" 
                            + (this.EnemyCondition.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// マルチプレイバトル実行要求情報
    /// </summary>
    public class MultiplayBattleActionInfo
    {
        /// <summary>
        /// All three fields are ushorts, 0..65535.
        /// </summary>
        public ushort samurai;
        
        public ushort weapon;
        
        public ushort skill;
        
        public MultiplayBattleActionInfo() {
        }
        
        /// <summary>
        /// For samurai 1, weapon 0 and skill 3 this returns "MultiplayBattleActionInfo:  samurai(1)
        /// weapon(0) skill(3)".
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("MultiplayBattleActionInfo: ");
            __sb.Append(" samurai(");
            __sb.Append(samurai);
            __sb.Append(")");
            __sb.Append(" weapon(");
            __sb.Append(weapon);
            __sb.Append(")");
            __sb.Append(" skill(");
            __sb.Append(skill);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// ルーム
    /// </summary>
    public class ChatRoom
    {
        /// <summary>
        /// ルームId
        /// </summary>
        public string RoomId;
        
        /// <summary>
        /// 名前
        /// </summary>
        public string Name;
        
        /// <summary>
        /// マルチクエストＩＤ
        /// </summary>
        public string MultiRoomId;
        
        /// <summary>
        /// RoomId, Name and MultiRoomId all start as null and are held as strings, not numbers.
        /// </summary>
        public ChatRoom() {
        }
        
        /// <summary>
        /// Each of the three strings prints in full, and null prints as empty parentheses.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("ChatRoom: ");
            __sb.Append(" RoomId(");
            if ((RoomId == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(RoomId);
            }
            __sb.Append(")");
            __sb.Append(" Name(");
            if ((Name == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(Name);
            }
            __sb.Append(")");
            __sb.Append(" MultiRoomId(");
            if ((MultiRoomId == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(MultiRoomId);
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// チャット購読で通知が来たときのデータ
    /// </summary>
    public class ChatTalk
    {
        /// <summary>
        /// 発言タイプ
        /// </summary>
        public ChatTalkType talkType;
        
        /// <summary>
        /// 値
        /// </summary>
        public string value;
        
        /// <summary>
        /// 発言日時
        /// </summary>
        public System.DateTime talkDate;
        
        /// <summary>
        /// ユーザーID
        /// </summary>
        public string talkUser;
        
        /// <summary>
        /// talkDate starts as DateTime.MinValue and the two strings start as null.
        /// </summary>
        public ChatTalk() {
        }
        
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("ChatTalk: ");
            __sb.Append(" talkType(");
            __sb.Append(talkType);
            __sb.Append(")");
            __sb.Append(" value(");
            if ((value == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(value);
            }
            __sb.Append(")");
            __sb.Append(" talkDate(");
            // The date is formatted with the current culture, so the same talk prints differently
            // on machines with different settings.
            __sb.Append(talkDate);
            __sb.Append(")");
            __sb.Append(" talkUser(");
            if ((talkUser == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(talkUser);
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// リスナー認証要求
    /// </summary>
    public class ChatAuthRequest
    {
        /// <summary>
        /// マルチプレイサーバの認証時に発行されたクエストトークン
        /// </summary>
        public string questToken;
        
        /// <summary>
        /// questToken starts as null, and ToString below turns that into "questToken()".
        /// </summary>
        public ChatAuthRequest() {
        }
        
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("ChatAuthRequest: ");
            __sb.Append(" questToken(");
            if ((questToken == null)) {
                __sb.Append("");
            }
            else {
                __sb.Append(questToken);
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// チャットサーバへの認証結果
    /// </summary>
    public class ChatAuthResponse
    {
        /// <summary>
        /// 認証結果
        /// </summary>
        public ChatAuthResult result;
        
        public ChatAuthResponse() {
        }
        
        /// <summary>
        /// The result goes through Append(object), so its own ToString text appears inside the
        /// parentheses.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("ChatAuthResponse: ");
            __sb.Append(" result(");
            __sb.Append(result);
            __sb.Append(")");
            return __sb.ToString();
        }
    }
    
    /// <summary>
    /// デバッグログ送信用
    /// </summary>
    public class DebugSendLog
    {
        /// <summary>
        /// logs starts as null, and a null array prints the same as an empty one.
        /// </summary>
        public string[] logs;
        
        public DebugSendLog() {
        }
        
        /// <summary>
        /// Only the number of lines is shown: five log lines give "logs([5])", and their text never
        /// appears.
        /// </summary>
        public override string ToString() {
            StringBuilder __sb = new StringBuilder("DebugSendLog: ");
            __sb.Append(" logs(");
            if ((this.logs != null)) {
                __sb.Append(("[" 
                            + (this.logs.Length + "]")));
            }
            else {
                __sb.Append("[0]");
            }
            __sb.Append(")");
            return __sb.ToString();
        }
    }
}
