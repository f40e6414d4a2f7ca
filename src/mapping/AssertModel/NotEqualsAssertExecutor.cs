/*
 * Passes when the actual value differs from the expected one, ignoring case. An assert backed by
 * an action polls that action through AssertUtil; otherwise the global variable's value is
 * compared once. Failure messages name the action or the variable and show both values.
 */
using System;

namespace atftestservice
{
    public class NotEqualsAssertExecutor : AssertExecutor
    {
        private AtfAssert assert;
        public NotEqualsAssertExecutor(AtfAssert assert)
        {
            this.assert = assert;
        }

        public TestResult executeAssert()
        {
            TestResult testResult;
            // hasAction decides between polling the action and reading the variable.
            if (assert.hasAction())
            {
                testResult = handleAction();
            } else
            {
                testResult = handleVar();
            }
            return testResult;
        }

        private TestResult handleAction()
        {
            if (AssertUtil.handleAction(checkIfNotEquals, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Return value of action '" + assert.actualAction.getName() +  "' should not be " + assert.getExpectedValue() + " but was " + assert.actualAction.returnValue);
            }
        }

        private TestResult handleVar()
        {
            if(AssertUtil.handleVar(checkIfNotEquals, ref assert))
            {
                return new TestResult();
            } 
            else
            {
                return new TestResult(true, "Variable with name '" + assert.getActualGlobalVarName() + "' should not be "  + assert.getExpectedValue() + " but was " + assert.getActualValue());
            }
        }

        /// <summary>
        /// The comparison is ordinal and ignores case: "ON" against "on" counts as equal, so the
        /// assert fails. Two nulls are also equal.
        /// </summary>
        private bool checkIfNotEquals(string actual, string expected)
        {
            return !String.Equals(expected, actual, StringComparison.OrdinalIgnoreCase);
        }
    }
}
