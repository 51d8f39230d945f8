/*
 * Shared enums naming the editor's per-file settings and the two directions a mouse-wheel scroll
 * can take.
 */
using System.Diagnostics.CodeAnalysis;

namespace Sequence_Composer
{
    public enum FileSettingType
    {
        FontSize,
        ShowLineNumbers,
        ShowPhrases,
        ShowEditorToolbar,
        CheckForUpdatesOnStartup,
        UseCCPinInTestInput1
    };

    public enum MouseWheelDirection
    {
        Up,
        Down
    };
}
