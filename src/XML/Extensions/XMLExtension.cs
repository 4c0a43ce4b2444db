/*
 * Extension methods that read one value from an XmlDocument by XPath. Each takes the first
 * matching node's text, strips whitespace, parses it as a number, a string or a comma-separated
 * array, and logs the tag with the raw text. The numeric parsers fall back to 0 on text they
 * cannot parse. Only StringParse rethrows a failure, as an XmlException that names the tag.
 */
using UnityEngine;
using System.Text;

namespace XML.Extensions
{
    /// <summary>
    /// 各ローダの拡張メソッドをまとめたもの
    /// </summary>
    public static class XMLExtension
    {
        public static decimal DecimalParse(this System.Xml.XmlDocument _this, string tag)
        {
            // Only the first node matched by tag is read, and inner spaces are stripped as well,
            // so " 1 2.5\n" becomes "12.5" before parsing.
            var result = _this.SelectNodes(tag)[0].InnerText.XMLReplace();
            var value = new decimal(0);
            // TryParse uses the current culture and, on failure, leaves value at 0, so empty or
            // malformed text returns 0 instead of throwing.
            decimal.TryParse(result, out value);

            tag.XMLParamDebug(result);
            return value;
        }

        public static float SingleParse(this System.Xml.XmlDocument _this, string tag)
        {
            var result = _this.SelectNodes(tag)[0].InnerText.XMLReplace();
            var value = 0f;
            float.TryParse(result, out value);

            tag.XMLParamDebug(result);
            return value;
        }

        public static int IntParse(this System.Xml.XmlDocument _this, string tag)
        {
            var result = _this.SelectNodes(tag)[0].InnerText.XMLReplace();
            var value = 0;
            int.TryParse(result, out value);

            tag.XMLParamDebug(result);
            return value;
        }

        public static string StringParse(this System.Xml.XmlDocument _this, string tag)
        {
            try
            {
                // Any failure, including a tag that matches no node, is caught here and rethrown
                // as an XmlException with a message such as "settings/game/speed Load Exception"
                // and the original as the inner exception, so callers catch one type.
                var result = _this.SelectNodes(tag)[0].InnerText.XMLReplace();
                tag.XMLParamDebug(result);
                return result;
            }catch(System.Exception exception)
            {
                var message = string.Format("{0} Load Exception", tag);
                throw new System.Xml.XmlException(message, exception);
            }
        }

        public static decimal[] DecimalParses(this System.Xml.XmlDocument _this, string tag)
        {
            // Splitting happens after stripping, so "1, 2,\n3" becomes "1,2,3" and then [1,2,3].
            // An empty element, as from a trailing comma, parses to 0 at that index, and empty
            // text gives a single 0.
            var values = _this.SelectNodes(tag)[0].InnerText.XMLReplace().Split(new char[] { ',' });
            var value = new decimal[values.Length];
            for(int i=0,max=values.Length; i<max; i++)
            {
                decimal.TryParse(values[i],out value[i]);
            }
            tag.XMLParamDebug(values);
            return value;
        }

        public static float[] SingleParses(this System.Xml.XmlDocument _this, string tag)
        {
            var values = _this.SelectNodes(tag)[0].InnerText.XMLReplace().Split(new char[] { ',' });
            var value = new float[values.Length];
            for (int i = 0, max = values.Length; i < max; i++)
            {
                float.TryParse(values[i], out value[i]);
            }
            tag.XMLParamDebug(values);
            return value;
        }

        public static int[] IntParses(this System.Xml.XmlDocument _this, string tag)
        {
            var values = _this.SelectNodes(tag)[0].InnerText.XMLReplace().Split(new char[] { ',' });
            var value = new int[values.Length];
            for (int i = 0, max = values.Length; i < max; i++)
            {
                int.TryParse(values[i], out value[i]);
            }
            tag.XMLParamDebug(values);
            return value;
        }

        public static string[] StringParses(this System.Xml.XmlDocument _this, string tag)
        {
            var values = _this.SelectNodes(tag)[0].InnerText.XMLReplace().Split(new char[] { ',' });
            tag.XMLParamDebug(values);
            return values;
        }

        //Debu_Logに出力
        private static void XMLParamDebug(this string variable,System.Object obj)
        {
            XMLDebug.Log(StringBuild("LoadXml-->", variable, ":", obj.ToString()));
        }

        /// <summary>
        /// xmlからの読み込みに関わる文字を消去する
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string XMLReplace(this string text)
        {
            // Removes newlines, half-width spaces, full-width spaces and tabs everywhere in the
            // text, not just at the ends.
            return text.Replace("\n",string.Empty)
                       .Replace(" ",string.Empty)
                       .Replace("　",string.Empty)
                       .Replace("\t",string.Empty);
        }
        

        /// <summary>
        /// Returns true as soon as any given string occurs in _this, and false when no strings are
        /// passed.
        /// </summary>
        public static bool MultipleContains(this string _this,params string[] str)
        {
            for(int i=0,max=str.Length;i<max; i++)
            {
                if (_this.Contains(str[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Appends each argument's text in order, and a null argument adds nothing.
        /// </summary>
        public static string StringBuild(params object[] objects)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < objects.Length; i++)
            {
                sb.Append(objects[i]);
            }

            return sb.ToString();
        }
    }
}
