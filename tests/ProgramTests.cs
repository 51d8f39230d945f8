/*
 * Runs Main end to end on files in a temporary directory. A valid script returns 0 and writes the
 * expected bytes. A parse failure returns 1, prints the message and leaves no output file.
 */
using System;
using System.IO;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void CompilesScriptFileOrStopsAtFailingStage()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string script = Path.Combine(dir, "script.txt");
            string output = Path.Combine(dir, "script.bin");
            // Each stage's message is printed to standard output, so the output is captured here
            // and restored in the finally block.
            TextWriter stdout = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                File.WriteAllText(script, "start\nchn1 = 100%\n@ 1s\ngo to start\n");
                Assert.Equal(0, Program.Main(new[] { script, output }));
                Assert.Equal(Convert.FromHexString("00000010" + "0000FF20" + "C8000090" + "C8000000"), File.ReadAllBytes(output));

                // Deleting the first output means that the later File.Exists check shows the
                // failing run wrote nothing.
                File.Delete(output);
                File.WriteAllText(script, "chn1 = fade to 50 within\n");
                Assert.Equal(1, Program.Main(new[] { script, output }));
                // The first line is 24 characters long, so the newline token at zero-based column
                // 24 is reported as column 25.
                Assert.Contains("Expected 'number' at line 1, column 25." + Environment.NewLine, printed.ToString());
                Assert.False(File.Exists(output));
            }
            finally
            {
                Console.SetOut(stdout);
                Directory.Delete(dir, true);
            }
        }
    }
}
