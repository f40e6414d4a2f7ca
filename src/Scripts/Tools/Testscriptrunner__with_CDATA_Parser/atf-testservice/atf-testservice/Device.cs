/*
 * Plain record of a target device's name and network address, given as IP and port.
 */
using System;

namespace atftestservice
{
    public class Device
    {
        public Device()
        {

        }
        public String name { get; set; }
        public String ipAddress { get; set; }
        public int port { get; set; }
    }
}
