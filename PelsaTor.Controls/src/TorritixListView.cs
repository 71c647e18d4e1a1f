/*
 * Extends SMListView with right-to-left mirroring, digit formatting of Text, and an owner-drawn
 * details mode in which each cell can host a live control bound to an object from DataSource. The
 * caller first sets ControlDetailsViewEnabled (which needs OwnerDraw and Details view), then
 * registers columns with AddAdvancedColumn, then assigns DataSource. RefreshDataSource turns each
 * source object into a TorritixListViewItem whose subitems create and bind the hosted controls.
 * _objectItemHash maps source objects to their items so later refreshes update, add or remove
 * rows. While painting, DrawItem hides the hosted controls and DrawSubItem moves each one onto its
 * cell and shows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PelsaTor.Presentation{
	public class TorritixListView : SMListView{
		#region Mirrored
		/// <summary>
		/// Extended window styles for mirrored layout; NOINHERITLAYOUT keeps child windows from
		/// inheriting the mirroring, so the header is styled by hand in OnHandleCreated.
		/// </summary>
		private const int WS_EX_LAYOUTRTL = 0x00400000;
		private const int WS_EX_NOINHERITLAYOUT = 0x00100000;
		private const int LVM_GETHEADER = 0x1000 + 31;
		private const int GWL_EXSTYLE = -20;
		private bool _mirrored;
		[DefaultValue(false)]
		[Localizable(true)]
		[Browsable(true)]
		[Category("Appearance")]
		[Description("Change to the right-to-left layout.")]
		public bool Mirrored{
			get{ return _mirrored; }
			// The setter only raises the change notification; the style itself is applied through
			// CreateParams and OnHandleCreated when a handle is created.
			set{
				if (this._mirrored != value){
					this._mirrored = value;
					this.OnRightToLeftChanged(EventArgs.Empty);
				}
			}
		}

		protected override CreateParams CreateParams{
			get{
				CreateParams createParams = base.CreateParams;
				if (_mirrored)
					createParams.ExStyle |= WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT;
				return createParams;
			}
		}

		protected override void OnHandleCreated(EventArgs e){
			base.OnHandleCreated(e);
			// The header is a separate child window that does not inherit the list's layout, so
			// its extended style is read, OR-ed with the mirroring bits and written back.
			if (_mirrored){
				IntPtr hWndHeader = SendMessage(new HandleRef(this, this.Handle), (IntPtr)LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
				// Extended styles fit in 32 bits, so truncating the pointer-sized result to int
				// keeps every flag.
				int dwStyle = (int)GetWindowLong(new HandleRef(this, hWndHeader), GWL_EXSTYLE);
				_ = SetWindowLong(new HandleRef(this, hWndHeader), GWL_EXSTYLE, new HandleRef(this, (IntPtr)(dwStyle | WS_EX_LAYOUTRTL | WS_EX_NOINHERITLAYOUT)));
			}
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hWnd, IntPtr msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
		public static extern IntPtr SetWindowLongPtr32(HandleRef hWnd, int nIndex, HandleRef dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
		public static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, HandleRef dwNewLong);

		[DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
		public static extern IntPtr GetWindowLong32(HandleRef hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", CharSet = CharSet.Auto)]
		public static extern IntPtr GetWindowLongPtr64(HandleRef hWnd, int nIndex);

		/// <summary>
		/// A 4-byte IntPtr means a 32-bit process, which calls the plain
		/// GetWindowLong/SetWindowLong exports; otherwise the Ptr variants are used.
		/// </summary>
		public static IntPtr GetWindowLong(HandleRef hWnd, int nIndex){
			return IntPtr.Size == 4 ? GetWindowLong32(hWnd, nIndex) : GetWindowLongPtr64(hWnd, nIndex);
		}

		public static IntPtr SetWindowLong(HandleRef hWnd, int nIndex, HandleRef dwNewLong){
			return IntPtr.Size == 4 ? SetWindowLongPtr32(hWnd, nIndex, dwNewLong) : SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
		}
		#endregion
		#region Text
		string _text;

		public virtual new string Text
		{
			get
			{
				// Off the UI thread, the read of base.Text is marshalled with Invoke; either way
				// the formatted value lands in _text and is returned from there.
				if (!InvokeRequired)
					GetArabicText();
				else
					Invoke((MethodInvoker)delegate { GetArabicText(); });

				return _text;
			}
			set
			{
				// The setter stores the value unformatted; OnTextChanged then reformats it with
				// the other provider.
				base.Text = value;
			}
		}

		private void GetArabicText() => _text = string.Format(Common.SMFormatProviders.SMNativeToEuropeanDigits,"{0}", base.Text);
		bool _isProviderChangingText;

		protected override void OnTextChanged(EventArgs e)
		{
			// Assigning base.Text inside the handler raises OnTextChanged again; the flag makes
			// that nested call a no-op, so TextChanged is raised once with the reformatted text.
			if (!_isProviderChangingText && !IsDisposed)
			{
				_isProviderChangingText = true;
				base.Text = string.Format(Common.SMFormatProviders.SMEuropeanToNativeDigits, "{0}", base.Text);
				base.OnTextChanged(e);
				_isProviderChangingText = false;
			}
		}
		#endregion
		private delegate void RefreshDataSourceDelegate();
		private IContainer components;
		/// <summary>
		/// The designer-style components container is created first; FullRowSelect is then enabled
		/// for every instance.
		/// </summary>
		public TorritixListView(){
			InitializeComponent();
			FullRowSelect = true;
		}
		public TorritixListView(IContainer container) : this() => container.Add(this);
		/// <summary>
		/// -2 never matches a real item index, so the first DrawItem always hides all hosted
		/// controls.
		/// </summary>
		private int _nextIndex = -2;
		bool _SelectionByControlClickEnabled;
		[DefaultValue(false)]
		public bool SelectionByControlClickEnabled{
			get{ return _SelectionByControlClickEnabled; }
			set{ _SelectionByControlClickEnabled = value; }
		}
		bool _changeControlBackColor;
		[DefaultValue(false)]
		public bool SelectedControlBackColorEnabled{
			get{ return _changeControlBackColor; }
			set{ _changeControlBackColor = value; }
		}
		bool _cDetailListViewEnabled;
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(false)]
		public bool ControlDetailsViewEnabled{
			get{ return _cDetailListViewEnabled; }
			// Turning the mode on throws unless OwnerDraw is true and View is Details; turning it
			// off also resets OwnerDraw and detaches the three draw handlers.
			set{
				_cDetailListViewEnabled = value;
				if (_cDetailListViewEnabled){
					if (OwnerDraw && View == View.Details){
						DrawSubItem += TorritixListView_DrawSubItem;
						DrawItem += TorritixListView_DrawItem;
						DrawColumnHeader += TorritixListView_DrawColumnHeader;
						DoubleBuffered = true;
					} else
						throw new Exception("Ensure that TorritixListView.OwnerDraw == true and TorritixListView.View == Details!");
				} else{
					OwnerDraw = false;
					DrawSubItem -= TorritixListView_DrawSubItem;
					DrawItem -= TorritixListView_DrawItem;
					DrawColumnHeader -= TorritixListView_DrawColumnHeader;
				}
			}
		}
		int _controlsCont;
		IList _dataSource;
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IList DataSource{
			get{ return _dataSource; }
			// The source is stored first, then the refresh runs on the UI thread, through Invoke
			// when called from another thread.
			set{
				_dataSource = value;
				if (InvokeRequired){
					Invoke(new RefreshDataSourceDelegate(RefreshDataSource));
					return;
				}
				RefreshDataSource();
			}
		}
		List<TorritixListViewColumn> _listViewFields;
		Hashtable _objectItemHash;

		public void AddAdvancedColumn(ColumnHeader p_columnHeader, string p_dataSourceObjectPropertyName, Type p_ControlType, Margins p_controlMargings, string p_controlPropertyName){
			// Throws unless the details mode is on; the header is added to Columns only if it is
			// not already there, and each call appends one column descriptor.
			if (!_cDetailListViewEnabled) throw new Exception("ControlDetailsViewEnabled should be set to true!");
			if (_listViewFields == null) _listViewFields = new List<TorritixListViewColumn>();
			if (_objectItemHash == null) _objectItemHash = new Hashtable();
			if (Columns.IndexOf(p_columnHeader) < 0) Columns.Add(p_columnHeader);
			_listViewFields.Add(new TorritixListViewColumn(p_columnHeader, p_ControlType, p_controlMargings, p_controlPropertyName, p_dataSourceObjectPropertyName, false));
		}

		public void AddAdvancedColumn(ColumnHeader p_columnHeader, string p_dataSourceObjectPropertyName, Type p_ControlType, Margins p_controlMargings, string p_controlPropertyName, bool p_selectOnControlClickEnabled){
			if (!_cDetailListViewEnabled) throw new Exception("ControlDetailsViewEnabled should be set to true!");
			if (_listViewFields == null) _listViewFields = new List<TorritixListViewColumn>();
			if (_objectItemHash == null) _objectItemHash = new Hashtable();
			if (Columns.IndexOf(p_columnHeader) < 0) Columns.Add(p_columnHeader);
			_listViewFields.Add(new TorritixListViewColumn(p_columnHeader, p_ControlType, p_controlMargings, p_controlPropertyName, p_dataSourceObjectPropertyName, p_selectOnControlClickEnabled));
		}

		/// <summary>
		/// Immutable description of one advanced column: its header, the control type to host (or
		/// null for plain text), margins inside the cell, and the property names linking the
		/// control to the source object.
		/// </summary>
		internal class TorritixListViewColumn {
			internal TorritixListViewColumn(ColumnHeader p_columnHeader, Type p_ControlType, Margins p_controlMargings, string p_controlPropertyName, string p_dataSourceObjectPropertyName, bool p_selectOnControlClickEnabled){
				_columnHeader = p_columnHeader;
				_controlType = p_ControlType;
				_controlMargings = p_controlMargings;
				_controlPropertyName = p_controlPropertyName;
				_dataSourceObjectPropertyName = p_dataSourceObjectPropertyName;
				_selectOnControlClickEnabled = p_selectOnControlClickEnabled;
			}
			readonly ColumnHeader _columnHeader;
			readonly Margins _controlMargings;
			readonly string _controlPropertyName;
			readonly Type _controlType;
			readonly string _dataSourceObjectPropertyName;
			readonly bool _selectOnControlClickEnabled;
			internal ColumnHeader ColumnHeader {
				get{ return _columnHeader; }
			}

			internal Type ControlType {
				get{ return _controlType; }
			}

			internal Margins ControlMargings {
				get{ return _controlMargings; }
			}

			internal string ControlPropertyName {
				get{ return _controlPropertyName; }
			}

			internal string DataSourceObjectPropertyName {
				get{ return _dataSourceObjectPropertyName; }
			}

			internal bool SelectOnControlClickEnabled {
				get{ return _selectOnControlClickEnabled; }
			}
		}

		public void RefreshDataSource(){
			// Does nothing until the mode is on, a source is set and at least one column is
			// registered.
			if (!_cDetailListViewEnabled || _dataSource == null || _listViewFields == null || _listViewFields.Count == 0) return;
			lock (_dataSource){
				// Entries must be non-null, since they serve as Hashtable keys and receive Equals
				// calls. An object already in the hash only has its subitem values re-copied, so a
				// duplicate entry in the source yields one row, not two.
				foreach (object dataSourceObject in _dataSource){
					TorritixListViewItem dllvi = _objectItemHash[dataSourceObject] as TorritixListViewItem;
					if (dllvi != null){
						foreach (TorritixListViewItem.TorritixListViewSubItem dllvsi in dllvi.SubItems){
							dllvsi.SetValue();
						}
					} else{
						dllvi = new TorritixListViewItem(dataSourceObject, _listViewFields);
						dllvi.RePopulateSubItems();
						foreach (object sitem in dllvi.SubItems){
							TorritixListViewItem.TorritixListViewSubItem dllvsi = sitem as TorritixListViewItem.TorritixListViewSubItem;
							if (dllvsi != null && dllvsi.Control != null){
								// A running counter gives each hosted control a unique Name, for
								// example some_control_0, some_control_1.
								dllvsi.Control.Name = string.Format("some_control_{0}", _controlsCont++);
								Controls.Add(dllvsi.Control);
							}
						}
						Items.Add(dllvi);
						_objectItemHash.Add(dataSourceObject, dllvi);
					}
				}
				// Keys are collected first and removed afterwards because a Hashtable cannot be
				// changed while it is being enumerated.
				ArrayList removeList = new ArrayList();
				foreach (DictionaryEntry entry in _objectItemHash){
					// isStale stays true only when the key is absent from the source, which
					// marks it for removal.
					bool isStale = true;
					// Matching uses Equals against every source entry, so this pass costs rows
					// times source entries.
					foreach (object dataSourceObject in _dataSource){
						if (dataSourceObject.Equals(entry.Key)){
							isStale = false;
							break;
						}
					}
					if (isStale) removeList.Add(entry.Key);
				}

				foreach (object dataSourceObject in removeList){
					TorritixListViewItem dllvi = _objectItemHash[dataSourceObject] as TorritixListViewItem;
					if (dllvi != null){
						foreach (TorritixListViewItem.TorritixListViewSubItem dllvsi in dllvi.SubItems){
							// Each hosted control is taken out of Controls and disposed before its
							// row leaves both the hash and Items.
							Controls.Remove(dllvsi.Control);
							if (dllvsi.Control != null) dllvsi.Control.Dispose();
						}
					}
					_objectItemHash.Remove(dataSourceObject);
					Items.Remove(dllvi);
				}
				removeList.Clear();

				// Invalidating every row triggers the draw handlers again, so the hosted controls
				// are repositioned for the new contents.
				foreach (ListViewItem item in Items){
					Invalidate(item.Bounds);
				}
			}
		}

		void TorritixListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e){
			if (!_cDetailListViewEnabled) return;
			// Headers are left to the default renderer; only cells get custom placement.
			e.DrawDefault = true;
		}

		void TorritixListView_DrawItem(object sender, DrawListViewItemEventArgs e){
			if (!_cDetailListViewEnabled) return;
			// Rows paint in consecutive order within one pass, so a mismatch marks a new pass and
			// every hosted control is hidden; DrawSubItem then shows only the controls of rows
			// actually painted. Example: painting rows 0, 1, 2 hides once at row 0 (-2 differs
			// from 0), then _nextIndex becomes 1 and 2; a later lone repaint of row 5 finds 3,
			// hides everything, and shows only row 5's controls.
			if (_nextIndex != e.ItemIndex){
				foreach (ListViewItem ivitem in Items){
					TorritixListViewItem dllvi = ivitem as TorritixListViewItem;
					if (dllvi == null) continue;
					try{
						foreach (TorritixListViewItem.TorritixListViewSubItem dllvsi in dllvi.SubItems){
							if (dllvsi.Control != null) dllvsi.Control.Visible = false;
						}
					} catch (Exception){
					}
				}
			}
			_nextIndex = e.ItemIndex + 1;
		}

		void TorritixListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e){
			if (!_cDetailListViewEnabled) return;
			// The default cell drawing still runs; the hosted control is layered on top of it.
			e.DrawDefault = true;
			TorritixListViewItem.TorritixListViewSubItem dllvsi = e.SubItem as TorritixListViewItem.TorritixListViewSubItem;
			if (dllvsi == null) return;
			if (dllvsi.Control != null){
				// Width comes from the column header, not the subitem bounds. Example: cell at
				// (100,20), height 18, column width 80, margins left 2, top 1, right 3, bottom 1
				// give bounds (102,21,75,16).
				dllvsi.Control.Bounds =
					new Rectangle(e.SubItem.Bounds.Location.X + dllvsi.TorritixListViewColumn.ControlMargings.Left,
									e.SubItem.Bounds.Location.Y + dllvsi.TorritixListViewColumn.ControlMargings.Top,
									dllvsi.TorritixListViewColumn.ColumnHeader.Width - (dllvsi.TorritixListViewColumn.ControlMargings.Left + dllvsi.TorritixListViewColumn.ControlMargings.Right),
									e.SubItem.Bounds.Height - (dllvsi.TorritixListViewColumn.ControlMargings.Top + dllvsi.TorritixListViewColumn.ControlMargings.Bottom));
				dllvsi.Control.Visible = true;
				if (_changeControlBackColor) dllvsi.Control.BackColor = e.SubItem.BackColor;
			}
		}

		protected override void Dispose(bool disposing){
			if (disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
			components = new Container();
		}

		public class TorritixListViewItem : ListViewItem{
			public class TorritixListViewSubItem : ListViewSubItem{
				readonly Control _control;
				readonly TorritixListViewColumn _dlvc;
				readonly TorritixListViewItem _parentListViewItem;
				readonly object _dataSourceObject;
				/// <summary>
				/// The subitem starts with empty text; SetValue later fills the text or the
				/// control.
				/// </summary>
				internal TorritixListViewSubItem(ListViewItem p_parentListView, object p_DataSourceObject, TorritixListViewColumn p_dlvc) : base(p_parentListView, string.Empty){
					Font = TorritixStyles.ValueLabelFont;
					_dataSourceObject = p_DataSourceObject;
					_dlvc = p_dlvc;
					_parentListViewItem = p_parentListView as TorritixListViewItem;
					if (_dlvc.ControlType != null){
						// ControlType needs a public parameterless constructor; an instance that
						// is not a Control leaves the cell without a hosted control.
						_control = _dlvc.ControlType.GetConstructor(new Type[]{ }).Invoke(new object[]{ }) as Control;
						if (_control != null){
							// The control stays hidden until DrawSubItem places it on its cell.
							_control.Visible = false;
							try{
								PropertyInfo pi = p_DataSourceObject.GetType().GetProperty(_dlvc.DataSourceObjectPropertyName);
								// A data binding is added only when the source object has a
								// property of that name; any binding exception is traced and
								// ignored, and the control is still kept.
								if (pi != null) _control.DataBindings.Add(_dlvc.ControlPropertyName, p_DataSourceObject, _dlvc.DataSourceObjectPropertyName);
							} catch (Exception ex){ Trace.WriteLine(string.Format("Binding exception for a control in TorritixListView!\n{0}", ex.Message)); }
							_control.MouseClick += _control_MouseClick;
						}
					}
				}

				private void _control_MouseClick(object sender, MouseEventArgs e){
					// Selection happens when either the list-wide flag or this column's flag is
					// set; the existing selection is cleared first, so only this row ends up
					// selected, and the list then takes focus.
					if (((TorritixListView)_parentListViewItem.ListView).SelectionByControlClickEnabled || _dlvc.SelectOnControlClickEnabled){
						_parentListViewItem.ListView.SelectedItems.Clear();
						_parentListViewItem.ListView.SelectedIndices.Add(_parentListViewItem.Index);
						_parentListViewItem.ListView.Select();
					}
				}
				public Control Control {
					get{ return _control; }
				}
				internal TorritixListViewColumn TorritixListViewColumn {
					get{ return _dlvc; }
				}

				[Browsable(false)]
				public new Font Font {
					get{ return base.Font; }
					set{ base.Font = value; }
				}

				/// <summary>
				/// Together with the hidden Font property, stops the designer from serialising the
				/// fixed style font.
				/// </summary>
				public bool ShouldSerializeFont(){ return false; }
				/// <summary>
				/// With a hosted control, the named control property must exist; the source value
				/// is read from a public property, or from a public field of that name when no
				/// property exists, and written into the control. Without a control, the same value
				/// becomes the subitem text, with null shown as an empty string.
				/// </summary>
				public void SetValue(){
					if (_control != null){
						PropertyInfo controlPropertyInfo = _control.GetType().GetProperty(_dlvc.ControlPropertyName);
						// A read-only control property leaves the control unchanged.
						if (controlPropertyInfo.CanWrite){
							PropertyInfo objectPropertyInfo = _dataSourceObject.GetType().GetProperty(_dlvc.DataSourceObjectPropertyName);
							if (objectPropertyInfo != null){
								if (objectPropertyInfo.CanRead){
									controlPropertyInfo.SetValue(_control, objectPropertyInfo.GetValue(_dataSourceObject, null), null);
								}
							} else{
								FieldInfo objectFieldInfo = _dataSourceObject.GetType().GetField(_dlvc.DataSourceObjectPropertyName);
								if (objectFieldInfo != null){
									controlPropertyInfo.SetValue(_control, objectFieldInfo.GetValue(_dataSourceObject), null);
								}
							}
						}
					} else{
						PropertyInfo objectPropertyInfo = _dataSourceObject.GetType().GetProperty(_dlvc.DataSourceObjectPropertyName);
						if (objectPropertyInfo != null){
							if (objectPropertyInfo.CanRead){
								base.Text = (objectPropertyInfo.GetValue(_dataSourceObject, null) ?? string.Empty).ToString();
							}
						} else{
							FieldInfo objectFieldInfo = _dataSourceObject.GetType().GetField(_dlvc.DataSourceObjectPropertyName);
							if (objectFieldInfo != null){
								base.Text = (objectFieldInfo.GetValue(_dataSourceObject) ?? string.Empty).ToString();
							}
						}
					}
				}
			}

			readonly List<TorritixListViewColumn> _columnsInfo;
			readonly object _dataSourceObject;
			internal TorritixListViewItem(object p_DataSourceObject, List<TorritixListViewColumn> p_columnsInfo){
				_dataSourceObject = p_DataSourceObject;
				_columnsInfo = p_columnsInfo;
				Text = string.Empty;
				Font = TorritixStyles.ValueLabelFont;
			}
			internal object DataSourceObject {
				get{ return _dataSourceObject; }
			}

			[Browsable(false)]
			public new Font Font {
				get{ return base.Font; }
				set{ base.Font = value; }
			}

			/// <summary>
			/// Pads with empty subitems up to the column count, then replaces each slot in order,
			/// so subitem i belongs to the i-th registered column; each new subitem copies its
			/// value at once.
			/// </summary>
			internal void RePopulateSubItems(){
				SubItems.Clear();
				while (SubItems.Count < _columnsInfo.Count){
					SubItems.Add(string.Empty);
				}
				int index = 0;
				foreach (TorritixListViewColumn dllv in _columnsInfo){
					TorritixListViewSubItem sItem = new TorritixListViewSubItem(this, _dataSourceObject, dllv);
					SubItems[index++] = sItem;
					sItem.SetValue();
				}
			}

			public bool ShouldSerializeFont(){ return false; }
		}
	}
}
