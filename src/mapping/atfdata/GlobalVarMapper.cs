/*
 * Creates one GlobalVar per XML variable entry, using the entry text as the variable's name. No
 * value is set here.
 */
using System.Collections.Generic;

namespace atftestservice
{
    public class GlobalVarMapper
    {
        public GlobalVarMapper()
        {

        }

        public List<GlobalVar> mapGlobalVars(string[] xmlGlobalVars)
        {
            List<GlobalVar> globalVars = new List<GlobalVar>();
            foreach (var xmlGlobalVar in xmlGlobalVars)
            {
                // An empty entry throws a MappingException. Duplicate names are kept as separate
                // variables.
                if (string.IsNullOrEmpty(xmlGlobalVar))
                {
                    throw new atfdata.MappingException("Global variable has no value, remove tag or add value.");
                }
                GlobalVar globalVar = new GlobalVar();
                globalVar.name = xmlGlobalVar;

                globalVars.Add(globalVar);
            }
            return globalVars;
        }
    }
}
