/*
 * Classes that XmlSerializer fills from a campaign file: a testcampaign root with a name, devices
 * given by name, ip and port, variables and test cases. Each test case names its device and node
 * and holds an action, an expected result and dependencies.
 */
using System.Xml.Serialization;

namespace atfdata
{
    [XmlRoot("testcampaign")]
    public class XmlTestCampaign
    {
        public string name;
        /// <summary>
        /// XmlElement on an array makes each entry a repeated element directly under the parent,
        /// with no wrapping list element; the same holds for variable, testcase and dependency.
        /// </summary>
        [XmlElement("device")]
        public XmlTestCampaignDevice[] device;
        [XmlElement("variable")]
        public string[] variable;
        [XmlElement("testcase")]
        public XmlTestCampaignTestcase[] testcase;
    }

    public class XmlTestCampaignDevice
    {
        public string name;
        public string ip;
        /// <summary>
        /// Parsed as an integer, so non-numeric content makes deserialization throw.
        /// </summary>
        public int port;
    }

    public class XmlTestCampaignTestcase
    {
        public string name;
        public string device;
        public string node;
        public XmlTestCampaignTestcaseAction action;
        public XmlTestCampaignTestcaseResult result;
        [XmlElement("dependency")]
        public string[] dependency;
    }

    public class XmlTestCampaignTestcaseAction
    {
        public string type;
        public string name;
        public string value;
        public string assignTo;
    }

    public class XmlTestCampaignTestcaseResult
    {
        public string node;
        public XmlTestCampaignTestcaseResultAssert assert;
    }

    public class XmlTestCampaignTestcaseResultAssert
    {
        public string type;
        public XmlTestCampaignTestcaseResultAssertActual actual;
        public string expected;
    }

    public class XmlTestCampaignTestcaseResultAssertActual
    {
        /// <summary>
        /// Choice field: an action element becomes an XmlTestCampaignTestcaseAction and a variable
        /// element becomes a string, so callers test the runtime type to tell which one was given.
        /// </summary>
        [XmlElement("action", typeof(XmlTestCampaignTestcaseAction))]
        [XmlElement("variable", typeof(string))]
        public object Item;
    }
}
