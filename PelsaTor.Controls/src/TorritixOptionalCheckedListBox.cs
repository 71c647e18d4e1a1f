/*
 * Owner-drawn list box that gives each item an optional four-state check box. The states are kept
 * in a dictionary keyed by item index, and a missing entry means no box. Clicks pass from
 * OnMouseClick to TryChangeOptionalCheckState, which toggles only enabled boxes. It raises
 * ItemOptionalCheckStateChanged with a veto flag and, on approval, stores the new state and
 * repaints that one item through ReDrawItem. OnDrawItem paints the background, then the text
 * shifted past the box area, then the box image from an ImageList, then the focus rectangle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// Increases the default item height of the bas list box control
    /// </summary>
    public class TorritixOptionalCheckedListBox : TorritixListBox
    {
        #region const

        private const int TEXT_DISPLACEMENT_FROM_CHECKBOX = 5;

        /// <summary>
        /// Box images are drawn as 14x14 squares, inset 2 pixels from the item's left edge; the
        /// text offset in DrawItemText is built from these two values.
        /// </summary>
        private const int CHECKBOX_SIZE = 14;
        private const int CHECKBOX_DISPLACEMENT_FROM_BOUNDS = 2;

        /// <summary>
        /// One extra pixel of back color is painted past the box, so the cleared strip is 2 + 14 +
        /// 1 = 17 pixels wide.
        /// </summary>
        private const int SELECTION_BLUE_COLOR_START_FROM_CHECKBOX = 1;

        /// <summary>
        /// Alpha out of 255 for the text brush while the control is disabled.
        /// </summary>
        private const int ALFA_CONTROL_IS_NOT_ENABLED = 50;

        #endregion

        /// <summary>
        /// Holds entries only for items that show a box; NoneCheckBox is never stored.
        /// </summary>
        private readonly Dictionary<int, OptionalCheckState> _CheckStateList;
        /// <summary>
        /// Images are stored under the names of the four visible OptionalCheckState values, and
        /// DrawComboBox looks them up by those names.
        /// </summary>
        private readonly ImageList images;

        /// <summary>
        /// -1 means no click has been recorded; in two-step mode a toggle needs this to equal
        /// SelectedIndex.
        /// </summary>
        private int lastIndexClicked;

        #region events

        public event TorritixOptionalCheckStateEventHandler ItemOptionalCheckStateChanged;

        #endregion
                
        /// <summary>
        /// Default true: a single click toggles the selected item's box.
        /// </summary>
        private bool _enableSelectAndChange = true;
        
        #region constructor
        
        public TorritixOptionalCheckedListBox()
        {
            _CheckStateList = new Dictionary<int, OptionalCheckState>();

            images = new ImageList();
            images.ImageSize = new Size(CHECKBOX_SIZE, CHECKBOX_SIZE);
            images.Images.Add("EnabledChecked", Properties.Resources.EnabledChecked);
            images.Images.Add("LockedChecked", Properties.Resources.LockedChecked);
            images.Images.Add("EnabledUnChecked", Properties.Resources.EnabledUnChecked);
            images.Images.Add("LockedUnChecked", Properties.Resources.LockedUnChecked);

            // Owner drawing sends every item through OnDrawItem, and a fixed height keeps the
            // 16-pixel rows that the box-centering math expects.
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 16;

            lastIndexClicked = -1;
        }

        #endregion

        #region raise events

        /// <summary>
        /// After handlers return, TryChangeOptionalCheckState reads IsCanApplyNewState from this
        /// same object.
        /// </summary>
        protected virtual void OnItemOptionalCheckStateChanged(TorritixOptionalCheckStateEventsArgs e)
        {
            if (ItemOptionalCheckStateChanged != null)
                ItemOptionalCheckStateChanged(e);
        }

        #endregion

        #region properties
        
        /// <summary>
        /// if this flag set to true - the check-toggle happens only if selected item and clicked - are the same
        /// and when it set to false - the order is reversed
        /// </summary>
        public bool EnableSelectAndChange
        {
            get
            {
                return _enableSelectAndChange;
            }

            set
            {
                _enableSelectAndChange = value;
            }
        }

        public override int ItemHeight
        {
            get
            {
                return base.ItemHeight;
            }

            set
            {
                // Clamps to a 16-pixel minimum so the 14-pixel box fits: 10 becomes 16, and 20
                // stays 20.
                base.ItemHeight = ((value < 16) ? 16 : value);
            }
        }

        #endregion

        #region public methods
        
        public void AddItem(object item, OptionalCheckState checkState)
        {
            Items.Add(item);

            // Stores the state under Items.Count - 1; passing NoneCheckBox stores nothing.
            SetItemOptionalCheckState(Items.Count - 1, checkState);
        }

        public void AddItem(object item)
        {
            Items.Add(item);
        }

        /// <summary>
        /// Any index without an entry, including -1 from a failed lookup, reports NoneCheckBox.
        /// </summary>
        public OptionalCheckState GetItemOptionalCheckState(int index)
        {
            if (_CheckStateList.ContainsKey(index))
                return _CheckStateList[index];

            return OptionalCheckState.NoneCheckBox;
        }

        /// <summary>
        /// A string not found in Items sets indexOfItem to -1.
        /// </summary>
        public OptionalCheckState GetItemOptionalCheckState(string item, out int indexOfItem)
        {
            indexOfItem = Items.IndexOf(item);
            return GetItemOptionalCheckState(indexOfItem);
        }

        public OptionalCheckState GetItemOptionalCheckState(string item)
        {
            return GetItemOptionalCheckState(Items.IndexOf(item));
        }

        /// <summary>
        /// Both enabled and locked checked states count as checked, and no box counts as unchecked.
        /// </summary>
        public bool IsItemChecked(int index)
        {
            switch (GetItemOptionalCheckState(index))
            {
                case OptionalCheckState.EnabledChecked:
                case OptionalCheckState.LockedChecked:
                    return true;

                case OptionalCheckState.EnabledUnChecked:
                case OptionalCheckState.LockedUnChecked:
                case OptionalCheckState.NoneCheckBox:
                default:
                    return false;
            }
        }

        public bool IsItemChecked(string item, out int indexOfItem)
        {
            indexOfItem = Items.IndexOf(item);
            return IsItemChecked(indexOfItem);
        }

        public bool IsItemChecked(string item)
        {
            return IsItemChecked(Items.IndexOf(item));
        }

        /// <summary>
        /// Removes the index's entry, which hides its box.
        /// </summary>
        public void SetItemOptionalCheckState(int index)
        {
            SetItemOptionalCheckState(index, OptionalCheckState.NoneCheckBox);
        }

        /// <summary>
        /// A missing key already means NoneCheckBox, so that value removes the entry instead of
        /// being stored.
        /// </summary>
        public void SetItemOptionalCheckState(int index, OptionalCheckState checkState)
        {
            // Add or set
            if (checkState != OptionalCheckState.NoneCheckBox)
            {
                if (_CheckStateList.ContainsKey(index))
                    _CheckStateList[index] = checkState;
                else
                    _CheckStateList.Add(index, checkState);
            }
            // Remove
            else
            {
                if (_CheckStateList.ContainsKey(index))
                    _CheckStateList.Remove(index);
            }
        }

        #endregion

        #region events

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // One-step mode: every click records and toggles the current selection.
            if (_enableSelectAndChange)
            {
                lastIndexClicked = SelectedIndex;
                TryChangeOptionalCheckState(SelectedIndex);
            }
            else
            {
                // Two-step mode: a click on a newly selected item only records it, and a later
                // click on the same item toggles it. Example: click item 3 (records 3), click item
                // 3 again (toggles), click item 5 (records 5).
                if (lastIndexClicked == SelectedIndex)
                {
                    TryChangeOptionalCheckState(lastIndexClicked);
                }
                else
                {
                    lastIndexClicked = SelectedIndex;
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            // Routes a double-click through the same click logic after the base handler runs.
            OnMouseClick(e);
        }

        /// <summary>
        /// Only EnabledChecked and EnabledUnChecked toggle; locked states, no box and index -1 fall
        /// to default, and no event is raised.
        /// </summary>
        private void TryChangeOptionalCheckState(int index)
        {
            switch (GetItemOptionalCheckState(index))
            {
                case OptionalCheckState.EnabledChecked:
                    {
                        // The flag starts true, so the change applies unless a handler clears it.
                        // If the item is not a string, this cast throws InvalidCastException.
                        var eventArgs = new TorritixOptionalCheckStateEventsArgs((string)Items[index], index, OptionalCheckState.EnabledUnChecked, OptionalCheckState.EnabledChecked, true);
                        OnItemOptionalCheckStateChanged(eventArgs);

                        if (eventArgs.IsCanApplyNewState)
                        {
                            // Writes under lastIndexClicked, which both click paths make equal to
                            // index before calling here.
                            SetItemOptionalCheckState(lastIndexClicked, OptionalCheckState.EnabledUnChecked);
                            // Repaints only this item instead of invalidating the whole list.
                            ReDrawItem(index);
                        }
                    }
                    break;

                case OptionalCheckState.EnabledUnChecked:
                    {
                        var eventArgs = new TorritixOptionalCheckStateEventsArgs((string)Items[index], index, OptionalCheckState.EnabledChecked, OptionalCheckState.EnabledUnChecked, true);
                        OnItemOptionalCheckStateChanged(eventArgs);

                        if (eventArgs.IsCanApplyNewState)
                        {
                            SetItemOptionalCheckState(lastIndexClicked, OptionalCheckState.EnabledChecked);
                            ReDrawItem(index);
                        }
                    }
                    break;
                
                default:
                    break;
            }
        }

        /// <summary>
        /// This is a brute force method (for quick implementation). If the item is currently drawn on the 
        /// virtual surface - it calls the OnDrawItem and Redraws it.
        /// </summary>
        /// <param name="index"></param>
        protected void ReDrawItem(int index)
        {
            // Builds the draw args by hand from a Graphics on the window handle and the item's
            // rectangle, always marked Selected; OnDrawItem disposes this Graphics at its end.
            DrawItemEventArgs dIEE = new DrawItemEventArgs(Graphics.FromHwnd(Handle),
                                        Font,
                                        GetItemRectangle(index),
                                        index,
                                        DrawItemState.Selected);

            OnDrawItem(dIEE);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // With no items, nothing is drawn, not even the background.
            if (Items.Count > 0)
            {
                e.DrawBackground();

                // Text is drawn before the box, whose back-color strip then covers the selection
                // color to the left of the text.
                DrawItemText(e.Graphics, e.Bounds, e.Index);

                DrawComboBox(e.Graphics, e.Bounds, e.Index);

                e.DrawFocusRectangle();

                e.Graphics.Dispose();
            }
        }

        /// <summary>
        /// When a box is shown, this clears a 17-pixel strip at the item's left edge with BackColor
        /// and then centers a 14x14 image. With ItemHeight 16, Y moves by 8 - 7 = 1 and X moves by
        /// 2.
        /// </summary>
        private void DrawComboBox(Graphics g, Rectangle r, int index)
        {
            var checkState = GetItemOptionalCheckState(index);

            if (checkState != OptionalCheckState.NoneCheckBox)
            {
                r.Width = (CHECKBOX_SIZE + CHECKBOX_DISPLACEMENT_FROM_BOUNDS + SELECTION_BLUE_COLOR_START_FROM_CHECKBOX);
                g.FillRectangle(new SolidBrush(BackColor), r);
            }

            // r is created in e.Bounds.

            r.X += CHECKBOX_DISPLACEMENT_FROM_BOUNDS;
            r.Y += ItemHeight / 2 - CHECKBOX_SIZE / 2;
            r.Width = CHECKBOX_SIZE;
            r.Height = CHECKBOX_SIZE;

            switch (checkState)
            {
                case OptionalCheckState.EnabledChecked:
                    g.DrawImage(images.Images["EnabledChecked"], r);
                    break;

                case OptionalCheckState.LockedChecked:
                    g.DrawImage(images.Images["LockedChecked"], r);
                    break;

                case OptionalCheckState.EnabledUnChecked:
                    g.DrawImage(images.Images["EnabledUnChecked"], r);
                    break;

                case OptionalCheckState.LockedUnChecked:
                    g.DrawImage(images.Images["LockedUnChecked"], r);
                    break;

                default:
                    // Reached only for values outside the five declared states.
                    throw new ArgumentOutOfRangeException("OptionalCheckState has new value, which does not supported");

                // No box: the method returns without drawing an image or clearing a strip.
                case OptionalCheckState.NoneCheckBox:
                    return;                    
            }
        }

        private void DrawItemText(Graphics g, Rectangle r, int index)
        {
            // Display text
            var sShow = string.Empty;

            // Skips index -1, so no text is drawn for it.
            if (index != -1 && Items.Count != 0)
            {
                // Text starts 14 + 2 + 2 - 1 = 17 pixels right of the bounds, and the width
                // shrinks by the same amount, whether or not the item has a box.
                r.X += (CHECKBOX_SIZE + CHECKBOX_DISPLACEMENT_FROM_BOUNDS + CHECKBOX_DISPLACEMENT_FROM_BOUNDS - 1);                
                // Centers vertically by the truncated font size: with ItemHeight 16 and an
                // 8.25-point font, the offset is (16 - 8) / 2 = 4.
                r.Y += (ItemHeight - (int)Font.Size) / 2;
                r.Width -= (CHECKBOX_SIZE + CHECKBOX_DISPLACEMENT_FROM_BOUNDS + CHECKBOX_DISPLACEMENT_FROM_BOUNDS - 1);


                // Without a DisplayMember, the item's own ToString is shown.
                if (string.IsNullOrEmpty(DisplayMember))
                {
                    sShow = Items[index].ToString();
                }
                else
                {
                    // DisplayMember names a public field or property on each item; no match falls
                    // back to the list's item text, and any other member kind leaves the text empty.
                    MemberInfo[] menberInfos = Items[index].GetType().GetMember(DisplayMember);
                    MemberInfo menberInfo = menberInfos.Length > 0 ? menberInfos[0] : null;
                    if (menberInfo == null)
                        sShow = GetItemText(Items[index]);
                    else
                    switch (menberInfo.MemberType)
                    {
                        case MemberTypes.Field:
                            var fieldInfo = menberInfo as FieldInfo;

                            if (fieldInfo != null)
                                sShow = fieldInfo.GetValue(Items[index]).ToString();
                            break;

                        case MemberTypes.Property:
                            var propertyInfo = menberInfo as PropertyInfo;

                            if (propertyInfo != null)
                                sShow = propertyInfo.GetValue(Items[index], null).ToString();
                            break;
                    }
                }

                Color foreColor = ForeColor;
                // A disabled control draws the fore color at alpha 50.
                var foreBrush = new SolidBrush(Enabled ? foreColor : Color.FromArgb(ALFA_CONTROL_IS_NOT_ENABLED, foreColor));

                // Right-to-left layout uses direction and line-limit flags; otherwise default
                // formatting is used.
                if(RightToLeft == RightToLeft.Yes)
                {
                    g.DrawString(sShow, Font, foreBrush, r, new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.LineLimit));
                }
                else
                {
                    g.DrawString(sShow, Font, foreBrush, r);
                }

                // The brush is created for each item, so it is disposed after each draw.
                foreBrush.Dispose();
            }
        }

        #endregion
    }
}
