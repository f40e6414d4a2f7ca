using System;
using System.Diagnostics;

namespace atftestservice
{
    public class AssertUtil
    {
        public AssertUtil()
        {

        }

        public static bool handleAction(Func<string, string, bool> assertFunction, ref AtfAssert assert)
        {

            var expectedValue = assert.getExpectedValue();


            var stopWatch = Stopwatch.StartNew();
            do
            {
                assert.actionExecutor.executeAction();

            } while (!assertFunction(assert.actualAction.returnValue, expectedValue) && stopWatch.Elapsed < TimeSpan.FromSeconds(10));
            var result = assertFunction(assert.actualAction.returnValue, expectedValue);

            return result;
        }

        public static bool handleVar(Func<string, string, bool> assertFunction, ref AtfAssert assert)
        {
            var result = assertFunction(assert.getActualValue(), assert.getExpectedValue());
            return result;

        }


    }
}
