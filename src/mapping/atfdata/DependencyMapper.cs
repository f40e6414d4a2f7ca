/*
 * Links test cases to the cases they depend on, by name. It runs after every case of the campaign
 * is mapped, so a case can depend on one listed after it. Unknown names and self-dependencies
 * throw MappingException. Cycles between different cases are not checked here; at run time they
 * end as failures once a pass makes no progress.
 */
using System;
using System.Collections.Generic;

namespace atftestservice
{
    public class DependencyMapper
    {
        public DependencyMapper()
        {

        }

        public void mapDependencies(atfdata.XmlTestCampaignTestcase[] xmlTestCases, List<TestCase> testCases)
        {
            foreach(var xmlTestCase in xmlTestCases)
            {
                if(xmlTestCase.dependency != null)
                {
                    foreach(var xmlDependency in xmlTestCase.dependency)
                    {
                        // The lookup returns the first case with that name.
                        var dependency = TestCampaignUtil.getTestCaseByName(testCases, xmlDependency);
                        if(dependency == null)
                        {
                            throw new atfdata.MappingException("Illegal dependency. A dependency needs to have the same name like a test case");
                        }
                        // The owning case is also found by name, so when names are duplicated, the
                        // first case with that name receives the dependency.
                        var testCaseOfDependency = TestCampaignUtil.getTestCaseByName(testCases, xmlTestCase.name);
                        if (testCaseOfDependency.Equals(dependency))
                        {
                            throw new atfdata.MappingException("Test case can not depend on itself, invalid dependency in test case: " + testCaseOfDependency.name);
                        }
                        testCaseOfDependency.dependencies.Add(dependency);
                    }
                }
            }
        }
    }
}
