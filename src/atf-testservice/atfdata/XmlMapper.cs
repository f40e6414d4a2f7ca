/*
 * Turns the text of a test campaign into an XmlTestCampaign, using one XmlSerializer built per
 * mapper instance. After deserializing, it replaces missing device, variable and testcase arrays
 * with empty ones. A campaign without such elements can then be iterated without null checks.
 */
using System.IO;
using System.Xml.Serialization;

namespace atfdata
{
    public class XmlMapper
    {
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(XmlTestCampaign));

        public XmlTestCampaign deserializeTestCampaign(string xmlContent)
        {
            using (StringReader reader = new StringReader(xmlContent))
            {
                // XmlSerializer throws InvalidOperationException when the text is not well-formed
                // XML or does not fit the type.
                XmlTestCampaign campaign = (XmlTestCampaign)serializer.Deserialize(reader);
                campaign.device = campaign.device ?? new XmlTestCampaignDevice[0];
                campaign.variable = campaign.variable ?? new string[0];
                campaign.testcase = campaign.testcase ?? new XmlTestCampaignTestcase[0];
                return campaign;
            }
        }
    }
}
