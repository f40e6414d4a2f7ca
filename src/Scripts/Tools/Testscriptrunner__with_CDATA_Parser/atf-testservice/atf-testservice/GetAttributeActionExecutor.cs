/*
 * Reads a parameter of the device's current node through DeviceHandler, keeping the value as the
 * action's return value and in assignTo when given. Exceptions, such as a missing parameter or no
 * connection, become a failed TestResult with their message.
 */
using System;

namespace atftestservice
{
    public class GetAttributeActionExecutor : ActionExecutor
    {
        private readonly AtfAction action;

        public GetAttributeActionExecutor(AtfAction action)
        {
            this.action = action;
        }

        public TestResult executeAction()
        {
            try
            {
                action.returnValue = DeviceHandler.getInstance.getParameterValue(action.getName());
                if (action.assignTo != null)
                {
                    action.assignTo.value = action.returnValue;
                }

            }
            catch (Exception e)
            {
                return new TestResult(true, e.Message);
            }
            return new TestResult();
        }
    }
}
