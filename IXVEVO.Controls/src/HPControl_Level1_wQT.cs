/*
 * A user control fixed at 428×371 with the brushed-metal background. Two panels, laid out by the
 * designer and open to subclasses, sit inside it. The Size and BackgroundImage setters ignore
 * their value. OnPageClosing is an empty virtual hook for subclasses.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    public partial class HPControl_Level1_wQT : HPUserControl
    {
        #region Controls
        protected HPPanel hpPanelMainItems;
        protected HPPanel hpPanelQuickTask;
        #endregion

        #region Constructor

        public HPControl_Level1_wQT()
        {
            InitializeComponent();
            this.Size = new Size(428, 371);
            this.Font = SeltaRel.FieldLabelFont;
        }
        #endregion

        #region Properties
        public new Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // The value is discarded, so setting Size = new Size(100, 100) still leaves the
                // control at 428×371.
                base.Size = new Size(428, 371);
            }
        }

        public new Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                if (base.BackgroundImage != global::IXVEVO.Controls.Properties.Resources.brushed_metal_bkg)
                    base.BackgroundImage = global::IXVEVO.Controls.Properties.Resources.brushed_metal_bkg;
            }
        }

        #endregion

        #region Event Methods

        public virtual void OnPageClosing()
        {
        }

        #endregion
    }
}
