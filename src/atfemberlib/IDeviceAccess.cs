/*
 * Operations on one Ember+ device: connect, move through its tree by element name, read and write
 * parameters, and call functions.
 */
using System;

namespace atfemberlib
{
    public interface IDeviceAccess
    {
        bool connectToDevice(String ip, int port);
        void disconnectFromDevice();
        ElementDTO getRootNode();
        ElementDTO getNodeByName(String name);
        String getParameterValueByName(String name);
        Boolean setParameterValueByName(String name, String value);
        FunctionCallResult callEmberFunctionByName(String name);
    }
}
