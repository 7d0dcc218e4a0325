/*
 * Evaluates arithmetic formula strings to a decimal or an int. convertRPN makes one shunting-yard
 * pass that turns the text into reverse Polish notation: numbers, operators and function names
 * become cToken entries in a cRPN list, and a leading sign is stored on a token as a code instead
 * of being emitted as an operator. _Evaluate then walks that list with an object stack, applying
 * operators from the static c_operator table and functions from c_function. Operands and operator
 * results pass through a rounding callback, which is the identity for Evaluate and decimal.Floor
 * for EvaluateInteger. Both public entry points return plain numeric strings directly; other
 * formulas are cached per text unless they name a cache-disabled function, and a failure is
 * logged, stored in exception and turns into 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Samurai
{
	/// <summary>
	/// Instances hold only the error settings isNoErrorOut and exception; the operator and function
	/// tables and both result caches are static and shared by all instances.
	/// </summary>
	public class cEvaluateCaliculator
	{
		/// <summary>
		/// preced orders operators during conversion, and a higher value binds tighter. solo marks
		/// an operator with one operand, which proc receives as its first argument with 0 as the
		/// second.
		/// </summary>
		private class cOperator
		{
			public int preced;
			public bool solo;
			public Func<decimal, decimal, decimal> proc;
		}

		/// <summary>
		/// dimension is the exact number of arguments popped from the evaluation stack.
		/// cache_disabled keeps any formula whose text matches the function's name out of the
		/// result caches (see cache_enabled).
		/// </summary>
		private class cFunction
		{
			public int dimension;
			public bool cache_disabled;
			/// <summary>
			/// Called as proc(dimension, args, rounding callback), with args in source order.
			/// </summary>
			public Func<int, decimal[], Func<decimal, decimal>, decimal> proc; 
		}

		/// <summary>
		/// Cache entry: the stored result plus a count. ToString prints the two together, for
		/// example "12(1)".
		/// </summary>
		public struct sAnswer<T>
		{
			public T awnser;
			public int count;
			public override string ToString()
			{
				return string.Empty + awnser.ToString() + "(" + count + ")";
			}
		}

		/// <summary>
		/// Forward-only character reader. read does not check bounds, so callers must test end
		/// first.
		/// </summary>
		private class cInputStream
		{
			private string m_str;
			private int m_strindex;
			public cInputStream(string str)
			{
				this.m_str = str;
			}
			public char read()
			{
				char result = this.m_str[this.m_strindex];
				this.m_strindex++;
				return result;
			}
			public bool end
			{
				get
				{
					return this.m_strindex >= this.m_str.Length;
				}
			}
		}
		/// <summary>
		/// One RPN element: a fixed BUFF_SIZE character buffer, a type taken from the last appended
		/// character, and a sign code (Code_None, Code_Plus or Code_Minus) that _Evaluate turns
		/// into a factor of 1 or -1 on the token's value.
		/// </summary>
		public class cToken
		{
			private char[] m_arr;
			
			public int len{ get; private set; }
			public byte type{ get; set; }
			public byte code{ get; set; }

			public cToken()
			{
				this.m_arr = new char[BUFF_SIZE];
				this.len = 0;
				this.code = Code_None;
			}
			private void setType(char c)
			{
				if (cEvaluateCaliculator.isIdent(c))
				{
					this.type = TokenType_Ident;
				}
				else
				{
					if (cEvaluateCaliculator.isOperator(c))
					{
						this.type = TokenType_Operator;
					}
					else
					{
						if (cEvaluateCaliculator.isFunction(c))
						{
							this.type = TokenType_Function;
						}
					}
				}
			}
			/// <summary>
			/// The character is written before the length check, so the 32nd character is stored
			/// and then the exception is thrown. A token therefore holds at most 31 characters.
			/// </summary>
			public void append(char c)
			{
				this.m_arr[this.len] = c;
				this.len++;
				if (this.len >= this.m_arr.Length)
				{
					throw new ArgumentOutOfRangeException("cEvaluateCalculator.cToken ... array range over! sizemax=" + this.m_arr.Length);
				}
				// The type follows the last character. A name built from letters ends as
				// TokenType_Function, and digits or '.' give TokenType_Ident.
				this.setType(c);
			}
			public void append(char[] _arr)
			{
				Array.ConstrainedCopy(_arr, 0, this.m_arr, this.len, _arr.Length);
				this.len += _arr.Length;
				if (this.len >= this.m_arr.Length)
				{
					throw new ArgumentOutOfRangeException("cEvaluateCalculator.cToken ... array range over! sizemax=" + this.m_arr.Length);
				}
				this.setType(_arr[_arr.Length - 1]);
			}
			/// <summary>
			/// Counts characters up to the first '\0'. The buffer starts zero-filled and append
			/// writes from index 0 upward, so for normal text this gives the first len characters.
			/// </summary>
			public char[] ToCharArray()
			{
				int length = 0;
				for (int i = 0; i < this.m_arr.Length; i++)
				{
					char c = this.m_arr[i];
					if (c == '\0')
					{
						break;
					}
					length++;
				}
				char[] array = new char[length];
				for (int j = 0; j < length; j++)
				{
					array[j] = this.m_arr[j];
				}
				return array;
			}
		}
		/// <summary>
		/// Ordered list of up to TOKEN_SIZE tokens. m_token_position is the slot being filled. next
		/// closes that slot only if it holds characters, so back-to-back Next calls never leave
		/// empty tokens between filled ones.
		/// </summary>
		private class cRPN
		{
			private int m_token_position;
			public cRPN()
			{
				this.m_token_position = 0;
				this.tokens = new cToken[TOKEN_SIZE];
			}
			public cToken[] tokens
			{
				get;
				private set;
			}
			/// <summary>
			/// Counts the filled slots plus the open one, capped at the array length. After a
			/// closing Next the open slot is empty, so tokens[activeTokenCount - 2] is the most
			/// recently finished token.
			/// </summary>
			public int activeTokenCount
			{
				get
				{
					if (this.m_token_position + 1 >= this.tokens.Length)
					{
						return this.tokens.Length;
					}
					else
					{
						return this.m_token_position + 1;
					}
				}
			}
			/// <summary>
			/// Builds the space-separated RPN text for rpn_callback. A token with a sign code gets
			/// c_code[code] as a prefix, which relies on Code_Plus and Code_Minus being 0 and 1.
			/// For example, -max(1,2) prints "1 2 -max ", plus one more space for the empty open
			/// slot.
			/// </summary>
			public new string ToString()
			{
				string text = string.Empty;
				cToken[] array = this.tokens;
				for (int i = 0; i < array.Length; i++)
				{
					cToken cToken = array[i];
					if (cToken != null)
					{
						string sign = string.Empty;
						switch (cToken.code)
						{
						case Code_Plus:
						case Code_Minus:
							sign = new string(cEvaluateCaliculator.c_code[(int)cToken.code], 1);
							break; 
						}
						text = string.Concat(new string[]
						{
							text,
							sign,
							new string(cToken.ToCharArray()),
							" "
						});
					}
				}
				return text;
			}
			/// <summary>
			/// Appends b[0..length) in reverse order. convertRPN collects a function name by
			/// popping its stack, which yields the letters backwards, and this restores the
			/// spelling: the popped letters "xam" become "max".
			/// </summary>
			public cRPN append_array(char[] b, int length)
			{
				cRPN rpn = this;
				if (rpn.tokens[rpn.m_token_position] == null)
				{
					rpn.tokens[rpn.m_token_position] = new cToken();
				}
				for (int i = length - 1; i >= 0; i--)
				{
					rpn.tokens[rpn.m_token_position].append(b[i]);
				}
				return rpn;
			}
			/// <summary>
			/// Closes the current token and opens a new one that carries code, the pending sign.
			/// When the current token is empty it returns false and the sign is not consumed.
			/// </summary>
			public bool next(byte code = Code_None)
			{
				if (this.tokens[this.m_token_position] == null)
				{
					this.tokens[this.m_token_position] = new cToken();
				}
				if (this.tokens[this.m_token_position].len > 0)
				{
					this.m_token_position++;
					if (this.m_token_position >= this.tokens.Length)
					{
						throw new ArgumentOutOfRangeException("cEvaluateCalculator.cRPN ... array range over! sizemax=" + this.tokens.Length);
					}
					this.tokens[this.m_token_position] = new cToken();
					this.tokens[this.m_token_position].code = code;
					return true;
				}
				else
				{
					return false;
				}
			}
			public void setCode(char c)
			{
				if (this.tokens[this.m_token_position] == null)
				{
					this.tokens[this.m_token_position] = new cToken();
				}
				bool reverse;
				byte code = this.tokens[this.m_token_position].code;
				this.tokens[this.m_token_position].code = cEvaluateCaliculator.getCode(c, code, out reverse);
			}
			/// <summary>
			/// Overwrites the sign of the open token. convertRPN uses this for a sign read before a
			/// number or a function name.
			/// </summary>
			public void setCodeDirect(byte code)
			{
				this.tokens[this.m_token_position].code = code;
			}
			/// <summary>
			/// Appends to the current token in place and returns the same instance, so cRPN += c
			/// changes the list itself.
			/// </summary>
			public static cRPN operator +(cRPN a, char b)
			{
				if (a.tokens[a.m_token_position] == null)
				{
					a.tokens[a.m_token_position] = new cToken();
				}
				a.tokens[a.m_token_position].append(b);
				return a;
			}
		}
		/// <summary>
		/// True for the two sign characters in c_code. These can act either as a sign or as a
		/// binary operator, depending on the position.
		/// </summary>
		private static bool isCode(char c)
		{
			return cEvaluateCaliculator.c_code[0] == c || cEvaluateCaliculator.c_code[1] == c;
		}
		/// <summary>
		/// Maps c_code[0] to Code_Plus, c_code[1] to Code_Minus and any other character to
		/// Code_None. prev_code is not read, and reverse is always set to false.
		/// </summary>
		private static byte getCode(char c, byte prev_code, out bool reverse)
		{
			byte result;
			result = (c_code[0] != c) ? ((c_code[1] != c) ? Code_None : Code_Minus) : Code_Plus;
			reverse = false;
			return result;
		}
		private static bool isOperator(char c)
		{
			return cEvaluateCaliculator.c_operator.ContainsKey(c);
		}
		private static bool isFunction(char c)
		{
			// ASCII letters and '_' make up function names.
			return ('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z') || '_' == c;
		}
		private static bool isIdent(char c)
		{
			// Digits and '.' make up number tokens. The text is only checked as a number later, by
			// decimal.Parse during evaluation.
			return ('0' <= c && c <= '9') || '.' == c;
		}
		/// <summary>
		/// Non-operators such as '(' and name letters get 0, below every registered operator, so
		/// the popping loop in convertRPN stops at them.
		/// </summary>
		private int getOpPreced(char c)
		{
			int result;
			if (cEvaluateCaliculator.c_operator.ContainsKey(c))
			{
				result = cEvaluateCaliculator.c_operator[c].preced;
			}
			else
			{
				result = 0;
			}
			return result;
		}
		private bool getOpSolo(char c)
		{
			bool result;
			if (cEvaluateCaliculator.c_operator.ContainsKey(c))
			{
				result = cEvaluateCaliculator.c_operator[c].solo;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Pops the right operand and then the left, rounding each with floor_callback, applies the
		/// operator, and pushes code times the rounded result. Any failure, including a missing
		/// operand that drives st below zero, is rethrown with a message naming the failing step.
		/// In integer mode, dividing 7 by 2 gives 3.5, which is floored to 3.
		/// </summary>
		private void operate(decimal code, char _c, Func<decimal, decimal> floor_callback, object[] stack, ref int st)
		{
			decimal right;
			decimal left;
			try
			{
				st--;
				right = floor_callback((decimal)stack[st]);
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operate ... a" + _c + "b -> 第１引数 b 不正");
			}
			try
			{
				st--;
				left = floor_callback((decimal)stack[st]);
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operate ... a" + _c + "b -> 第１引数 a 不正");
			}
			decimal computed;
			try
			{
				// A character missing from c_operator produces 0 rather than an error.
				computed = (cEvaluateCaliculator.c_operator.ContainsKey(_c) ? cEvaluateCaliculator.c_operator[_c].proc(left, right) : (default(decimal)));
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operate ... a" + _c + "b -> 計算手続き不正");
			}
			try
			{
				// code is -1 when a group sign was moved onto this operator, as for the last
				// operator inside -(...), which negates the whole group.
				decimal signedResult = code * floor_callback(computed);
				stack[st] = signedResult;
				st++;
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operate ... a" + _c + "b -> 符号判定手続き不正");
			}
		}
		/// <summary>
		/// Unary form: pops one operand, calls proc with 0 as the unused second argument, and
		/// pushes the result with its sign applied.
		/// </summary>
		private void operateSolo(decimal code, char _c, Func<decimal, decimal> floor_callback, object[] stack, ref int st)
		{
			decimal operand;
			try
			{
				st--;
				operand = floor_callback((decimal)stack[st]);
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operateSolo ... a" + _c + " -> 第１引数 a 不正");
			}
			decimal computed;
			try
			{
				computed = (cEvaluateCaliculator.c_operator.ContainsKey(_c) ? cEvaluateCaliculator.c_operator[_c].proc(operand, default(decimal)) : (default(decimal)));
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operateSolo ... a" + _c + " -> 計算手続き不正");
			}
			try
			{
				decimal signedResult = code * floor_callback(computed);
				stack[st] = signedResult;
				st++;
			}
			catch (Exception)
			{
				throw new Exception("cEvaluateCaliculator.operateSolo ... a" + _c + " -> 符号判定手続き不正");
			}
		}
		/// <summary>
		/// Looks the token up by name and returns false for an unknown name, so _Evaluate can
		/// report it. Arguments are not rounded here; each proc decides whether to apply the
		/// callback.
		/// </summary>
		private bool function(decimal code, string token, Func<decimal, decimal> floor_callback, object[] stack, ref int st)
		{
			bool result;
			if (cEvaluateCaliculator.c_function.ContainsKey(token))
			{
				cFunction cFunction = cEvaluateCaliculator.c_function[token];
				decimal[] array = null;
				if (cFunction.dimension < 0)
				{
					throw new NotImplementedException("未実装：cEvaluateCalculator.function ... " + token + " ... dimension = " + cFunction.dimension);
				}
				try
				{
					array = new decimal[cFunction.dimension];
					int argIndex = cFunction.dimension;
					// Fills the slots from the last one down because the last argument is on top
					// of the stack, which restores source order: max(1,2) receives {1,2}.
					while (--argIndex >= 0)
					{
						st--;
						array[argIndex] = (decimal)stack[st];
					}
				}
				catch (Exception)
				{
					throw new Exception("cEvaluateCaliculator.function ... 引数解析失敗");
				}
				// Exceptions from proc are not wrapped here; they reach the catch in _Evaluate.
				decimal value = cFunction.proc(cFunction.dimension, array, floor_callback);
				try
				{
					decimal signedResult = code * value;
					stack[st] = signedResult;
					st++;
				}
				catch (Exception)
				{
					throw new Exception("cEvaluateCaliculator.function ... 不合判定手続き失敗");
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Closes the current token and hands it next_code. The pending sign is cleared only when a
		/// new token was actually opened.
		/// </summary>
		private void Next(cRPN outpos, ref byte next_code)
		{
			if (outpos.next(next_code))
			{
				next_code = Code_None;
			}
		}
		/// <summary>
		/// Shunting-yard conversion. Number characters accumulate in the open token. Letters,
		/// operators and '(' are pushed onto opStack one character at a time, and ',' and ')' pop
		/// back to the nearest '('. signAllowed decides whether a sign character at this point is a
		/// sign (at the start, or after '(', ',' or a binary operator) or a binary operator.
		/// Returns true or throws.
		/// </summary>
		private bool convertRPN(string input, out cRPN output)
		{
			output = null;
			char c;
			cInputStream cInputStream = new cInputStream(input);
			cRPN cRPN = new cRPN();
			// opStack holds pending operators, '(' and function-name letters. signStack is indexed
			// by the slot of each '(' and keeps the sign for its group or function.
			char[] opStack = new char[STACK_SIZE];
			byte[] signStack = new byte[STACK_SIZE];
			char[] funcName = new char[BUFF_SIZE];
			uint depth = 0u;
			char top;
			// next_code holds a sign that has been read but not yet attached to a token; func_code
			// holds a sign waiting for a function's '('.
			byte next_code = Code_None;
			byte func_code = Code_None;
			bool signAllowed = true;
			bool reverse = false;
			// Holds the "sign may follow" state for the next character. Each branch overwrites it,
			// and it is committed to signAllowed only for non-space characters, so spaces keep the
			// previous state.
			bool isFirstChar = true;
			while (!cInputStream.end)
			{
				bool nextSignAllowed = isFirstChar;
				isFirstChar = false;
				c = cInputStream.read();
				// Spaces are skipped without closing the open token, so "1 2" is read as the
				// single number 12.
				if (c != ' ')
				{
					
					if (cEvaluateCaliculator.isIdent(c))
					{
						nextSignAllowed = false;
						// A pending sign is stored on the number token rather than emitted: a
						// leading sign followed by 3 becomes one token 3 carrying Code_Minus.
						if (next_code != Code_None)
						{
							reverse = false;
							cRPN.setCodeDirect(next_code);
							next_code = Code_None;
						}
						cRPN += c;
					}
					else
					{
						if (cEvaluateCaliculator.isFunction(c))
						{
							nextSignAllowed = false;
							// A pending sign before a function name is kept in func_code until its
							// '(' stores it, and the function token takes it at the matching ')'. It
							// then negates the function result, so "-max(1,2)" gives -2.
							if (next_code != Code_None)
							{
								func_code = next_code;
								next_code = Code_None;
							}
							// Each letter is pushed on its own; the full name is rebuilt when the
							// matching ')' arrives.
							opStack[depth++] = c;
							if (depth >= opStack.Length)
							{
								throw new ArgumentOutOfRangeException("cEvaluateCalculator.convertRPN ... stack over flow ! sizemax=" + opStack.Length);
							}
						}
						else
						{
							// A separator flushes the operators of the current argument down to
							// the enclosing '(', which stays on the stack for the matching ')'. A
							// comma outside all parentheses throws.
							if (c == ',')
							{
								nextSignAllowed = true;
								this.Next(cRPN, ref next_code);
								bool foundParen = false;
								while (depth > 0u)
								{
									top = opStack[depth - 1u];
									if (top == '(')
									{
										foundParen = true;
										break;
									}
									this.Next(cRPN, ref next_code);
									cRPN += top;
									this.Next(cRPN, ref next_code);
									depth -= 1u;
									// depth is unsigned, so this test never fires; the loop
									// condition depth > 0 is what prevents underflow.
									if (depth < 0u)
									{
										throw new ArgumentOutOfRangeException("cEvaluateCalculator.convertRPN ... stack over run! sl=" + depth);
									}
								}
								if (!foundParen)
								{
									throw new ArgumentException("cEvaluateCaliculator[error]:セパレータか括弧の不一致");
								}
							}
							else
							{
								if (cEvaluateCaliculator.isOperator(c))
								{
									this.Next(cRPN, ref next_code);
									// A sign character counts as a sign only where signAllowed is
									// set. After a number, a ')' or a postfix operator, it is
									// handled as the binary operator.
									if (cEvaluateCaliculator.isCode(c) && signAllowed)
									{
										next_code = cEvaluateCaliculator.getCode(c, next_code, out reverse);
										nextSignAllowed = false;
									}
									else
									{
										// After a solo (postfix) operator the next sign character
										// is binary; after a binary operator it is a sign.
										nextSignAllowed = (!this.getOpSolo(c));
										while (depth > 0u)
										{
											top = opStack[depth - 1u];
											// Pops operators of equal or higher precedence, so
											// operators on the same level, including the power
											// operator, associate left to right. Letters and '('
											// have precedence 0 and end the loop.
											if (((cEvaluateCaliculator.isOperator(top) && this.getOpPreced(c) <= this.getOpPreced(top)) || this.getOpPreced(c) < this.getOpPreced(top)))
											{
												this.Next(cRPN, ref next_code);
												cRPN += top;
												this.Next(cRPN, ref next_code);
												depth -= 1u;
												if (depth < 0u)
												{
													throw new ArgumentOutOfRangeException("cEvaluateCalculator.convertRPN ... stack over run! sl=" + depth);
												}
											}
											else
											{
												break;
											}
										}
										opStack[depth++] = c;
										if (depth >= opStack.Length)
										{
											throw new ArgumentOutOfRangeException("cEvaluateCalculator.convertRPN ... stack over flow ! sizemax=" + opStack.Length);
										}
									}
								}
								else
								{
									if (c == '(')
									{
										nextSignAllowed = true;
										this.Next(cRPN, ref next_code);
										// When a function name sits directly below, this '(' takes
										// the sign saved in func_code. Otherwise a pending sign,
										// as in -(5), is stored for the group and cleared so it
										// does not attach to the group's first number.
										if (depth > 0u && cEvaluateCaliculator.isFunction(opStack[depth - 1u]))
										{
											signStack[depth] = func_code;
											func_code = Code_None;
										}
										else
										{
											signStack[depth] = next_code;
											next_code = Code_None;
										}
										opStack[depth++] = c;
										if (depth >= opStack.Length)
										{
											throw new ArgumentOutOfRangeException("cEvaluateCalculator.convertRPN ... stack over flow ! sizemax=" + opStack.Length);
										}
									}
									else
									{
										if (c == ')')
										{
											nextSignAllowed = false;
											this.Next(cRPN, ref next_code);
											bool foundParen = false;
											// Pops down to and including the matching '('.
											// Afterwards depth is that '(' slot, which is the
											// index used in signStack.
											while (depth > 0u)
											{
												top = opStack[--depth];
												if (top == '(')
												{
													foundParen = true;
													break;
												}
												this.Next(cRPN, ref next_code);
												cRPN += top;
												this.Next(cRPN, ref next_code);
											}
											if (!foundParen)
											{
												throw new ArgumentException("cEvaluateCaliculator[error]:括弧の不一致");
											}
											// A minus sign stored with a plain '(' negates the last
											// token of the group, which yields the group's value.
											byte groupSign = signStack[depth];
											// Example: for -(5), 5 is the last token and becomes
											// -5. For a group ending in an operator, that
											// operator's result is negated.
											if (groupSign == Code_Minus && !(depth > 0u && cEvaluateCaliculator.isFunction(opStack[depth - 1u])))
											{
												// The Next at the top of this branch left an empty
												// open slot, so activeTokenCount - 2 is the last
												// finished token. A code of Code_None or Code_Plus
												// both flip to Code_Minus.
												cToken last = cRPN.tokens[cRPN.activeTokenCount - 2];
												last.code = (last.code == Code_Minus) ? Code_Plus : Code_Minus;
											}
											// Letters directly under the matched '(' are a
											// function name. They are popped until a non-letter or
											// the bottom of the stack and emitted as one function
											// token carrying the sign stored with the '('.
											if (depth > 0u)
											{
												top = opStack[depth - 1u];
												if (cEvaluateCaliculator.isFunction(top))
												{
													int nameLength = 0;
													while (cEvaluateCaliculator.isFunction(top))
													{
														funcName[nameLength++] = top;
														depth -= 1u;
														// Stops at the bottom of the stack so that depth - 1
														// is never read as an unsigned wrap-around.
														if (depth <= 0u)
														{
															break;
														}
														top = opStack[depth - 1u];
													}
													// This Next finds the open slot empty. setCodeDirect
													// then marks that slot, and append_array fills it
													// with the name.
													this.Next(cRPN, ref next_code);
													cRPN.setCodeDirect(groupSign);
													func_code = Code_None;
													cRPN.append_array(funcName, nameLength);
													this.Next(cRPN, ref next_code);
												}
											}
										}
										else
										{
											// Any character outside these classes aborts the
											// conversion.
											throw new ArgumentException("cEvaluateCaliculator[error]:不明なトークン：" + c);
										}
									}
								}
							}
						}
					}
					signAllowed = nextSignAllowed;
				}
			}
			// Remaining operators are emitted in stack order. A leftover '(' means an unclosed
			// group and throws.
			while (depth > 0u)
			{
				top = opStack[--depth];
				if (top == '(' || top == ')')
				{
					throw new ArgumentException("cEvaluateCaliculator[error]:括弧の不一致");
				}
				this.Next(cRPN, ref next_code);
				cRPN += top;
				this.Next(cRPN, ref next_code);
			}
			output = cRPN;
			return true;
		}
		/// <summary>
		/// Converts the formula, reports the RPN text and runs the stack machine. exception is
		/// cleared at entry and set only on failure, and a failure returns 0. Callers can tell a
		/// failure from a real 0 only by checking exception.
		/// </summary>
		private decimal _Evaluate(string formula, Func<decimal, decimal> floor_callback, Action<string> rpn_callback)
		{
			this.exception = null;
			cRPN cRPN = null;
			if (floor_callback == null)
			{
				// A null callback becomes the identity, so no rounding takes place.
				floor_callback = ((decimal x)=>{ return x; });
			}
			try
			{
				if (this.convertRPN(formula, out cRPN))
				{
					// Receives the RPN text before evaluation, so it is still called for formulas
					// that fail at that stage.
					if (rpn_callback!=null){ rpn_callback(cRPN.ToString()); }
					if (cRPN.tokens.Length > 0)
					{
						// One slot per token is enough, because each token leaves at most one new
						// value on the stack.
						object[] stack = new object[cRPN.activeTokenCount];
						int stackCount = 0;
						for (int i = 0; i < cRPN.tokens.Length; i++)
						{
							cToken cToken = cRPN.tokens[i];
							if (cToken == null)
							{
								// Slots after the open token are null. The empty open token itself
								// is skipped by the len check.
								break;
							}
							if (cToken.len > 0)
							{
								char[] chars = cToken.ToCharArray();
								string text = new string(chars);
								// Code_None and Code_Plus both mean +1. The sign is applied after
								// rounding, so in integer mode a signed literal 2.7 pushes -2,
								// while a computed -2.7 floors to -3.
								decimal code = (decimal)((cToken.code != Code_Minus) ? 1 : -1);
								if (cToken.type == TokenType_Function)
								{
									if (!this.function(code, text, floor_callback, stack, ref stackCount))
									{
										throw new ArgumentException("cEvaluateCaliculator[error]:関数計算の不備 = " + text);
									}
								}
								else
								{
									if (cToken.type == TokenType_Operator)
									{
										// Operator tokens are a single character, so chars[0] is
										// the operator.
										if (getOpSolo(chars[0]))
										{
											this.operateSolo(code, chars[0], floor_callback, stack, ref stackCount);
										}
										else
										{
											this.operate(code, chars[0], floor_callback, stack, ref stackCount);
										}
									}
									else
									{
										try
										{
											// Numbers are parsed with decimal.Parse under the
											// invariant culture and passed through the rounding
											// callback. In integer mode "2.7" pushes 2.
											stack[stackCount] = (decimal)(code * floor_callback(decimal.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture)));
											stackCount++;
										}
										catch (Exception ex)
										{
											throw new Exception("cEvaluateCaliculator[error]:標準PARSEエラー ... " + ex.Message);
										}
									}
								}
							}
						}
						// The top value is the result. An empty formula leaves stackCount at 0, so
						// the index becomes -1 and the resulting throw is handled below, giving 0.
						// If several values remain, as with (1)(2), the last one is returned.
						stackCount--;
						return (decimal)stack[stackCount];

					}
				}
			}
			catch (Exception ex2)
			{
				if (!this.isNoErrorOut)
				{
					Debug.LogError(formula + " is failed! ... " + ex2.Message + ", " + ex2.Source + ", " + ex2.StackTrace);
				}
				// The stored exception holds the message, source and stack trace as text, not the
				// caught exception object.
				exception = new Exception(formula + " is failed! ..." + ex2.Message + ", " + ex2.Source + ", " + ex2.StackTrace);

			}
			return (default(decimal));
		}
		/// <summary>
		/// The work runs in the delegate handed to cUtility.WrappingProfile, and result is assigned
		/// through the closure. A computed result is stored under the exact formula string when
		/// caching is allowed.
		/// </summary>
		public decimal Evaluate(string formula, Action<string> rpn_callback=null)
		{
			decimal result = default(decimal);
			cUtility.WrappingProfile("cEvalCalculator.Evaluate() ... " + formula,delegate(){
				if (formula.Length >= 1)
				{
					// Only strings starting with a digit or sign are tried. NumberStyles.Number
					// accepts thousands separators, so "1,000" returns 1000 here instead of
					// reaching convertRPN.
					if ((formula[0] >= '0' && formula[0] <= '9') || (formula[0] == '-' || formula[0] == '+'))
					{
						if (decimal.TryParse(formula, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result)){
							return;
						}
					}
				}
				
				// Lookup and store are both skipped when cache_enabled is false, so formulas using
				// rand or randn are recomputed on every call.
				bool isCacheEnabled = cache_enabled(formula);
				if (isCacheEnabled && EvalCache.ContainsKey(formula))
				{
					sAnswer<decimal> sAnswer = EvalCache[formula];
					result = sAnswer.awnser;
					return;
				}
				result = this._Evaluate(formula, (decimal x) => { return x; }, rpn_callback);
				if (isCacheEnabled)
				{
					EvalCache[formula] = new sAnswer<decimal>(){awnser = result, count = 1};
				}
				return;
			});
			return result;
		}
		/// <summary>
		/// Same flow as Evaluate, but with decimal.Floor as the rounding callback and a separate
		/// EvalIntCache. Flooring happens at every operand and operator result, not only at the
		/// end: percentage(7,50) gives 3 here and 3.5 from Evaluate.
		/// </summary>
		public int EvaluateInteger(string formula, Action<string> rpn_callback=null)
		{
			decimal parsed = default(decimal);
			if (formula.Length >= 1)
			{
				if ((formula[0] >= '0' && formula[0] <= '9') || (formula[0] == '-' || formula[0] == '+'))
				{
					if (decimal.TryParse(formula, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out parsed))
					{
						// decimal.Floor rounds down, so "2.9" returns 2 and "-2.5" returns -3.
						return (int)decimal.Floor(parsed);
					}
				}
			}
			bool isCacheEnabled = cache_enabled(formula);
			if(isCacheEnabled && EvalIntCache.ContainsKey(formula))
			{
				sAnswer<int> sAnswer = EvalIntCache[formula];
				return sAnswer.awnser;
			}
			string specifiedFormula = formula;
			// The explicit cast of the floored result throws OverflowException for values outside
			// the int range; this happens outside _Evaluate's catch.
			int result = (int)this._Evaluate(specifiedFormula, (decimal x) => { return decimal.Floor(x); }, rpn_callback);
			if (isCacheEnabled)
			{
				EvalIntCache[formula] = new sAnswer<int>(){awnser = result, count = 1};
			}
			return result;
		}

		/// <summary>
		/// When true, failures are not written with Debug.LogError; exception is still set.
		/// </summary>
		public bool isNoErrorOut { get; set; }
		/// <summary>
		/// Null after a successful _Evaluate, otherwise it holds the failure of the latest
		/// evaluation. Cache hits and plain-number fast paths leave it unchanged.
		/// </summary>
		public Exception exception { get; set; }

		private const byte TokenType_None = 0;
		private const byte TokenType_Ident = 1;
		private const byte TokenType_Operator = 2;
		private const byte TokenType_Function = 3;

		/// <summary>
		/// Code_Plus and Code_Minus also serve as indexes into c_code; Code_None marks a token
		/// without a sign.
		/// </summary>
		private const byte Code_None = 0xFF;
		private const byte Code_Plus = 0;
		private const byte Code_Minus = 1;

		/// <summary>
		/// BUFF_SIZE limits a token and a function name to 31 characters, TOKEN_SIZE limits the RPN
		/// length, and STACK_SIZE limits the operator stack depth. Exceeding any of them throws.
		/// </summary>
		private const int BUFF_SIZE = 32;
		private const int TOKEN_SIZE = 256;
		private const int STACK_SIZE = 128;

		private static readonly char[] c_code;

		private static readonly Dictionary<char, cOperator> c_operator;

		private static readonly Dictionary<string, cFunction> c_function;

		/// <summary>
		/// Builds both tables once. For operators, multiply and divide sit at precedence 2, add and
		/// subtract at 1, and power, factorial, greater-than and less-than at 3; factorial is the
		/// only solo one. Functions are registered by name with their exact argument count.
		/// </summary>
		static cEvaluateCaliculator()
		{
			cEvaluateCaliculator.c_code = new char[]
			{
				'+', 
				'-'
			};
			Dictionary<char,cOperator> c1 = new Dictionary<char, cOperator>();
			Dictionary<char,cOperator> _c1 = c1;
			int c1_42_42 = 42;
			cOperator operato1 = new cOperator();
			operato1.preced = 2;
			operato1.solo = false;
			operato1.proc = (decimal a, decimal b) => { return a*b; };
			_c1.Add((char)c1_42_42, operato1);
			Dictionary<char,cOperator> c2 = c1;
			int c2_47_47 = 47;
			cOperator operato2 = new cOperator();
			operato2.preced = 2;
			operato2.solo = false;
			// Division by zero returns the left operand unchanged instead of throwing.
			operato2.proc = (a, b) => { return (b!=0)? a/b: a; };
			c2.Add((char)c2_47_47, operato2);
			Dictionary<char,cOperator> c3 = c2;
			int c3_43_43 = 43;
			cOperator operato3 = new cOperator();
			operato3.preced = 1;
			operato3.solo = false;
			operato3.proc = (a, b) => { return a+b; };
			c3.Add((char)c3_43_43, operato3);
			Dictionary<char,cOperator> c4 = c3;
			int c4_45_45 = 45;
			cOperator operato4 = new cOperator();
			operato4.preced = 1;
			operato4.solo = false;
			operato4.proc = (a, b) => { return a-b; };
			c4.Add((char)c4_45_45, operato4);
			Dictionary<char,cOperator> c5 = c4;
			int c5_94_94 = 94;
			cOperator operato5 = new cOperator();
			operato5.preced = 3;
			operato5.solo = false;
			// Computed in double. A result outside the decimal range, or NaN, makes the cast
			// throw, and operate reports the failure.
			operato5.proc = (a, b) => { return (decimal)Math.Pow((double)a, (double)b); };
			c5.Add((char)c5_94_94, operato5);
			Dictionary<char,cOperator> c6 = c5;
			int c6_33_33 = 33;
			cOperator operato6 = new cOperator();
			operato6.preced = 3;
			operato6.solo = true;
			// Postfix: the operand is the only argument, so 3 followed by this operator gives 6.
			operato6.proc = (a, b) => { return _factorial(a); };
			c6.Add((char) c6_33_33, operato6);
			Dictionary<char,cOperator> c7 = c6;
			int c7_62_62 = 62;
			cOperator operato7 = new cOperator();
			operato7.preced = 3;
			operato7.solo = false;
			// The comparison operators reuse _gt and _lt, so both sides are floored and the result
			// is 1 or 0.
			operato7.proc = (a, b) => { return _gt(2,new decimal[]{a, b},null); };
			c7.Add((char)c7_62_62,operato7);
			Dictionary<char,cOperator> c8 = c7;
			int c8_60_60 = 60;
			cOperator operato8 = new cOperator();
			operato8.preced = 3;
			operato8.solo = false;
			operato8.proc = (a, b) => { return _lt(2,new decimal[]{a,b},null); };
			c8.Add((char)c8_60_60,operato8);
			
			cEvaluateCaliculator.c_operator = c1;
			Dictionary<string, cFunction> dictionary = new Dictionary<string, cFunction>();
			Dictionary<string, cFunction> _dictionary = dictionary;
			string dictionary_text_11 = "if";
			cFunction function = new cFunction();
			function.dimension = 3;
			function.cache_disabled = false;
			function.proc = _if;
			_dictionary.Add(dictionary_text_11, function);
			Dictionary<string, cFunction> dictionary2 = dictionary;
			string dictionary_text_12 = "chooseIII";
			function = new cFunction();
			function.dimension = 4;
			function.cache_disabled = false;
			// Every choose entry shares _choose. The dimension is the index plus the number of
			// choices, so chooseIII takes 4 arguments.
			function.proc = _choose;
			dictionary2.Add(dictionary_text_12, function);
			Dictionary<string, cFunction> dictionary3 = dictionary2;
			string dictionary_text_13 = "chooseIV";
			function = new cFunction();
			function.dimension = 5;
			function.cache_disabled = false;
			function.proc = _choose;
			dictionary3.Add(dictionary_text_13, function);
			Dictionary<string, cFunction> dictionary4 = dictionary3;
			string dictionary_text_14 = "chooseV";
			function = new cFunction();
			function.dimension = 6;
			function.cache_disabled = false;
			function.proc = _choose;
			dictionary4.Add(dictionary_text_14, function);
			Dictionary<string, cFunction> dictionary5 = dictionary4;
			string dictionary_text_15 = "chooseVI";
			function = new cFunction();
			function.dimension = 7;
			function.cache_disabled = false;
			function.proc = _choose;
			dictionary5.Add(dictionary_text_15, function);
			Dictionary<string, cFunction> dictionary6 = dictionary5;
			string dictionary_text_16 = "chooseVII";
			function = new cFunction();
			function.dimension = 8;
			function.cache_disabled = false;
			function.proc = _choose;
			dictionary6.Add(dictionary_text_16, function);
			Dictionary<string, cFunction> dictionary7 = dictionary6;
			string dictionary_text_17 = "chooseVIII";
			function = new cFunction();
			function.dimension = 9;
			function.cache_disabled = false;
			function.proc = _choose;
			dictionary7.Add(dictionary_text_17, function);
			Dictionary<string, cFunction> dictionary8 = dictionary7;
			string dictionary_text_18 = "chooseIX";
			function = new cFunction();
			function.dimension = 10;
			function.proc = _choose;
			dictionary8.Add(dictionary_text_18, function);
			Dictionary<string, cFunction> dictionary9 = dictionary8;
			string dictionary_text_19 = "chooseX";
			function = new cFunction();
			function.dimension = 11;
			function.proc = _choose;
			dictionary9.Add(dictionary_text_19, function);
			Dictionary<string, cFunction> dictionary10 = dictionary9;
			string dictionary_text_21 = "min";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _min;
			dictionary10.Add(dictionary_text_21, function);
			Dictionary<string, cFunction> dictionary11 = dictionary10;
			string dictionary_text_22 = "max";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _max;
			dictionary11.Add(dictionary_text_22, function);
			Dictionary<string, cFunction> dictionary12 = dictionary11;
			string dictionary_text_23 = "minmax";
			function = new cFunction();
			function.dimension = 3;
			function.proc = _minmax;
			dictionary12.Add(dictionary_text_23, function);
			Dictionary<string, cFunction> dictionary13 = dictionary12;
			string dictionary_text_24 = "gt";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _gt;
			dictionary13.Add(dictionary_text_24, function);
			Dictionary<string, cFunction> dictionary14 = dictionary13;
			string dictionary_text_25 = "ge";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _ge;
			dictionary14.Add(dictionary_text_25, function);
			Dictionary<string, cFunction> dictionary15 = dictionary14;
			string dictionary_text_26 = "lt";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _lt;
			dictionary15.Add(dictionary_text_26, function);
			Dictionary<string, cFunction> dictionary16 = dictionary15;
			string dictionary_text_27 = "le";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _le;
			dictionary16.Add(dictionary_text_27, function);
			Dictionary<string, cFunction> dictionary17 = dictionary16;
			string dictionary_text_28 = "eq";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _eq;
			dictionary17.Add(dictionary_text_28, function);
			Dictionary<string, cFunction> dictionary18 = dictionary17;
			string dictionary_text_29 = "ne";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _ne;
			dictionary18.Add(dictionary_text_29, function);
			Dictionary<string, cFunction> dictionary19 = dictionary18;
			string dictionary_text_30 = "rand";
			function = new cFunction();
			function.dimension = 2;
			// Random results must not be cached; cache_enabled checks this flag.
			function.cache_disabled = true;
			function.proc = _rand;
			dictionary19.Add(dictionary_text_30, function);
			Dictionary<string, cFunction> dictionary20 = dictionary19;
			string dictionary_text_31 = "randn";
			function = new cFunction();
			// Takes no arguments and forwards to _rand with the range 0 to 1.
			function.dimension = 0;
			function.cache_disabled = true;
			function.proc = (int d, decimal[] p, Func<decimal, decimal> f) => { return _rand(2, new decimal[]
				{
					default(decimal),
					1
				}, f);
			};
			dictionary20.Add(dictionary_text_31, function);
			Dictionary<string, cFunction> dictionary21 = dictionary20;
			string dictionary_text_32 = "abs";
			function = new cFunction();
			function.dimension = 1;
			function.proc = _abs;
			dictionary21.Add(dictionary_text_32, function);
			Dictionary<string, cFunction> dictionary22 = dictionary21;
			string dictionary_text_33 = "sqrt";
			function = new cFunction();
			function.dimension = 1;
			function.proc = _sqrt;
			dictionary22.Add(dictionary_text_33, function);
			Dictionary<string, cFunction> dictionary23 = dictionary22;
			string dictionary_text_34 = "round";
			function = new cFunction();
			function.dimension = 1;
			function.proc = _round;
			dictionary23.Add(dictionary_text_34, function);
			Dictionary<string, cFunction> dictionary24 = dictionary23;
			string dictionary_text_35 = "floor";
			function = new cFunction();
			function.dimension = 1;
			function.proc = _floor;
			dictionary24.Add(dictionary_text_35, function);
			Dictionary<string, cFunction> dictionary25 = dictionary24;
			string dictionary_text_36 = "ceiling";
			function = new cFunction();
			function.dimension = 1;
			function.proc = _ceiling;
			dictionary25.Add(dictionary_text_36, function);
			Dictionary<string, cFunction> dictionary26 = dictionary25;
			string dictionary_text_37 = "percentage";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _percentage;
			dictionary26.Add(dictionary_text_37, function);
			Dictionary<string, cFunction> dictionary27 = dictionary26;
			string dictionary_text_38 = "pow";
			function = new cFunction();
			function.dimension = 2;
			function.proc = _pow;
			dictionary27.Add(dictionary_text_38, function);
			Dictionary<string, cFunction> dictionary28 = dictionary27;
			string dictionary_text_39 = "linear_range";
			function = new cFunction();
			function.dimension = 4;
			function.proc = _linear_range;
			dictionary28.Add(dictionary_text_39, function);
			cEvaluateCaliculator.c_function = dictionary28;
		}
		/// <summary>
		/// For each cache-disabled function, its name is used as a regular expression against the
		/// formula, and any match disables caching. Names are plain patterns, so "rand" also
		/// matches inside "randn". A Regex is kept in EvalCacheDisableRegex only after its first
		/// match; a name that does not match is rebuilt on each call.
		/// </summary>
		private static bool cache_enabled(string fomula)
		{
			foreach (var Reg_pair in c_function)
			{
				var Reg_Text = Reg_pair.Key;
				var _function = Reg_pair.Value;
				if (_function.cache_disabled)
				{
					var isCachedRegex = EvalCacheDisableRegex.ContainsKey(Reg_Text);
					var regStr = (isCachedRegex)? EvalCacheDisableRegex[Reg_Text] : new Regex(Reg_Text);
					if (regStr.Matches(fomula).Count > 0)
					{
						if (!isCachedRegex)
						{
							EvalCacheDisableRegex[Reg_Text] = regStr;
						}
						return false;
					}
				}
			}
			return true;
		}
			
		private static Dictionary<string, Regex> g_EvalCacheDisableRegex = new Dictionary<string, Regex>();
		private static Dictionary<string, Regex> EvalCacheDisableRegex
		{
			get{ lock(g_EvalCacheDisableRegex){ return g_EvalCacheDisableRegex; }}
		}

		private static Dictionary<string, sAnswer<decimal>> g_EvalCache = new Dictionary<string, sAnswer<decimal>>();

		/// <summary>
		/// Keyed by the exact formula text, spaces included, so "max(1,2)" and "max(1, 2)" are
		/// separate entries. EvalIntCache follows the same scheme for EvaluateInteger.
		/// </summary>
		public static Dictionary<string, sAnswer<decimal>> EvalCache
		{
			get{ lock(g_EvalCache){ return g_EvalCache; }}
		}

		private static Dictionary<string, sAnswer<int>> g_EvalIntCache = new Dictionary<string, sAnswer<int>>();

		public static Dictionary<string, sAnswer<int>> EvalIntCache
		{
			get{ lock(g_EvalIntCache){ return g_EvalIntCache; }}
		}

		private static decimal[] _allay_floor(decimal[] param)
		{
			Array.ForEach(param, delegate(decimal x)
			{
				decimal.Floor(x);
			});
			return param;
		}
		/// <summary>
		/// Floors n and recurses down to 0, so 3.7 gives 6. Negative input throws, and a large n
		/// overflows decimal and throws.
		/// </summary>
		private static decimal _factorial(decimal n)
		{
			if (n < 0)
			{
				throw new ArgumentException("cEvaluateCaliculator._ne is argument Exception! n < 0  is failed!");
			}
			n = decimal.Floor(n);
			if (n == 0)
			{
				return 1;
			}
			return n * _factorial(n - 1);
		}
		/// <summary>
		/// param[0] is floored before the zero test, so if(0.5,10,20) gives 20. Both branches are
		/// already evaluated before the call, and the chosen one passes through fc.
		/// </summary>
		private static decimal _if(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			Func<decimal, decimal> floor = (decimal x) => { return decimal.Floor(x); };
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._if() is argument Exception!");
			}
			return (floor(param[0]) == 0) ? fc(param[2]) : fc(param[1]);
		}
		/// <summary>
		/// Ignores the passed callback and floors the index, then returns param[index + 1]
		/// unrounded. For example, chooseIII(1.9,10,20,30) floors the index to 1 and gives 20.
		/// </summary>
		private static decimal _choose(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x)=>{ return decimal.Floor(x);});
			if (param.Length != dimension)
			{
				throw new ArgumentException(string.Format("cEvaluateCaliculator._choose{0}() is argument Exception!", dimension));
			}
			int index = (int)fc(param[0]);
			if (param.Length - 1 >= index && index < 0)
			{
				throw new ArgumentOutOfRangeException("cEvaluateCaliculator._choose() is argument Exception!:index out of range!");
			}
			return param[index + 1];
		}
		/// <summary>
		/// Rounds both inputs and the result with fc, so in integer mode min(2.7,3) gives 2. _max
		/// follows the same pattern.
		/// </summary>
		private static decimal _min(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._min() is argument Exception!");
			}
			decimal value = Math.Min(fc(param[0]), fc(param[1]));
			return fc(value);
		}
		/// <summary>
		/// Clamps param[0] between param[1] and param[2]: minmax(15,0,10) gives 10 and
		/// minmax(-3,0,10) gives 0. If param[1] exceeds param[2], param[2] wins.
		/// </summary>
		private static decimal _minmax(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._minmax() is argument Exception!");
			}
			decimal value = Math.Min(Math.Max(fc(param[0]), fc(param[1])), fc(param[2]));
			return fc(value);
		}
		private static decimal _max(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._max() is argument Exception!");
			}
			decimal value = Math.Max(fc(param[0]), fc(param[1]));
			return fc(value);
		}
		/// <summary>
		/// The comparison helpers replace fc with decimal.Floor in both modes and return 1 for true
		/// and 0 for false. gt(2.9,2) is 0 because both values floor to 2.
		/// </summary>
		private static decimal _gt(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x)=>{ return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._gt() is argument Exception!");
			}
			return (fc(param[0]) <= fc(param[1])) ? 0 : 1;
		}
		private static decimal _ge(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x)=>{ return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._ge() is argument Exception!");
			}
			return (fc(param[0]) < fc(param[1])) ? 0 : 1;
		}
		private static decimal _lt(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x) => { return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._lt() is argument Exception!");
			}
			return (fc(param[0]) >= fc(param[1])) ? 0 : 1;
		}
		private static decimal _le(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x) => { return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._le() is argument Exception!");
			}
			return (fc(param[0]) > fc(param[1])) ? 0 : 1;
		}
		private static decimal _eq(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x) => { return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._eq() is argument Exception!");
			}
			return (fc(param[0]) != fc(param[1])) ? 0 : 1;
		}
		private static decimal _ne(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x) => { return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._ne() is argument Exception!");
			}
			return (fc(param[0]) != fc(param[1])) ? 1 : 0;
		}
		/// <summary>
		/// Returns UnityEngine.Random.Range over the bounds converted to float, so any precision
		/// beyond float is lost.
		/// </summary>
		private static decimal _rand(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			fc = ((decimal x) => { return decimal.Floor(x); });
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._rand() is argument Exception!");
			}
			return (decimal)UnityEngine.Random.Range((float)param[0], (float)param[1]);
		}
		private static decimal _abs(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._abs() is argument Exception!");
			}
			return Math.Abs(fc(param[0]));
		}
		private static decimal _sqrt(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._sqrt() is argument Exception!");
			}
			// Computed through double. A negative argument gives NaN, and the decimal cast throws.
			return (decimal)Math.Sqrt((double)fc(param[0]));
		}
		private static decimal _round(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._round() is argument Exception!");
			}
			// Math.Round on decimal rounds halves to even: round(2.5) is 2 and round(3.5) is 4.
			return Math.Round(fc(param[0]));
		}
		private static decimal _floor(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._floor() is argument Exception!");
			}
			// With the identity callback these do the rounding themselves. In integer mode the
			// input is already floored, so ceiling(2.3) gives 3 from Evaluate but 2 from
			// EvaluateInteger.
			return Math.Floor(fc(param[0]));
		}
		private static decimal _ceiling(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._ceiling() is argument Exception!");
			}
			return Math.Ceiling(fc(param[0]));
		}
		private static decimal _percentage(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._percentage() is argument Exception!");
			}
			// Rounds both inputs and the result: percentage(200,15) is 30.
			return fc(fc(param[0]) * fc(param[1]) / 100);
		}
		private static decimal _pow(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._pow() is argument Exception!");
			}
			// Uses the same double path as the power operator, with the same cast failure for
			// out-of-range or NaN results.
			return (decimal)Math.Pow((double)fc(param[0]), (double)fc(param[1]));
		}
		/// <summary>
		/// Computes a*(x-b)/d+b in double from param[0..3]: linear_range(2,1,5,4) gives 2*4/4+1 =
		/// 3. A d of 0 produces infinity or NaN, and the decimal cast throws.
		/// </summary>
		private static decimal _linear_range(int dimension, decimal[] param, Func<decimal, decimal> fc)
		{
			if (param.Length != dimension)
			{
				throw new ArgumentException("cEvaluateCaliculator._linear_range() is argument Exception!");
			}
			double a = (double)fc(param[0]);
			double b = (double)fc(param[1]);
			double x = (double)fc(param[2]);
			double d = (double)fc(param[3]);
			return (decimal)(a * (x - b) / d + b);
		}
	}
}
