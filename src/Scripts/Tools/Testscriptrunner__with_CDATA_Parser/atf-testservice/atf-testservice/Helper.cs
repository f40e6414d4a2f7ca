/*
 * Static helpers for splitting node paths, matching child names and looking up global variables,
 * used by DeviceHandler while walking the device tree.
 */
using atfemberlib;
using log4net;
using System;
using System.Collections.Generic;

namespace atftestservice
{
    public class Helper
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Helper));
        
        public static String[] splitPathIntoNodes(String path)
        {
            // All leading and trailing slashes are removed first, so "/a/b/" gives ["a", "b"].
            path = path.Trim('/');
            return path.Split('/');
        }

        public static String getChildnameFromElement(ElementDTO element, String childName)
        {
            
            String matchingChildName = null;
            List<ElementDTO> elementChildren = element.Children;
            foreach (ElementDTO child in elementChildren)
            {
                String identifier = child.Identifier.ToLower();
                if (identifier.Equals(childName.ToLower()))
                {
                    // An exact case-insensitive match returns at once, as the lowercased
                    // identifier.
                    return identifier;
                }
                // Otherwise a child containing the name and at most one character longer is kept,
                // the last such child winning: "gain" matches "gain1" but not "gain12".
                if (identifier.Contains(childName.ToLower()) && ((identifier.Length - childName.Length) < 2))
                {
                    matchingChildName = identifier;
                }
            }
            return matchingChildName;
        }

        public static String getValueOfGlobalVar(String globalVarName, List<GlobalVar> globalVars)
        {
            // Leading $ signs are dropped and names compare case-insensitively; the first match
            // wins, and a miss logs a warning and returns null.
            String vName = globalVarName.TrimStart('$').ToLower();
            foreach (GlobalVar gv in globalVars)
            {
                if (gv.name.ToLower().Equals(vName))
                {
                    return gv.value;
                }
            }
            logger.Warn("Global Variable with name '" + vName + "' does not exist.");
            return null;
        }
    }
}
