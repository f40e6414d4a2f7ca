/*
 * Turns a type name into an ActionType, using ActionType.none whenever Enum.TryParse rejects the
 * name.
 */
using System;

namespace atftestservice
{
    public static class ActionUtil
    {
        public static ActionType getActionType(String typeName)
        {
            ActionType type;
            return Enum.TryParse(typeName, out type) ? type : ActionType.none;
        }
    }
}
