using System;
using System.Collections.Generic;
using PelsaTor.Presentation;

namespace PelsaTor.Resources.WPF
{
    /// <summary>
    /// Turns a technology bit mask into display text, e.g. WWAN_GSM | WWAN_GPRS gives "GSM, GPRS".
    /// </summary>
    public class TechnologyMaskConverter
    {
        public static string GetString(TechnologyMask mask)
        {
            var parts = new List<string>();
            var seen = new List<int>();
            foreach (string name in Enum.GetNames(typeof(TechnologyMask)))
            {
                int bit = (int)Enum.Parse(typeof(TechnologyMask), name);
                // Only the WWAN_/WLAN_/LAN_ names are used, so an alias does not repeat a bit.
                int sep = name.IndexOf('_');
                if (bit == 0 || sep < 0 || ((int)mask & bit) != bit || seen.Contains(bit))
                    continue;
                seen.Add(bit);
                parts.Add(SR.GetString("TechnologyMask_" + name) ?? name.Substring(sep + 1).Replace('_', ' '));
            }
            return string.Join(", ", parts.ToArray());
        }
    }
}
