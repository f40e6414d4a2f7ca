/*
 * Fetches a node name from the shared device handler, using the action's name, and stores it in
 * the action's returnValue, where asserts read it. Any exception becomes a failed result carrying
 * its message; otherwise a default TestResult is returned.
 */
using System;

namespace atftestservice
{
    public class GetNodeNameActionExecutor : ActionExecutor
    {
        private readonly AtfAction action;

        public GetNodeNameActionExecutor(AtfAction action)
        {
            this.action = action;
        }

        public TestResult executeAction()
        {

            try
            {
                action.returnValue = DeviceHandler.getInstance.getNodeName(action.getName());
            } catch(Exception e)
            {
                return new TestResult(true, e.Message);
            }
            return new TestResult();
        }
    }
}
