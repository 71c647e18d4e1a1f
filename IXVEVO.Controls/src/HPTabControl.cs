/*
 * Provides a tab control whose pages are reached through a nested collection that accepts only
 * HPTabPage objects. The collection wraps the SMTabControl page collection and keeps this control
 * as its owner. Every Add overload ends in the single-page Add, which validates the page and
 * places it directly into the owner's Controls. The indexers read through the base collection and
 * cast the result back to HPTabPage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
	[System.Runtime.InteropServices.ComVisible(true)]
	[DesignerAttribute(typeof(IXVEVO.Controls.HPTabControlDesigner))]
	[DefaultEvent("SelectedIndexChanged")]
	[ DefaultProperty("TabPages")]
	public class HPTabControl : SMTabControl
	{
		private HPTabPageCollection _hpTabPageCollection;
		private System.ComponentModel.IContainer components = null;

		#region constructors
		public HPTabControl()
		{
			//
			// Required for Windows.Forms.Class Composition Designer support
			//
			InitializeComponent();
			// The collection holds this control as its owner, so pages added through it go into
			// this control's Controls.
			_hpTabPageCollection = new HPTabPageCollection(this);
			this.Font = SeltaRel.FieldLabelFont;
		}
		#endregion constructors

		/// <summary>
		/// The collection is created once in the constructor and can only be read here; the
		/// designer does not serialize it.
		/// </summary>
		[Editor("PelsaTor.Presentation.HPTabPageCollectionEditor, PelsaTor.Controls.dll", typeof(System.Drawing.Design.UITypeEditor)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[MergableProperty(false)]
		public HPTabPageCollection TabPages
		{
			get
			{
				return this._hpTabPageCollection;
			}
		}


		/// <summary>
		/// Hidden from the property grid and from designer serialization, so the designer writes no
		/// value for it and the font set in the constructor stays in place.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Font Font
		{
			get
			{
				return base.Font;
			}
			set 
			{
				base.Font = value;
			}
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Class Composition Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HPTabControl
			// 
			this.Name = "HPTabControl";
			this.Size = new System.Drawing.Size(427, 316);
			this.ResumeLayout(false);

		}
		#endregion

		public class HPTabPageCollection : SMTabControl.SMTabPageCollection
		{
			private HPTabControl _owner;

			#region constructors
			public HPTabPageCollection(HPTabControl p_owner) : base (p_owner)
			{
				this._owner = p_owner;
			}
			#endregion constructors

			public void Add(System.Windows.Forms.TabPage value)
			{
				if (value == null) 
				{  
					throw new System.ArgumentNullException("value"); 
				}
				else if (value.GetType() != typeof(IXVEVO.Controls.HPTabPage))
				{
					throw new System.Exception("Value parameter should be HPTabPage");
				}

				this._owner.Controls.Add(value);
			}

			public void Add(string key, string text)
			{
				HPTabPage tabPage = new HPTabPage();
				tabPage.Name = key;
				tabPage.Text = text;
				Add(tabPage);
			}
			public void Add(string key, string text, int imageIndex)
			{
				HPTabPage tabPage = new HPTabPage();
				tabPage.Name = key;
				tabPage.Text = text;
				tabPage.ImageIndex = imageIndex;
				Add(tabPage);
			}
			public void Add(string key, string text, string imageKey)
			{
				HPTabPage tabPage = new HPTabPage();
				tabPage.Name = key;
				tabPage.Text = text;
				tabPage.ImageKey = imageKey;
				Add(tabPage);
			}


			public void AddRange(System.Windows.Forms.TabPage[] pages)
			{
				if (pages == null)
				{ 
					throw new System.ArgumentNullException("pages"); 
				}
				// The loop variable casts each element. A page of another type throws
				// InvalidCastException, and a null element reaches Add's null check. Pages added
				// before the failing element stay in the control.
				foreach (HPTabPage page in pages)
				{
					this.Add(page);
				}
			}
			
		
			/// <summary>
			/// The specified index member sets and gets the tab page at the specified index position. 
			/// </summary>
			public HPTabPage this[int index]
			{
				get
				{
					// Returns null when the page at that position is not an HPTabPage.
					return base[index] as HPTabPage;
				}
				set
				{
					base[index] = value;
				}
			}

			/// <summary>
			/// The specified key member gets the tab page at the specified key position. 
			/// </summary>
			public HPTabPage this[string key]
			{
				get
				{
					return base[key] as HPTabPage;
				}
			}
		}
	}
}
