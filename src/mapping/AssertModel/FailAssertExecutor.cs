/*
 * An assert that returns a fixed failed result and never looks at the assert's data.
 */
namespace atftestservice
{
    public class FailAssertExecutor : AssertExecutor
    {
        private AtfAssert assert;     
        public FailAssertExecutor(AtfAssert assert)
        {
            this.assert = assert;
        }

        public TestResult executeAssert()
        {
            return new TestResult(true, "Failed due to Assert fail");
        }
    }
}
