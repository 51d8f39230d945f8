using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sequence_Composer.ScriptCompiler
{
	#region Lexer Type Definitions
	public struct Token
	{
		/// <summary>
		/// Returns true if token is a hexadecimal number
		/// </summary>
		public bool IsHexNumber()
		{
			// The preprocessor lowers case first, so only a lowercase 0x prefix is expected.
			return Type == TokenType.Number && Regex.Match(Value, @"(?s)^0x").Success;
		}

		/// <summary>
		/// Returns true if token is a declared percent number
		/// </summary>
		public bool IsDeclaredPercentNumber()
		{
			return Type == TokenType.Number && Regex.Match(Value, @"(?s)%$").Success;
		}

		/// <summary>
		/// Returns true if token is a declared milliseconds number
		/// </summary>
		public bool IsDeclaredMilliseconds()
		{
			return Type == TokenType.Number && Regex.Match(Value, @"(?s)ms$").Success;
		}

		/// <summary>
		/// Returns true if token is a declared seconds value
		/// </summary>
		public bool IsSeconds()
		{
			// A value ending in "ms" also ends in "s" and must be excluded here.
			return Type == TokenType.Number && Regex.Match(Value, @"(?s)s$").Success && !IsDeclaredMilliseconds();
		}

		/// <summary>
		/// Returns 0 for any token that is neither a number nor a channel or input keyword.
		/// </summary>
		public Double GetNumber()
		{
			// return channel number
			if (Type >= TokenType.Channel && Type <= TokenType.Channel16)
				return Type - TokenType.Channel;
			// return input channel number
			else if (Type >= TokenType.In && Type <= TokenType.In16)
				return Type - TokenType.In;
			else
			{
				if (Type != TokenType.Number)
					return 0;
				else
				{
					Double num = 0;
					if (IsHexNumber())
					{
						var match = Regex.Match(Value, @"(?<=0x)[\da-f]+(?=[\D-[a-f]]*)");	// positive lookbehind for the value '0x', positive lookahead for trailing non-hex characters
						if (match.Success)
						{
							uint hex_num = 0;
							// Hex values over 0xffffffff fail to parse and leave the result at 0.
							if (UInt32.TryParse(match.Value, System.Globalization.NumberStyles.HexNumber, null, out hex_num))
								num = hex_num;
						}
					}
					else
					{
						// Takes the first run of digits and dots, so "1.5s" gives 1.5 and "50%"
						// gives 50; a run with two dots fails to parse and gives 0.
						var match = Regex.Match(Value, @"[\d\.]+(?=\D*)");	// one or more digits with dot, positive lookahead for non-digit chars
						if (match.Success)
							Double.TryParse(match.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num);
					}
					return num;
				}
			}
		}

		public TokenType Type;  // Token type
		public int LineIndex;
		public int ColumnIndex;
		public int Length;      // Number of characters of the token
		public string Value;    // Original text value

		public Token(TokenType tokenType, int lineIndex, int columnIndex, int length, string strValue)
		{
			Type = tokenType;
			LineIndex = lineIndex;
			ColumnIndex = columnIndex;
			Length = length;
			Value = strValue;
		}

		#region static members
		/// <summary>
		/// Index i must match TokenType value i; inserting a word here without updating the enum
		/// shifts every keyword type.
		/// </summary>
		public static readonly string[] StrID = {
			"",
			// order given from enum TokenType
			"define",
			"fade",
			"from",
			"to",
			"for",
			"within",
			"go",
			"between",
			"wait",
			"until",
			"finishes",
			"and",
			"with",
			"chance",
			"if",
			"is",
			"greater",
			"less",
			"than",
			"chn",
			"chn1", "chn2", "chn3", "chn4",
			"chn5", "chn6", "chn7", "chn8",
			"chn9", "chn10", "chn11", "chn12",
			"chn13", "chn14", "chn15", "chn16",
			"in",
			"in1", "in2", "in3", "in4",
			"in5", "in6", "in7", "in8",
			"in9", "in10", "in11", "in12",
			"in13", "in14", "in15", "in16"
		};
		#endregion
	}
	#endregion

	#region Lexer Definition

	/// <summary>
	/// Breaks an input source string into words that are categorized and stored as Tokens
	/// Tokens are restricted to preserve the special words used in the current language definition
	/// </summary>
	public class Lexer
	{
		/// <summary>
		/// Determines if the value is a blank space or carriage return
		/// </summary>
		private static bool IsWhitespace(char value)
		{
			// Treating '\r' as whitespace lets CRLF text count lines only on '\n'.
			return (value == '\t' || value == ' ' || value == '\r');
		}

		/// <summary>
		/// Determines if the value is a line break character
		/// </summary>
		private static bool IsNewline(char value)
		{
			return (value == '\n');
		}

		/// <summary>
		/// Evaluates a token by determining the correct type ID based on the tokens value
		/// </summary>
		private static Token EvalToken(int lineIndex, int columnIndex, string token)
		{
			Token t = new Token(TokenType.Unknown, lineIndex, columnIndex, token.Length, token);

			// Evaluate token
			for (int i = 0; i < Token.StrID.Length; i++)
			{
				// The comparison is exact and culture-sensitive, so it relies on the preprocessor
				// having lowered case.
				if (Token.StrID[i].CompareTo(token) == 0)
				{
					t.Type = (TokenType)i;
					break;
				}
			}

			if (t.Type == TokenType.Unknown)
			{
				// Index 0 is the empty string, so an empty token takes type 0 in the loop above;
				// this return covers an empty token only if type 0 is Unknown.
				if (token.Length == 0)
					return t;

				// Anything starting with a digit becomes a Number, even with trailing text like
				// "10ms" or "5x".
				if (Char.IsDigit(token[0]))
					t.Type = TokenType.Number;
				else if (Char.IsLetter(token[0]))
					t.Type = TokenType.Name;
			}

			return t;
		}


		/// <summary>
		/// Processes the source that's been input and outputs a collection of processed tokens and a collection of errors
		/// </summary>
		public static Token[] Process(string content, out Errors errors)
		{
			List<Token> tokenList = new List<Token>();
			int index = 0;
			bool tokenInprogress = false;
			int tokenLineIndex = 0;
			int tokenInlineIndex = 0;
			int lineIndex = 0;
			int inlineIndex = 0;
			string tokenStr = "";
			char curChar = '\0';
			while (index < content.Length)
			{
				curChar = content[index];
				if (IsWhitespace(curChar) || IsNewline(curChar))
				{
					if (tokenInprogress)	// End processing of token
					{
						tokenInprogress = false;
						tokenList.Add(EvalToken(tokenLineIndex, tokenInlineIndex, tokenStr));
					}

					if (IsNewline(curChar))	// Process carriage return
					{
						tokenStr = "";

						tokenList.Add(new Token(
							TokenType.Newline,
							lineIndex, inlineIndex, 1, "\n"));	// Special case

						lineIndex++;
						// Set to -1 because the increment at the end of the loop makes the next
						// line start at column 0.
						inlineIndex = -1;
					}
				}
				else if (curChar == '=')
				{
					if (tokenInprogress)	// End processing of token
					{
						tokenInprogress = false;
						tokenList.Add(EvalToken(tokenLineIndex, tokenInlineIndex, tokenStr));
					}

					tokenStr = "";
					tokenList.Add(new Token(
						TokenType.Assignment,
						lineIndex, inlineIndex, 1, "="));
				}
				else if (curChar == '@')
				{
					if (tokenInprogress)	// End processing of token
					{
						tokenInprogress = false;
						tokenList.Add(EvalToken(tokenLineIndex, tokenInlineIndex, tokenStr));
					}

					tokenStr = "";
					tokenList.Add(new Token(
						TokenType.At,
						lineIndex, inlineIndex, 1, "@"));
				}
				else if (curChar == '+')
				{
					if (tokenInprogress)	// End processing of token
					{
						tokenInprogress = false;
						tokenList.Add(EvalToken(tokenLineIndex, tokenInlineIndex, tokenStr));
					}

					tokenStr = "";
					tokenList.Add(new Token(
						TokenType.Add,
						lineIndex, inlineIndex, 1, "+"));
				}
				else
				{
					if (!tokenInprogress)
					{
						tokenInprogress = true;
						tokenStr = "";

						tokenLineIndex = lineIndex;
						tokenInlineIndex = inlineIndex;
					}

					tokenStr += curChar;
				}

				index++;
				inlineIndex++;
			}

			// Process final token
			if (tokenInprogress)
			{
				tokenList.Add(EvalToken(tokenLineIndex, tokenInlineIndex, tokenStr));
			}

			// Count unknown tokens
			int unknownCount = 0, knownCount = 0;
			for (int i = 0; i < tokenList.Count; i++)
			{
				if (tokenList[i].Type == TokenType.Unknown)
					unknownCount++;
				else
					knownCount++;
			}

			// The lexer never reports failure; unknown tokens are only counted here.
			errors.ErrorMessage = string.Format("Lexer processed source into tokens! Known tokens:{0}, Unknown tokens:{1}", knownCount, unknownCount);
			errors.Failed = false;
			errors.Line = 0;
			errors.Column = 0;

			return tokenList.ToArray();
		}
	}
	#endregion
}
