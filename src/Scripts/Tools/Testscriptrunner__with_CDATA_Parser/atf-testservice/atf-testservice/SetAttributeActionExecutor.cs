/*
 * Writes the action's resolved value to the named parameter of the device's current node through
 * DeviceHandler. A failed TestResult comes only from an exception, such as a missing parameter or
 * no connection.
 */
using System;

namespace atftestservice
{
    public class SetAttributeActionExecutor : ActionExecutor
    {
        private readonly AtfAction action;

        public SetAttributeActionExecutor(AtfAction action)
        {
            this.action = action;
        }

        public TestResult executeAction()
        {
            try
            {
                DeviceHandler.getInstance.setParameterValue(action.getName(), action.getValue());
            }
            catch (Exception e)
            {
                return new TestResult(true, e.Message);
            }
            return new TestResult();
        }
    }
}
