/*
 * An assert that returns a default TestResult, the same value the other executors return on
 * success.
 */
namespace atftestservice
{
    public class PassAssertExecutor : AssertExecutor
    {
        private AtfAssert assert;
        public PassAssertExecutor(AtfAssert assert)
        {
            this.assert = assert;
        }

        public TestResult executeAssert()
        {
            return new TestResult();
        }
    }
}
