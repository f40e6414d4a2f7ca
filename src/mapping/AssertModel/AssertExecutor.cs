/*
 * Contract for evaluating one test case's assert into a TestResult.
 */
namespace atftestservice
{
    public interface AssertExecutor
    {
        TestResult executeAssert();
    }
}
