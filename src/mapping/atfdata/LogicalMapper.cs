/*
 * Maps a deserialized XML campaign into a TestCampaign by handing each part to its own mapper.
 */
namespace atftestservice
{
    public class LogicalMapper
    {
        private readonly DeviceMapper deviceMapper;
        private readonly GlobalVarMapper globalVarMapper;
        private readonly DependencyMapper dependencyMapper;
        private readonly TestCaseMapper testCaseMapper;


        public LogicalMapper()
        {
            deviceMapper = new DeviceMapper();
            globalVarMapper = new GlobalVarMapper();
            testCaseMapper = new TestCaseMapper();
            dependencyMapper = new DependencyMapper();
        }
        /// <summary>
        /// The order matters. Test cases look up devices and variables by name, so those are mapped
        /// first. Dependencies need every test case to exist, so they are mapped last. Any
        /// MappingException escapes to the caller, which discards the whole campaign.
        /// </summary>
        public TestCampaign mapCampaign (atfdata.XmlTestCampaign xmlTestCampaign)
        {
            TestCampaign testCampaign = new TestCampaign();
            testCampaign.name = xmlTestCampaign.name;
            testCampaign.devices = deviceMapper.mapDevices(xmlTestCampaign.device);
            testCampaign.globalVars = globalVarMapper.mapGlobalVars(xmlTestCampaign.variable);
            testCampaign.testCases = testCaseMapper.mapTestCases(xmlTestCampaign.testcase, testCampaign.devices, testCampaign.globalVars);
            dependencyMapper.mapDependencies(xmlTestCampaign.testcase, testCampaign.testCases);


            return testCampaign;
        }
    }
}
