using IXVEVO.Controls;
using Xunit;

namespace PelsaTor.Tests
{
    public class ControlsTests
    {
        [Fact]
        public void PasswordBoxShowsAMaskForAStoredPasswordAndGivesCallersTheValue()
        {
            HPPasswordTextBox box = new HPPasswordTextBox { UseSystemPasswordChar = true };
            box.Text = "123456";
            Assert.True(box.IsTextInitiallyHident);
            Assert.Equal("123456", box.Text);
            // While masked, a stored password reports 8 as its length whatever its real length.
            // Unmasked, it reports the real 6. An empty text is never taken as hidden.
            Assert.Equal(8, box.TextLength);

            box.UseSystemPasswordChar = false;
            Assert.False(box.IsTextInitiallyHident);
            Assert.Equal(6, box.TextLength);

            box.Text = string.Empty;
            box.UseSystemPasswordChar = true;
            box.Text = string.Empty;
            Assert.False(box.IsTextInitiallyHident);
        }
    }
}
