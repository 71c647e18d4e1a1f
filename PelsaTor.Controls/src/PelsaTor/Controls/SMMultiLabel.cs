/*
 * Lays out multi-line text as a stack of auto-sized Label and LinkLabel children, wrapping word by
 * word to the control's width. The text can embed links written as {display|tag>}, and each one
 * becomes a LinkLabel whose click raises LinkClicked with its tag. Setting Text or resizing the
 * control calls HandleTextChange, which discards all children and rebuilds them. For each piece,
 * GetMaxLength measures how many characters fit in what is left of the row, SplitString cuts the
 * words into chunks of that size, the first chunk is placed, and the rest is measured again.
 * GetMaxLength also records the widest run it measured in _maxStringLength, which the Autosize
 * path turns into the control's width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PelsaTor.Controls
{
    public class SMMultiLabel : UserControl
    {
        private IContainer components = null;
        private string _text;
        /// <summary>
        /// Vertical step in pixels for each source line after the first, and for the row jump when
        /// a link does not fit; wraps caused by a full row use the placed label's own height
        /// instead.
        /// </summary>
        private int _height=15;
        private Padding _padding = new Padding(0);
        private Font _font;
        private bool _autosize = false;
        /// <summary>
        /// Widest fitting prefix, in pixels, that GetMaxLength has measured since the last rebuild.
        /// </summary>
        private float _maxStringLength = 0f;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SMMultiLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SMMultiLabel";
            this.Size = new System.Drawing.Size(252, 39);
            this.SizeChanged += new System.EventHandler(this.SMMultiLabel_SizeChanged);
            this.ResumeLayout(false);

        }

        public SMMultiLabel()
        {
            InitializeComponent();
            // Font, LabelHeight, Padding and Autosize only take effect at the next rebuild, which
            // a Text change or a resize triggers.
            Font=SMStyles.FieldLabelFont;
        }
        public SMMultiLabel(Font font)
            : this()
        {
            Font = font;
            // A null font falls back to the same style font that the parameterless constructor
            // sets.
            if (Font == null)
                Font = SMStyles.FieldLabelFont;
        }
        private void HandleTextChange()
        {
            // Every child is disposed and removed, so each rebuild starts from an empty control.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
                this.Controls[i].Dispose();
            this.Controls.Clear();
            _maxStringLength = 0f;
            if (string.IsNullOrEmpty(_text))
                return;
            int labelLocationY = _padding.Top;
            // Carriage returns are dropped so that both CRLF and LF break lines; each resulting
            // line starts again at the left padding.
            string[] ss = _text.Replace("\r", "").Split('\n');
            bool firstLine = true;
            foreach (string s in ss)
            {
                int labelLocationX = _padding.Left;
                if (!firstLine)
                    labelLocationY += _height;
                firstLine = false;
                string text = s;
                // Usable row width is the control width minus its margins, a fixed 8 px, and the
                // current x offset.
                int displayLength = GetMaxLength(text, Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                List<string> targetStrings = SplitString(s, displayLength);
                while (targetStrings.Count > 0)
                {
                    // Three cases: the chunk has no '{' (plain label), the chunk starts with '{'
                    // (a link), or '{' appears after some plain text (place the text, and leave
                    // the link for the next pass).
                    if (targetStrings[0].IndexOf("{") < 0)
                    {
                        Label l = AddLabel(targetStrings[0], labelLocationX, labelLocationY);
                        int availableWidth = this.Width - Margin.Left - Margin.Right - 8 - labelLocationX - l.Width;
                        // If fewer than 10 px would remain after this label, the next piece starts
                        // on a new row, lowered by the label's height.
                        if (availableWidth < 10)
                        {
                            labelLocationX = _padding.Left;
                            labelLocationY += l.Height;
                        }
                        else
                            labelLocationX = l.Location.X + l.Width;
                        // An empty piece would remove nothing and be split again forever, so it
                        // ends this line.
                        if (targetStrings[0].Length == 0)//first target string is empty
                            break;

                        // The placed chunk is cut out of the remaining text, and the rest is split
                        // again for the new x position.
                        text = RemoveFirst(text.Trim(), targetStrings[0]).Trim();
                        displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                        // If the next word, shown without link markup, needs more characters than
                        // fit after this label, the row wraps first so that the word is measured
                        // against the full width.
                        if (GetPureString(text.Trim().Split(' ')[0]).Length > displayLength)
                        {
                            labelLocationX = _padding.Left;
                            labelLocationY += l.Height;
                            displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                        }
                        targetStrings = SplitString(text, displayLength);
                    }
                    else if (targetStrings[0].IndexOf("{") == 0)
                    {
                        // The link markup is taken from the remaining text up to the first '}', so
                        // the whole {display|tag} piece is placed as one link.
                        string link = text.Substring(0, text.IndexOf('}') + 1);
                        string f = link.Split('|')[0];
                        // A link that does not fit, and is not already at the row start, is not
                        // placed here. The row advances by LabelHeight and the same text is split
                        // again at full width.
                        if (f.Length > displayLength && labelLocationX != _padding.Left)
                        {
                            labelLocationX = _padding.Left;
                            labelLocationY += _height;
                            displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                            targetStrings = SplitString(text, displayLength);
                        }
                        else
                        {
                            // The link is placed whole even when it is too long, as long as it is
                            // at the start of the row.
                            Label l = AddLink(link, labelLocationX, labelLocationY);
                            int availableWidth = this.Width - Margin.Left - Margin.Right - 8 - labelLocationX - l.Width;
                            if (availableWidth < 10)
                            {
                                labelLocationX = _padding.Left;
                                labelLocationY += l.Height;
                            }
                            else
                                labelLocationX = l.Location.X + l.Width;
                            text = RemoveFirst(text.Trim(), link).Trim();
                            displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                            if (GetPureString(text.Trim().Split(' ')[0]).Length > displayLength)
                            {
                                labelLocationX = _padding.Left;
                                labelLocationY += l.Height;
                                displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                            }
                            targetStrings = SplitString(text, displayLength);
                        }
                    }
                    else
                    {
                        string[] tmps = targetStrings[0].Split('{');
                        // Only the plain text before '{' is placed here; the link left in the text
                        // starts the next chunk.
                        Label l = AddLabel(tmps[0], labelLocationX, labelLocationY);
                        int availableWidth = this.Width - Margin.Left - Margin.Right - 8 - labelLocationX - l.Width;
                        if (availableWidth < 10)
                        {
                            labelLocationX = _padding.Left;
                            labelLocationY += l.Height;
                        }
                        else
                            labelLocationX = l.Location.X + l.Width;
                        text = RemoveFirst(text.Trim(), tmps[0]).Trim();
                        displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                        if (text.Trim().Split(' ')[0].Length > displayLength)
                        {
                            labelLocationX = _padding.Left;
                            labelLocationY += l.Height;
                            displayLength = GetMaxLength(text, this.Width - Margin.Left - Margin.Right - 8 - labelLocationX);
                        }
                        targetStrings = SplitString(text, displayLength);
                    }
                }
            }
            if (_autosize)
            {
                // The handler is detached while Width is set, so that resizing to fit does not
                // trigger another rebuild from inside this one.
                this.SizeChanged -= new System.EventHandler(this.SMMultiLabel_SizeChanged);
                // Width is the widest measured run plus padding, margins and the same 8 px used in
                // the row-width calculation.
                this.Width = (int)_maxStringLength + _padding.Left + _padding.Right + Margin.Left + Margin.Right + 8;
                this.SizeChanged += new System.EventHandler(this.SMMultiLabel_SizeChanged);
            }
        }

        /// <summary>
        /// Returns the start of a word as it will be displayed: the text before '{', then the
        /// display part of the first link, then the text after '}' without its first character.
        /// </summary>
        private string GetPureString(string str)
        {
            if (str.IndexOf('{') < 0)
                return str;
            StringBuilder sb = new StringBuilder();
            string[] ts = str.Split('{');
            if (ts.Length > 0)
                sb.Append(ts[0]);
            if (ts.Length > 1)
            {
                string[] ts1 = ts[1].Split('}');
                sb.Append(ts1[0].Split('|')[0]);
                if (ts1.Length > 1 && !string.IsNullOrEmpty(ts1[1]))
                {
                    sb.Append(ts1[1].Substring(1));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Raised with the tag string of the link that was clicked; see link_Click.
        /// </summary>
        public event StringDelegate LinkClicked;

        [Category("Appearance"), DefaultValue("")]
        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                // Assigning the same string again skips the rebuild.
                if (this._text != value)
                {
                    this._text = value;
                    this.HandleTextChange();
                }
            }
        }

        [Category("Appearance"), DefaultValue(false)]
        public bool Autosize
        {
            get
            {
                return this._autosize;
            }
            set
            {
                this._autosize = value;
            }
        }        

        [DefaultValue(typeof(Font), "Arial")]
        public Font Font
        {
            get
            {
                return this._font;
            }
            set
            {
                this._font = value;
            }
        }

        public int LabelHeight
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public Padding Padding
        {
            get
            {
                return _padding;
            }

            set
            {
                _padding = value;
            }
        }

        private Label AddLink(string text, int x, int y)
        {
            // Drops the enclosing braces, then splits on '|': the part before it is the shown text
            // and the part after it is the Tag. For example, "{docs|42}" shows "docs" with Tag
            // "42".
            text = text.Substring(1, text.Length - 2);
            string[] v = text.Split('|');
            LinkLabel l = new LinkLabel();
            l.Font = _font;
            l.Location = new Point(x, y);
            l.Text = v[0];
            l.Tag = v[1];
            l.AutoSize = true;
            this.Controls.Add(l);
            l.Click += link_Click;
            return l;
        }

        private void link_Click(object sender, EventArgs e)
        {
            if (LinkClicked != null)
            {
                LinkLabel l = sender as LinkLabel;
                if (l != null)
                    LinkClicked(l.Tag.ToString());
            }
        }

        private Label AddLabel(string text, int x, int y)
        {
            Label l = new Label();
            l.Font = _font;
            l.Location = new Point(x, y);
            l.Text = text;
            l.AutoSize = true;
            this.Controls.Add(l);
            return l;
        }

        /// <summary>
        /// Measures longer and longer prefixes of the displayed text until one is wider than the
        /// given width, and returns the length of that prefix. The result is therefore one more
        /// than the longest fitting prefix. For example, if "ab" fits and "abc" does not, it
        /// returns 3. If every prefix fits, it returns Length + 1, and an empty string gives 1.
        /// </summary>
        public int GetMaxLength(string target, int width)
        {            
            Graphics gfx = this.CreateGraphics();
            gfx.PageUnit = GraphicsUnit.Pixel;
            // The layout rectangle is effectively unbounded, so the text measures on a single line
            // without wrapping.
            RectangleF rectf = new RectangleF(0f, 0f, int.MaxValue, int.MaxValue);
            StringFormat sf = new StringFormat();
            target = GetDisplayedString(target);
            int i;
            for (i = 1; i <= target.Length; i++)//this loop is used to get fit max-length substring.
            {
                string s = target.Substring(0, i);
                CharacterRange[] cr = new CharacterRange[1];
                cr[0] = new CharacterRange(0, s.Length);
                sf.SetMeasurableCharacterRanges(cr);
                Region[] rs = gfx.MeasureCharacterRanges(s, _font, rectf, sf);

                RectangleF rect = rs[0].GetBounds(gfx);
                if (rect.Width > width)
                    break;
                else
                {
                    rect = rs[0].GetBounds(gfx);
                    // Side effect: each fitting prefix widens _maxStringLength, which the Autosize
                    // path reads.
                    if (rect.Width > _maxStringLength)
                        _maxStringLength = rect.Width;
                }
            }
            sf.Dispose();
            gfx.Dispose();
            return i;
        }

        /// <summary>
        /// Replaces each {display|tag} with its display part. For example, "see {docs|42} now"
        /// becomes "see docs now".
        /// </summary>
        private string GetDisplayedString(string target)
        {
            if (!target.Contains("{"))
                return target;
            string[] v = target.Split('{');
            StringBuilder sb = new StringBuilder();
            sb.Append(v[0]);
            for (int i = 1; i < v.Length; i++)
            {
                string[] v1 = v[i].Split('}');
                sb.Append(v1[0].Split('|')[0]);
                for (int j = 1; j < v1.Length; j++)
                    sb.Append(v1[j]);
            }
            return sb.ToString();
        }

        private void SMMultiLabel_SizeChanged(object sender, EventArgs e)
        {
            HandleTextChange();
        }

        private static string RemoveFirst(string source, string value)
        {
            // Ordinal search removes only the first occurrence; the source is returned unchanged
            // when the value is not found.
            int idx = source.IndexOf(value, StringComparison.Ordinal);
            return idx < 0 ? source : source.Remove(idx, value.Length);
        }

        /// <summary>
        /// Greedy word wrap by character count. For "aa bb cc" with a limit of 5, the words join
        /// into "aa bb" (5 characters), adding " cc" would make 8, so "aa bb" is emitted and "cc"
        /// starts the next chunk, giving ["aa bb", "cc"]. A word longer than the limit becomes a
        /// chunk on its own.
        /// </summary>
        private static List<string> SplitString(string target, int stringLength)
        {
            List<string> ss = new List<string>();
            if (string.IsNullOrEmpty(target))
                return ss;
            if (target.Length <= stringLength)
            {
                ss.Add(target);
                return ss;
            }
            StringBuilder sb = new StringBuilder();
            string[] ts = target.Split(' ');
            for (int i = 0; i < ts.Length; i++)
            {
                string next = ts[i];
                string pre = sb.ToString();
                if (sb.Length > 0)
                    sb.Append(" ");
                //if the next string length <= strmaxlength, add next string to ls;
                //if leading string length > strmaxlength,so add pre string to ls, clear and append next string to (clear)ls;
                if (next.Length <= stringLength)
                {
                    sb.Append(string.Format("{0}", next));
                    // Appending the word pushed the chunk over the limit, so the chunk built
                    // before it is emitted and the word starts a new chunk.
                    if (sb.Length > stringLength)
                    {
                        if (!string.IsNullOrEmpty(pre))
                            ss.Add(pre);
                        sb = new StringBuilder(next);
                    }
                }
                else  //next string length > strmaxlength, add pre to ls and clear 
                {
                    ss.Add(pre);
                    sb = new StringBuilder(next);
                }

            }
            if (!string.IsNullOrEmpty(sb.ToString()))
                ss.Add(sb.ToString());
            // List.Remove drops only the first empty entry.
            ss.Remove("");
            return ss;
        }
    }
}
