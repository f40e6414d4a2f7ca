/*
 * Runs test campaigns read from the XML files in a folder and reports on them through three
 * events. startTests turns each file into a TestCampaign using FileHandler, XmlMapper and
 * LogicalMapper, drops the files that fail to map, then runs each campaign in turn. A campaign
 * runs only if all of its devices answer. Its test cases then run in dependency order: each one
 * connects to its device, walks to a node, optionally runs an action and then runs an assert. Two
 * counters are shared across the whole run, and results go out per campaign, followed by one
 * overall pass or fail line.
 */
using System;
using System.Collections.Generic;

namespace atftestservice
{
    public class ATFRunner : ITestService
    {
        private atfdata.FileHandler fh;
        private atfdata.XmlMapper mapper;
        private LogicalMapper lm;
        /// <summary>
        /// Sum of the test cases across all mapped campaigns. It is set at the start of startTests
        /// and is the denominator of every progress update.
        /// </summary>
        private int totalNumberOfTestCases;
        /// <summary>
        /// Running count of test cases that have been given a result. It starts at zero in the
        /// constructor and is only ever incremented, once per case, in runAccordingDependencies.
        /// </summary>
        private int totalNumberOfTestCasesDone;

        public ATFRunner()
        {
            fh = new atfdata.FileHandler();
            mapper = new atfdata.XmlMapper();
            lm = new LogicalMapper();
            totalNumberOfTestCases = 0;
            totalNumberOfTestCasesDone = 0;
        }

        public event EventHandler<string> TestNotification;
        /// <summary>
        /// Raised for free-text messages: counts, mapping errors, unreachable devices, blank
        /// separator lines and the final build result line.
        /// </summary>
        protected virtual void OnTestNotification(string e)
        {
            // The event is null when it has no subscribers, so this check avoids a
            // NullReferenceException.
            if (this.TestNotification != null)
                this.TestNotification(this, e);
        }

        /// <summary>
        /// Raised once for each test case that gets a result.
        /// </summary>
        public event EventHandler<TestProgress> TestProgressUpdate;
        protected virtual void OnTestProgressUpdate(TestProgress e)
        {
            if (this.TestProgressUpdate != null)
                this.TestProgressUpdate(this, e);
        }

        /// <summary>
        /// Raised once per campaign after all runs finish, with only the cases that have a result.
        /// </summary>
        public event EventHandler<TestCampaign> TestResultNotification;
        protected virtual void OnTestResultNotification(TestCampaign e)
        {
            if (this.TestResultNotification != null)
                this.TestResultNotification(this, e);
        }

        /// <summary>
        /// Loads every XML file found under path, then maps and runs the campaigns and publishes
        /// the results. A folder with no XML files produces a single message and nothing else, not
        /// even the build result line.
        /// </summary>
        public void startTests(string path)
        {
            List<string> xmlFilePaths = fh.getXmlFileNames(path);
            if(xmlFilePaths.Count == 0)
            {
                OnTestNotification("The following path does not contain any xml files. No tests executed. Path: " + path);
                return;
            }
            List<TestCampaign> testCampaigns = new List<TestCampaign>();
            xmlFilePaths.ForEach((filePath) =>
            {
                testCampaigns.Add(mapXMLToTestCampaign(filePath));
            });
            // mapXMLToTestCampaign returns null for a file that failed logical mapping. Those
            // entries are dropped so that counting and running see only mapped campaigns.
            testCampaigns.RemoveAll((item) => item == null);

            // Counted before anything runs so that progress events can report, for example, 3 of
            // 10.
            totalNumberOfTestCases = getNumberOfTestCases(testCampaigns);
            int numberOfCampaigns = testCampaigns.Count;
            OnTestNotification( string.Format("{0} TestCampaigns and {1} TestCases to run.\n", numberOfCampaigns, totalNumberOfTestCases));

            foreach(var testCampaign in testCampaigns)
            {
                runCampaign(testCampaign);
            }

            // The overall result is false if any case failed or never got a result. This includes
            // every case of a campaign that was skipped because a device was unreachable.
            bool atfBuildTestResult = true;
            foreach (var campaign in testCampaigns)
            {
                foreach (var testCase in campaign.testCases)
                {
                    if (testCase.testResult == null || testCase.testResult.failed)
                        atfBuildTestResult = false;
                }
            }

            //removing test cases without any testResult
            testCampaigns.ForEach(campaign => { campaign.testCases.RemoveAll(testCase => testCase.testResult == null); });

            // This must follow the build-result check. After the removal above, cases that never
            // ran no longer appear in what subscribers receive.
            testCampaigns.ForEach(OnTestResultNotification);
            OnTestNotification("");
            // A fixed-format marker with True or False appended, printed between blank lines.
            OnTestNotification("ATFrameworkBuildResult:" + atfBuildTestResult);
            OnTestNotification("");

        }

        /// <summary>
        /// When any device is unreachable, the whole campaign is skipped and all of its test cases
        /// are left without results.
        /// </summary>
        private void runCampaign(TestCampaign testCampaign)
        {
            var result = checkDevices(testCampaign);
            if(result.failed)
            {
                OnTestNotification(result.errorMessage);
                return;
            }

            runAccordingDependencies(testCampaign);
        }

        /// <summary>
        /// Returns at the first unreachable device, with that device's name, address and port in
        /// errorMessage. An empty device list passes. The blank notification comes just before
        /// runCampaign sends the error message.
        /// </summary>
        private TestResult checkDevices(TestCampaign testCampaign)
        {
            var result = new TestResult();
            result.failed = false;
            bool isDeviceAvailable = true;
            foreach (var device in testCampaign.devices)
            {
                isDeviceAvailable = DeviceHandler.getInstance.checkIfDeviceAvailable(device.ipAddress, device.port);
                if(!isDeviceAvailable)
                {
                    OnTestNotification("");
                    result.errorMessage = string.Format("Following device does not exist in the current network: Name: {0}, IP-Address: {1}, Port: {2}", device.name, device.ipAddress, device.port);
                    result.failed = true;
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Makes passes over the campaign until every case has a result. Within a pass, a pending
        /// case runs if it has no dependencies or if all of them passed. It is marked failed if a
        /// dependency failed, or if the previous pass gave no case a result. Example with list
        /// order A, B, C, D, where B depends on A and C and D depend on each other: pass 1 gives A
        /// and then B a result; pass 2 changes nothing, so stalled is set; pass 3 marks C and D
        /// failed.
        /// </summary>
        private void runAccordingDependencies(TestCampaign testCampaign)
        {
            bool stalled = false;
            while (!allDone(testCampaign.testCases))
            {
                int doneBefore = totalNumberOfTestCasesDone;
                foreach(var testCase in testCampaign.testCases)
                {
                    if (testCase.testResult != null)
                        continue;
                    if(testCase.dependencies.Count == 0)
                    {
                        doRun(testCase, testCampaign.globalVars);
                    }
                    else if(allPassed(testCase.dependencies))
                    {
                        doRun(testCase, testCampaign.globalVars);
                    }
                    else if(stalled || allDone(testCase.dependencies))
                    {
                        // Reached either when every dependency is done but at least one failed,
                        // or, once a pass has stalled, for any case that is still blocked. This
                        // lets cases caught in a cycle end with a result.
                        testCase.testResult = new TestResult(true, "Dependend test case did not pass");
                    }
                    else
                    {
                        continue;
                    }
                    // Counts the case as done and raises a progress event. Cases skipped by
                    // continue are not counted.
                    updateTestCaseProgress(++totalNumberOfTestCasesDone, testCase);
                }
                // a pass that ran nothing: the rest wait on each other in a cycle
                stalled = doneBefore == totalNumberOfTestCasesDone;
            }
        }

        /// <summary>
        /// True when every case in the list has a result. Also true for an empty list.
        /// </summary>
        private bool allDone(List<TestCase> testCases)
        {
            foreach (var otherTestCase in testCases)
            {
                if (otherTestCase.testResult == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only when every case has a result that is not failed. A pending case counts as not
        /// passed.
        /// </summary>
        private bool allPassed(List<TestCase> testCases)
        {
            foreach(var testCase in testCases)
            {
                if (testCase.testResult == null)
                {
                    return false;
                }
                if(testCase.testResult.failed)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Executes one test case and stores its outcome in testCase.testResult. It connects to the
        /// device; if both an action executor and a node were mapped, it walks to the node and runs
        /// the action; then it walks to the result node and runs the assert. Any step that throws,
        /// or an action that reports failure, stops here with a failed result carrying the message,
        /// so the assert is skipped.
        /// </summary>
        private void doRun(TestCase testCase, List<GlobalVar> globalVars)
        {
            try
            {
                DeviceHandler.getInstance.connect(testCase.device.ipAddress, testCase.device.port);
            } catch(Exception e)
            {
                testCase.testResult = new TestResult(true, e.Message);
                return;
            }

            if (testCase.actionExecutor != null && testCase.node != null)
            {
                try
                {
                    // Navigation uses the campaign's global variables, which all of its test cases
                    // share.
                    DeviceHandler.getInstance.traverseDeviceTree(testCase.node.path, globalVars);
                    if (testCase.actionExecutor != null)
                    {
                        TestResult testResult = testCase.actionExecutor.executeAction();
                        if (testResult.failed)
                        {
                            testCase.testResult = testResult;
                            return;
                        }
                    }
                }
                catch(Exception e)
                {
                    testCase.testResult = new TestResult(true, e.Message);
                    return;
                }


            }

            try
            {
                // The assert reads from the result node, which can differ from the action node.
                DeviceHandler.getInstance.traverseDeviceTree(testCase.result.node.path, globalVars);
            }
            catch(Exception e)
            {
                testCase.testResult = new TestResult(true, e.Message);
                return;
            }

            try
            {
                // The assert's result becomes the case's result unchanged. A passing action leaves
                // no result of its own.
                testCase.testResult = testCase.assertExecutor.executeAssert();
            }
            catch(Exception e)
            {
                testCase.testResult = new TestResult(true, e.Message);
            }

        }

        /// <summary>
        /// Reads and deserializes one file, then maps it. Only a MappingException from the logical
        /// mapping is caught, reported and turned into null; errors from reading or deserializing
        /// are not caught here.
        /// </summary>
        private TestCampaign mapXMLToTestCampaign(string filePath)
        {
            string xmlContent = fh.readXmlDocument(filePath);
            var xmlTestCampaign = mapper.deserializeTestCampaign(xmlContent);
            TestCampaign testCampaign;
            try
            {
                testCampaign = lm.mapCampaign(xmlTestCampaign);
            } catch(atfdata.MappingException e)
            {
                OnTestNotification(e.Message);
                return null;
            }
           
            return testCampaign;
        }

        /// <summary>
        /// The total includes the cases of campaigns that are later skipped for an unreachable
        /// device, so the done count can finish below this total.
        /// </summary>
        private int getNumberOfTestCases(List<TestCampaign> testCampaigns)
        {
            int totalNumber = 0;
            foreach(var testCampaign in testCampaigns)
            {
                totalNumber += testCampaign.testCases.Count;
            }
            return totalNumber;
        }

        /// <summary>
        /// Wraps the running count and the total computed by startTests into a TestProgress event.
        /// </summary>
        private void updateTestCaseProgress (int numberOfTestCase, TestCase testCase)
        {
            OnTestProgressUpdate(new TestProgress(numberOfTestCase, totalNumberOfTestCases));
        }

        /// <summary>
        /// Progress event payload: the number of cases with a result so far, and the total across
        /// all campaigns in the run.
        /// </summary>
        public class TestProgress : EventArgs
        {
            public TestProgress(int testsDone, int totalNumberOfTests)
            {
                this.TestsDone = testsDone;
                this.TotalNumberOfTests = totalNumberOfTests;
            }

            public int TestsDone { get; set; }
            public int TotalNumberOfTests { get; set; }

        }
    }
}
