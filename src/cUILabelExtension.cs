/*
 * UILabel extensions that insert line breaks into text before it is shown, so that characters in
 * the "first" sets do not start a line and characters in the "last" sets do not end one. The JP
 * path walks the text one character at a time, measuring glyph advances against
 * NGUIText.regionWidth. When a glyph would overflow, it tries to move the break earlier past
 * prohibited characters. The EN path splits the text into space-separated words, measures each one
 * without markup, and chooses breaks between words against NGUIText.rectWidth. The prohibition
 * sets are static and shared by all labels.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public static class cUILabelExtension
{
    /// <summary>
    /// The value 10 serves both as the newline code tested in GetStandardizationTextJP and as the
    /// look-back bound in SkipSymbol.
    /// </summary>
    const int SYMBOL_PARAM_MAX = 10;

    /// <summary>
    /// Characters that may not begin a line in the JP path.
    /// </summary>
    static private string firstInterdictionTextJP = ",)]｝、〕〉》」』】〙〗〟’”｠»ゝゞーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇷ゚ㇺㇻㇼㇽㇾㇿ々〻‐゠–〜～・:;/。.";
    /// <summary>
    /// Characters that may not end a line in the JP path.
    /// </summary>
    static private string lastInterdictionTextJP = "([｛〔〈《「『【〝‘“";
    /// <summary>
    /// The EN counterparts are read only by WordInfo.
    /// </summary>
    static private string firstInterdictionTextEN = ",)]｝、〕〉》」』】〙〗〟’”｠»ゝゞーァィゥェォッャュョヮヵヶぁぃぅぇぉっゃゅょゎゕゖㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇷ゚ㇺㇻㇼㇽㇾㇿ々〻‐゠–〜～・:;/。.";
    static private string lastInterdictionTextEN = "([｛〔〈《「『【〝‘“";

    /// <summary>
    /// The raw text is assigned first so that UpdateNGUIText loads this label's font and size
    /// settings into NGUIText before measuring, and the wrapped result then replaces it.
    /// </summary>
    public static void SetStandardizationTextJP(this UILabel label, string text)
    {
        label.text = text;
        label.UpdateNGUIText();
        label.text = GetStandardizationTextJP(text);
    }

    public static void SetStandardizationTextEN(this UILabel label, string text)
    {
        label.text = text;
        label.UpdateNGUIText();
        label.text = GetStandardizationTextEN(text);
    }

    /// <summary>
    /// Because these fields are static, the new sets apply to every label processed afterwards.
    /// </summary>
    public static void SetProhibitionJP(string first, string last)
    {
        firstInterdictionTextJP = first;
        lastInterdictionTextJP = last;
    }

    public static void SetProhibitionEN(string first, string last)
    {
        firstInterdictionTextEN = first;
        lastInterdictionTextEN = last;
    }

    /// <summary>
    /// Returns the text with '\n' inserted wherever the next glyph would pass regionWidth. xs holds
    /// the right edge of each placed glyph relative to the current line start, and
    /// CheckProhibitedCharacter uses it to rebase the characters it moves to the next line.
    /// </summary>
    static private string GetStandardizationTextJP(string text)
    {
        var sb = new StringBuilder();

        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        // This is called before any glyph or symbol lookups for this string.
        NGUIText.Prepare(text);

        int curLine = 0;
        float x = 0f;
        float maxX = 0f;
        int textLength = text.Length;
        BetterList<float> xs = new BetterList<float>();
        int subscriptMode = 0;
        bool underlineBegin = false;
        bool strikethroughBegin = false;
        bool underline = false;
        bool strikethrough = false;
        bool ignoreColor = false;
        float gx, fx;
        // firstIndex marks the text index where the current line begins, and a moved break never
        // goes back to or before it. appendLineCount counts the inserted breaks and is added to a
        // text index to locate the same position in sb.
        int firstIndex = 0;
        int appendLineCount = 0;

        for (int i = 0; i < textLength; ++i)
        {
            int ch = text[i];

            // New line character
            if (ch == SYMBOL_PARAM_MAX)
            {
                // Resetting x starts a new line. Clearing curLine, which is the previous character
                // passed to GetGlyph, keeps a glyph on the new line from being measured against
                // the last character of the old one.
                if (x > maxX)
                {
                    maxX = x;
                }

                x = 0f;
                firstIndex = i + 1;
                curLine = 0;
                sb.Append((char)ch);
                continue;
            }

            // Invalid character
            if (ch < 32)
            {
                // Control characters are copied through without being measured.
                curLine = ch;
                sb.Append((char)ch);
                continue;
            }

            // See if there is a symbol matching this text
            BMSymbol symbol;

            int start = i;
            // When encoding is on, ParseSymbol moves i past a markup tag, which is copied
            // verbatim. For example, "[b]" at i=5 leaves i=8, Substring(5, 3) is appended, and i--
            // gives 7 so that the loop's ++i resumes at 8.
            if (NGUIText.encoding && NGUIText.ParseSymbol(text, ref i, null, NGUIText.premultiply, ref subscriptMode, ref underlineBegin, ref strikethroughBegin, ref underline, ref strikethrough, ref ignoreColor))
            {
                sb.Append(text.Substring(start, i - start));
                i--;
                continue;
            }

            // A symbol can span several characters (symbol.length) and is measured as a single
            // unit.
            symbol = NGUIText.useSymbols ? NGUIText.GetSymbol(text, i, textLength) : null;

            if (symbol != null)
            {
                gx = x + symbol.offsetX * NGUIText.fontScale;
                fx = gx + symbol.width * NGUIText.fontScale;

                // Wrap the symbols too
                if (Mathf.RoundToInt(x + symbol.advance * NGUIText.fontScale) > NGUIText.regionWidth)
                {
                    sb.Append('\n');
                    ++appendLineCount;

                    if (x == 0f)
                    {
                        // When even the first item on a line does not fit, processing ends and
                        // only the text built so far is returned.
                        return sb.ToString();
                    }

                    gx -= x;
                    fx -= x;
                    x = 0f;
                    firstIndex = i + 1;
                }

                xs.Add(fx);
                x += NGUIText.finalSpacingX + symbol.advance * NGUIText.fontScale;
                sb.Append(text, i, symbol.length);
                // This skips the symbol's remaining characters; the -1 offsets the loop increment.
                i += symbol.length - 1;
                curLine = 0;
                continue;
            }

            // Find the glyph for this character
            NGUIText.GlyphInfo glyph = NGUIText.GetGlyph(ch, curLine);
            // A character with no glyph is neither measured nor appended.
            if (glyph == null)
            {
                continue;
            }

            // Remember the character
            curLine = ch;

            {
                if (subscriptMode != 0)
                {
                    // Subscript and superscript glyphs are narrowed to three quarters of their
                    // width.
                    glyph.v0.x *= 3f / 4f;
                    glyph.v1.x *= 3f / 4f;
                }
            }

            gx = glyph.v0.x + x;
            fx = glyph.v1.x + x;
            float wordLen = glyph.advance;
            float charDistance = subscriptMode != 0 ? (NGUIText.finalSpacingX + glyph.advance) * 3f / 4f : NGUIText.finalSpacingX + glyph.advance;

            // Negative spacing shrinks the width used in the fit test.
            if (NGUIText.finalSpacingX < 0f)
            {
                wordLen += NGUIText.finalSpacingX;
            }

            // For example, with regionWidth 100, x 95 and wordLen 8, RoundToInt(103) > 100 forces
            // a break.
            if (Mathf.RoundToInt(x + wordLen) > NGUIText.regionWidth)
            {
                if (x == 0f)
                {
                    return sb.ToString();
                }

                {
                    // When the break is moved earlier, the moved glyphs have already been rebased,
                    // so x resumes from the right edge of the last stored glyph.
                    if (CheckProhibitedCharacter(text, i, ref firstIndex, ref xs, ref sb, ref appendLineCount))
                    {
                        x = xs[xs.size - 1];
                        gx = glyph.v0.x + x;
                        fx = glyph.v1.x + x;
                    }
                    else
                    {
                        // Otherwise the break goes directly before the current character, which
                        // becomes the first glyph of the new line.
                        gx -= x;
                        fx -= x;
                        x = 0f;
                        firstIndex = i + 1;

                        sb.Append('\n');
                        ++appendLineCount;
                    }
                }
            }

            // Advance the position and store the coordinates
            xs.Add(fx);

            // Inside underline or strikethrough markup, spaces are written as '_' or '-' in the
            // output string.
            if (ch == ' ' || ch == '\u2009' || ch == '\u200B' || ch == '\u200A')
            {
                if (underline)
                {
                    ch = '_';
                }
                else if (strikethrough)
                {
                    ch = '-';
                }
            }

            // Append the character
            sb.Append((char)ch);

            // Advance to the next character
            x += charDistance;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Splits the text into words, chooses the words after which to break, and joins the result
    /// again.
    /// </summary>
    static private string GetStandardizationTextEN(string text)
    {
        var wordInfos = CreateWordInfos(text);
        CalcWordInfos(wordInfos);
        return WriteWordInfos(wordInfos);
    }

    /// <summary>
    /// Moves the break back from the overflowing character while that character is in the JP first
    /// set or the one before it is in the JP last set. It returns false if the break did not move
    /// or reached the line start. For example, with endLinePos 20 and a final index of 18, a '\n'
    /// is inserted at sb position 18 + appendLineCount, diffCount is 2, and the last two xs entries
    /// are reduced by the entry before them, so they measure from the new line start.
    /// </summary>
    static private bool CheckProhibitedCharacter(string text, int index, ref int firstIndex, ref BetterList<float> xs, ref StringBuilder sb, ref int appendLineCount)
    {
        int endLinePos = index;

        while (SearchEndLineProhibitionCharacter(text, ref index) || SearchProhibitionCharacter(text, ref index))
        {
            --index;

            if (index <= firstIndex)
            {
                break;
            }
        }

        if (endLinePos == index || index <= firstIndex)
        {
            return false;
        }

        firstIndex = index + 1;
        sb.Insert(index + appendLineCount, '\n');
        ++appendLineCount;
        int diffCount = endLinePos - index;
        float diffPos = xs[xs.size - 1 - diffCount];

        for (int i = xs.size - diffCount; i < xs.size; ++i)
        {
            xs[i] -= diffPos;
        }

        return true;
    }

    /// <summary>
    /// Reports whether the character at index is in the JP first set.
    /// </summary>
    static private bool SearchProhibitionCharacter(string text, ref int index)
    {
        return SearchCharacters(text, ref index, firstInterdictionTextJP);
    }

    /// <summary>
    /// Steps back to test the previous character against the JP last set. The ++ is applied to
    /// whatever index SearchCharacters leaves, so any markup skipped there also shifts the caller's
    /// index.
    /// </summary>
    static private bool SearchEndLineProhibitionCharacter(string text, ref int index)
    {
        --index;
        bool isFound = SearchCharacters(text, ref index, lastInterdictionTextJP);
        ++index;
        return isFound;
    }

    static private bool SearchCharacters(string text, ref int index, string interdictionText)
    {
        // A ']' is treated as the end of a markup tag, and the test moves to the character before
        // that tag.
        if (text[index] == ']')
        {
            index = SkipSymbol(text, index);
        }

        foreach (var ch in interdictionText)
        {
            if (ch == text[index])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Starting from a ']', it tries tag starts from 1 to 9 characters back. At the first start
    /// from which ParseSymbol succeeds, index moves to the character before that tag, and the loop
    /// repeats to skip adjacent tags. For example, in "x[b]" with ']' at 3, the start 2 back
    /// parses, so index becomes 0. If no start parses, index stays at the ']'.
    /// </summary>
    static private int SkipSymbol(string text, int index)
    {
        bool searching = true;

        while (searching)
        {
            if (text[index] == ']')
            {
                for (int i = 1; i < SYMBOL_PARAM_MAX; ++i)
                {
                    int newIndex = index - i;

                    if (NGUIText.ParseSymbol(text, ref newIndex))
                    {
                        index -= i;
                        --index;
                        break;
                    }
                    else
                    {
                        // Nine is the last value the loop reaches, since the loop runs while i is
                        // below SYMBOL_PARAM_MAX.
                        if (i == 9)
                        {
                            searching = false;
                        }
                    }
                }
            }
            else
            {
                searching = false;
            }
        }

        return index;
    }

    /// <summary>
    /// One space-separated word. word keeps its markup for output, while the flags and width come
    /// from a copy with recognised tags removed. indention means that a line break follows this
    /// word.
    /// </summary>
    private class WordInfo
    {
        public string word { get; private set; }
        public bool first { get; private set; }
        public bool last { get; private set; }
        public float width { get; private set; }
        public bool indention { get; set; }

        public WordInfo(string word, bool indention)
        {
            this.word = word;
            string cleanWord = DeleteSymbol(word);
            this.first = IsFirst(cleanWord);
            this.last = IsLast(cleanWord);
            this.width = SetWidth(cleanWord);
            this.indention = indention;
        }

        /// <summary>
        /// The check matches a prohibited character anywhere in the word, not just at its start.
        /// </summary>
        private bool IsFirst(string word)
        {
            foreach (var prohibited in firstInterdictionTextEN)
            {
                if (word.IndexOf(prohibited) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsLast(string word)
        {
            foreach (var prohibited in lastInterdictionTextEN)
            {
                if (word.IndexOf(prohibited) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        private float SetWidth(string word)
        {
            float width = 0;

            foreach (var ch in word)
            {
                // The previous-character argument of -1 measures each glyph on its own.
                width += NGUIText.GetGlyphWidth(ch, -1);
            }

            return width;
        }

        private string DeleteSymbol(string word)
        {
            for (int i = 0; i < word.Length; i++)
            {
                if (word[i] == '[')
                {
                    int j = i;

                    if (NGUIText.ParseSymbol(word, ref j))
                    {
                        int diff = j - i;
                        word = word.Remove(i, diff);
                        // The index steps back so that the character shifted into position i after
                        // the removal is examined again.
                        i--;
                    }
                }
            }

            return word;
        }
    }

    private static List<WordInfo> CreateWordInfos(string text)
    {
        var wordInfos = new List<WordInfo>();

        foreach (var word in text.Split(' '))
        {
            var lines = word.Split('\n');

            for (int i = 0; i < lines.Length; i++)
            {
                // Every piece except the last one in a space-separated token had a '\n' after it.
                // For example, "ab\ncd ef" gives ab (break), cd, ef. Consecutive spaces produce
                // empty words of width 0.
                wordInfos.Add(new WordInfo(lines[i], i != lines.Length - 1));
            }
        }

        return wordInfos;
    }

    private static void CalcWordInfos(List<WordInfo> wordInfos)
    {
        // max is the width left on the current line, and indentionIndex is the index of the first
        // word on that line.
        float max = NGUIText.rectWidth;
        float space = NGUIText.GetGlyphWidth(' ', 0);
        int indentionIndex = 0;

        for (int i = 0; i < wordInfos.Count; i++)
        {
            max -= wordInfos[i].width;

            // A word that fits also uses up one space width.
            if (max >= 0)
            {
                max -= space;
            }
            else
            {
                max = NGUIText.rectWidth;

                // A word that overflows while alone on its line gets a break after it and stays on
                // the line, even though it is too wide.
                if (i == indentionIndex)
                {
                    wordInfos[i].indention = true;
                    indentionIndex = i + 1;
                }
                else
                {
                    int count = i;

                    //条件を満たさなくなるまで、文字列のインデックスを戻す。
                    while (wordInfos[i].first || wordInfos[i - 1].last)
                    {
                        i--;

                        //前回改行直後までインデックスを戻したら、条件を無視して現在地に戻す。
                        if (i <= indentionIndex)
                        {
                            i = count;
                            break;
                        }
                    }

                    //今回条件を満たさない場所を改行します。
                    i--;
                    wordInfos[i].indention = true;
                    indentionIndex = i + 1;
                }
            }

            //改行
            if (wordInfos[i].indention)
            {
                max = NGUIText.rectWidth;
                indentionIndex = i + 1;
            }
        }
    }

    private static string WriteWordInfos(List<WordInfo> wordInfos)
    {
        var sb = new StringBuilder();

        for (int i = 0; i < wordInfos.Count; i++)
        {
            var wordInfo = wordInfos[i];
            sb.Append(wordInfo.word);

            if (i != wordInfos.Count - 1)
            {
                // Words are joined with '\n' where a break was chosen and with a space otherwise.
                // The last word's flag is ignored, so no separator is added at the end.
                sb.Append(wordInfo.indention ? '\n' : ' ');
            }
        }

        return sb.ToString();
    }
}
