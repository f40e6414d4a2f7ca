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
                action.assignTo.value = DeviceHandler.getInstance.callFunction(action.getName());
                action.returnValue = action.assignTo.value;
            }
            catch (Exception e)
            {
                return new TestResult(true, e.Message);
            }
            return new TestResult();
        }
    }
}
