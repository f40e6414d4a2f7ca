/*
 * Holds the path of a node in the device tree that a test case or result targets.
 */
using System;

namespace atftestservice
{
    public class Node
    {
        public Node()
        {

        }
        public String path { get; set; }
    }
}
