using System.Collections.Generic;


namespace Sequence_Composer.ScriptCompiler
{
    //
    // ParserDefineCollection
    //      - Stores list of tokens between a define and newline statement.
    //      - Just a helper collection.
    //
    public class ParserDefineCollection
    {
        public Token Name { get; private set; }
        public List<Token> Expression { get; private set; }

        /// <summary>
        /// Takes tokens[indexFirst] as the name and tokens indexFirst+1 through indexLast inclusive
        /// as the expression. If indexFirst &gt; indexLast, the name stays a default Token and the
        /// expression stays empty.
        /// </summary>
        public ParserDefineCollection(List<Token> tokens, int indexFirst, int indexLast)
        {
            // Initialize defaults
            Expression = new List<Token>();
            // These defaults are what callers see when the range is empty.
            Name = new Token();

            // Validate first and last token positions
            if (indexFirst > indexLast)
            {
                return;
            }

            // Get the 'name' of the expression
            Name = tokens[indexFirst];

            // Start at the next token we see after the name
            indexFirst += 1;

            // Copy the valid range of tokens between the start and end token index
            for (int i = indexFirst; i < indexLast + 1; ++i)
            {
                Expression.Add(tokens[i]);
            }
        }
    }
}
