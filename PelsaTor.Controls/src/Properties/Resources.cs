/*
 * Gives typed access to the bitmaps embedded in the control library. One ResourceManager, built on
 * first use, serves every property. Each property looks up its image by an exact key for the
 * culture held in resourceCulture and casts the result to Bitmap.
 */
namespace PelsaTor.Presentation.Properties {
    /// <summary>
    /// Images of the Torritix controls, read from the embedded "PelsaTor.Presentation.Properties.Resources"
    /// (blank placeholders made by Resources/make_placeholders.py).
    /// </summary>
    internal class Resources {
        
        /// <summary>
        /// Built on first use and kept for the life of the process. There is no lock, so two first
        /// calls at once can each build one, and either serves the same lookups.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Never assigned here, so it stays null and each lookup uses the current UI culture,
        /// falling back to the neutral resources when no culture-specific image exists.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Every member is static, so nothing needs an instance.
        /// </summary>
        internal Resources() {
        }
        
        /// <summary>
        /// Callers that need other kinds of resource can call GetObject or GetString on this
        /// manager directly, with the same culture rules.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resources' manifest name exactly;
                    // otherwise the first lookup, not this line, throws
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("PelsaTor.Presentation.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Every property below follows this pattern: a missing key gives null, and a stored object
        /// that is not a Bitmap makes the cast throw InvalidCastException.
        /// </summary>
        internal static System.Drawing.Bitmap Checked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Checked", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap EnabledChecked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("EnabledChecked", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap EnabledUnChecked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("EnabledUnChecked", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap Indeterminate {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Indeterminate", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LockedChecked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LockedChecked", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap LockedUnChecked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("LockedUnChecked", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap NotChecked {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("NotChecked", resourceCulture)));
            }
        }
        
        /// <summary>
        /// Keys are used verbatim, digits included, so bkgrd_leftnav_610 is one fixed key and
        /// nothing is chosen from it at run time.
        /// </summary>
        internal static System.Drawing.Bitmap bkgrd_leftnav_610 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("bkgrd_leftnav_610", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap bluebutton_midsection37px {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("bluebutton_midsection37px", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap brushed_metal_bkg {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("brushed_metal_bkg", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap graybutton_midsection37px {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("graybutton_midsection37px", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap iconapp_control_point {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("iconapp_control_point", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_active {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("leftnav1_active", resourceCulture)));
            }
        }
        
        /// <summary>
        /// The suffix is part of the key, so this image is found only under its own name and is
        /// never picked in place of leftnav1_active by culture.
        /// </summary>
        internal static System.Drawing.Bitmap leftnav1_active_ar {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("leftnav1_active_ar", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_static {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("leftnav1_static", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav1_static_ar {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("leftnav1_static_ar", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav_child_active {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("leftnav_child_active", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap leftnav_child_static {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("leftnav_child_static", resourceCulture)));
            }
        }
        
        /// <summary>
        /// The four tshadow images are separate keys, and asking for one never returns another.
        /// </summary>
        internal static System.Drawing.Bitmap tshadowdown {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("tshadowdown", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap tshadowdownleft {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("tshadowdownleft", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap tshadowdownright {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("tshadowdownright", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap tshadowright {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("tshadowright", resourceCulture)));
            }
        }
    }
}
