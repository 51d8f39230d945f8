/*
 * Enumerations shared by the script compiler: the kinds of phrase a script statement can form and
 * the kinds of token those phrases are built from.
 */
namespace Sequence_Composer.ScriptCompiler
{
    /// <summary>
    /// Unknown is declared first, so it has value 0 and is the default of an unset PhraseType;
    /// PhraseGenerator returns null for it.
    /// </summary>
    public enum PhraseType
    {
        Unknown,
        Label,
        DeltaTime,
        Time,
        ConstRender,
        EaseAndWait,
        EaseRender,
        LineAndWait,
        LineRender,
        Wait,
        GoToIfInputLikely,
        GoToLikely,
        GoToIfInputGreaterThan,
        GoToIfInputLessThan,
        GoTo,
        GoBetween,
        EOF
    };

    /// <summary>
    /// Channel1 to Channel16 and In1 to In16 follow Channel and In in order, so each numbered
    /// member equals its base member plus its number.
    /// </summary>
    public enum TokenType
    {
        Unknown,
        Define,
        Fade,
        From,
        To,
        For,
        Within,
        Go,
        Between,
        Wait,
        Until,
        Finishes,
        And,
        With,
        Chance,
        If,
        Is,
        Greater,
        Less,
        Than,
        Channel,
        Channel1,
        Channel2,
        Channel3,
        Channel4,
        Channel5,
        Channel6,
        Channel7,
        Channel8,
        Channel9,
        Channel10,
        Channel11,
        Channel12,
        Channel13,
        Channel14,
        Channel15,
        Channel16,
        In,
        In1,
        In2,
        In3,
        In4,
        In5,
        In6,
        In7,
        In8,
        In9,
        In10,
        In11,
        In12,
        In13,
        In14,
        In15,
        In16,
        Number,
        Newline,
        At,
        Add,
        Assignment,
        Name,
    };

}
