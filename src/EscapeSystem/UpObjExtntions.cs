/*
 * Looks up UpObj entries in a list by GetUpTag, using a linear scan that skips null entries.
 */
using System.Collections.Generic;

namespace EscapeSystem
{
    public static class UpObjExtntions
    {
        /// <summary>
        /// Stops at the first match. An empty list gives false.
        /// </summary>
        public static bool ContainsKey(this List<UpObj> self, string key)
        {
            var result = false;
            for (var i = 0; i < self.Count; i++)
            {
                if (self[i] == null) continue;

                if (self[i].GetUpTag == key)
                {
                    result = true;
                    break;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Returns the first match, or null when none is found.
        /// </summary>
        public static UpObj GetValue(this List<UpObj> self, string key)
        {
            for (var i = 0; i < self.Count; i++)
            {
                if (self[i] == null) continue;
                
                if (self[i].GetUpTag == key)
                {
                    return self[i];
                }
            }

            return null;
        }
    }    
}
