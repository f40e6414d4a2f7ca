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
            path = path.Trim('/');
            return path.Split('/');
        }

        public static String getChildnameFromElement(ElementDTO element, String childName)
        {
            
            String actionName = null;
            List<ElementDTO> elementChilren = element.Children;
            foreach (ElementDTO tmp in elementChilren)
            {
                String temp = tmp.Identifier.ToLower();
                if (temp.Equals(childName.ToLower()))
                {
                    return temp;
                }
                if (temp.Contains(childName.ToLower()) && ((temp.Length - childName.Length) < 2))
                {
                    actionName = temp;
                }
            }
            return actionName;
        }

        public static String getValueOfGlobalVar(String globalVarName, List<GlobalVar> globalVars)
        {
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
