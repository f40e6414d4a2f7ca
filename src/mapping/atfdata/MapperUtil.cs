/*
 * Checks a dotted IPv4 address string for the device mapper.
 */
using System;

namespace atftestservice
{
    public class MapperUtil
    {
        public MapperUtil()
        { }


        public static bool CheckIPValid(string strIP)
        {
            char[] separator = { '.' };
            string[] strArr = strIP.Split(separator);//数组strArr用于存放分隔后的字符串

            if (strArr.Length != 4)
                return false;

            const byte MAX = 255;
            foreach (string part in strArr)
            {

                if (part.Length > 3)
                    return false;

                int number;
                if (!int.TryParse(part, out number))
                    return false;
                if (number > MAX)
                    return false;




            }
            return true;

        }
    }

}
