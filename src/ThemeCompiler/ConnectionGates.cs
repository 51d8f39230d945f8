/*
 * Enumerations for theme widget kinds and connection comparison gates; End is pinned at 255 and
 * NotEquals at 8, leaving gaps.
 */
namespace Sequence_Composer.ThemeCompiler
{
    public enum WgtType
    {
        Device,
        Sequence,
        Mixer,
        Counter,
        Scale,
        Ease,
        End = 255
    }

    public enum ConnectionGateType
    {
        None,
        Equals,
        LessThan,
        LessThanEquals,
        GreaterThan,
        GreaterThanEquals,
        NotEquals = 8
    }
}
