/*
 * Maps a test case's XML result: the node the assert reads from, and the assert itself.
 */
using System.Collections.Generic;
using atfdata;

namespace atftestservice
{
    public class ResultMapper
    {
        private AssertMapper assertMapper;
        public ResultMapper()
        {
            assertMapper = new AssertMapper();
        }
        public AtfResult mapResult(atfdata.XmlTestCampaignTestcaseResult xmlResult, List<GlobalVar> globalVars, string testCaseName)
        {
            AtfResult result = new AtfResult();

            // A node is required. The runner navigates to it before running the assert.
            if(string.IsNullOrEmpty(xmlResult.node))
            {
                throw new MappingException("The result element for test case " + testCaseName + " has no node defined. Each result needs a node");
            }

            Node node = new Node();
            node.path = xmlResult.node;
            result.node = node;

            // Only the assert's data is built here. TestCaseMapper chooses its executor.
            AtfAssert assert = assertMapper.mapAssert(xmlResult.assert, globalVars, testCaseName);
            result.Assert = assert;

            return result;

        }
    }
}
