namespace Sequence_Composer.ScriptCompiler
{
    /// <summary>
    /// Event codes written to an SEQS file; the numeric order is the file format, so members must
    /// not be reordered or inserted before EVT_DATA.
    /// </summary>
    public enum SeqEventTypes
    {
        EVT_EOS,
        EVT_JUMP_LABEL,
        EVT_CONSTANT,
        EVT_LINE,
        EVT_OSCILLATOR,
        EVT_EASE,
        EVT_WAIT_WHILE_EASING,
        EVT_WAIT_WHILE_GREATER,
        EVT_WAIT_UNTIL_GREATER,
        EVT_JUMP,
        EVT_JUMP_RANDOMLY,
        EVT_JUMP_IF_LIKELY,
        EVT_JUMP_IF_LIKELY_INPUT,
        EVT_JUMP_IF_GREATER,
        EVT_JUMP_IF_LESS,
        //----------------------------
        // The following events are not stored in an SEQS file.  If they exist
        // in an SEQS file (with this name), it will likely cause errors in the player!
        // They are needed within this project, however, to signal
        // special event types that do not have any data or any timestamps associated.
        EVT_DATA,
        /// <summary>
        /// Types at or above this value carry no timestamp and are never written to a file.
        /// </summary>
        _EVT_TIMESTAMPLESS_THRESHOLD = EVT_DATA
        //----------------------------
    }

    /// <summary>
    /// Where an ease takes its target from.
    /// </summary>
    public enum SeqEasingSources
    {
        EASE_SRC_INPUT,
        EASE_SRC_INPUT_CONTINUOUS,
        EASE_SRC_VALUE
    }
}
