/*
 * Test helpers that chain the compiler stages like Program.Main but never stop at a failed stage;
 * each stage overwrites the shared out Errors, so callers see only the last stage's result.
 */
using Sequence_Composer.ScriptCompiler;

namespace Sequence_Composer.Tests
{
    /// <summary>
    /// Runs a script through the stages in the order the program does.
    /// </summary>
    static class Stages
    {
        public static Token[] Tokens(string script)
        {
            Errors errors;
            // Both stages' errors land in a local that is then dropped, so lexing failures never
            // reach a test.
            return Lexer.Process(LexerPreprocessor.Process(script, out errors), out errors);
        }

        public static Phrase[] Phrases(string script, out Errors errors)
        {
            return Parser.Process(ParserPreprocessor.Process(Tokens(script), out errors), out errors);
        }

        public static byte[] Bytes(string script, out Errors errors)
        {
            return PhraseCompiler.Process(Phrases(script, out errors), out errors);
        }
    }
}
