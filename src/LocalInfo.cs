using System;

namespace Cynofen
{
    class LocalInfo
    {
        public static string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            string str = custom;
            if (useNum)
            {
                str += "0123456789";
            }
            if (useLow)
            {
                str += "abcdefghijklmnopqrstuvwxyz";
            }
            if (useUpp)
            {
                str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            }
            if (useSpe)
            {
                str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~";
            }
            Random r = new Random(Guid.NewGuid().GetHashCode());
            string s = "";
            for (int i = 0; i < length; i++)
            {
                s += str.Substring(r.Next(str.Length), 1);
            }
            return s;
        }
    }
}
