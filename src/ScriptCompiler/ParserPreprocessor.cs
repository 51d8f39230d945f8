using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequence_Composer.ScriptCompiler
{
    //
    //  ParserPreprocessor
    //      - Takes the tokens from the lexer
    //      - Scans for all 'define' statements and extracts them from the stream
    //      - Replaces all 'Name's in the stream with their define values
    //      - Removes all defines from the stream
    //      - Returns the new stream
    //
    public class ParserPreprocessor
    {
        /// <summary>
        /// Strips every "define name expr" line out of the stream and substitutes the expr tokens
        /// for each later Name token whose value matches. It never reports failure.
        /// </summary>
        public static Token[] Process(Token[] srcTokens, out Errors errors)
        {
            string message = "";

            // Copy the token stream into a list
            List<Token> tokens = new List<Token>();
            // The work is done on a copy, so srcTokens is left untouched.
            tokens.AddRange(srcTokens);

            // Create a list of defines we find in the token-list
            List<ParserDefineCollection> pdc = new List<ParserDefineCollection>();

            // Number of tokens replaced during the replacement process
            int numReplaced = 0;
            int defStart = 0;
            int defEnd = 0;

            bool foundDefine = false;

            // We're looking to extract the defines and then replace tokens that are flagged 'Name' with Define sub-strings
            for (int i = 0; i < tokens.Count; ++i)
            {
                if (foundDefine)
                {
                    // Stop at newline
                    if (tokens[i].Type == TokenType.Newline)
                    {
                        // We're in the middle of a define call and we found the newline token.
                        foundDefine = false;
                        // The define's range ends just before the newline, so the newline stays in
                        // the stream to end the statement.
                        defEnd = i - 1;
                        pdc.Add(new ParserDefineCollection(tokens, defStart, defEnd));

                        // Remove the defines with their 'Define' and 'Name' tokens from the token-stream
                        tokens.RemoveRange(defStart - 1, defEnd + 1 - (defStart - 1));

                        // Go back a couple of indices because we deleted a length of terms
                        i = defStart - 2;
                    }
                }
                else
                {
                    // Search for the 'define'...
                    if (tokens[i].Type == TokenType.Define)
                    {
                        foundDefine = true;

                        // We found the define. The name and expression start right after it
                        defStart = i + 1;
                    }
                }
            }

            //
            // We're at the end of the token stream but there were no new lines. So instead will
            // take it all the way to the end of the stream.
            //
            if (foundDefine)
            {
                // A define on the last line has no newline after it, so it runs to the end of the
                // stream.
                foundDefine = false;
                defEnd = tokens.Count - 1;

                pdc.Add(new ParserDefineCollection(tokens, defStart, defEnd));

                tokens.RemoveRange(defStart - 1, defEnd + 1 - (defStart - 1));
            }

            //
            // Replace Name tokens with their expressed tokens. Each token keeps the defines it
            // came from, so a define is not expanded again inside its own expression.
            //
            List<List<ParserDefineCollection>> expandedFrom = tokens.Select(t => new List<ParserDefineCollection>()).ToList();
            for (int i=0;i<tokens.Count;++i)
            {
                if (tokens[i].Type == TokenType.Name)
                {
                    //
                    // Search through defines for a name that equals...
                    //
                    for (int j=pdc.Count-1;j>=0;--j)
                    {
                        if (tokens[i].Value.CompareTo(pdc[j].Name.Value) == 0)
                        {
                            // A name met inside its own expansion stays as it is.
                            if (expandedFrom[i].Contains(pdc[j]))
                                break;

                            Token t = tokens[i];
                            tokens.RemoveAt(i);
                            // Stepping i back one rescans the inserted tokens, so Name tokens
                            // inside an expression get expanded too, but not by a define they
                            // came from.
                            tokens.InsertRange(i, pdc[j].Expression);
                            List<ParserDefineCollection> from = new List<ParserDefineCollection>(expandedFrom[i]) { pdc[j] };
                            expandedFrom.RemoveAt(i);
                            expandedFrom.InsertRange(i, pdc[j].Expression.Select(e => from));
                            i--;

                            // Keep track of how many tokens were updated
                            numReplaced += 1;
                            message += String.Format("\r\n{0}: name {1}, line {2}, column {3}, replaced with:", numReplaced, t.Value, t.LineIndex + 1, t.ColumnIndex + 1);

                            for (int k=0;k<pdc[j].Expression.Count;++k)
                            {
                                message += " ";
                                message += pdc[j].Expression[k].Value;
                            }

                            break;
                        }
                    }
                }
            }

            //
            // Output stats
            //
            string definedList = String.Format("Define count: {0}", pdc.Count);
            for (int i=0;i<pdc.Count;++i)
            {
                definedList += String.Format("\r\n{0}: name {1}, expr:", i+1, pdc[i].Name.Value);

                for (int j=0;j<pdc[i].Expression.Count;++j)
                {
                    definedList += String.Format(" {0}", pdc[i].Expression[j].Value);
                }
            }

            message = String.Format("Parser preprocessor succeeded!\r\n\r\n{2}\r\n\r\nDefined names replaced: {0}{1}", numReplaced, message, definedList);
            errors.ErrorMessage = message;
            errors.Failed = false;
            errors.Line = 0;
            errors.Column = 0;
            return tokens.ToArray();
        }
    }
}
