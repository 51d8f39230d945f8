using System;
using System.IO;
using Sequence_Composer.ScriptCompiler;

namespace Sequence_Composer
{
    /// <summary>
    /// The compiler process: runs the five stages in order on a script file and writes the event
    /// stream, stopping at the first stage that fails.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Sequence_Composer <script file> <output file>");
                return 2;
            }

            Errors errors;
            string text = LexerPreprocessor.Process(File.ReadAllText(args[0]), out errors);
            if (Report(errors))
                return 1;

            Token[] tokens = Lexer.Process(text, out errors);
            if (Report(errors))
                return 1;

            tokens = ParserPreprocessor.Process(tokens, out errors);
            if (Report(errors))
                return 1;

            Phrase[] phrases = Parser.Process(tokens, out errors);
            if (Report(errors))
                return 1;

            byte[] bytes = PhraseCompiler.Process(phrases, out errors);
            if (Report(errors))
                return 1;

            File.WriteAllBytes(args[1], bytes);
            return 0;
        }

        // Prints a stage's message and tells whether the stage failed.
        static bool Report(Errors errors)
        {
            Console.WriteLine(errors.ErrorMessage);
            return errors.Failed;
        }
    }
}
