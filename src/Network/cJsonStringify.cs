/*
 * Reformats a compact JSON character array into indented, multi-line text. It walks the characters
 * from a start index, adding line breaks and indentation around braces, brackets and commas, and
 * copies every other character unchanged. An array that opens with "[{" is handed to a nested
 * instance in inner block mode, which starts at the '{' one level deeper. That nested instance
 * stops early when it meets the SUB_BLOCK_END sequence. The outer instance then reads the nested
 * position through pos and resumes just after the text that was consumed. The read index m_cpos
 * and the depth m_indent are the state each pass carries between characters.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cJsonStringify
    {
        /// <summary>
        /// The five-character closing run ",},]," that ends an inner block; it is only checked
        /// while in inner block mode.
        /// </summary>
        static readonly char[] SUB_BLOCK_END = { ',', '}', ',', ']', ',' };

        /// <summary>
        /// Index of the character being read; it advances past any characters a case consumes
        /// early.
        /// </summary>
        int m_cpos;
        /// <summary>
        /// Current nesting depth, raised after each opening bracket and lowered before each closing
        /// one.
        /// </summary>
        int m_indent = 0;
        /// <summary>
        /// When true, commas are copied without a following line break; nothing in this class sets
        /// it.
        /// </summary>
        bool m_no_break = false;
        bool m_inner_block_mode = false;
        int m_tabcount = 0; //0ならタブ、1以上の場合は指定スペースで代用
        char[] m_json_char;

        /// <summary>
        /// start_pos is the index where reading begins, and _indent is the depth that new lines
        /// start at.
        /// </summary>
        public cJsonStringify(int start_pos,char[] _json_char, int _indent = 0,bool _inner_block_mode=false,int tabCount=0)
        {
            m_cpos = start_pos;
            m_json_char = _json_char;
            m_indent = _indent;
            m_tabcount = tabCount;
            m_inner_block_mode = _inner_block_mode;

        }

        /// <summary>
        /// Appends one unit per indent level, either a tab or m_tabcount spaces; with tabCount 2
        /// and indent 3 it appends six spaces. A depth of zero or less appends nothing.
        /// </summary>
        private void tabChar(int indent, List<char> char_list)
        {
            for (int t = 0; t < indent; t++)
            {
                if (m_tabcount == 0)
                {
                    char_list.Add('\t');
                }
                else
                {
                    for (int i = 0; i < m_tabcount; i++)
                    {
                        char_list.Add(' '); //多分スペースでみんなの環境解決できるっぽ
                    }
                }
            }
        }

        /// <summary>
        /// 内部ブロックモード同士のネスト時の閉じる部分を正しく展開し、
        /// 意図しないキャラの混入を防ぐ
        /// </summary>
        private bool processSubBlockEnd(List<char> njson)
        {
            //内部ブロックモードでなければ無関係
            if (m_inner_block_mode == false)
            {
                return false;
            }

            // The strict < means at least one character must follow the full five-character run,
            // or no match is reported.
            if (m_cpos + SUB_BLOCK_END.Length < m_json_char.Length)
            {

                //終端子かどうかチェック
                int i = 0;
                // The run is checked before anything is written, so a failed match leaves m_cpos
                // and njson untouched.
                foreach (var s in SUB_BLOCK_END)
                {
                    if (m_json_char[m_cpos + i] != s)
                    {
                        return false;
                    }
                    i++;
                }

                i = 0;
                foreach (var sc in SUB_BLOCK_END)
                {
                    if (sc == ',')
                    {
                        var c = m_json_char[m_cpos];
                        njson.Add(c);
                        njson.Add('\n');

                        // Each comma lowers the depth except the last one. From depth 3, the first
                        // comma breaks to depth 2, the second to depth 1, and the third breaks at
                        // depth 1.
                        if( i < SUB_BLOCK_END.Length - 1)
                        {
                            //indentは最後の文字を処理してはいけない
                            m_indent--;
                        }
                        tabChar(m_indent, njson);
                        m_cpos++;
                    } else
                    {
                        var c = m_json_char[m_cpos];
                        njson.Add(c);
                        m_cpos++;
                    }
                    i++;
                }

                // On success m_cpos sits just past the run, which is where the outer instance
                // resumes.
                return true;
            }

            return false;
        }

        public int pos{
            get { return m_cpos; }
        }

        public char[] process()
        {

            List<char> njson = new List<char>();


            // m_cpos is a field, so the loop leaves it at the stop position that pos reports.
            for (; m_cpos < m_json_char.Length; m_cpos++)
            {
                var c = m_json_char[m_cpos];

                switch (c)
                {
                    case '{':
                        //特殊処理　空要素　"{}\"　の場合は解析処理入れない
                        if (m_cpos + 1 < m_json_char.Length && m_json_char[m_cpos + 1] == '}')
                        {
                            njson.Add(c);
                            m_cpos++;
                            c = m_json_char[m_cpos];
                            njson.Add(c);
                        }
                        else if (m_cpos - 1 >= 0 && m_json_char[m_cpos - 1] == ':')
                        {
                            njson.Add(c);
                            njson.Add('\n');
                            m_indent++;
                            tabChar(m_indent, njson);
                        }
                        else
                        {
                            njson.Add('\n');
                            tabChar(m_indent, njson);
                            njson.Add(c);
                            njson.Add('\n');
                            m_indent++;
                            tabChar(m_indent, njson);
                        }
                        break;

                    case '}':

                        m_indent--;
                        njson.Add('\n');
                        tabChar(m_indent, njson);

                        // A comma right after the brace is taken here so that it attaches to the
                        // closing brace.
                        if (m_cpos + 1 < m_json_char.Length && m_json_char[m_cpos + 1] == ',')
                        {
                            njson.Add(c);
                            m_cpos++;
                            c = m_json_char[m_cpos];

                            //内部ブロックモードの場合は、終端処理と併せて
                            //外の終わりまで処理を行い、呼び出し元に戻る
                            if (m_inner_block_mode == true)
                            {
                                // Called with m_cpos on that comma, so the closing run is matched
                                // starting from it.
                                if (processSubBlockEnd(njson))
                                {
                                    return njson.ToArray();
                                }
                            }

                            njson.Add(c);
                            njson.Add('\n');
                            tabChar(m_indent, njson);
                        } else
                        {
                            njson.Add(c);
                            njson.Add('\n');
                            tabChar(m_indent, njson);
                        }

                        break;

                    case '[':
                        if (m_cpos + 1 < m_json_char.Length && m_json_char[m_cpos + 1] == '{')
                        {
                            njson.Add(c);
                            //[ の内はブロックの構造を変更せずに処理する
                            cJsonStringify js = new cJsonStringify(m_cpos + 1, m_json_char, m_indent + 1, true, m_tabcount);
                            char[] sub_json = js.process();

                            // Appends the child's output after the text written so far.
                            string now = new string(njson.ToArray());
                            string sub = new string(sub_json);
                            now = now + sub;
                            njson.Clear();
                            foreach (var p in now.ToCharArray())
                            {
                                njson.Add(p);
                            }
                            // If the child ran to the end of the input, js.pos equals the length
                            // and the loop ends after its increment.
                            m_cpos = js.pos - 1; //-1は for の ++処理を相殺
                        }
                        else if (m_cpos + 1 < m_json_char.Length && m_json_char[m_cpos + 1] == ']')
                        {
                            //特殊処理　空要素　"[]\"　の場合は解析処理入れない
                            njson.Add(c);
                            m_cpos++;
                            c = m_json_char[m_cpos];
                            njson.Add(c);
                        } else if (m_cpos - 1 >= 0 && m_json_char[m_cpos - 1] == ':')
                        {
                            njson.Add(c);
                            njson.Add('\n');
                            m_indent++;
                            tabChar(m_indent, njson);
                        }
                        else
                        {
                            njson.Add('\n');
                            tabChar(m_indent, njson);
                            njson.Add(c);
                            njson.Add('\n');
                            m_indent++;
                            tabChar(m_indent, njson);
                        }
                        break;

                    case ']':
                        m_indent--;
                        njson.Add('\n');
                        tabChar(m_indent, njson);

                        // Same comma handling as the '}' case, so "]," can also close an inner
                        // block.
                        if (m_cpos + 1 < m_json_char.Length && m_json_char[m_cpos + 1] == ',')
                        {
                            njson.Add(c);
                            m_cpos++;
                            c = m_json_char[m_cpos];

                            //内部ブロックモードの場合は、終端処理と併せて
                            //外の終わりまで処理を行い、呼び出し元に戻る
                            if (m_inner_block_mode == true)
                            {
                                if (processSubBlockEnd(njson))
                                {
                                    return njson.ToArray();
                                }
                            }

                            njson.Add(c);
                            njson.Add('\n');
                            tabChar(m_indent, njson);
                        }
                        else
                        {
                            njson.Add(c);
                            njson.Add('\n');
                            tabChar(m_indent, njson);
                        }
                        break;
                    case ',':

                        //内部ブロックモードの場合は、終端処理を行い、呼び出し元に戻る
                        if (processSubBlockEnd(njson))
                        {
                            return njson.ToArray();
                        }


                        njson.Add(c);
                        if (m_no_break == false)
                        {
                            // A comma directly before '}' gets no line break.
                            if(m_cpos + 1 < m_json_char.Length && m_json_char[m_cpos + 1] ==  '}' )
                            {
                                //特例、要素無しの場合は\nを入れなくてよい
                            } else
                            {
                                njson.Add('\n');
                                tabChar(m_indent, njson);
                            }
                            
                        }
                        break;
                    default:
                        // All other characters, including spaces and the contents of quoted
                        // strings, are copied as they are.
                        njson.Add(c);
                        break;
                }
            }

            return njson.ToArray();
        }

    }


}
