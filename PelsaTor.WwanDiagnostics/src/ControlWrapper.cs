/*
 * Groups a type string, a display name and an HPLabel reference into one object; the ref parameter
 * is only read here, never reassigned.
 */
using IXVEVO.Controls;

namespace PelsaTor.WwanDiagnostics
{
    public class ControlWrapper
    {
        public string ti;
        public string dispName;
        public HPLabel lbl;
        public ControlWrapper(string strType, string strDisplayName, ref HPLabel dLabel)
        {
            ti = strType;
            dispName = strDisplayName;
            lbl = dLabel;
        }
    }
}
