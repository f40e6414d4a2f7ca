/*
 * Checks the validation in LogicalMapper.mapCampaign, where each malformed campaign must throw
 * MappingException with an exact message, and checks how Helper looks up child names and global
 * variables without regard to case.
 */
using atfemberlib;
using System.Collections.Generic;
using Xunit;

namespace atftestservice.Tests
{
    public class MappingTests
    {
        /// <summary>
        /// The smallest valid device and test case; each inline row below either leaves one of them
        /// out or adds a single defect to them.
        /// </summary>
        private const string Device = "<device><name>dev</name><ip>127.0.0.1</ip><port>9000</port></device>";
        private const string Result = "<result><node>Device</node><assert><type>pass</type><actual><action><type>getNodeName</type><name>audio</name></action></actual><expected></expected></assert></result>";
        private const string TestCase = "<testcase><name>t</name><device>dev</device>" + Result + "</testcase>";

        /// <summary>
        /// Each row body is wrapped in a campaign named c, and the message is compared as exact
        /// text, so any change of wording in the mapper breaks the matching row.
        /// </summary>
        [Theory]
        [InlineData(TestCase, "No device defined, at least one device needs to be defined.")]
        [InlineData(Device, "No test case defined, test campaign needs at least one test case.")]
        [InlineData("<device><name>dev</name><ip>300.0.0.1</ip><port>9000</port></device>" + TestCase, "Illegal ip address for device dev")]
        [InlineData(Device + "<testcase><name>t</name><device>dev</device><action><type>getAttribute</type><name>gain</name></action>" + Result + "</testcase>",
            "The test case t has no node defined. A node needs to be defined, if an action is defined.")]
        [InlineData(Device + "<testcase><name>t</name><device>dev</device><node>Device</node><action><type>getAttribute</type><name>gain</name><assignTo>$v</assignTo></action>" + Result + "</testcase>",
            "The global variable defined in the assign to element is not valid for the test case: t.")]
        [InlineData(Device + "<testcase><name>t</name><device>dev</device><result><node>Device</node><assert><type>same</type><actual><variable>$v</variable></actual><expected></expected></assert></result></testcase>",
            "Assert type for assert of test case t is not valid.")]
        [InlineData(Device + "<testcase><name>t</name><device>dev</device><result><node>Device</node><assert><type>isnull</type><actual><variable>$v</variable></actual><expected></expected></assert></result></testcase>",
            "Actual element of assert of test case t is invalid")]
        [InlineData(Device + "<testcase><name>t</name><device>dev</device>" + Result + "<dependency>u</dependency></testcase>",
            "Illegal dependency. A dependency needs to have the same name like a test case")]
        [InlineData(Device + "<testcase><name>t</name><device>dev</device>" + Result + "<dependency>t</dependency></testcase>",
            "Test case can not depend on itself, invalid dependency in test case: t")]
        public void anInvalidCampaignGivesTheMappersMessage(string body, string message)
        {
            // XML parsing must succeed here; only the logical mapping step is expected to throw.
            atfdata.XmlTestCampaign xml = new atfdata.XmlMapper().deserializeTestCampaign("<testcampaign><name>c</name>" + body + "</testcampaign>");
            atfdata.MappingException e = Assert.Throws<atfdata.MappingException>(() => new LogicalMapper().mapCampaign(xml));
            Assert.Equal(message, e.Message);
        }

        [Fact]
        public void childNamesMatchLooselyAndWithoutCase()
        {
            ElementDTO node = new ElementDTO();
            node.Children.Add(new ElementDTO { Identifier = "Gain1" });
            node.Children.Add(new ElementDTO { Identifier = "name" });
            // The match ignores case and the name comes back in lower case: GAIN finds the child
            // Gain1 and returns gain1.
            Assert.Equal("gain1", Helper.getChildnameFromElement(node, "GAIN"));
            // The expected values fix the rule: gai finds nothing, although both children begin
            // with it, and level matches no child.
            Assert.Null(Helper.getChildnameFromElement(node, "gai"));
            Assert.Null(Helper.getChildnameFromElement(node, "level"));
            node.Children.Insert(0, new ElementDTO { Identifier = "Gain" });
            // With Gain placed before Gain1, the same query returns gain instead of gain1.
            Assert.Equal("gain", Helper.getChildnameFromElement(node, "GAIN"));
        }

        [Fact]
        public void aVariableIsFoundByItsNameWithoutCase()
        {
            List<GlobalVar> vars = new List<GlobalVar> { new GlobalVar { name = "Node", value = "audio" } };
            // The query carries the $ prefix while the stored variable does not, and Node still
            // matches $node.
            Assert.Equal("audio", Helper.getValueOfGlobalVar("$node", vars));
            // An unknown name gives null rather than an exception.
            Assert.Null(Helper.getValueOfGlobalVar("$other", vars));
        }
    }
}
