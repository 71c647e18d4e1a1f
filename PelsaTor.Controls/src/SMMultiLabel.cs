using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
namespace PelsaTor.Presentation {
    /// <summary>
    /// Lays out text as a flow of child Label and LinkLabel controls that wrap to Width. A link is
    /// written {display|tag}, and clicking it raises LinkClicked with the tag.
    /// </summary>
    public class SMMultiLabel : UserControl {
        #region fields

        private string _text;
        private Font _font;
        private bool _autosize;
        /// <summary>
        /// Line advance in pixels, used between paragraphs and when a link is moved to a new line.
        /// </summary>
        private int _height = 15;
        private Padding _padding = new System.Windows.Forms.Padding(0);
        private float _maxStringLength;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region constructor

        public SMMultiLabel() {
            InitializeComponent();
            // Font is the field-backed property declared below, not the control's own font. Child
            // labels are created with it.
            Font = TorritixStyles.FieldLabelFont;

        }
        public SMMultiLabel(Font font)
            : this() {
            Font = font;
            // this() already set the style font, and a null argument has just overwritten it, so
            // the style font is restored.
            if (Font == null) {
                Font = TorritixStyles.FieldLabelFont;
            }
        }

        #endregion

        #region dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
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
            this.SizeChanged += new System.EventHandler(SMMultiLabel_SizeChanged);
            this.ResumeLayout(false);
        }
        #endregion

        #region public events

        public event StringDelegate LinkClicked;

        #endregion

        #region public properties

        /// <summary>
        /// Setting an equal value does nothing; any other value rebuilds every child label.
        /// </summary>
        [DefaultValue("")]
        [Category("Appearance")]
        public string Text {
            get { return _text; }
            set {
                if (_text != value) {
                    _text = value;
                    HandleTextChange();
                }
            }
        }
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool Autosize {
            get { return _autosize; }
            set { _autosize = value; }
        }
        /// <summary>
        /// Font, Autosize, LabelHeight and Padding do not trigger a layout pass; they take effect
        /// on the next Text or size change.
        /// </summary>
        [DefaultValue(typeof(Font), "Arial")]
        public new Font Font {
            get { return _font; }
            set { _font = value; }
        }
        /// <summary>
        /// The height of the labels that comprise the text
        /// </summary>
        public int LabelHeight {
            get { return _height; }
            set { _height = value; }
        }
        public Padding Padding {
            get { return _padding; }
            set { _padding = value; }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Rebuilds the layout from _text. It clears all child controls and resets the widest
        /// measured width, then places labels paragraph by paragraph.
        /// </summary>
        private void HandleTextChange() {

            // Remove the current text labels
            Control[] oldLabels = new Control[Controls.Count];
            Controls.CopyTo(oldLabels, 0);
            Controls.Clear();
            foreach (Control oldLabel in oldLabels)
                oldLabel.Dispose();

            // reset the string length
            _maxStringLength = 0;
            // Don't show empty text
            if (String.IsNullOrEmpty(_text))
                return;

            // Paragraphs after the first move down by LabelHeight.
            int yPosition = _padding.Top;
            bool firstParagraph = true;

            // The '\r' character seems to mess things up, so we just get rid of it
            string newText = _text.Replace("\r", "");

            // Break the text up into strings based on the carriage returns
            foreach (string paragraph in newText.Split('\n')) {
                int xPosition = _padding.Left;
                if (!firstParagraph)
                    yPosition += _height;
                firstParagraph = false;

                string tempParagraph = paragraph;

                // Determine the max number of characters per string, so it fits in a the line
                int stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);

                // Distribute the text over the lines
                List<string> strings = SplitString(paragraph, stringLength);

                // Each pass places one piece, removes it from tempParagraph and re-splits the rest
                // for the remaining width. The branch depends on where the first '{' sits in the
                // first line: absent, at the start (a link), or later (plain text before a link).
                while (strings.Count > 0) {
                    // If it doesn't contain any links, process it
                    if (strings[0].IndexOf("{") < 0) {
                        Label label = AddLabel(strings[0], xPosition, yPosition);
                        // With less than 10 pixels left, the next piece starts a new line at the
                        // left padding; otherwise it continues right after this label.
                        int remainingSpace = (Width - Margin.Left - Margin.Right - 8) - xPosition - label.Width; // Width includes padding
                        if (remainingSpace < 10) {
                            xPosition = _padding.Left;
                            yPosition += label.Height;
                        } else
                            xPosition = label.Location.X + label.Width;

                        // if the last string finishes a word we're okay, we don't need to split it
                        if (strings[0].Length == 0)
                            break;

                        tempParagraph = tempParagraph.Trim();
                        tempParagraph = RemoveFirst(tempParagraph, strings[0]);
                        tempParagraph = tempParagraph.Trim();

                        // Determine the new max number of characters per string, so it fits in a the line
                        stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);
                        string[] str = tempParagraph.Split(new char[] { ' ' });
                        // If the next word, with link markup reduced to its display text, does not
                        // fit the remaining width, the line wraps now and the length is recomputed
                        // for a full line.
                        if (GetPureString(str[0]).Length > stringLength) {
                            xPosition = _padding.Left;
                            yPosition += label.Height;

                            // Determine the new max number of characters per string, so it fits in a the line
                            stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);
                        }
                        // Distribute the text over the lines
                        strings = SplitString(tempParagraph, stringLength);
                    }
                    else if (strings[0].IndexOf("{") == 0) {
                        // The link runs to the first '}' in the remaining text. It must be written
                        // {display|tag}, because AddLink reads the part after '|' as the tag.
                        string text = tempParagraph.Substring(0, tempParagraph.IndexOf('}') + 1);

                        string[] linkChunks = text.Split(new char[] { '|' });
                        // A link too long for the rest of a partly filled line is not placed on this
                        // pass. The line wraps, the text is re-split, and the next pass retries it
                        // at the left padding.
                        if (linkChunks[0].Length > stringLength && xPosition != _padding.Left) {
                            xPosition = _padding.Left;
                            yPosition += _height;

                            // Determine the new max number of characters per string, so it fits in a the line
                            stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);
                            // Distribute the text over the lines
                            strings = SplitString(tempParagraph, stringLength);

                        }
                        else {
                            Label label = AddLink(text, xPosition, yPosition);
                            int remainingSpace = (Width - Margin.Left - Margin.Right - 8) - xPosition - label.Width; // Width includes padding
                            if (remainingSpace < 10) {
                                xPosition = _padding.Left;
                                yPosition += label.Height;
                            } else
                                xPosition = label.Location.X + label.Width;

                            tempParagraph = tempParagraph.Trim();
                            tempParagraph = RemoveFirst(tempParagraph, text);
                            tempParagraph = tempParagraph.Trim();

                            // Determine the max number of characters per string, so it fits in a the line
                            stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);
                            string[] str = tempParagraph.Split(new char[] { ' ' });
                            if (GetPureString(str[0]).Length > stringLength) {
                                xPosition = _padding.Left;
                                yPosition += label.Height;

                                stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);

                            }
                            // Distribute the text over the lines
                            strings = SplitString(tempParagraph, stringLength);

                        }
                    } else if (strings[0].IndexOf("{") > 0) {
                        // Text before the first '{' is placed as a plain label; the link itself is
                        // handled on the next pass.
                        string[] linkChunks = strings[0].Split(new char[] { '{' });

                        Label label = AddLabel(linkChunks[0], xPosition, yPosition);
                        int remainingSpace = (Width - Margin.Left - Margin.Right - 8) - xPosition - label.Width; // Width includes padding
                        if (remainingSpace < 10) {
                            xPosition = _padding.Left;
                            yPosition += label.Height;
                        } else
                            xPosition = label.Location.X + label.Width;

                        tempParagraph = tempParagraph.Trim();
                        tempParagraph = RemoveFirst(tempParagraph, linkChunks[0]);
                        tempParagraph = tempParagraph.Trim();

                        // Determine the new max number of characters per string, so it fits in a the line
                        stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);
                        string[] str = tempParagraph.Split(new char[] { ' ' });
                        if (str[0].Length > stringLength) {
                            xPosition = _padding.Left;
                            yPosition += label.Height;

                            // Determine the new max number of characters per string, so it fits in a the line
                            stringLength = GetMaxLength(tempParagraph, Width - Margin.Left - Margin.Right - 8 - xPosition);
                        }
                        // Distribute the text over the lines
                        strings = SplitString(tempParagraph, stringLength);
                    }
                }
            }

            // resize the control based on the longest labe
            if (_autosize) {
                // Detaching the handler while Width is set keeps the width change from starting a
                // nested rebuild through SizeChanged.
                SizeChanged -= SMMultiLabel_SizeChanged;
                // The new width is the widest measured prefix plus padding, margins and 8. For
                // example, 200.4 with padding 0 and margins of 3 gives 200 + 0 + 6 + 8 = 214.
                Width = (int)_maxStringLength + _padding.Left + _padding.Right + Margin.Left + Margin.Right + 8;
                SizeChanged += SMMultiLabel_SizeChanged;
            }
        }
        private static string RemoveFirst(string source, string value) {
            int index = source.IndexOf(value, StringComparison.Ordinal);
            return index < 0 ? source : source.Remove(index, value.Length);
        }
        /// <summary>
        /// Get string without format
        /// </summary>
        private string GetPureString(string str) {
            if (str.IndexOf('{') < 0)
                return str;

            StringBuilder result = new StringBuilder();
            string[] parts = str.Split(new char[] { '{' });
            if (parts.Length > 0)
                result.Append(parts[0]);

            if (parts.Length > 1) {
                string[] lines = parts[1].Split(new char[] { '}' });
                result.Append(lines[0].Split(new char[] { '|' })[0]);
                if (lines.Length > 1 && !String.IsNullOrEmpty(lines[1]))
                    result.Append(lines[1].Substring(1));
            }
            return result.ToString();
        }
        /// <summary>
        /// text must start with '{' and end with '}'. For example, "{Help|h1}" shows "Help" and
        /// stores "h1" in Tag, which is the value LinkClicked receives.
        /// </summary>
        private Label AddLink(string text, int x, int y) {
            // Remove the braces from the front and back of the text
            text = text.Substring(1, text.Length - 2);

            // The first part if the display text, the second is the link
            string[] tokens = text.Split(new char[] { '|' });

            LinkLabel label = new LinkLabel();
            label.Font = _font;
            label.Location = new Point(x, y);
            label.Text = tokens[0];
            label.Tag = tokens[1];
            label.AutoSize = true;
            Controls.Add(label);
            // Hooks Click rather than LinkClicked, so a click anywhere on the label raises the
            // event.
            label.Click += link_Click;

            return label;
        }
        /// <summary>
        /// Does nothing when no handler is attached or when the sender is not a LinkLabel.
        /// </summary>
        private void link_Click(object sender, EventArgs e) {
            // If an event has been hooked up, raise it
            if (LinkClicked != null) {
                // Get the associated label control
                LinkLabel label = sender as LinkLabel;
                if (label != null) {
                    // Invoke the event with the associated URL
                    LinkClicked(label.Tag.ToString());
                }
            }
        }
        private Label AddLabel(string text, int x, int y) {
            Label label = new Label();
            label.Font = _font;
            label.Location = new Point(x, y);
            label.Text = text;

            label.AutoSize = true;

            Controls.Add(label);

            return label;
        }
        /// <summary>
        /// Returns the maximum number of characters that will fit on a line of a given width
        /// </summary>
        public int GetMaxLength(string target, int width) {
            Graphics g = CreateGraphics();

            // Set the page unit to pixels
            g.PageUnit = GraphicsUnit.Pixel;

            // The layout box is effectively unbounded, so the measurement never wraps or clips.
            RectangleF layoutRect = new RectangleF(0.0F, 0.0F, 2147483647.0F, 2147483647.0F);

            StringFormat stringFormat = new StringFormat();

            target = GetDisplayedString(target);

            // length from 1 to the length of the target
            int i = 1;
            for (; i <= target.Length; i++) {
                // Get a substring of the first i characters
                string newString = target.Substring(0, i);

                // Set the measurable character ranges
                CharacterRange[] characterRange = new CharacterRange[] { new CharacterRange(
                  0, newString.Length) };

                stringFormat.SetMeasurableCharacterRanges(characterRange);

                // Measure the substring
                Region[] measurements = g.MeasureCharacterRanges(newString, _font, layoutRect,
                  stringFormat);

                // Get the bounds?
                RectangleF measureRect1 = measurements[0].GetBounds(g);
                foreach (Region region in measurements)
                    region.Dispose();

                // The comparison is strict, so a prefix exactly as wide as width still fits.
                if ((measureRect1.Width > width))
                    break;
                else {
                    RectangleF measureRec = measureRect1;
                    if (measureRec.Width > _maxStringLength)
                        _maxStringLength = measureRec.Width;

                    continue;
                }
            }
            stringFormat.Dispose();
            g.Dispose();
            return i;
        }

        /// <summary>
        /// Replaces every {display|tag} with its display text and keeps the text after '}'; for
        /// example, "see {Help|h1} now" gives "see Help now".
        /// </summary>
        private string GetDisplayedString(string target) {
            if (target.Contains("{") == false)
                return target;
            string[] tokens = target.Split(new char[] { '{' });
            StringBuilder result = new StringBuilder();
            result.Append(tokens[0]);
            //parse tokens excepts the first token
            for (int i = 1; i < tokens.Length; i++) {
                string[] links = tokens[i].Split(new char[] { '}' });

                result.Append(links[0].Split(new char[] { '|' })[0]);

                for (int j = 1; j < links.Length; j++) {
                    result.Append(links[j]);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// SplitString splits the target string into lines using spaces and carriage returns
        /// </summary>
        private static List<string> SplitString(string target, int stringLength) {

            List<string> splitString = new List<string>();

            // if the string is null or empty just return
            if (String.IsNullOrEmpty(target))
                return splitString;

            // if the string length is <= the width, then just return
            if (target.Length <= stringLength) {
                splitString.Add(target);
                return splitString;
            }

            // Create a string builder, we will use this for piecing together the line
            StringBuilder currentString = new StringBuilder();

            // Split the string based on the spaces
            foreach (String wordStr in target.Split(new char[] { ' ' })) {

                // Save off what we have now as a valid result
                string rollbackString = currentString.ToString();


                // Add a space, order of if statements is important      
                if (currentString.Length > 0)
                    currentString.Append(" ");

                // A word longer than stringLength is never broken; the line before it is flushed
                // and the word starts a line of its own.
                if (wordStr.Length <= stringLength) {
                    currentString.Append(String.Format("{0}", wordStr));
                    // if we've exceeded, roll back what they have
                    // if they have already exceeded this width, add what we rolled back
                    if (currentString.Length > stringLength) {
                        if (!String.IsNullOrEmpty(rollbackString))
                            splitString.Add(rollbackString);

                        currentString = new StringBuilder(wordStr);
                    }
                    continue;
                } else
                    splitString.Add(rollbackString);

                currentString = new StringBuilder(wordStr);
            }

            // If we still have stuff in there...
            if (!String.IsNullOrEmpty(currentString.ToString()))
                splitString.Add(currentString.ToString());

            // List.Remove drops only the first empty entry, such as the one the long-word branch
            // adds when a long word comes first.
            splitString.Remove("");

            return splitString;
        }
        #endregion

        #region private slots

        /// <summary>
        /// Any resize rebuilds the layout, so wrapping follows the current Width.
        /// </summary>
        private void SMMultiLabel_SizeChanged(object sender, EventArgs e) {
            HandleTextChange();
        }

        #endregion

    }
}
