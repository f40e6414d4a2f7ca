/*
 * A name/value pair for a campaign variable; actions write into it through assignTo.
 */
using System;

namespace atftestservice
{
    public class GlobalVar
    {
        public GlobalVar()
        {

        }
        public String name { get; set; }
        public String value { get; set; }
    }
}
