using System;
using System.Text.RegularExpressions;

namespace Sequence_Composer.ScriptCompiler
{
	#region Source Preprocessor
	public class LexerPreprocessor
	{
		/// <summary>
		/// Uses regular expressions to clean up comments and convert all letters to lowercase
		/// </summary>
		public static string Process(string src, out Errors errors)
		{
			string dst;

			// remove all comments
			dst = Regex.Replace(src, @"(?m)//.*$", "");

			// convert all letters to lower case
			dst = dst.ToLowerInvariant();

			errors.ErrorMessage = "Lexer preprocessor succeeded! Comments stripped, letters converted to lower case.";
			errors.Failed = false;
			errors.Line = 0;
			errors.Column = 0;

			return dst;
		}
	}
	#endregion
}
