using System.ComponentModel;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// A specialized listview
    /// </summary>
    public class SMListView : ListView
    {
        #region Designer Generated Code

        private IContainer components;

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            // components is created in InitializeComponent, which every constructor runs; base
            // disposal always runs.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public SMListView()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor that takes a container for the designer
        /// </summary>
        /// <param name="container"></param>
        public SMListView( IContainer container )
            : this()
        {
            container.Add( this );
        }

        #endregion
    }
}
