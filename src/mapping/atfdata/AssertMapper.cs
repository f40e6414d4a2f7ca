/*
 * Builds an AtfAssert from an XML assert, covering its type, its actual side and its expected
 * value, and later picks an executor by type. The actual side is either an action, mapped and
 * given an executor through ActionMapper, or a string that must reference a global variable with
 * the $ tag. The expected side can be a literal or a variable reference. Every invalid part throws
 * a MappingException that names the test case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace atftestservice
{
    public class AssertMapper
    {
        private ActionMapper actionMapper;
        public AssertMapper()
        {
            actionMapper = new ActionMapper();
        }
        public AtfAssert mapAssert(atfdata.XmlTestCampaignTestcaseResultAssert xmlAssert, List<GlobalVar> globalVars, string testCaseName)
        {
            AtfAssert assert = new AtfAssert();

            if(string.IsNullOrEmpty(xmlAssert.type))
            {
                throw new atfdata.MappingException("Assert type for assert of test case " + testCaseName + " is not valid.");
            }
            // Lowercasing lets any XML casing parse against the lowercase enum names. An unknown
            // name makes Enum.Parse throw, and that exception is rewrapped as a MappingException.
            string assertTypeString = xmlAssert.type.ToLower();
            AssertType assertType = AssertType.none;
            try
            {
                assertType = (AssertType) Enum.Parse(typeof(AssertType), assertTypeString);
            } catch(Exception e)
            {
                throw new atfdata.MappingException("Assert type for assert of test case " + testCaseName + " is not valid.", e);
            }
            

            // The name none parses successfully, so it has to be rejected explicitly.
            if(assertType.Equals(AssertType.none))
            {
                throw new atfdata.MappingException("Assert type for assert of test case " + testCaseName + " is not valid.");
            }
            assert.type = assertType;

            // The XML actual element holds either an action or a string in Item.
            if(xmlAssert.actual.Item is atfdata.XmlTestCampaignTestcaseAction)
            {
                var xmlAction = (atfdata.XmlTestCampaignTestcaseAction)xmlAssert.actual.Item;
                var action = actionMapper.mapAction(xmlAction, globalVars, testCaseName);
                var actionExecutor = actionMapper.mapActionExecutor(action);
                assert.actualAction = action;
                assert.actionExecutor = actionExecutor;
            } else if (xmlAssert.actual.Item is String)
            {
                var valueString = (string) xmlAssert.actual.Item;
                // A string actual must be a variable reference. A plain literal such as 5 is
                // rejected.
                if(valueString.Contains(TestCampaignUtil.getGlobalVarTag()))
                {
                    var valueGlobalVar = TestCampaignUtil.searchStringForGlobalVar(globalVars, valueString);
                    if (valueGlobalVar == null)
                    {
                        throw new atfdata.MappingException("Actual element of assert of test case " + testCaseName + " is invalid");
                    }
                    assert.setActualGlobalVar(valueGlobalVar);
                    assert.setActualString(valueString);
                    assert.actualAction = null;
                } else
                {
                    throw new atfdata.MappingException("The element '<actual>' in element <assert> of the test case " + testCaseName + " is invalid");
                }
            } else
            {
                throw new atfdata.MappingException("The element '<actual>' in element <assert> of the test case " + testCaseName + " is invalid");
            }

            // Expected can be a literal such as "5", kept as a string, or a $ reference, in which
            // case the variable is stored as well.
            var expectedString = xmlAssert.expected;
            if(expectedString.Contains(TestCampaignUtil.getGlobalVarTag()))
            {
                var expectedGlobalVar = TestCampaignUtil.searchStringForGlobalVar(globalVars, expectedString);
                if(expectedGlobalVar == null)
                {
                    throw new atfdata.MappingException("Actual element of assert of test case " + testCaseName + " is invalid");
                }
                assert.setExpectedGlobalVar(expectedGlobalVar);
                assert.setExpectedString(expectedString);
            } else
            {
                assert.setExpectedString(expectedString);
            }
            return assert;
        }

        /// <summary>
        /// Returns null for none or any type that is not matched. TestCaseMapper turns that null
        /// into a MappingException.
        /// </summary>
        public AssertExecutor mapAssertExecutor(AtfAssert assert)
        {
            if (assert.type.Equals(AssertType.notnull))
                return new NotNullAssertExecutor(assert);
            if (assert.type.Equals(AssertType.equals))
                return new EqualsAssertExecutor(assert);
            if (assert.type.Equals(AssertType.isnull))
                return new IsNullAssertExecutor(assert);
            if (assert.type.Equals(AssertType.notequals))
                return new NotEqualsAssertExecutor(assert);
            if (assert.type.Equals(AssertType.fail))
                return new FailAssertExecutor(assert);
            if (assert.type.Equals(AssertType.pass))
                return new PassAssertExecutor(assert);
            return null;
        }

    }
}
