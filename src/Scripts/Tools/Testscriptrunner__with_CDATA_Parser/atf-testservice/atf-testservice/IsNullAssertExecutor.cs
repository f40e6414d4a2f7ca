/*
 * Passes an assertion when the actual value, taken from an action's return or from a variable, is
 * null or empty. executeAssert chooses the action or variable path by hasAction. Each path passes
 * checkIfNull to AssertUtil and turns its boolean into a passing TestResult or a failed one naming
 * the action or variable.
 */
using System;

namespace atftestservice
{
    class IsNullAssertExecutor : AssertExecutor
    {
        AtfAssert assert;

        public IsNullAssertExecutor(AtfAssert assert)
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
            if (AssertUtil.handleAction(checkIfNull, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Return value of action '" + assert.actualAction.getName() + "' should be NULL but was not NULL.");
            }
        }

        private TestResult handleVar()
        {
            if (AssertUtil.handleVar(checkIfNull, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Variable with name '" + assert.getActualGlobalVarName() + "' should be NULL but was not NULL");
            }
        }

        private Boolean checkIfNull(String actual, String expected)
        {
            // The expected value is ignored, and an empty string counts as null.
            return String.IsNullOrEmpty(actual);
        }
    }
}
