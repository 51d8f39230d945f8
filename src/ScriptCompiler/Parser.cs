using System;
using System.Collections.Generic;
using System.Linq;

namespace Sequence_Composer.ScriptCompiler
{
    /// <summary>
    /// Matches the token stream against Phrase.Statements to build phrases; on success the result
    /// always ends with an EOF phrase, on failure it returns null and fills errors with the failing
    /// line and column.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// The errors out-parameter is always assigned before returning, on both success and
        /// failure.
        /// </summary>
        public static Phrase[] Process(Token[] srcTokens, out Errors errors)
        {
            List<Phrase> phraseTokens = new List<Phrase>();              // The list of phrases to be created by the parser and returned to the caller
            // This is the stream index where the candidate phrase starts; statement token k is
            // compared against srcTokens[originalPhrasePos + k].
            int originalPhrasePos = 0;                                 // The index of where the original first token of the phrase was in the phrase.
            // This holds the deepest statement position k that matched so far, so the error can
            // name the token expected at k + 1.
            int expectedTypeIndex = 0;                                 // The index of which expected token list the parser was utilizing if this function fails.
            PhraseType expectedPhraseType = PhraseType.Unknown;        // The type of phrase the parser indicated was ultimately the expected phrase type (the phrase that was furthest along in the token chain)
            int errTokenIndex = 0;                                     // The index of the first token if the function fails for error reporting purposes.
            // The flag is set before each match attempt and cleared only when a statement matches,
            // so if it is still true after the inner loop, nothing matched.
            bool hasTokenErrors = false;                               // A boolean to see if -any- tokens were unknown

            // The index i is moved forward inside the loop after a match, so each phrase's tokens
            // are consumed only once.
            for (int i = 0; i < srcTokens.Length; i++)
            {
                // Save the index of where this token starts for debugging purposes
                errTokenIndex = i;

                // Ignore Newline's and Unknown's
                if (srcTokens[i].Type == TokenType.Newline || srcTokens[i].Type == TokenType.Unknown)
                {
                    // An Unknown token from the lexer stops parsing at once, and it is reported as
                    // an unknown statement at that token.
                    if (srcTokens[i].Type == TokenType.Unknown)
                    {
                        hasTokenErrors = true;
                        expectedPhraseType = PhraseType.Unknown;
                        break;
                    }
                    continue;
                }
                // The phrase is assumed to have failed until a full statement match clears this
                // flag.
                hasTokenErrors = true;

                // Clear the 'farthest phrase' state
                expectedTypeIndex = 0;
                expectedPhraseType = PhraseType.Unknown;

                // Save the original position in the token stream
                originalPhrasePos = i;

                // Loop through all of the expected statements and statement tokens
                for (int j=0;j<Phrase.Statements.Length;j++)                                                            // For each expected statement, loop through...
                {
                    bool foundStatement = true;                                                                         // Make it so the expected statement is set to be successful at the beginning of the loop
                    for (int k=0;k<Phrase.Statements[j].Length;k++)                                                     // For each expected statement... loop through each token of the expected statement
                    {
                        // Make sure not to access a token past the file boundaries
                        if (originalPhrasePos + k >= srcTokens.Length)
                        {
                            foundStatement = false;
                            break;
                        }

                        // Compare the expected token in the expected statement with the actual token in the parsed file

                        // Special case: channels 1-16 should be considered the same as 1st because what's
                        // differentiating numbers 1-16 isn't something the phrase generator needs to know
                        // about - it just needs to know it's one option out of many. Conversely, things
                        // like 'loop' and 'pool' need to KNOW the difference because they're special
                        // phrase enums that completely defy anything normal

                        TokenType compareType = srcTokens[originalPhrasePos + k].Type;

                        // Only the parser's comparison is folded here; PhraseGenerator still
                        // receives the original ChannelN or InN token, so the channel number stays
                        // available to it.
                        switch(compareType)
                        {
                            case TokenType.Channel:
                            case TokenType.Channel1:
                            case TokenType.Channel2:
                            case TokenType.Channel3:
                            case TokenType.Channel4:
                            case TokenType.Channel5:
                            case TokenType.Channel6:
                            case TokenType.Channel7:
                            case TokenType.Channel8:
                            case TokenType.Channel9:
                            case TokenType.Channel10:
                            case TokenType.Channel11:
                            case TokenType.Channel12:
                            case TokenType.Channel13:
                            case TokenType.Channel14:
                            case TokenType.Channel15:
                            case TokenType.Channel16:
                                compareType = TokenType.Channel;
                                break;

                            case TokenType.In:
                            case TokenType.In1:
                            case TokenType.In2:
                            case TokenType.In3:
                            case TokenType.In4:
                            case TokenType.In5:
                            case TokenType.In6:
                            case TokenType.In7:
                            case TokenType.In8:
                            case TokenType.In9:
                            case TokenType.In10:
                            case TokenType.In11:
                            case TokenType.In12:
                            case TokenType.In13:
                            case TokenType.In14:
                            case TokenType.In15:
                            case TokenType.In16:
                                compareType = TokenType.In;
                                break;
                        }

                        // Comparison
                        if (compareType != Phrase.Statements[j][k])
                        {
                            foundStatement = false;
                            break;
                        }

                        // Keep track of how far along in the statement we processed successfully for debugging purposes at the end of the compile process
                        if (expectedTypeIndex <= k)
                        {
                            expectedTypeIndex = k;
                            expectedPhraseType = (PhraseType)j;
                        }
                    }

                    //
                    // At this point we know if we found a statement or not
                    //
                    if (foundStatement && expectedTypeIndex == Phrase.Statements[j].Length - 1)
                    {
                        // We found a statement... So add it to the array
                        hasTokenErrors = false;

                        // The generator receives the start index and the token count of the
                        // matched statement.
                        Phrase ph = PhraseGenerator.Generate((PhraseType)j, srcTokens, originalPhrasePos, Phrase.Statements[j].Length);
                        phraseTokens.Add(ph);

                        // Skip ahead by adding the next index count to the array count
                        i = originalPhrasePos + (Phrase.Statements[j].Length) - 1;
                        break;
                    }
                }

                // There was an error in parsing the file!
                if (hasTokenErrors)
                {
                    break;
                }
            }

            // This is reached on the first phrase that fails, because the main loop breaks on that
            // failure.
            if (hasTokenErrors)
            {
                // Failed : We're at the end of the 'For' loop without a break because there was an error
                errors.Failed = true;

                // We failed and indicated what kind of phrase failed as the last index of expectedPhraseType
                string msg = "";
                // Unknown means either the lexer produced an Unknown token or no statement matched
                // even its first token.
                if (expectedPhraseType == PhraseType.Unknown)
                {
                    // Line and column are stored zero-based in errors but shown one-based in the
                    // message.
                    msg = String.Format("Unknown statement at line {0}, column {1}.", srcTokens[errTokenIndex].LineIndex + 1, srcTokens[errTokenIndex].ColumnIndex + 1);
                    errors.Line = srcTokens[errTokenIndex].LineIndex;
                    errors.Column = srcTokens[errTokenIndex].ColumnIndex;

                }
                else
                {
                    string unknownToken = "";
                    // expectedTypeIndex + 1 is the first statement token that did not match, and
                    // it names what the user should have written there.
                    switch (Phrase.Statements[(int)expectedPhraseType][expectedTypeIndex + 1])
                    {
                        case TokenType.Unknown: unknownToken = "(I have no idea, something's completely borked in the parser)"; break;
                        case TokenType.Define: unknownToken = "define"; break;
                        case TokenType.Fade: unknownToken = "fade"; break;
                        case TokenType.From: unknownToken = "from"; break;
                        case TokenType.To: unknownToken = "to"; break;
                        case TokenType.For: unknownToken = "for"; break;
                        case TokenType.Within: unknownToken = "within"; break;
                        case TokenType.Go: unknownToken = "go"; break;
                        case TokenType.Between: unknownToken = "between"; break;
                        case TokenType.Wait: unknownToken = "wait"; break;
                        case TokenType.Until: unknownToken = "until"; break;
                        case TokenType.Finishes: unknownToken = "finishes"; break;
                        case TokenType.And: unknownToken = "and"; break;
                        case TokenType.With: unknownToken = "with"; break;
                        case TokenType.Chance: unknownToken = "chance"; break;
                        case TokenType.If: unknownToken = "if"; break;
                        case TokenType.Is: unknownToken = "is"; break;
                        case TokenType.Greater: unknownToken = "greater"; break;
                        case TokenType.Less: unknownToken = "less"; break;
                        case TokenType.Than: unknownToken = "than"; break;
                        case TokenType.Channel:
                        case TokenType.Channel1:
                        case TokenType.Channel2:
                        case TokenType.Channel3:
                        case TokenType.Channel4:
                        case TokenType.Channel5:
                        case TokenType.Channel6:
                        case TokenType.Channel7:
                        case TokenType.Channel8:
                        case TokenType.Channel9:
                        case TokenType.Channel10:
                        case TokenType.Channel11:
                        case TokenType.Channel12:
                        case TokenType.Channel13:
                        case TokenType.Channel14:
                        case TokenType.Channel15:
                        case TokenType.Channel16:
                            unknownToken = "chn, or chn1 through chn16";
                            break;

                        case TokenType.In:
                        case TokenType.In1:
                        case TokenType.In2:
                        case TokenType.In3:
                        case TokenType.In4:
                        case TokenType.In5:
                        case TokenType.In6:
                        case TokenType.In7:
                        case TokenType.In8:
                        case TokenType.In9:
                        case TokenType.In10:
                        case TokenType.In11:
                        case TokenType.In12:
                        case TokenType.In13:
                        case TokenType.In14:
                        case TokenType.In15:
                        case TokenType.In16:
                            unknownToken = "in, or in1 through in16";
                            break;

                        case TokenType.Number: unknownToken = "number"; break;
                        case TokenType.Newline: unknownToken = "new line"; break;
                        case TokenType.At: unknownToken = "@"; break;
                        case TokenType.Add: unknownToken = "+"; break;
                        case TokenType.Assignment: unknownToken = "="; break;
                        case TokenType.Name: unknownToken = "some unique name"; break;
                        default: unknownToken = "(something else? The parser is borked!)"; break;
                    }

                    // Or there was a symbol mismatch and we have the token-index
                    if (errTokenIndex + expectedTypeIndex + 1 >= srcTokens.Length)
                    {
                        msg = String.Format("Expected '{0}' at the end.", unknownToken);
                        errors.Line = -1;
                        errors.Column = -1;
                    }
                    else
                    {
                        msg = String.Format("Expected '{2}' at line {0}, column {1}.", srcTokens[errTokenIndex + expectedTypeIndex + 1].LineIndex + 1, srcTokens[errTokenIndex + expectedTypeIndex + 1].ColumnIndex + 1, unknownToken);
                        errors.Line = srcTokens[errTokenIndex + expectedTypeIndex + 1].LineIndex;
                        errors.Column = srcTokens[errTokenIndex + expectedTypeIndex + 1].ColumnIndex;
                    }
                }

                errors.ErrorMessage = msg;

                // And return null for the phrases, otherwise, if the content was a comment or something, we'd
                // fail parsing the contents but still return a 'successful' conversion from the lexer... which
                // would cause the compiler to fail with unabled-to-parse-token and line index of -2 or something
                // dumb.
                return null;
            }

            // Success!
            phraseTokens.Add(PhraseGenerator.GenerateEOF());

            errors.ErrorMessage = String.Format("Parser processed tokens into {0} phrases!", phraseTokens.Count);
            errors.Failed = false;
            errors.Line = 0;
            errors.Column = 0;
            return phraseTokens.ToArray();
        }
    }
}
