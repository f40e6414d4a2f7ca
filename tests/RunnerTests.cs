/*
 * Drives ATFRunner from end to end: each test writes campaign XML files to a new temporary folder,
 * starts the runner on it and records what its three events report. One device process from the
 * class fixture serves every test in this class, so values that a test writes to the device are
 * still there for later tests. Small string builders assemble the campaign, test case, action and
 * assert XML, and outcome turns a recorded test result into passed or its error message.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace atftestservice.Tests
{
    // Each test runs a folder of campaigns through ATFRunner, as the program does, against the device stand-in.
    public class RunnerTests : IClassFixture<DeviceFixture>
    {
        private readonly DeviceFixture device;
        /// <summary>
        /// Filled by the runner's events during run; xUnit builds a new instance for each test, so
        /// these lists start empty every time.
        /// </summary>
        private readonly List<string> notifications = new List<string>();
        private readonly List<string> progress = new List<string>();
        private readonly List<TestCampaign> results = new List<TestCampaign>();

        public RunnerTests(DeviceFixture device)
        {
            this.device = device;
        }

        [Fact]
        public void aFolderWithoutXmlRunsNothing()
        {
            // With no arguments, run creates an empty folder, so the runner finds no xml file and
            // sends exactly one notification.
            run();
            Assert.StartsWith("The following path does not contain any xml files. No tests executed.", notifications.Single());
        }

        [Fact]
        public void aCampaignThatDoesNotMapIsReportedAndTheOthersRun()
        {
            // setAtribute is not a known action type, so this campaign fails mapping.
            string unknownType = testCase("typo", "Device/audio", action("setAtribute", "gain", "<value>1</value>"), assert("pass", action("getNodeName", "audio")));
            // Replacing the device reference with desk points the test case at a device that the
            // campaign does not define.
            string unknownDevice = testCase("desk", "Device", "", assert("pass", action("getNodeName", "audio"))).Replace("<device>dev</device>", "<device>desk</device>");
            // Each campaign goes to its own file; the two that fail mapping are reported as
            // notifications, yet the third still runs and the build result stays True.
            run(campaign(unknownType), campaign(unknownDevice), campaign(testCase("ok", "Device", "", assert("pass", action("getNodeName", "audio")))));
            Assert.Contains("The action of the test case typohas defined an illegal action type.", notifications);
            Assert.Contains("The test case desk has a device which does not exis. Please check the device name.", notifications);
            Assert.Equal("passed", outcome("ok"));
            Assert.Contains("ATFrameworkBuildResult:True", notifications);
        }

        [Fact]
        public void aCampaignWhoseDeviceDoesNotAnswerIsSkipped()
        {
            // A port that was free a moment ago, so nothing should answer there; the campaign is
            // skipped with no test cases and the build result is False.
            int port = DeviceFixture.freePort();
            run(campaign(testCase("t", "Device", "", assert("pass", action("getNodeName", "audio"))), port));
            Assert.Contains("Following device does not exist in the current network: Name: dev, IP-Address: 127.0.0.1, Port: " + port, notifications);
            Assert.Empty(results.Single().testCases);
            Assert.Contains("ATFrameworkBuildResult:False", notifications);
        }

        [Fact]
        public void actionsReadAndChangeTheDevice()
        {
            // Variables are declared before use in assignTo. set writes through the loose name
            // gai, get depends on set and reads gain into $gain, call invokes count twice and
            // expects different answers, and path stores the node name in $node and uses it in its
            // result node.
            run(campaign("<variable>gain</variable><variable>first</variable><variable>node</variable>"
                + testCase("set", "Device/audio", action("setAttribute", "gai", "<value>9</value>"), assert("equals", action("getAttribute", "gain"), "9"))
                + testCase("get", "Device/audio", action("getAttribute", "gain", "<assignTo>$gain</assignTo>"), assert("equals", "<variable>$gain</variable>", "9"), "<dependency>set</dependency>")
                + testCase("call", "Device", action("emberFunction", "count", "<assignTo>$first</assignTo>"), assert("notequals", action("emberFunction", "count"), "$first"))
                + testCase("node name", "Device", "", assert("equals", action("getNodeName", "audio"), "audio"))
                + testCase("rename", "Device/audio", action("setAttribute", "name", "<value>audio</value>"), assert("equals", action("getAttribute", "name"), "audio"))
                + testCase("path", "Device/audio", action("getAttribute", "name", "<assignTo>$node</assignTo>"), assert("equals", action("getAttribute", "gain"), "9"), "<dependency>rename</dependency><dependency>set</dependency>")
                    .Replace("<result><node>Device/audio", "<result><node>Device/$node")));
            Assert.All(results.Single().testCases, testCase => Assert.Equal("passed", outcome(testCase.name)));
            TestCase call = results.Single().testCases.Single(testCase => testCase.name == "call");
            // The two calls of count differ by one: the call in the assert returns one more than
            // the call in the action.
            Assert.Equal(int.Parse(call.action.returnValue) + 1, int.Parse(call.result.Assert.actualAction.returnValue));
            Assert.Contains("ATFrameworkBuildResult:True", notifications);
        }

        [Fact]
        public void assertsJudgeVariablesAndActions()
        {
            // Declares gain, empty and gain2, but only read assigns a value, to gain, so empty and
            // gain2 stay null; set writes 4 first.
            run(campaign("<variable>gain</variable><variable>empty</variable><variable>gain2</variable>"
                + testCase("set", "Device/audio", action("setAttribute", "gain", "<value>4</value>"), assert("notnull", action("getAttribute", "gain")))
                + testCase("read", "Device/audio", action("getAttribute", "gain", "<assignTo>$gain</assignTo>"), assert("notequals", "<variable>$gain</variable>", "5"))
                + testCase("equals", "Device", "", assert("equals", "<variable>$gain</variable>", "5"))
                + testCase("isnull", "Device", "", assert("isnull", "<variable>$empty</variable>"))
                + testCase("isnull set", "Device", "", assert("isnull", "<variable>$gain</variable>"))
                + testCase("longer name", "Device", "", assert("isnull", "<variable>$gain2</variable>"))
                + testCase("notnull", "Device", "", assert("notnull", "<variable>$empty</variable>"))
                + testCase("missing parameter", "Device/audio", "", assert("equals", action("getAttribute", "volume"), "4"))
                + testCase("pass", "Device", "", assert("pass", "<variable>$empty</variable>"))
                + testCase("fail", "Device", "", assert("fail", "<variable>$empty</variable>"))));
            Assert.Equal("passed", outcome("set"));
            Assert.Equal("passed", outcome("read"));
            // equals compares $gain, which holds 4 after set, with 5 and reports the difference as
            // text.
            Assert.Equal("Variable with name 'gain' should be 5 but was 4", outcome("equals"));
            Assert.Equal("passed", outcome("isnull"));
            Assert.Equal("Variable with name 'gain' should be NULL but was not NULL", outcome("isnull set"));
            // gain2 stays null and is not mixed up with gain, although gain is a prefix of its
            // name.
            Assert.Equal("passed", outcome("longer name"));
            Assert.Equal("Variable with name 'empty' should not be NULL but was NULL", outcome("notnull"));
            // A parameter missing on the device fails the test case with a message instead of
            // stopping the run.
            Assert.Equal("Parameter 'volume' not found.", outcome("missing parameter"));
            Assert.Equal("passed", outcome("pass"));
            Assert.Equal("Failed due to Assert fail", outcome("fail"));
        }

        [Fact]
        public void dependenciesProgressAndBuildResult()
        {
            // dependent relies on fails, which always fails; missing uses a node the device does
            // not have; cycle a and cycle b depend on each other.
            run(campaign(testCase("dependent", "Device", "", assert("pass", action("getNodeName", "audio")), "<dependency>fails</dependency>")
                + testCase("fails", "Device", "", assert("fail", action("getNodeName", "audio")))
                + testCase("missing", "Device/video", action("getAttribute", "gain"), assert("pass", action("getNodeName", "audio")))
                + testCase("cycle a", "Device", "", assert("pass", action("getNodeName", "audio")), "<dependency>cycle b</dependency>")
                + testCase("cycle b", "Device", "", assert("pass", action("getNodeName", "audio")), "<dependency>cycle a</dependency>")));
            Assert.Equal("Dependend test case did not pass", outcome("dependent"));
            Assert.Equal("Node 'video' not found.", outcome("missing"));
            // A dependency cycle is not refused by mapping; cycle a is run and reports its
            // dependency as not passed.
            Assert.Equal("Dependend test case did not pass", outcome("cycle a"));
            // One progress update per test case, counted in order, whatever its outcome.
            Assert.Equal(new[] { "1/5", "2/5", "3/5", "4/5", "5/5" }, progress);
            Assert.Equal("1 TestCampaigns and 5 TestCases to run.\n", notifications.First());
            // Empty notifications may come at the end, so the last non-empty one is taken; it is
            // False because some test cases failed.
            Assert.Equal("ATFrameworkBuildResult:False", notifications.Last(notification => notification != ""));
        }

        /// <summary>
        /// Writes each campaign as i.xml, subscribes to the three events and starts the runner; the
        /// assertions and the deletion of the folder rely on all campaigns having finished when
        /// startTests returns.
        /// </summary>
        private void run(params string[] campaigns)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            for (int i = 0; i < campaigns.Length; i++)
            {
                File.WriteAllText(Path.Combine(folder, i + ".xml"), campaigns[i]);
            }
            ITestService runner = new ATFRunner();
            runner.TestNotification += (sender, notification) => notifications.Add(notification);
            runner.TestProgressUpdate += (sender, update) => progress.Add(update.TestsDone + "/" + update.TotalNumberOfTests);
            runner.TestResultNotification += (sender, campaign) => results.Add(campaign);
            runner.startTests(folder);
            Directory.Delete(folder, true);
        }

        private string outcome(string testCaseName)
        {
            // Single throws if a name occurs twice or not at all, so test case names must be
            // unique across all recorded campaigns.
            TestResult result = results.SelectMany(campaign => campaign.testCases).Single(testCase => testCase.name == testCaseName).testResult;
            return result.failed ? result.errorMessage : "passed";
        }

        private string campaign(string body, int port = 0)
        {
            // A port of 0 selects the fixture's port; any other value is written as it is.
            return "<testcampaign><name>c</name><device><name>dev</name><ip>127.0.0.1</ip><port>" + (port == 0 ? device.port : port) + "</port></device>" + body + "</testcampaign>";
        }

        private static string testCase(string name, string node, string action, string assert, string dependencies = "")
        {
            // The same node path goes into the test case node and the result node; a test that
            // needs them to differ edits the string afterwards, as the path case does with
            // Replace.
            return "<testcase><name>" + name + "</name><device>dev</device><node>" + node + "</node>" + action
                + "<result><node>" + node + "</node><assert>" + assert + "</assert></result>" + dependencies + "</testcase>";
        }

        private static string action(string type, string name, string more = "")
        {
            // more holds extra child elements such as value or assignTo.
            return "<action><type>" + type + "</type><name>" + name + "</name>" + more + "</action>";
        }

        private static string assert(string type, string actual, string expected = "")
        {
            // actual is raw XML, either an action or a variable element, while expected is plain
            // text.
            return "<type>" + type + "</type><actual>" + actual + "</actual><expected>" + expected + "</expected>";
        }
    }
}
