/*
 * Comparison helpers shared by the assert executors. One polls an action until the comparison
 * holds; the other compares a variable once.
 */
using System;
using System.Diagnostics;

namespace atftestservice
{
    public class AssertUtil
    {
        public AssertUtil()
        {

        }

        /// <summary>
        /// Re-runs the action until assertFunction accepts its return value or 10 seconds pass,
        /// which gives a device value time to settle. If the last run failed, its error is thrown;
        /// otherwise the result of one final comparison is returned.
        /// </summary>
        public static bool handleAction(Func<string, string, bool> assertFunction, ref AtfAssert assert)
        {

            var expectedValue = assert.getExpectedValue();


            TestResult actionResult;
            var stopWatch = Stopwatch.StartNew();
            do
            {
                actionResult = assert.actionExecutor.executeAction();

            } while (!assertFunction(assert.actualAction.returnValue, expectedValue) && stopWatch.Elapsed < TimeSpan.FromSeconds(10));
            if (actionResult.failed)
            {
                throw new Exception(actionResult.errorMessage);
            }
            return assertFunction(assert.actualAction.returnValue, expectedValue);
        }

        public static bool handleVar(Func<string, string, bool> assertFunction, ref AtfAssert assert)
        {
            return assertFunction(assert.getActualValue(), assert.getExpectedValue());

        }


    }
}
