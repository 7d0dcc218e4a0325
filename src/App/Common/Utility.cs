/*
 * Static helpers for the game UI. They map game enums to sprite names, localized text keys and
 * colors, filter or escape strings typed by the user, and set up label and tween components. Most
 * methods are independent lookups with no shared state. Each string filter rebuilds its word list
 * from Text on every call by reading a count key and then that many numbered keys. The label setup
 * methods depend on calcHexColorRGBA to unpack 0xRRGGBBAA values. checkSceneOpened goes through
 * getFacilityName, which reads the player level from the game manager instance.
 */
namespace Samurai.App.Common {
    using System;
    using UnityEngine;

    /// <summary>
    /// The class is static so that ReplaceFirst and setupParamChangeObjAnimation can be declared as
    /// extension methods.
    /// </summary>
    internal static class Utility {
        /// <summary>
        /// Returns the second column of the table row whose first column matches element, so Fire
        /// gives Water. None, or any element not in the first column, falls through to None.
        /// </summary>
        public static eElement GetWeakElement(eElement element)
        {
            // The table is rebuilt on every call. Each element appears once in the first column,
            // so the first match is the only one. Fire, Water, Thunder and Wind form a cycle, and
            // Light and Dark point at each other.
            eElement[,] tableElement =
            {
		        // 得意属性        不得意属性
		        { eElement.Fire,    eElement.Water },
		        { eElement.Water,   eElement.Thunder },
		        { eElement.Thunder, eElement.Wind },
		        { eElement.Wind,    eElement.Fire },
		        { eElement.Light,   eElement.Dark },
		        { eElement.Dark,    eElement.Light }
	        };

            // GetLength(0) is the number of rows, six here.
            for (int i = 0; i < tableElement.GetLength(0); i++)
            {
                if (tableElement[i, 0] == element) {
                    return tableElement[i, 1];
                }
            }

            // なければNONE
            return eElement.None;
        }

        /// <summary>
        /// Maps each rarity level one-to-one to the experience limit of the same level. Any other
        /// value, including an unnamed int cast to eRare, returns None.
        /// </summary>
        public static eExpLimitLevel convertRareToSamuraiExpLimit(eRare rare)
        {
            switch (rare) {
                case eRare.Level1:
                    return eExpLimitLevel.Level1;
                case eRare.Level2:
                    return eExpLimitLevel.Level2;
                case eRare.Level3:
                    return eExpLimitLevel.Level3;
                case eRare.Level4:
                    return eExpLimitLevel.Level4;
                case eRare.Level5:
                    return eExpLimitLevel.Level5;
                case eRare.Level6:
                    return eExpLimitLevel.Level6;
                case eRare.Level7:
                    return eExpLimitLevel.Level7;
                case eRare.Level8:
                    return eExpLimitLevel.Level8;
            }

            return eExpLimitLevel.None;
        }

        /// <summary>
        /// Picks a text key by thresholds: 1 to 3 gives QuestCost1, 4 to 6 gives QuestCost2, and 7
        /// or more gives QuestCost3. For example, life = 5 fails life &lt; 4 and passes life &lt;
        /// 7. Zero and negative values land in the first bucket.
        /// </summary>
        public static string LifeDecreaseText(int life)
        {
            if (life < 4) {
                return Text.Get("QuestCost1");
            } else if (life < 7) {
                return Text.Get("QuestCost2");
            } else {
                return Text.Get("QuestCost3");
            }
        }

        /// <summary>
        /// Gem and PaidGem share one sprite. Any other currency returns an empty string rather than
        /// throwing.
        /// </summary>
        public static string GetCurrencyImageName(eCurrency currency)
        {
            switch (currency) {
                case eCurrency.Medal:
                    return "co_i_medal";
                case eCurrency.Money:
                    return "co_i_money";
                case eCurrency.Gem:
                case eCurrency.PaidGem:
                    return "co_i_moneystone";
                case eCurrency.SoulCoin:
                    return "co_i_soulcoin";
                case eCurrency.SkillCoin:
                    return "co_i_skillmedal";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Casts the int without a range check, so any number that is not a named eCurrency reaches
        /// the default and gives an empty string.
        /// </summary>
        public static string GetCurrencyImageName(int currency)
        {
            return GetCurrencyImageName((eCurrency)currency);
        }

        // アンダーラインのスプライトを分岐する
        public static string GetWidthUnderLine(UnderLineType type)
        {
            // Switches on the UnderLineType enum declared at the end of this class. Values outside
            // its three members return an empty string.
            switch (type) {
                case UnderLineType.Common:
                    return "wi_ul";
                case UnderLineType.SoulCoin:
                    return "wi_ul_soulmedal";
                case UnderLineType.SkillCion:
                    return "wi_ul_skillmedal";
                default:
                    return string.Empty;
            }
        }

        public static float easeInOut(float x)
        {
            // Clamps x to [0,1], then applies 0.5 - cos(pi·x)/2. For example, x = 0 gives 0, x =
            // 0.5 gives 0.5 and x = 1 gives 1, with zero slope at both ends. NaN fails both
            // comparisons and is passed to the cosine term.
            return (x < 0) ? 0 : (x > 1) ? 1 : 0.5f - Mathf.Cos((x * Mathf.PI)) * 0.5f;
        }

        // NGワード入力時の変換処理
        public static string ReplacementIllegalString(string text)
        {

            // NGワード取得
            int max = int.Parse(Text.Get("IllegalStringMax"));
            // The size comes from int.Parse of the IllegalStringMax text, which throws if that
            // text is not an integer. The words are read from IllegalString0 through
            // IllegalString(max-1).
            string[] strNGLists = new string[max];

            for (int i = 0; i < strNGLists.Length; i++) {
                strNGLists[i] = Text.Get("IllegalString" + i);
            }

            // NGワードにあたるか判定
            for (int i = 0; i < strNGLists.Length; i++) {
                // IndexOf only gates the masking. The masking itself replaces every occurrence of
                // the word.
                int nonGrammaticals = text.IndexOf(strNGLists[i]);
                if (nonGrammaticals >= 0) {
                    string x = string.Empty;
                    // Builds a mask of asterisks with the same length as the word, so a
                    // three-character word becomes "***" and the text keeps its length.
                    for (int j = 0; j < strNGLists[i].Length; j++) {
                        x += "*";
                    }
                    text = text.Replace(strNGLists[i], x);
                }

                // 該当文字列 置き換え後の文字列が、まだNGワードにあたっているか判定する
                if (text.IndexOf(strNGLists[i]) >= 0) {
                    // If the word can still be found after masking, the whole scan restarts on the
                    // updated text with a freshly loaded list. The result of that scan then
                    // continues through the remaining words of this loop.
                    text = ReplacementIllegalString(text);
                }
            }

            return text;
        }

        /// <summary>
        /// Loads the same list the same way as ReplacementIllegalString. It returns true on the
        /// first word contained in text and false when none match or the list is empty.
        /// </summary>
        public static bool isContainIllegalString(string text)
        {
            // NGワード取得
            int max = int.Parse(Text.Get("IllegalStringMax"));
            string[] strNGLists = new string[max];

            int i;
            for (i = 0; i < strNGLists.Length; i++) {
                strNGLists[i] = Text.Get("IllegalString" + i);
            }

            bool resultFlag = false;
            // NGワードにあたるか判定
            for (i = 0; i < strNGLists.Length; i++) {
                if (text.Contains(strNGLists[i])) {
                    resultFlag = true;
                    break;
                }
            }

            return resultFlag;
        }

        // 入力除外文字列の変換処理
        public static string ExclusionString(string text)
        {
            // Reads the ExclusionStringsMax count and the ExclusionStrings0… keys, then deletes
            // every occurrence of each entry in list order. Text joined by a later removal is not
            // checked again against earlier entries.
            int max = int.Parse(Text.Get("ExclusionStringsMax"));
            string[] strExcLists = new string[max];
            for (int i = 0; i < strExcLists.Length; i++) {
                strExcLists[i] = Text.Get("ExclusionStrings" + i);
            }
            for (int i = 0; i < strExcLists.Length; i++) {
                text = text.Replace(strExcLists[i], string.Empty);
            }
            return text;
        }

        // 文字列のエスケープ
        public static string EscapeString(string text)
        {
            // The backslash is escaped before the quote so that backslashes added for quotes are
            // not doubled. For example, a"b\c first becomes a"b\\c and then a\"b\\c.
            string[] EscapeStrings = { "\\", "\"" };
            char TargetCharactor = '\\';

            for (int i = 0; i < EscapeStrings.Length; i++) {
                text = text.Replace(EscapeStrings[i], TargetCharactor + EscapeStrings[i]);

            }
            return text;
        }

        /// <summary>
        /// The count fills {0} of a category-specific template. Money puts the formatted count
        /// before the name, and every other category appends it after. MultiContinue and the
        /// default case share CommonCounterSuffix.
        /// </summary>
        public static string getItemNameWithCounterSuffix(eItemCategory category, string name, uint id, int count)
        {
            string str = string.Empty;
            if (category == eItemCategory.Gem) {
                str = name + string.Format(Text.Get("CommonCounterSuffixGem"), count);
            } else if (category == eItemCategory.Point) {
                str = name + string.Format(Text.Get("CommonCounterSuffixGachaP"), count);
            } else if (category == eItemCategory.Money) {
                str = string.Format(Text.Get("CommonCounterSuffixMoney"), count) + name;
            } else if (category == eItemCategory.MultiContinue) {
                str = name + string.Format(Text.Get("CommonCounterSuffix"), count);
            } else if (category == eItemCategory.PlayerExp) {
                str = name + string.Format(Text.Get("CommonCounterSuffixExp"), count);
            } else {
                str = name + string.Format(Text.Get("CommonCounterSuffix"), count);
            }
            return str;
        }

        /// <summary>
        /// Gem, Point and Money each use their own template. Money also appends the category name
        /// from CommonItmCate plus the category value padded to two digits, so a value of 3 would
        /// read CommonItmCate03.
        /// </summary>
        public static string getCounterSuffix(eItemCategory category, int id, int count)
        {
            string str = string.Empty;
            if (category == eItemCategory.Gem) {
                str = string.Format(Text.Get("CommonCounterSuffixGem"), id);
            } else if (category == eItemCategory.Point) {
                str = string.Format(Text.Get("CommonCounterSuffixGachaP"), id);
            } else if (category == eItemCategory.Money) {
                str = string.Format(Text.Get("CommonCounterSuffixMoney"), id);
                str += Text.Get("CommonItmCate" + string.Format("{0:00}", (int)category));
            } else {
                str = string.Format(Text.Get("CommonCounterSuffix"), count);
            }
            return str;
        }

        public static string getSamuraiTypeName(eSamuraiType type)
        {
            // The key uses the enum value padded to two digits, so 5 gives CommonSamuraiType05.
            // Values of 100 or more produce three digits.
            return Text.Get(string.Format("CommonSamuraiType{0:00}", (int)type));
        }

        public static string getDispSamuraiTypeName(eDispSamuraiType type)
        {
            // Pads to three digits, so 7 gives CommonDispSamuraiType007.
            return Text.Get(string.Format("CommonDispSamuraiType{0:000}", (int)type));
        }

        public static string getDispSamuraiTypeIconName(eDispSamuraiType type)
        {
            // Any display type without a case returns an empty sprite name.
            switch (type) {
                case eDispSamuraiType.Attack:
                    return "sd_typeicon_attacker";
                case eDispSamuraiType.Defence:
                    return "sd_typeicon_defender";
                case eDispSamuraiType.Universal:
                    return "sd_typeicon_balancer";
                case eDispSamuraiType.Support:
                    return "sd_typeicon_enhancer";
                case eDispSamuraiType.Recovery:
                    return "sd_typeicon_healer";
                default:
                    return string.Empty;
            }
        }

        public static string getWeaponTypeIconName(eWeaponType type)
        {
            // Unlike the other icon lookups, the default here is a named sprite, we_none, not an
            // empty string. The four Kunoichi weapon types each have their own sprite.
            switch (type) {
                case eWeaponType.Sword:
                    return "we_sword";
                case eWeaponType.Axe:
                    return "we_ax";
                case eWeaponType.Spear:
                    return "we_spear";
                case eWeaponType.Bow:
                    return "we_bow";
                case eWeaponType.Gun:
                    return "we_gun";
                case eWeaponType.Staff:
                    return "we_cane";
                case eWeaponType.Material:
                    return "we_material";

                // くノ一専用
                case eWeaponType.Kunoichi1:
                    return "we_kunoichi_sakura";
                case eWeaponType.Kunoichi2:
                    return "we_kunoichi_yuri";
                case eWeaponType.Kunoichi3:
                    return "we_kunoichi_kikyo";
                case eWeaponType.Kunoichi4:
                    return "we_kunoichi_hiiragi";
                default:
                    return "we_none";
            }
        }

        public static string getElementIconName(eElement elem)
        {
            // None has its own sprite, c_unknown, which is separate from c_none, the sprite
            // returned for any value outside the listed cases.
            switch (elem) {
                case eElement.None:
                    return "c_unknown";
                case eElement.Dark:
                    return "ck_dark001";
                case eElement.Fire:
                    return "ck_fire001";
                case eElement.Light:
                    return "ck_light001";
                case eElement.Thunder:
                    return "ck_thunder001";
                case eElement.Water:
                    return "ck_water001";
                case eElement.Wind:
                    return "ck_wind001";
                default:
                    return "c_none";
            }
        }

        public static string getWeaponEffectText(eWeaponEffect eff)
        {
            if (eff == eWeaponEffect.None) {
                return Text.Get("CommonAddEffectNone");
            } else {
                // The {0:G} format writes the enum member name, or the number for an undefined
                // value. The looked-up name is then placed into the CommonAddEffectFmt template.
                string name = Text.Get(string.Format("CommonWeaponEffect{0:G}", eff));
                return string.Format(Text.Get("CommonAddEffectFmt"), name);
            }
        }

        public static string getWeaponEffectFlavorText(eWeaponEffect eff)
        {
            if (eff == eWeaponEffect.None) {
                return Text.Get("CommonWeaponEffectFlavorNone");
            } else {
                // Builds the key from the member name in the same way as getWeaponEffectText, with
                // a fixed key for None.
                return Text.Get(string.Format("CommonWeaponEffectFlavor{0:G}", eff));
            }
        }

        public static Color getDifficultyButtonColor(eQuestDifficulty d)
        {
            // Channels are written as 0–255 values divided by 255 to fit Unity's 0–1 range. This
            // constructor leaves alpha at 1. Difficulties other than the three listed get an
            // orange.
            switch (d) {
                case eQuestDifficulty.Normal:
                    return new Color(163.0f / 255, 255.0f / 255, 0.0f / 255);
                case eQuestDifficulty.Hard:
                    return new Color(255.0f / 255, 203.0f / 255, 0.0f / 255);
                case eQuestDifficulty.VeryHard:
                    return new Color(255.0f / 255, 68.0f / 255, 0.0f / 255);
                default:
                    return new Color(255.0f / 255, 100.0f / 255, 0.0f / 255);
            }
        }

        public static Color calcHexColorRGBA(uint hexcolor)
        {
            float r, g, b, a;
            // The shift binds tighter than the mask, so each byte is isolated before scaling. For
            // example, 0xff0000ff gives r = 1, g = 0, b = 0, a = 1.
            r = (hexcolor >> 24 & 0xff) / 255.0f; // Red
            g = (hexcolor >> 16 & 0xff) / 255.0f; // Green
            b = (hexcolor >> 8 & 0xff) / 255.0f;  // Blue
            a = (hexcolor >> 0 & 0xff) / 255.0f;  // Alpha
            return new Color(r, g, b, a);
        }

        public static void setupLabel_ParamUp(UILabel label)
        {
            // 0x00ffffff unpacks to opaque cyan. The outline color 0x00ffff18 is the same hue with
            // alpha 0x18/255, about 0.094.
            Color c = calcHexColorRGBA(0x00ffffff);
            Color c2 = calcHexColorRGBA(0x00ffff18);
            label.color = c;
            label.effectStyle = UILabel.Effect.Outline8;
            label.effectColor = c2;
            label.effectDistance = new Vector2(2, 2);
        }
        public static void setupLabel_ParamDown(UILabel label)
        {
            Color c = calcHexColorRGBA(0xff0000ff);
            label.color = c;
            // Setting the effect style to None removes any outline left by setupLabel_ParamUp when
            // the same label is reused.
            label.effectStyle = UILabel.Effect.None;
        }
        public static void setupLabel_ParamNoChange(UILabel label, Samurai.App.UICommon.eCommonStatusParamType type = Samurai.App.UICommon.eCommonStatusParamType.Default)
        {
            // SamuraiLuck gets a green text color with a one-pixel black shadow. Critical gets a
            // green text color with a dark outline. Every other type, including the default
            // argument, resets to plain white with no effect.
            if (type == Samurai.App.UICommon.eCommonStatusParamType.SamuraiLuck) {
                Color c = calcHexColorRGBA(0x73fc00ff);
                Color c2 = calcHexColorRGBA(0x000000ff);
                label.color = c;
                label.effectColor = c2;
                label.effectDistance = new Vector2(1, 1);
                label.effectStyle = UILabel.Effect.Shadow;
            } else if (type == Samurai.App.UICommon.eCommonStatusParamType.Critical) {
                Color c = calcHexColorRGBA(0x11ff00ff);
                Color c2 = calcHexColorRGBA(0x102010ff);
                label.color = c;
                label.effectColor = c2;
                label.effectDistance = new Vector2(1, 1);
                label.effectStyle = UILabel.Effect.Outline;
            } else {
                Color c = Color.white;
                label.color = c;
                label.effectStyle = UILabel.Effect.None;
            }
        }
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            // The search is ordinal and only the first hit is replaced, so
            // "a-b-c".ReplaceFirst("-", "+") gives "a+b-c". A missing match returns the input
            // unchanged.
            int pos = text.IndexOf(search, StringComparison.Ordinal);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public static void setupParamChangeObjAnimation(this GameObject up_obj)
        {
            // These are the tangents of 70° and 10°, about 2.75 and 0.18. They become the start
            // out-tangent and the end in-tangent, so the curve rises steeply from 0 and levels off
            // into 1.
            float x = Mathf.Tan((float)(70 * Math.PI) / 180);
            float y = Mathf.Tan((float)(10 * Math.PI) / 180);
            AnimationCurve anim_curve = new AnimationCurve(
                new Keyframe(0, 0, 0, x),
                new Keyframe(1, 1, y, 0)
                );

            // The array may hold nulls, and the loop below checks for them. However, the direct
            // property writes on the next lines require up_obj to carry both a TweenAlpha and a
            // TweenPosition component.
            UITweener[] anims = new UITweener[]{
                up_obj.GetComponent<TweenAlpha>(),
                up_obj.GetComponent<TweenPosition>()
            };
            var tweenAlpha = up_obj.GetComponent<TweenAlpha>();
            tweenAlpha.to = 1.0f;
            // The fade runs from alpha 0.1 to 1 over 0.5 seconds. The position tween keeps
            // whatever endpoints it already has, and only its duration and curve are set.
            tweenAlpha.from = 0.1f;
            tweenAlpha.duration = 0.5f;
            tweenAlpha.animationCurve = anim_curve;

            var tweenPosition = up_obj.GetComponent<TweenPosition>();
            tweenPosition.duration = 0.5f;
            tweenPosition.animationCurve = anim_curve;

            foreach (var anim in anims) {
                if (anim != null) {
                    // Resetting before enabling makes each call replay both tweens from their
                    // start.
                    anim.ResetToBeginning();
                    anim.enabled = true;
                }
            }
            up_obj.SetSafeActive(true);
        }

        // クエストの場合か判定する
        public static bool checkQuestScene(string SceneName)
        {
            // Uses exact, case-sensitive name matches. Only these six scene names count as quest
            // scenes.
            if ((SceneName == "FieldMain") || (SceneName == "BattleMain") || (SceneName == "FieldResult")
                || (SceneName == "FieldWaveMain") || (SceneName == "CommonDemoMain") || (SceneName == "CommonDemo2DMain")
                ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A facility scene name is returned unchanged if that facility is unlocked, and the
        /// HomeMain menu name is returned if it is still locked. Scene names not listed here are
        /// returned as given.
        /// </summary>
        public static string checkSceneOpened(string scene)
        {
            // 鍛冶屋
            if (scene == "HomeSmith") {
                return getFacilityName(eFacility.Smith, scene);
            }
            // 市場
            else if (scene == "HomeMarket") {
                return getFacilityName(eFacility.Market, scene);
            }
            // 道具屋
            else if (scene == "HomeStore") {
                return getFacilityName(eFacility.Store, scene);
            }
            // カジノ
            else if (scene == "HomeCasino") {
                return getFacilityName(eFacility.Casino, scene);
            }
            // 道場
            else if (scene == "HomeTraining") {
                return getFacilityName(eFacility.Training, scene);
            }
            // 薬師
            else if (scene == "HomePharmacy") {
                return getFacilityName(eFacility.Pharmacy, scene);
            }

            return scene;
        }

        private static string getFacilityName(eFacility id, string jump)
        {
            // Reads the shared parameter manager through the game manager instance. A player level
            // equal to the facility's OpenLevel counts as open.
            cGameParamManager param = cGameManager.GetInstance().ParamManager;
            var facility = param.getFacility(id);
            if (param.Player.Level >= facility.OpenLevel) {
                return jump;
            }
            return eHomeMenu.HomeMain.ToString();
        }
        public static Color DeadFigureColor 
        {
            get 
            {
                // A new dark red color is built on every read: red 76/255 ≈ 0.30 with alpha 1.
                return new Color( 76.0f /255, 0.0f / 255, 0.0f / 255 );
            }
        }

        public static string GetPercentLocalizationKey( float value )
        {
            string key;
            // The sign of the value picks the key. Zero, and NaN because both comparisons fail,
            // fall through to CommonKunoichiStatus.
            if ( value > 0f )
            {
                key = "CommonKunoichiDetailPlusPercent";
            }
            else if ( value < 0f )
            {
                key = "CommonKunoichiDetailMinusPercent";
            }
            else
            {
                key = "CommonKunoichiStatus";
            }
            return key;
        }
        /// <summary>
        /// 詳細情報を持つタイプのアイテムか判定する。
        /// </summary>
        public static bool IsItemDetail( cItem item )
        {
            // Currency-like and bundle categories return false, and Weapon, Samurai and Rune
            // return true. Any other category depends on whether item.Flavor is non-empty. A null
            // item throws when Category is read.
            switch ( item.Category )
            {
            case eItemCategory.None:
            case eItemCategory.Money:
            case eItemCategory.Gem:
            case eItemCategory.Point:
            case eItemCategory.MultiContinue:
            case eItemCategory.PlayerExp:
            case eItemCategory.Medal:
            case eItemCategory.PlayerLife:
            case eItemCategory.ItemPack:
            case eItemCategory.SoulCoin:
            case eItemCategory.SkillCoin:
                return false;

            case eItemCategory.Weapon:
            case eItemCategory.Samurai:
            case eItemCategory.Rune:
                return true;

            default:
                break;
            }
            return !string.IsNullOrEmpty( item.Flavor );
        }
        /// <summary>
        /// Used by GetWidthUnderLine. The members take the values 0, 1 and 2 in declaration order.
        /// </summary>
        public enum UnderLineType
        {
            Common,
            SoulCoin,
            SkillCion
        }
    };
}
