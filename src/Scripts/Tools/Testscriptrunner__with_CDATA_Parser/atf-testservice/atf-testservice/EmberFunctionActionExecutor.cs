/*
 * Runs an action as a device function call through the shared DeviceHandler, storing the response
 * as the action's return value and copying it into assignTo when one is set.
 */
using System;

namespace atftestservice
{
    public class EmberFunctionActionExecutor : ActionExecutor
    {
        AtfAction action;

        public EmberFunctionActionExecutor(AtfAction action)
        {
            this.action = action;
        }

        public TestResult executeAction()
        {
            try
            {
                action.returnValue = DeviceHandler.getInstance.callFunction(action.getName());
                if (action.assignTo != null)
                {
                    action.assignTo.value = action.returnValue;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as no connection or an unknown function, becomes a failed
                // TestResult carrying the message.
                return new TestResult(true, e.Message);
            }
            return new TestResult();
        }
    }
}
