/*
 * Holds one test step: the device and node it targets, the action to run, the result to assert and
 * the other cases it depends on, with slots for its executors, completion flag, error message and
 * TestResult.
 */
using System;
using System.Collections.Generic;

namespace atftestservice
{
    public class TestCase
    {
        public TestCase()
        {
            dependencies = new List<TestCase>();
            testResult = null;
        }
        public String name { get; set; }
        public List<TestCase> dependencies { get; set; }
        public Device device { get; set; }
        public Node node { get; set; }
        public AtfAction action { get; set; }
        public AtfResult result { get; set; }
        public Boolean completed { get; set; }
        public TestResult testResult { get; set; }
        public String errorMessage { get; set; }
        public ActionExecutor actionExecutor { get; set; }
        public AssertExecutor assertExecutor { get; set; }
    }
}
