/*
 * Turns an XML action into an AtfAction and picks the executor that runs it. The name, value and
 * assignTo fields may reference a campaign global variable with the $ tag. Each such reference is
 * resolved against the campaign's variables and stored next to the raw string. Any invalid part
 * throws MappingException, which makes the whole campaign unmappable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace atftestservice
{
    public class ActionMapper
    {
        public ActionMapper()
        {

        }

        /// <summary>
        /// Returns null when the test case has no action, which TestCaseMapper treats as nothing to
        /// run.
        /// </summary>
        public AtfAction mapAction(atfdata.XmlTestCampaignTestcaseAction xmlAction, List<GlobalVar> globalVars, string testCaseName)
        {
            AtfAction action = new AtfAction();
            if(xmlAction == null)
            {
                return null;
            }

            // The type is lowercased before ActionUtil.getActionType is called. A result that is
            // not a defined ActionType is rejected below.
            string actionType = xmlAction.type.ToLower();
            ActionType mappedActionType = ActionUtil.getActionType(actionType);

            if(!Enum.IsDefined(typeof(ActionType), mappedActionType))
            {
                throw new atfdata.MappingException("One action has no action type defined.");
            }
            action.type = mappedActionType;

            if (string.IsNullOrEmpty(xmlAction.name))
            {
                throw new atfdata.MappingException("One action has no action name.");
            }
            else if (!string.IsNullOrEmpty(xmlAction.name))
            {
                string nameString = xmlAction.name;
                // A name that contains $ must reference a known variable. For example, with
                // variables a and ab, "$ab" resolves to ab. Both the raw string and the variable
                // are kept.
                if(nameString.Contains(TestCampaignUtil.getGlobalVarTag()))
                {
                    GlobalVar nameGlobalVar = TestCampaignUtil.searchStringForGlobalVar(globalVars, nameString);
                    if (nameGlobalVar == null)
                    {
                        throw new atfdata.MappingException("The global variable defined in the <name> element is not valid for the test case: " + testCaseName + ".");
                    }
                    action.setNameAsString(xmlAction.name);
                    action.setNameAsGlobalVar(nameGlobalVar);
                }
                else
                {
                    action.setNameAsString(nameString);
                    action.setNameAsGlobalVar(null);
                }
                

            }
            else
            {
                throw new atfdata.MappingException("The name element for following test case is not defined: " + testCaseName + ".");
            }

            // Value is optional. When present, it follows the same $ rules as the name.
            if (!string.IsNullOrEmpty(xmlAction.value))
            {
                string valueString = xmlAction.value;
                if (valueString.Contains(TestCampaignUtil.getGlobalVarTag()))
                {
                    GlobalVar valueGlobalVar = TestCampaignUtil.searchStringForGlobalVar(globalVars, valueString);
                    if (valueGlobalVar == null)
                    {
                        throw new atfdata.MappingException("The global variable defined in the <value> element is not valid for the test case: " + testCaseName + ".");
                    }
                    action.setValueAsGlobalVar(valueGlobalVar);
                    action.setValueAsString(valueString);
                }
                else
                {
                    action.setValueAsString(valueString);
                    action.setValueAsGlobalVar(null);
                }
            }

            // assignTo is optional, but when present it must reference a known global variable. A
            // plain name without $ is rejected.
            if (!string.IsNullOrEmpty(xmlAction.assignTo))
            {
                string assignToString = xmlAction.assignTo;
                if (assignToString.Contains(TestCampaignUtil.getGlobalVarTag()))
                {
                    GlobalVar assignToGlobalVar = TestCampaignUtil.searchStringForGlobalVar(globalVars, assignToString);
                    if (assignToGlobalVar == null)
                    {
                        throw new atfdata.MappingException("The global variable defined in the assign to element is not valid for the test case: " + testCaseName + ".");
                    }
                    action.assignTo = assignToGlobalVar;
                }
                else
                {
                    throw new atfdata.MappingException("The global variable defined in the assign to element is not valid for the test case: " + testCaseName + ".");
                }
            }

            return action;

        }

        /// <summary>
        /// Maps each action type to its executor. The value none, or any other value, gives null,
        /// which TestCaseMapper reports as an illegal action type.
        /// </summary>
        public ActionExecutor mapActionExecutor(AtfAction action)
        {
            if (action.type.Equals(ActionType.emberfunction))
                return new EmberFunctionActionExecutor(action);
            if (action.type.Equals(ActionType.getattribute))
                return new GetAttributeActionExecutor(action);
            if (action.type.Equals(ActionType.setattribute))
                return new SetAttributeActionExecutor(action);
            if (action.type.Equals(ActionType.getnodename))
                return new GetNodeNameActionExecutor(action);
            return null;
        }
    }
}
