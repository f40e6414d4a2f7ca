/*
 * Maps each XML test case of a campaign into a TestCase. It resolves the device by name and builds
 * the action, result and assert along with their executors. The first invalid case throws
 * MappingException, so a campaign maps completely or not at all. Dependencies are not set here;
 * DependencyMapper adds them afterwards.
 */
using System.Collections.Generic;

namespace atftestservice
{
    public class TestCaseMapper
    {

        private readonly ActionMapper actionMapper;
        private readonly ResultMapper resultMapper;
        private readonly AssertMapper assertMapper;
        public TestCaseMapper()
        {
            actionMapper = new ActionMapper();
            resultMapper = new ResultMapper();
            assertMapper = new AssertMapper();
        }

        public List<TestCase> mapTestCases(atfdata.XmlTestCampaignTestcase[] xmlTestCases, List<Device> devices, List<GlobalVar> globalVars)
        {
            List<TestCase> testCases = new List<TestCase>();
            // An empty test case array is rejected; a campaign needs at least one case.
            if(xmlTestCases.Length == 0)
            {
                throw new atfdata.MappingException("No test case defined, test campaign needs at least one test case.");
            }
            //Foreach test case, mapping each attribute
            foreach (var xmlTestCase in xmlTestCases)
            {
                TestCase testCase = new TestCase();

                if (string.IsNullOrEmpty(xmlTestCase.name))
                {
                    throw new atfdata.MappingException("A test case has no name.");
                }
                testCase.name = xmlTestCase.name;

                if (string.IsNullOrEmpty(xmlTestCase.device))
                {
                    throw new atfdata.MappingException("The test case " + xmlTestCase.name + "has no device defined. Each test case needs at least one name.");
                }
                // The device must exactly match the name of a device mapped by DeviceMapper.
                var device = TestCampaignUtil.getDeviceByName(devices, xmlTestCase.device);
                if(device == null)
                {
                    throw new atfdata.MappingException("The test case " + xmlTestCase.name + " has a device which does not exis. Please check the device name.");
                }
                testCase.device = device;

                // A node is optional only when there is no action. The runner runs an action only
                // when both a node and an executor exist, and navigates to the node first.
                if (string.IsNullOrEmpty(xmlTestCase.node))
                {
                    if(xmlTestCase.action != null)
                    {
                        throw new atfdata.MappingException("The test case " + xmlTestCase.name + " has no node defined. A node needs to be defined, if an action is defined.");
                    }
                    testCase.node = null;
                }
                else
                {
                    Node node = new Node();
                    node.path = xmlTestCase.node;
                    testCase.node = node;
                }

                // A missing action yields null and no executor. An action whose type has no
                // executor is rejected.
                AtfAction action = actionMapper.mapAction(xmlTestCase.action, globalVars, testCase.name);
                testCase.action = action;
                if (action != null)
                {
                    ActionExecutor actionExecutor = actionMapper.mapActionExecutor(action);
                    if (actionExecutor == null)
                    {
                        throw new atfdata.MappingException("The action of the test case " + xmlTestCase.name + "has defined an illegal action type.");
                    }
                    testCase.actionExecutor = actionExecutor;
                } else
                {
                    testCase.actionExecutor = null;
                }

                // Every case is given a result. Its assert type must map to an executor; otherwise
                // the case is rejected.
                AtfResult result = resultMapper.mapResult(xmlTestCase.result, globalVars, testCase.name);
                testCase.result = result;
                AssertExecutor assertExecutor = assertMapper.mapAssertExecutor(testCase.result.Assert);
                if(assertExecutor == null)
                {
                    throw new atfdata.MappingException("The assert element of the test case " + testCase.name + "has defined an illegal assert type.");
                }
                testCase.assertExecutor = assertExecutor;
            

                testCases.Add(testCase);
            }
            return testCases;
        }
    }
}
