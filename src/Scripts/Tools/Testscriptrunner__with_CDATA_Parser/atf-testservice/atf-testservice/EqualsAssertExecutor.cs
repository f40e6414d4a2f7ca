/*
 * Checks that an assertion's actual value equals its expected value, ignoring case. executeAssert
 * takes the action path when the assertion has an executor, otherwise the variable path. Both
 * paths hand checkIfEquals to AssertUtil, whose boolean decides between a passing TestResult and a
 * failed one whose message shows both values.
 */
using System;

namespace atftestservice
{
    public class EqualsAssertExecutor : AssertExecutor
    {
        AtfAssert assert;

        public EqualsAssertExecutor(AtfAssert assert)
        {
            this.assert = assert;
        }

        public TestResult executeAssert()
        {
            if (assert.hasAction())
            {
                return handleAction();
            }
            else
            {
                return handleVar();
            }
        }

        private TestResult handleAction()
        {
            if (AssertUtil.handleAction(checkIfEquals, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Return value of action '" + assert.actualAction.getName() + "' should be " + assert.getExpectedValue() + " but was " + assert.actualAction.returnValue);
            }
        }

        private TestResult handleVar()
        {
            if (AssertUtil.handleVar(checkIfEquals, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Variable with name '" + assert.getActualGlobalVarName() + "' should be " + assert.getExpectedValue() + " but was " + assert.getActualValue());
            }
        }
        
        private Boolean checkIfEquals(String actual, String expected)
        {
            // Ordinal and case-insensitive: "ON" equals "on", and two nulls also count as equal.
            return String.Equals(expected, actual, StringComparison.OrdinalIgnoreCase);
        }

    }
}
