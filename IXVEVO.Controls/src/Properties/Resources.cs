using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace IXVEVO.Controls.Properties {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Controls.Resources.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap _610nav_rollover1 {
            get {
                object obj = ResourceManager.GetObject("_610nav_rollover1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _610nav_rollover2 {
            get {
                object obj = ResourceManager.GetObject("_610nav_rollover2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _610nav_rollover3 {
            get {
                object obj = ResourceManager.GetObject("_610nav_rollover3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _610nav_rollover4 {
            get {
                object obj = ResourceManager.GetObject("_610nav_rollover4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _610nav_rollover5 {
            get {
                object obj = ResourceManager.GetObject("_610nav_rollover5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap _610nav_Static_Large_Button {
            get {
                object obj = ResourceManager.GetObject("_610nav_Static_Large_Button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bkgrd_660 {
            get {
                object obj = ResourceManager.GetObject("bkgrd_660", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bkgrd_centered_610 {
            get {
                object obj = ResourceManager.GetObject("bkgrd_centered_610", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bkgrd_leftnav_610 {
            get {
                object obj = ResourceManager.GetObject("bkgrd_leftnav_610", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap blkheader_610 {
            get {
                object obj = ResourceManager.GetObject("blkheader_610", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap blkheader_logo_610 {
            get {
                object obj = ResourceManager.GetObject("blkheader_logo_610", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap blkheader_logo_660 {
            get {
                object obj = ResourceManager.GetObject("blkheader_logo_660", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bluebutton_left_endcap {
            get {
                object obj = ResourceManager.GetObject("bluebutton_left_endcap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bluebutton_midsection1px {
            get {
                object obj = ResourceManager.GetObject("bluebutton_midsection1px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bluebutton_midsection37px {
            get {
                object obj = ResourceManager.GetObject("bluebutton_midsection37px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap bluebutton_right_endcap {
            get {
                object obj = ResourceManager.GetObject("bluebutton_right_endcap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap border_bottomsection {
            get {
                object obj = ResourceManager.GetObject("border_bottomsection", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap border_horizontalconnect {
            get {
                object obj = ResourceManager.GetObject("border_horizontalconnect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap border_topheaderspacer {
            get {
                object obj = ResourceManager.GetObject("border_topheaderspacer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap border_topleftcorner {
            get {
                object obj = ResourceManager.GetObject("border_topleftcorner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap border_toprightcorner {
            get {
                object obj = ResourceManager.GetObject("border_toprightcorner", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap border_verticalconnect {
            get {
                object obj = ResourceManager.GetObject("border_verticalconnect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap breadcrumb_backarrow {
            get {
                object obj = ResourceManager.GetObject("breadcrumb_backarrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Brokenline_3 {
            get {
                object obj = ResourceManager.GetObject("Brokenline_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap brushed_metal_bkg {
            get {
                object obj = ResourceManager.GetObject("brushed_metal_bkg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Checked {
            get {
                object obj = ResourceManager.GetObject("Checked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dropdown_right {
            get {
                object obj = ResourceManager.GetObject("dropdown_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dropdownmenu_rollover {
            get {
                object obj = ResourceManager.GetObject("dropdownmenu_rollover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dropdownmenu_static {
            get {
                object obj = ResourceManager.GetObject("dropdownmenu_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dropdwn_left_endcap {
            get {
                object obj = ResourceManager.GetObject("dropdwn_left_endcap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dropdwn_midsection1px {
            get {
                object obj = ResourceManager.GetObject("dropdwn_midsection1px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dropdwn_midsection37px {
            get {
                object obj = ResourceManager.GetObject("dropdwn_midsection37px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap graybutton_left_endcap {
            get {
                object obj = ResourceManager.GetObject("graybutton_left_endcap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap graybutton_midsection1px {
            get {
                object obj = ResourceManager.GetObject("graybutton_midsection1px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap graybutton_midsection37px {
            get {
                object obj = ResourceManager.GetObject("graybutton_midsection37px", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap graybutton_right_endcap {
            get {
                object obj = ResourceManager.GetObject("graybutton_right_endcap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_cm {
            get {
                object obj = ResourceManager.GetObject("iconapp_cm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_cm_act {
            get {
                object obj = ResourceManager.GetObject("iconapp_cm_act", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_control_point {
            get {
                object obj = ResourceManager.GetObject("iconapp_control_point", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_dd {
            get {
                object obj = ResourceManager.GetObject("iconapp_dd", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_dd_act {
            get {
                object obj = ResourceManager.GetObject("iconapp_dd_act", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_ps {
            get {
                object obj = ResourceManager.GetObject("iconapp_ps", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_ps_act {
            get {
                object obj = ResourceManager.GetObject("iconapp_ps_act", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_sc {
            get {
                object obj = ResourceManager.GetObject("iconapp_sc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_sc_act {
            get {
                object obj = ResourceManager.GetObject("iconapp_sc_act", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_so {
            get {
                object obj = ResourceManager.GetObject("iconapp_so", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_so_act {
            get {
                object obj = ResourceManager.GetObject("iconapp_so_act", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_tab {
            get {
                object obj = ResourceManager.GetObject("iconapp_tab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_tab_act {
            get {
                object obj = ResourceManager.GetObject("iconapp_tab_act", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_dashline {
            get {
                object obj = ResourceManager.GetObject("icondia_dashline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_dialup_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_dialup_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_dialup_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_dialup_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_ethernet_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_ethernet_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_ethernet_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_ethernet_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_ethernet_dis_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_ethernet_dis_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_ethernet_dis_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_ethernet_dis_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_gentower_mobileBB_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_gentower_mobileBB_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_gentower_mobileBB_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_gentower_mobileBB_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_inuse {
            get {
                object obj = ResourceManager.GetObject("icondia_inuse", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_mobilebroad_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_mobilebroad_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_mobilebroad_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_mobilebroad_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_mobilebroad_dis_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_mobilebroad_dis_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_mobilebroad_dis_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_mobilebroad_dis_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netname_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_netname_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netname_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_netname_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netsource_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_netsource_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netsource_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_netsource_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_disconnect_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_disconnect_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_disconnect_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_disconnect_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_domain_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_domain_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_domain_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_domain_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_domain_dis_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_domain_dis_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_netterm_domain_dis_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_netterm_domain_dis_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_network_sat_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_network_sat_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_network_sat_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_network_sat_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_network_sat_dis_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_network_sat_dis_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_network_sat_dis_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_network_sat_dis_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_pluggedin_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_pluggedin_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_roam_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_roam_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_roam_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_roam_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_router_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_router_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_router_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_router_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_router_dis_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_router_dis_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_router_dis_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_router_dis_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_runningonbat_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_runningonbat_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_solidline {
            get {
                object obj = ResourceManager.GetObject("icondia_solidline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_solidline_long {
            get {
                object obj = ResourceManager.GetObject("icondia_solidline_long", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_textmess_16 {
            get {
                object obj = ResourceManager.GetObject("icondia_textmess_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_textmess_32 {
            get {
                object obj = ResourceManager.GetObject("icondia_textmess_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap icondia_vpntunnel {
            get {
                object obj = ResourceManager.GetObject("icondia_vpntunnel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_1_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_1_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_1_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_1_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_2_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_2_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_2_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_2_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_3_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_3_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_3_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_3_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_4_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_4_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_batt_4_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_batt_4_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_charging_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_charging_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_charging_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_charging_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_radio_off {
            get {
                object obj = ResourceManager.GetObject("iconstat_radio_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_1_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_1_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_1_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_1_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_2_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_2_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_2_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_2_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_3_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_3_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_3_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_3_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_4_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_4_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_4_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_4_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_5_16 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_5_16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap iconstat_signal_5_32 {
            get {
                object obj = ResourceManager.GetObject("iconstat_signal_5_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Indeterminate {
            get {
                object obj = ResourceManager.GetObject("Indeterminate", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap info_active {
            get {
                object obj = ResourceManager.GetObject("info_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap info_static {
            get {
                object obj = ResourceManager.GetObject("info_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav_child_active {
            get {
                object obj = ResourceManager.GetObject("leftnav_child_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav_child_static {
            get {
                object obj = ResourceManager.GetObject("leftnav_child_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_active {
            get {
                object obj = ResourceManager.GetObject("leftnav1_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_active_ar {
            get {
                object obj = ResourceManager.GetObject("leftnav1_active_ar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_static {
            get {
                object obj = ResourceManager.GetObject("leftnav1_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_static_ar {
            get {
                object obj = ResourceManager.GetObject("leftnav1_static_ar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav2_active {
            get {
                object obj = ResourceManager.GetObject("leftnav2_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav2_static {
            get {
                object obj = ResourceManager.GetObject("leftnav2_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav3_active {
            get {
                object obj = ResourceManager.GetObject("leftnav3_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav3_static {
            get {
                object obj = ResourceManager.GetObject("leftnav3_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav4_active {
            get {
                object obj = ResourceManager.GetObject("leftnav4_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav4_static {
            get {
                object obj = ResourceManager.GetObject("leftnav4_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav5_active {
            get {
                object obj = ResourceManager.GetObject("leftnav5_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav5_static {
            get {
                object obj = ResourceManager.GetObject("leftnav5_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav6_active {
            get {
                object obj = ResourceManager.GetObject("leftnav6_active", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav6_static {
            get {
                object obj = ResourceManager.GetObject("leftnav6_static", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap NotChecked {
            get {
                object obj = ResourceManager.GetObject("NotChecked", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap redcross {
            get {
                object obj = ResourceManager.GetObject("redcross", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap separator_metallic {
            get {
                object obj = ResourceManager.GetObject("separator_metallic", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string TabControlAdd {
            get {
                return ResourceManager.GetString("TabControlAdd", resourceCulture);
            }
        }
        
        internal static string TabControlAddTab {
            get {
                return ResourceManager.GetString("TabControlAddTab", resourceCulture);
            }
        }
        
        internal static string TabControlInvalidTabPageType {
            get {
                return ResourceManager.GetString("TabControlInvalidTabPageType", resourceCulture);
            }
        }
        
        internal static string TabControlRemove {
            get {
                return ResourceManager.GetString("TabControlRemove", resourceCulture);
            }
        }
        
        internal static string TabControlRemoveTab {
            get {
                return ResourceManager.GetString("TabControlRemoveTab", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap tablesym_box_dot {
            get {
                object obj = ResourceManager.GetObject("tablesym_box_dot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tablesym_box_minus {
            get {
                object obj = ResourceManager.GetObject("tablesym_box_minus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tablesym_box_plus {
            get {
                object obj = ResourceManager.GetObject("tablesym_box_plus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tablesym_rtarrow_green {
            get {
                object obj = ResourceManager.GetObject("tablesym_rtarrow_green", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tablesym_xbox {
            get {
                object obj = ResourceManager.GetObject("tablesym_xbox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap UCM_IXNOTIA {
            get {
                object obj = ResourceManager.GetObject("UCM_IXNOTIA", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
