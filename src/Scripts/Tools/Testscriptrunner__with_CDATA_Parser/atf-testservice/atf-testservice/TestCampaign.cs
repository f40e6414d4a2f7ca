/*
 * Top-level container for a run: a name plus the global variables, test cases and devices, each
 * list created empty in the constructor so callers can add to them without null checks.
 */
using System;
using System.Collections.Generic;

namespace atftestservice
{
    public class TestCampaign
    {
        public TestCampaign()
        {
            testCases = new List<TestCase>();
            globalVars = new List<GlobalVar>();
            devices = new List<Device>();
        }
        public String name { get; set; }
        public List<GlobalVar> globalVars { get; set; }
        public List<TestCase> testCases { get; set; }
        public List<Device> devices { get; set; }
    }
}
