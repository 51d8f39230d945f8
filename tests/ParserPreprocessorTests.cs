using Sequence_Composer.ScriptCompiler;
using Xunit;

namespace Sequence_Composer.Tests
{
    public class ParserPreprocessorTests
    {
        [Fact]
        public void ReportsReplacedNamesOneBased()
        {
            Errors errors;
            ParserPreprocessor.Process(Stages.Tokens("define dim 10%\n\n\n\n\nchn2 = dim"), out errors);
            Assert.Contains("name dim, line 6, column 8,", errors.ErrorMessage);
        }
    }
}
