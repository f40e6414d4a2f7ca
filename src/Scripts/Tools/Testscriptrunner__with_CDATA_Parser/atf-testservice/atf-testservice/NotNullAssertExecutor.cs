/*
 * Passes an assertion when the actual value, taken from an action's return or from a variable, is
 * neither null nor empty. executeAssert chooses the action or variable path by hasAction. Each
 * path passes checkIfNotNull to AssertUtil and turns its boolean into a passing TestResult or a
 * failed one naming the action or variable.
 */
using System;

namespace atftestservice
{
    public class NotNullAssertExecutor : AssertExecutor
    {
        AtfAssert assert;

        public NotNullAssertExecutor(AtfAssert assert)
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
            if (AssertUtil.handleAction(checkIfNotNull, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Return value of action '" + assert.actualAction.getName() + "' should not be NULL but was NULL.");
            }
        }

        private TestResult handleVar()
        {
            if (AssertUtil.handleVar(checkIfNotNull, ref assert))
            {
                return new TestResult();
            }
            else
            {
                return new TestResult(true, "Variable with name '" + assert.getActualGlobalVarName() + "' should not be NULL but was NULL");
            }
        }

        private Boolean checkIfNotNull(String actual, String expected)
        {
            // The expected value is ignored; an empty string counts as null, so it fails this
            // check.
            return !String.IsNullOrEmpty(actual);
        }
    }
}
