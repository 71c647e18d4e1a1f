/*
 * Exercises the custom WinForms controls on their own, with no service: masking in the password
 * box, typed text in the editable drop-down, the tab control's page type, and picture boxes that
 * swap their image with Enabled.
 */
using System.Drawing;
using System.Windows.Forms;
using IXVEVO.Controls;
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void PasswordBoxShowsAMaskForAStoredPasswordAndGivesCallersTheValue()
        {
            // With the system password character on, setting a value marks it as initially hidden:
            // Text still returns the real "123456", but TextLength reports 8, not its 6
            // characters.
            HPPasswordTextBox box = new HPPasswordTextBox { UseSystemPasswordChar = true };
            box.Text = "123456";
            Assert.True(box.IsTextInitiallyHident);
            Assert.Equal("123456", box.Text);
            Assert.Equal(8, box.TextLength);

            // Turning the mask off clears the hidden flag, and TextLength goes back to the value's
            // real length of 6.
            box.UseSystemPasswordChar = false;
            Assert.False(box.IsTextInitiallyHident);
            Assert.Equal(6, box.TextLength);

            box.Text = string.Empty;
            box.UseSystemPasswordChar = true;
            // An empty value never counts as hidden, even with the mask on.
            box.Text = string.Empty;
            Assert.False(box.IsTextInitiallyHident);
        }

        [Fact]
        public void EditableDropDownGivesTheTypedText()
        {
            TorritixOptionalCustomDropDownList list = new TorritixOptionalCustomDropDownList();
            list.SelectedText = "typed";
            Assert.Equal("typed", list.Text);
        }

        [Fact]
        public void TabControlTakesOnlyItsOwnPages()
        {
            SMTabControl tabs = new SMTabControl();
            // Adding by key and text creates an SMTabPage.
            tabs.TabPages.Add("key", "Text");
            Assert.IsType<SMTabPage>(tabs.TabPages[0]);
            // A plain TabPage is refused with an exception, and the count stays at 1.
            Assert.Throws<System.Exception>(() => tabs.TabPages.Add(new TabPage()));
            Assert.Equal(1, tabs.TabPages.Count);
        }

        [Fact]
        public void PictureBoxShowsTheImageOfItsEnabledState()
        {
            Bitmap enabled = new Bitmap(1, 1), disabled = new Bitmap(1, 1);
            // Both picture box types get the same two bitmaps, and Assert.Same checks that Image
            // is that exact instance for each Enabled state.
            foreach (PictureBox box in new PictureBox[] { new HPPictureBox { ImageEnabled = enabled, ImageDisabled = disabled },
                                                          new TorritixPictureBox { ImageEnabled = enabled, ImageDisabled = disabled } })
            {
                box.Enabled = false;
                Assert.Same(disabled, box.Image);
                box.Enabled = true;
                Assert.Same(enabled, box.Image);
            }
        }
    }
}
