using System;

namespace atftestservice
{
    public static class ActionUtil
    {
        public static ActionType getActionType(String typeName)
        {
            return (ActionType)Enum.Parse(typeof(ActionType), typeName);
        }
    }
}
