namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Types of user input in DisplayManager class
    /// </summary>
    public enum UserInputType
    {
        /// <summary>
        /// Zero is the default, meaning no input kind has been recorded yet.
        /// </summary>
        Undefined = 0,
        MouseWheel,
        MouseLeftButtonUp,
        Keyboard
    }
}
