/*
 * Turns the parser's phrase array into one flat byte list of compiled events, making two passes
 * over the same array. The first pass collects the name of each Label phrase into a list whose
 * positions become numeric label ids, and it rejects any name defined twice. The second pass walks
 * the phrases in order, tracking a running time and the last used output and input channels, and
 * appends the bytes each CreateEvent helper returns. Jumps resolve their target names through that
 * list, so a jump may name a label defined further down the script. Any failure stops compilation,
 * fills the Errors record with a message and returns null instead of a partial array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Sequence_Composer.ScriptCompiler
{
    /// <summary>
    /// Has no fields; all working state lives in locals of Process, so each call starts again from
    /// time 0 and channel 1.
    /// </summary>
    public class PhraseCompiler
    {
        //
        // This function takes the phrases and compiles the final instruction array from them.
        ///
        public static byte[] Process(Phrase[] phrases, out Errors errors)
        {
            // Holds the bytes of every emitted event, concatenated in phrase order; the returned
            // array is exactly this list, and its Count is the size given in the success message.
            List<byte> compiledInstructions = new List<byte>();     // Compiled instruction list for returning to the compiler process
            // A label's position in this list is its id in every Label and jump event, so ids
            // follow definition order: labels "intro" then "loop" become 0 and 1.
            List<string> labels = new List<string>();               // List of unique labels used for jump instructions

            //
            // First loop through the phrase list...
            // Look for and add phrases of Label type
            // We find a label? Add the string name to the LabelList
            //
            for (int i=0;i<phrases.Length;i++)
            {
                // This pass only gathers names and emits nothing, which lets the second pass
                // resolve a jump whose target label appears later in the phrase array.
                if (phrases[i].Type == PhraseType.Label)
                {
                    //
                    // Validate that the label name defined wasn't already defined
                    //
                    for (int j=0;j<labels.Count;j++)
                    {
                        // Each new name is compared with every name kept so far, so a duplicate is
                        // caught at its second definition. Because duplicates never get in, each
                        // lookup loop in the second pass can match at most one index.
                        if (phrases[i].GetLabel().CompareTo(labels[j]) == 0)
                        {
                            errors.ErrorMessage = String.Format("Label '{0}' defined twice!", phrases[i].GetLabel());
                            errors.Failed = true;
                            // No position is taken from the phrase; -1 marks the error as having
                            // no line, and the message names the label instead.
                            errors.Line = -1;
                            errors.Column = 0;
                            return null;
                        }
                    }

                    // Only reached for a name not yet in the list, so the list stays free of
                    // duplicates.
                    labels.Add(phrases[i].GetLabel());
                }
            }

            //
            // We then loop through the phrases again. This time, we're
            // processing all of the 'regular' phrases.
            //
            // Assume time is 0 at the beginning
            //
            int currentTime = 0;

            //
            // Assume the default channel is #1
            //
            int defaultChannel = 1;
            // Input channels for the conditional jumps are tracked apart from output channels, so
            // a jump that reads input 2 does not change the output channel a following render
            // phrase falls back to.
            int defaultInputChannel = 1;

            // Phrases must be handled strictly in order, because currentTime and both default
            // channels carry over from one phrase to the next; moving a phrase changes the time
            // stamp and channel of those after it.
            for (int i=0;i<phrases.Length;i++)
            {
                switch (phrases[i].Type)
                {
                    // Unknown phrases, and any type with no case below, add no bytes and leave
                    // time and channels unchanged.
                    case PhraseType.Unknown:
                        break;

                    case PhraseType.Label:
                        {
                            bool foundLabelIndex = false;
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabelIndex = true;
                                    // The Label event records the id from the first pass together
                                    // with the current time; the loop needs no break because the
                                    // name occurs only once in the list.
                                    compiledInstructions.AddRange(CreateEvent.Label(j, currentTime));
                                }
                            }

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!foundLabelIndex)
                            {
                                errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;
                                return null;
                            }
                        }
                        break;

                    // Time and DeltaTime both pass the running time to the phrase and take back
                    // its result as the new time; each event emitted afterwards is stamped with it
                    // until the next Time or DeltaTime phrase.
                    case PhraseType.Time:
                        currentTime = (int)phrases[i].GetTime(currentTime);
                        break;

                    case PhraseType.DeltaTime:
                        currentTime = (int)phrases[i].GetTime(currentTime);
                        break;

                    case PhraseType.ConstRender:
                        {
                            // A channel of 0 means none was given, so the last used channel is
                            // reused, or channel 1 at the start; whichever channel is used becomes
                            // the new default. For example, render phrases with channels 3, 0, 0
                            // all go to channel 3, while 0 in the first render phrase gives
                            // channel 1.
                            int channel = phrases[i].GetChannel();
                            if (channel == 0)
                            {
                                channel = defaultChannel;
                            }
                            defaultChannel = channel;

                            compiledInstructions.AddRange(CreateEvent.Const(channel, phrases[i].GetEndValue(), currentTime));
                        }
                        break;

                    case PhraseType.LineRender:
                        {
                            int channel = phrases[i].GetChannel();
                            if (channel == 0)
                            {
                                channel = defaultChannel;
                            }
                            defaultChannel = channel;

                            // The Line event takes start and end values and a duration, and is
                            // stamped with currentTime. This phrase does not advance currentTime,
                            // so the next phrase gets the same time unless a Time or DeltaTime
                            // phrase comes between.
                            compiledInstructions.AddRange(CreateEvent.Line(channel, phrases[i].GetStartValue(), phrases[i].GetEndValue(), (int)phrases[i].GetDuration(), currentTime));
                        }
                        break;

                    case PhraseType.LineAndWait:
                        {
                            int channel = phrases[i].GetChannel();
                            if (channel == 0)
                            {
                                channel = defaultChannel;
                            }
                            defaultChannel = channel;

                            // Takes the same operands as the Line event above; only the
                            // CreateEvent helper differs, and currentTime is not changed here
                            // either.
                            compiledInstructions.AddRange(CreateEvent.LineAndWait(channel, phrases[i].GetStartValue(), phrases[i].GetEndValue(), (int)phrases[i].GetDuration(), currentTime));
                        }
                        break;

                    case PhraseType.EaseRender:
                        {
                            int channel = phrases[i].GetChannel();
                            if (channel == 0)
                            {
                                channel = defaultChannel;
                            }
                            defaultChannel = channel;

                            // Ease events pass only the end value and duration, with no start
                            // value, unlike the Line events.
                            compiledInstructions.AddRange(CreateEvent.Ease(channel, phrases[i].GetEndValue(), (int)phrases[i].GetDuration(), currentTime));
                        }
                        break;

                    case PhraseType.EaseAndWait:
                        {
                            int channel = phrases[i].GetChannel();
                            if (channel == 0)
                            {
                                channel = defaultChannel;
                            }
                            defaultChannel = channel;

                            compiledInstructions.AddRange(CreateEvent.EaseAndWait(channel, phrases[i].GetEndValue(), (int)phrases[i].GetDuration(), currentTime));
                        }
                        break;

                    //
                    // For the GotoLikely, Goto, and GotoBetween instructions, we need
                    // to go through the label list instead of using yet another externally
                    // set index... (as this is what the original label instruction uses)
                    //
                    case PhraseType.GoToLikely:
                        {
                            bool foundLabelIndex = false;
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabelIndex = true;
                                    // The phrase's likelihood goes straight into the event
                                    // together with the label id; no range check is made here.
                                    compiledInstructions.AddRange(CreateEvent.JumpLikely(j, phrases[i].GetLikelihood(), currentTime));
                                }
                            }

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!foundLabelIndex)
                            {
                                errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;
                                return null;
                            }
                        }
                        break;

                    case PhraseType.GoTo:
                        {
                            bool foundLabelIndex = false;
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabelIndex = true;
                                    // A plain jump encodes only the label id and the current time.
                                    compiledInstructions.AddRange(CreateEvent.Jump(j, currentTime));
                                }
                            }

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!foundLabelIndex)
                            {
                                errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;
                                return null;
                            }
                        }
                        break;

                    case PhraseType.GoBetween:
                        {
                            bool foundLabel1 = false;
                            bool foundLabel2 = false;
                            int foundLabel1Index = 0;
                            int foundLabel2Index = 0;
                            // One pass over the list looks up both target names. Each found flag
                            // and index is set on its own, so the error below can name exactly
                            // which label is missing.
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabel1 = true;
                                    foundLabel1Index = j;
                                }

                                if (labels[j].CompareTo(phrases[i].GetLabel2()) == 0)
                                {
                                    foundLabel2 = true;
                                    foundLabel2Index = j;
                                }
                            }

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!(foundLabel1 & foundLabel2))
                            {
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;

                                // When both names are missing, one message reports both; otherwise
                                // only the missing name is given.
                                if (!foundLabel1 && !foundLabel2)
                                {
                                    errors.ErrorMessage = String.Format("Labels '{0}' and '{1}' not found!", phrases[i].GetLabel(), phrases[i].GetLabel2());
                                }
                                else if (!foundLabel1)
                                {
                                    errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                }
                                else
                                {
                                    errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel2());
                                }

                                return null;
                            }

                            // Reached only when both labels exist. The two ids go into the event
                            // in the order the phrase gives them; naming the same label twice puts
                            // the same id in both slots.
                            compiledInstructions.AddRange(CreateEvent.JumpRandomly(foundLabel1Index, foundLabel2Index, currentTime));
                        }
                        break;

                    case PhraseType.GoToIfInputLikely:
                        {
                            bool foundLabel = false;
                            int foundLabelIndex = 0;
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabel = true;
                                    foundLabelIndex = j;
                                }
                            }

                            //
                            // Set or override the input channel if it was encoded
                            //
                            int inputChannel = phrases[i].GetChannel();
                            // Conditional jumps also read their channel through GetChannel, but
                            // fall back to and update defaultInputChannel rather than
                            // defaultChannel.
                            if (inputChannel == 0)
                            {
                                inputChannel = defaultInputChannel;
                            }
                            // The default is updated before the label check; if the label is then
                            // missing, the method returns null, so the changed default has no
                            // further effect.
                            defaultInputChannel = inputChannel;

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!foundLabel)
                            {
                                errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;
                                return null;
                            }

                            // Unlike GoToLikely, no likelihood is read from this phrase; the event
                            // carries only the label id, the input channel and the time.
                            compiledInstructions.AddRange(CreateEvent.JumpLikelyInput(foundLabelIndex, inputChannel, currentTime));
                        }
                        break;

                    case PhraseType.GoToIfInputGreaterThan:
                        {
                            bool foundLabel = false;
                            int foundLabelIndex = 0;
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabel = true;
                                    foundLabelIndex = j;
                                }
                            }

                            //
                            // Set or override the input channel if it was encoded
                            //
                            int inputChannel = phrases[i].GetChannel();
                            if (inputChannel == 0)
                            {
                                inputChannel = defaultInputChannel;
                            }
                            defaultInputChannel = inputChannel;

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!foundLabel)
                            {
                                errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;
                                return null;
                            }

                            // The threshold is the phrase's start value. The compiler only encodes
                            // it along with the label id and input channel and makes no comparison
                            // itself.
                            int compareValue = phrases[i].GetStartValue();
                            compiledInstructions.AddRange(CreateEvent.JumpIfInputGreaterThan(foundLabelIndex, inputChannel, compareValue, currentTime));
                        }
                        break;

                    case PhraseType.GoToIfInputLessThan:
                        {
                            bool foundLabel = false;
                            int foundLabelIndex = 0;
                            for (int j = 0; j < labels.Count; j++)
                            {
                                if (labels[j].CompareTo(phrases[i].GetLabel()) == 0)
                                {
                                    foundLabel = true;
                                    foundLabelIndex = j;
                                }
                            }

                            //
                            // Set or override the input channel if it was encoded
                            //
                            int inputChannel = phrases[i].GetChannel();
                            if (inputChannel == 0)
                            {
                                inputChannel = defaultInputChannel;
                            }
                            defaultInputChannel = inputChannel;

                            //
                            // If we didn't find the label index in the list, we assume
                            // the programmer mis-spelled it and that we should throw an error
                            // as we're EOFing here...
                            //
                            if (!foundLabel)
                            {
                                errors.ErrorMessage = String.Format("Label '{0}' not found!", phrases[i].GetLabel());
                                errors.Failed = true;
                                errors.Line = -1;
                                errors.Column = 0;
                                return null;
                            }

                            // Same layout as the greater-than case; only the CreateEvent helper
                            // differs.
                            int compareValue = phrases[i].GetStartValue();
                            compiledInstructions.AddRange(CreateEvent.JumpIfInputLessThan(foundLabelIndex, inputChannel, compareValue, currentTime));
                        }
                        break;

                    // Parser.Process appends an EOF phrase after a successful parse, so for its
                    // output the end-of-stream event comes after all other events and carries the
                    // final running time.
                    case PhraseType.EOF:
                        compiledInstructions.AddRange(CreateEvent.EOS(currentTime));
                        break;
                }
            }

            // On success the message gives the byte count, and Line and Column are reset to 0.
            errors.ErrorMessage = String.Format("Compiler succeeded! File size: {0}", compiledInstructions.Count);
            errors.Failed = false;
            errors.Line = 0;
            errors.Column = 0;
            return compiledInstructions.ToArray();
        }
    }
}
