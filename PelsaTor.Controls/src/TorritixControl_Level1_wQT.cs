namespace PelsaTor.Presentation
{
    /// <summary>
    /// Level-1 page with a quick-task area (Torritix twin of HPControl_Level1_wQT); the content pane
    /// calls OnPageClosing before it removes the page.
    /// </summary>
    public class TorritixControl_Level1_wQT : TorritixControl_Level1
    {
        public virtual void OnPageClosing()
        {
        }
    }
}
