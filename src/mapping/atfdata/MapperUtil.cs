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
            foreach (string i in strArr)
            {

                if (i.Length > 3)
                    return false;

                int temp;
                if (!int.TryParse(i, out temp))
                    return false;
                if (temp > MAX)
                    return false;




            }
            return true;

        }
    }

}
