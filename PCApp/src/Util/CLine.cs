/*
 * Parses a line of space-separated name=value tokens. A token named "c" fills c, and each token
 * named p followed by one digit adds a Parameter whose values are split on colons and commas.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace PCApp.Util
{
    public struct CLine
    {
        public string c;
        public Parameter[] p;

        /// <summary>
        /// For "c=ab p1=x:y,z" this gives c "ab" and one Parameter {x, y, z}. Parameters keep token
        /// order, and the digit is not used as an index. A c or p token without "=" throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static CLine Parse(string cLineString)
        {
            CLine cLine = new CLine();

            List<Parameter> pLine = new List<Parameter>();

            foreach (string nameValue in cLineString.Split(' '))
            {
                string[] s = nameValue.Split('=');

                if ("c" == s[0])
                {
                    cLine.c = s[1];
                }
                else if (Regex.IsMatch(s[0], @"^p[0-9]$"))
                {
                    Parameter parameter = new Parameter();

                    parameter.v = s[1].Split(':', ',');

                    pLine.Add(parameter);
                }
            }

            // p stays null rather than empty when the line has no p token.
            if (0 < pLine.Count)
            {
                cLine.p = pLine.ToArray();
            }

            return cLine;
        }

        public struct Parameter
        {
            public string[] v;
        }
    }
}
