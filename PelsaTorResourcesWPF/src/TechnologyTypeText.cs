using System;
using PelsaTor.Presentation;

namespace PelsaTor.Resources.WPF
{
    /// <summary>
    /// Texts shown for device states.
    /// </summary>
    public static class TechnologyTypeText
    {
        /// <summary>
        /// The catalog holds "PhysicalState_&lt;name&gt;" for the STATE_* names and the other states the
        /// service sends (WaitingForSimInitialization); a state has several
        /// spellings, so each name of the value is tried. Without an entry the name itself is shown.
        /// </summary>
        public static string GetStateDescription(PhysicalState state)
        {
            string fallback = null;
            foreach (string name in Enum.GetNames(typeof(PhysicalState)))
            {
                if ((PhysicalState)Enum.Parse(typeof(PhysicalState), name) != state)
                    continue;
                string text = SR.GetString("PhysicalState_" + name);
                if (text != null)
                    return text;
                if (fallback == null || !name.StartsWith("STATE_"))
                    fallback = name;
            }
            return fallback ?? state.ToString();
        }
    }
}
