/*
 * Contract for running one test-case action and reporting its outcome as a TestResult.
 */
namespace atftestservice
{
    public interface ActionExecutor
    {
        TestResult executeAction();
    }
}
