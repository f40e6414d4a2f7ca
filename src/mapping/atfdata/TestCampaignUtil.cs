/*
 * Name lookups and global-variable reference matching shared by the mappers. The lookups scan
 * linearly, compare names with case-sensitive string equality and return the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace atftestservice
{
    public static class TestCampaignUtil
    {
        /// <summary>
        /// The prefix that marks a global variable reference inside XML strings.
        /// </summary>
        public static string GLOBAL_VAR_TAG = "$";

        public static string getGlobalVarTag()
        {
            return GLOBAL_VAR_TAG;
        }

        public static Device getDeviceByName(List<Device> devices, string deviceName)
        {
            foreach(Device device in devices)
            {
                if(device.name.Equals(deviceName))
                {
                    return device;
                }
            }
            return null;
        }
        public static GlobalVar getGlobalVarByName(List<GlobalVar> globalVars, string globalVarName)
        {
            foreach (GlobalVar globalVar in globalVars)
            {
                if (globalVar.name.Equals(globalVarName))
                {
                    return globalVar;
                }
            }
            return null;
        }

        public static TestCase getTestCaseByName(List<TestCase> testCases, string testCaseName)
        {
            foreach(var testCase in testCases)
            {
                if(testCase.name.Equals(testCaseName))
                {
                    return testCase;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the variable whose tag-prefixed name occurs anywhere in the string, preferring the
        /// longest name. For example, with variables a and ab, "$ab" matches both and ab wins. When
        /// lengths are equal, the first match in the list is kept. Returns null when nothing
        /// matches.
        /// </summary>
        public static GlobalVar searchStringForGlobalVar(List<GlobalVar> globalVars, string nameString)
        {
            GlobalVar found = null;
            foreach (GlobalVar globalVar in globalVars)
            {
                if (nameString.Contains(TestCampaignUtil.getGlobalVarTag() + globalVar.name) && (found == null || globalVar.name.Length > found.name.Length))
                {
                    found = globalVar;
                }

            }
            return found;
        }
    }
}
