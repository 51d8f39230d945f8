
/*
 * Turns a run of tokens into one typed phrase object, chosen by a phrase type the caller has
 * already recognized. Each case reads its operands at fixed offsets from firstToken, so the caller
 * must pass the index of the phrase's first token together with a type whose token layout matches.
 * Level and probability operands not written in hex are scaled from 0–100 to 0–255 and rounded.
 * Durations marked as seconds are converted to milliseconds. An unrecognized type yields null
 * rather than an exception.
 */
namespace Sequence_Composer.ScriptCompiler
{
    public class PhraseGenerator
    {
        /// <summary>
        /// Offsets are not checked against the array, so a token run shorter than the layout the
        /// type expects throws an index error; the result is null for Unknown or any unlisted type.
        /// </summary>
        public static Phrase Generate(PhraseType type, Token[] tokens, int firstToken, int tokenCount)
        {
            Phrase phr = null;
            switch (type)
            {
                case PhraseType.Label:
                    { phr = new LabelPhrase(tokens[firstToken].Value); }; break;
                case PhraseType.Time:
                    {
                        // The time value sits in the second token; when that token is marked as
                        // seconds, 2 becomes 2000, otherwise the number passes through unchanged.
                        double value = tokens[firstToken + 1].GetNumber();
                        if (tokens[firstToken + 1].IsSeconds())
                        {
                            value *= 1000.0;
                        }
                        else if (tokens[firstToken + 1].IsDeclaredPercentNumber())
                        {
                        }

                        phr = new TimePhrase(value);
                    }; break;
                case PhraseType.DeltaTime:
                    {
                        // A delta time reads its number from the third token, with the same
                        // seconds-to-milliseconds conversion as the absolute time case.
                        double value = tokens[firstToken + 2].GetNumber();
                        if (tokens[firstToken + 2].IsSeconds())
                        {
                            value *= 1000.0;
                        }
                        else if (tokens[firstToken + 2].IsDeclaredPercentNumber())
                        {
                        }

                        phr = new DeltaTimePhrase(value);
                    }; break;
                case PhraseType.ConstRender:
                    {
                        // The first token holds the channel number and the third the level; a
                        // non-hex level of 50 becomes 50 * 255 / 100 = 127.5.
                        double value = tokens[firstToken + 2].GetNumber();
                        if (!tokens[firstToken + 2].IsHexNumber())
                        {
                            value = value * 255 / 100;
                        }

                        // Adding .5 before the int cast rounds half up for non-negative values, so
                        // 127.5 becomes 128, while a hex level such as 200 stays 200.
                        value += .5;
                        phr = new ConstRenderPhrase((int)tokens[firstToken + 0].GetNumber(), (int)value);
                    }; break;
                case PhraseType.LineRender:
                    {
                        // A line reads its start level at offset 4, its end level at offset 6 and
                        // its duration at offset 8, each level scaled and rounded like a constant
                        // level.
                        double startValue = tokens[firstToken + 4].GetNumber();
                        if (!tokens[firstToken + 4].IsHexNumber())
                        {
                            startValue = startValue * 255 / 100;
                        }

                        startValue += .5;

                        double endValue = tokens[firstToken + 6].GetNumber();
                        if (!tokens[firstToken + 6].IsHexNumber())
                        {
                            endValue = endValue * 255 / 100;
                        }

                        endValue += .5;

                        // Only a duration marked as seconds is scaled, so 1.5 becomes 1500; the
                        // duration stays a double and is not rounded.
                        double duration = tokens[firstToken + 8].GetNumber();
                        if (tokens[firstToken + 8].IsSeconds())
                        {
                            duration *= 1000.0;
                        }

                        phr = new LineRenderPhrase((int)tokens[firstToken + 0].GetNumber(), (int)startValue, (int)endValue, duration);
                    }; break;
                case PhraseType.LineAndWait:
                    {
                        // Same token layout and conversions as the line render case; only the
                        // phrase class built at the end differs.
                        double startValue = tokens[firstToken + 4].GetNumber();
                        if (!tokens[firstToken + 4].IsHexNumber())
                        {
                            startValue = startValue * 255 / 100;
                        }

                        startValue += .5;

                        double endValue = tokens[firstToken + 6].GetNumber();
                        if (!tokens[firstToken + 6].IsHexNumber())
                        {
                            endValue = endValue * 255 / 100;
                        }

                        endValue += .5;

                        double duration = tokens[firstToken + 8].GetNumber();
                        if (tokens[firstToken + 8].IsSeconds())
                        {
                            duration *= 1000.0;
                        }

                        phr = new LineAndWaitPhrase((int)tokens[firstToken + 0].GetNumber(), (int)startValue, (int)endValue, duration);
                    }; break;

                case PhraseType.EaseRender:
                    {
                        // An ease has no start level: the end level is at offset 4 and the
                        // duration at offset 6.
                        double endValue = tokens[firstToken + 4].GetNumber();
                        if (!tokens[firstToken + 4].IsHexNumber())
                        {
                            endValue = endValue * 255 / 100;
                        }

                        endValue += .5;

                        double duration = tokens[firstToken + 6].GetNumber();
                        if (tokens[firstToken + 6].IsSeconds())
                        {
                            duration *= 1000.0;
                        }

                        phr = new EaseRenderPhrase((int)tokens[firstToken + 0].GetNumber(), (int)endValue, duration);
                    }; break;
                case PhraseType.EaseAndWait:
                    {
                        // Same token layout and conversions as the ease render case, building the
                        // waiting variant instead.
                        double endValue = tokens[firstToken + 4].GetNumber();
                        if (!tokens[firstToken + 4].IsHexNumber())
                        {
                            endValue = endValue * 255 / 100;
                        }

                        endValue += .5;

                        double duration = tokens[firstToken + 6].GetNumber();
                        if (tokens[firstToken + 6].IsSeconds())
                        {
                            duration *= 1000.0;
                        }

                        phr = new EaseAndWaitPhrase((int)tokens[firstToken + 0].GetNumber(), (int)endValue, duration);
                    }; break;


                case PhraseType.Wait:
                    {
                        // The wait operand at offset 2 is cast straight to int, truncating any
                        // fraction, with no percent scaling and no seconds conversion.
                        phr = new WaitUntilPhrase((int)tokens[firstToken + 2].GetNumber());
                    }; break;
                case PhraseType.GoToLikely:
                    {
                        // The target label is at offset 2 and the chance at offset 4, scaled like
                        // a level, so 25 becomes 63.75 + .5 = 64.25, truncated to 64.
                        double value = tokens[firstToken + 4].GetNumber();
                        if (!tokens[firstToken + 4].IsHexNumber())
                        {
                            value = value * 255 / 100;
                        }

                        value += .5;

                        phr = new GoToLikelyPhrase(tokens[firstToken + 2].Value, (int)value);
                    }; break;
                case PhraseType.GoTo:
                    {
                        // The jump target is the text of the third token.
                        phr = new GoToPhrase(tokens[firstToken + 2].Value);
                    }; break;
                case PhraseType.GoBetween:
                    {
                        // Both label names are read as raw token text, at offsets 2 and 4.
                        phr = new GoBetweenPhrase(tokens[firstToken + 2].Value, tokens[firstToken + 4].Value);
                    }; break;
                case PhraseType.GoToIfInputLikely:
                    {
                        // Unlike the plain likely jump, the number at offset 4 is passed on as a
                        // truncated int without any percent scaling.
                        phr = new GoToIfInputLikelyPhrase(tokens[firstToken + 2].Value, (int)tokens[firstToken + 4].GetNumber());
                    }; break;
                case PhraseType.GoToIfInputGreaterThan:
                    {
                        // The label is at offset 2, the input number at offset 4, cast to int
                        // unscaled, and the threshold at offset 8, which is scaled and rounded
                        // like a level.
                        double value = tokens[firstToken + 8].GetNumber();
                        if (!tokens[firstToken + 8].IsHexNumber())
                        {
                            value = value * 255 / 100;
                        }

                        value += .5;

                        phr = new GoToIfInputGreaterThanPhrase(
                            tokens[firstToken + 2].Value, (int)tokens[firstToken + 4].GetNumber(), (int)value);
                    }; break;
                case PhraseType.GoToIfInputLessThan:
                    {
                        // Same layout as the greater-than case; only the comparison phrase built
                        // differs.
                        double value = tokens[firstToken + 8].GetNumber();
                        if (!tokens[firstToken + 8].IsHexNumber())
                        {
                            value = value * 255 / 100;
                        }

                        value += .5;

                        phr = new GoToIfInputLessThanPhrase(
                            tokens[firstToken + 2].Value, (int)tokens[firstToken + 4].GetNumber(), (int)value);
                    }; break;
                case PhraseType.EOF:
                    {
                        phr = new EofPhrase();
                    }; break;

                // Unknown and any value without a case leave phr null, and that null is returned.
                case PhraseType.Unknown:
                default:
                    { break; }
            }

            return phr;
        }

        public static Phrase GenerateEOF()
        {
            // Builds the end marker without needing any tokens, matching what the EOF case of
            // Generate produces.
            return new EofPhrase();
        }
    }
}
