/*
 * Holds one test action: its ActionType, a name and a value that can each come from a literal
 * string, a global variable, or a string with that variable embedded, plus a slot for the action's
 * return value. Executors read the resolved name and value through getName and getValue when they
 * run. A GlobalVar whose value changes after setup is therefore seen with its current value.
 */
using System;

namespace atftestservice
{
    public class AtfAction
    {
        public AtfAction()
        {
            type = ActionType.none;
            nameAsString = null;
            nameAsGlobalVar = null;
            valueAsString = null;
            valueAsGlobalVar = null;
        }

        public ActionType type { get; set; }

        /// <summary>
        /// This variable can be used to assign another variable the return value of the action.
        /// </summary>
        public GlobalVar assignTo { get; set; }

        /// <summary>
        /// Name and value each have a string part and a variable part; either, both or neither may
        /// be set, and the getters combine them.
        /// </summary>
        private String nameAsString;
        private GlobalVar nameAsGlobalVar;

        private String valueAsString;
        private GlobalVar valueAsGlobalVar;

        /// <summary>
        /// return value of action. Only gets filled, if action has return type (e.g. getParameterValue())
        /// </summary>
        public string returnValue { get; set; }

        // ******* NAME *******
        public void setNameAsString(String name)
        {
            this.nameAsString = name;
        }

        public void setNameAsGlobalVar(GlobalVar globalVar)
        {
            this.nameAsGlobalVar = globalVar;
        }

        public String getName()
        {
            if (nameAsString != null && nameAsGlobalVar != null)
            {
                // With both parts set, the tag followed by the variable's name is replaced inside
                // the string by the variable's value; writing the tag as T, the string "gain/Tch"
                // with variable ch = "3" gives "gain/3".
                return this.nameAsString.Replace(TestCampaignUtil.getGlobalVarTag() + this.nameAsGlobalVar.name, this.nameAsGlobalVar.value);
            }
            else if (nameAsString == null && nameAsGlobalVar != null)
            {
                return this.nameAsGlobalVar.value;
            }
            else if (nameAsString != null && nameAsGlobalVar == null)
            {
                return this.nameAsString;
            }
            // Neither part set yields null.
            return null;
        }

        // ******* VALUE *******
        public void setValueAsString(String value)
        {
            this.valueAsString = value;
        }

        public void setValueAsGlobalVar(GlobalVar globalVar)
        {
            this.valueAsGlobalVar = globalVar;
        }

        public String getValue()
        {
            if (valueAsString != null && valueAsGlobalVar != null)
            {
                // Resolved by the same four cases as getName.
                return this.valueAsString.Replace(TestCampaignUtil.getGlobalVarTag() + this.valueAsGlobalVar.name, this.valueAsGlobalVar.value);
            }
            else if (valueAsString == null && valueAsGlobalVar != null)
            {
                return this.valueAsGlobalVar.value;
            }
            else if (valueAsString != null && valueAsGlobalVar == null)
            {
                return this.valueAsString;
            }
            return null;
        }
    }
}
