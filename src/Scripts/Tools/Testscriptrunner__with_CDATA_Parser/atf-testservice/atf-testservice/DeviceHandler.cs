/*
 * Keeps one shared connection to a device tree through IDeviceAccess and resolves parameters and
 * functions relative to a current node. Callers first connect, then call traverseDeviceTree to
 * walk from the root to a node. After that, getNodeName, getParameterValue, setParameterValue and
 * callFunction look up children of that node by loose, case-insensitive name. The connected flag
 * and current node are shared by every caller of the singleton, and each of these operations
 * throws when not connected or when the child is not found.
 */
using atfemberlib;
using System;
using System.Collections.Generic;

namespace atftestservice
{
    public class DeviceHandler
    {
        /// <summary>
        /// Single process-wide instance, reached through getInstance; the private constructor stops
        /// other code from creating more.
        /// </summary>
        private static readonly DeviceHandler instance = new DeviceHandler();
        private bool connectedToDevice;
        private ElementDTO currentNode;
        private IDeviceAccess _deviceAccess;

        /// <summary>
        /// Settable so another IDeviceAccess can take the place of the default DeviceAccess.
        /// </summary>
        public IDeviceAccess deviceAccess { get { return _deviceAccess; } set { _deviceAccess = value; } }
        public static DeviceHandler getInstance { get { return instance; } }

        private DeviceHandler()
        {
            deviceAccess = new DeviceAccess();
            connectedToDevice = false;
        }

        public bool checkIfDeviceAvailable(String ip, int port)
        {
            // Probes reachability only: a successful connection is closed again and
            // connectedToDevice is left unchanged.
            bool result = deviceAccess.connectToDevice(ip, port);

            if(result){
                deviceAccess.disconnectFromDevice();
            }
            return result;
        }

        public bool connect(String ip, int port)
        {
            connectedToDevice = deviceAccess.connectToDevice(ip, port);
            return connectedToDevice;
        }

        public void traverseDeviceTree(String pathToNode, List<GlobalVar> vars)
        {
            if (connectedToDevice)
            {
                // Each traversal restarts from the root, so the path is absolute, not relative to
                // the previous current node.
                currentNode = deviceAccess.getRootNode();
                String[] pathParts = Helper.splitPathIntoNodes(pathToNode);
                foreach (String tmp in pathParts)
                {
                    String pathPart = tmp;
                    // Segments starting with $ are replaced by the matching global variable's
                    // value, so "/device/$ch" with ch = "2" looks up a child named like "2".
                    if (tmp[0] == '$') // is global var
                    { 
                        pathPart = Helper.getValueOfGlobalVar(tmp, vars);
                    }
                    String nextNodeName = Helper.getChildnameFromElement(currentNode, pathPart);
                    if (nextNodeName != null)
                    {
                        // Steps down one level; on the first segment that has no match it throws,
                        // leaving currentNode at the last node reached.
                        currentNode = deviceAccess.getNodeByName(nextNodeName);
                    }
                    else
                    {
                        throw new Exception("Node '" + pathPart + "' not found.");
                    }
                }
                return;
            }
            throw new Exception("Not connected to a device");
        }

        public String getNodeName(String nodeName)
        {
            String childName;
            ElementDTO node;
            if (connectedToDevice)
            {
                childName = Helper.getChildnameFromElement(currentNode, nodeName);
                if (childName != null)
                {
                    node = deviceAccess.getNodeByName(childName);
                }
                else
                {
                    throw new Exception("Node '" + nodeName + "' not found.");
                }
                // Returns the resolved child's identifier without moving currentNode.
                return node.Identifier;
            }
            throw new Exception("Not connected to a device");
        }

        public String getParameterValue(String parameterName)
        {
            String val = null;
            if (connectedToDevice)
            {
                String parameter = Helper.getChildnameFromElement(currentNode, parameterName);
                if (parameter != null)
                {
                    val = deviceAccess.getParameterValueByName(parameter);
                }
                else
                {
                    throw new Exception("Parameter '" + parameterName + "' not found.");
                }
            }else{
                throw new Exception("Not connected to a device");
            }
            return val;
        }

        public Boolean setParameterValue(String parameterName, String newValue)
        {
            if (connectedToDevice)
            {
                String parameter = Helper.getChildnameFromElement(currentNode, parameterName);
                if (parameter != null)
                {
                    // The device call's own boolean is returned, so a rejected write yields false
                    // rather than an exception.
                    return deviceAccess.setParameterValueByName(parameter, newValue);
                }
                throw new Exception("Parameter '" + parameterName + "' not found.");
            }
            throw new Exception("Not connected to a device");
        }

        public String callFunction(String functionName)
        {
            FunctionCallResult result = null;
            if (connectedToDevice)
            {
                String function = Helper.getChildnameFromElement(currentNode, functionName);
                if (function != null)
                {
                    result = deviceAccess.callEmberFunctionByName(function);
                }
                else
                {
                    throw new Exception("Parameter '" + functionName + "' not found.");
                }
            }
            else
            {
                throw new Exception("Not connected to a device");
            }
            // A null result from the device returns null; a result marked unsuccessful throws with
            // the function name.
            if (result != null)
            {
                if (result.Success)
                {
                    return result.Response;
                }
                else
                {
                    throw new Exception("Failed to invoke " + functionName);
                }
            }
            return null;
        }
    }
}
