namespace Sequence_Composer.ScriptCompiler
{
	/// <summary>
	/// Status passed back by each compile stage; Failed tells whether the other fields describe an
	/// error.
	/// </summary>
	public struct Errors
	{
		public bool Failed;		// Failed flag
		public int Line;		// Line where error was found
		public int Column;		// Column where error was found
		public string ErrorMessage;  // Complete error message

		public Errors(bool failed, int line, int col, string errorMsg)
		{
			Failed = failed;
			Line = line;
			Column = col;
			ErrorMessage = errorMsg;
		}
	}
}
