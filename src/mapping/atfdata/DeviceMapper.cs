/*
 * Validates the XML device list and copies each entry into a Device.
 */
using System.Collections.Generic;

namespace atftestservice
{
    public class DeviceMapper
    {
        public DeviceMapper()
        {

        }

        /// <summary>
        /// At least one device is required. Each device needs a name and an IP address that passes
        /// CheckIPValid; the port is copied without checks. Duplicate names are accepted, and later
        /// name lookups return the first match.
        /// </summary>
        public List<Device> mapDevices(atfdata.XmlTestCampaignDevice[] xmlDevices)
        {
            List<Device> devices = new List<Device>();
            if(xmlDevices.Length == 0)
            {
                throw new atfdata.MappingException("No device defined, at least one device needs to be defined.");
            }
            foreach (var device in xmlDevices)
            {
                if (string.IsNullOrEmpty(device.name))
                {
                    throw new atfdata.MappingException("Device has no name.");
                }
                if (string.IsNullOrEmpty(device.ip))
                {
                    throw new atfdata.MappingException("Device has no ip address.");
                }
                if(!MapperUtil.CheckIPValid(device.ip))
                {
                    throw new atfdata.MappingException("Illegal ip address for device " + device.name);
                }
                Device mappedDevice = new Device();
                mappedDevice.name = device.name;
                mappedDevice.ipAddress = device.ip;
                mappedDevice.port = device.port;
                devices.Add(mappedDevice);
            }
            return devices;
        }
    }
}
