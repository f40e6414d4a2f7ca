/*
 * Describes one assertion: an AssertType, an actual side that is either an action's return value
 * or a string/global-variable pair, and an expected side built the same way. The actual and
 * expected getters resolve their pair as AtfAction does, putting the variable's current value into
 * the string each time they are called. Assert executors use hasAction to choose between checking
 * the action's result and checking the variable pair.
 */
using System;

namespace atftestservice
{
    public class AtfAssert
    {
        public AtfAssert()
        {
            actualGlobalVar = null;
            actualString = null;
            expectedGlobalVar = null;
            expectedString = null;
        }

        public AssertType type { get; set; }
        public AtfAction actualAction { get; set; }
        /// <summary>
        /// hasAction tests whether this executor is set, not whether actualAction is.
        /// </summary>
        public ActionExecutor actionExecutor { get; set; }

        private GlobalVar actualGlobalVar;
        private String actualString;
        private String expectedString;
        private GlobalVar expectedGlobalVar;

        public void setActualGlobalVar(GlobalVar globalVar)
        {
            this.actualGlobalVar = globalVar;
        }

        public void setActualString(String actualString)
        {
            this.actualString = actualString;
        }

        public void setExpectedGlobalVar(GlobalVar globalVar)
        {
            this.expectedGlobalVar = globalVar;
        }

        public void setExpectedString(String expectedString)
        {
            this.expectedString = expectedString;
        }

        public String getActualValue()
        {
            if (actualGlobalVar != null && actualString != null)
            {
                // With both set, the tag followed by the variable name in the string is replaced
                // by the variable's value; a lone part is returned as is, and neither yields null.
                return this.actualString.Replace(TestCampaignUtil.getGlobalVarTag() + this.actualGlobalVar.name, this.actualGlobalVar.value);
            }
            else if (actualString == null && actualGlobalVar != null)
            {
                return this.actualGlobalVar.value;
            }
            else if (actualString != null && actualGlobalVar == null)
            {
                return this.actualString;
            }
            return null;
        }

        public String getActualGlobalVarName()
        {
            // Reads actualGlobalVar directly, so setActualGlobalVar must have been called first.
            return this.actualGlobalVar.name;
        }

        public String getExpectedValue()
        {
            if (expectedGlobalVar != null && expectedString != null)
            {
                return this.expectedString.Replace(TestCampaignUtil.getGlobalVarTag() + this.expectedGlobalVar.name, this.expectedGlobalVar.value);
            }
            else if (expectedString == null && expectedGlobalVar != null)
            {
                return this.expectedGlobalVar.value;
            }
            else if (expectedString != null && expectedGlobalVar == null)
            {
                return this.expectedString;
            }
            return null;
        }

        public String getExpectedGlobalVarName()
        {
            // Same precondition as getActualGlobalVarName, for the expected variable.
            return this.expectedGlobalVar.name;
        }

        public Boolean hasAction()
        {
            return !(this.actionExecutor == null);
        }
    }
}
