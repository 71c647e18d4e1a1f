/*
 * A label whose font comes from a LabelType and whose digits are converted in both directions.
 * Setting LabelType maps each enum case to a TorritixStyles font. Font is hidden from the designer
 * and never serialized, so the type alone decides it. When the text changes, OnTextChanged
 * rewrites it through SMEuropeanToNativeDigits, using a flag to block re-entry. The Text getter
 * passes the stored text through SMNativeToEuropeanDigits and uses Invoke when it is called off
 * the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
	/// <summary>
	/// Summary description for TorritixLabel.
	/// </summary>
	public class TorritixLabel : SMLabel
	{
		private System.ComponentModel.IContainer components = null;

		private string _text;

		public TorritixLabel() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Until LabelType is assigned, the font is the one for the default labelType.
			this.FlatStyle = FlatStyle.Flat;
			this.Font = TorritixStyles.ValueLabelFont;
		}

		public TorritixLabel(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();

			this.FlatStyle = FlatStyle.Flat;
			this.Font = TorritixStyles.ValueLabelFont;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if( components != null )
				    components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Code added to support Property ShouldSerialize Method (4)
		/// <summary>
		/// Required method for Designer support - do not modify
		/// </summary>
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
		}
        #endregion

		/// <summary>
		/// Value matches the ValueLabelFont the constructors set, so the initial font and the
		/// default type agree.
		/// </summary>
		private LabelType labelType = LabelType.Value;

		[DefaultValueAttribute(LabelType.Value)]
		[CategoryAttribute("Appearance")]
		public LabelType LabelType
		{
			get
			{
				return this.labelType;
			}
			set
			{
				// The field is stored before the switch, so for an unlisted value it keeps that
				// value even though the setter throws.
				this.labelType = value;

				switch (this.labelType)
				{
					case LabelType.Field :
						this.Font = TorritixStyles.FieldLabelFont;
						break;
					case LabelType.Value :
						this.Font = TorritixStyles.ValueLabelFont;
						break;
					case LabelType.Group :
						this.Font = TorritixStyles.GroupLabelFont;
						break;
					case LabelType.SubGroup :
						this.Font = TorritixStyles.SubGroupLabelFont;
						break;
					case LabelType.ContentTitle :
						this.Font = TorritixStyles.ContentTitleFont;
						break;
					case LabelType.SectionTitle :
						this.Font = TorritixStyles.SectionTitleFont;
						break;					
					case LabelType.DescriptiveText :
						this.Font = TorritixStyles.DescriptiveTextFont;
						break;
					case LabelType.Label :
						this.Font = TorritixStyles.LabelFont;
						break;
					case LabelType.BreadcrumbCurrent :
						this.Font = TorritixStyles.BreadcrumbCurrentLabelFont;
						break;
					default:
						// Reached for any value with no case, such as an integer cast to
						// LabelType.
						throw new Exception("Unsupported LabelType");
				}
			}
		}

		#region Code added to support Property ShouldSerialize Method (1)
		/// <summary>
		/// Implementation of Property ShouldSerialize Method.
		/// </summary>
		public bool ShouldSerializeFont()
		{
			// False keeps Font out of designer-generated code, so the font is always rebuilt from
			// LabelType when the label loads.
			return false;
		}
		#endregion

		#region Code added to support Property Hide Method

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Font Font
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

		#endregion

		public virtual string Text
		{
			get
			{
				// GetArabicText reads base.Text, a control property, so off the UI thread it runs
				// through Invoke. It hands its result back through the _text field.
				if (!this.InvokeRequired)
					GetArabicText();
				else
					this.Invoke(new MethodInvoker(GetArabicText));

				return _text;
			}
			set
			{
				base.Text = value;
			}
		}

		private void GetArabicText()
		{
			// With the string as the only argument to "{0}", any change to it comes from the
			// SMNativeToEuropeanDigits provider.
			_text = string.Format(SMFormatProviders.SMNativeToEuropeanDigits, "{0}", base.Text);
		}

		private bool _isProviderChangingText;
		protected override void OnTextChanged(EventArgs e)
		{
			// Assigning base.Text below raises TextChanged again. The flag makes that nested call
			// do nothing, so the conversion runs once and handlers get a single event.
			if (!_isProviderChangingText && !this.IsDisposed)
			{
				_isProviderChangingText = true;

				base.Text = string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);

				base.OnTextChanged(e);
				_isProviderChangingText = false;
			}
		}
	}
}
