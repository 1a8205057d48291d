/*
 * Holds user-editable settings shown in a property grid; AnimateDelay, the animation frame delay
 * in milliseconds, defaults to 100.
 */
namespace EPFTool
{
    /// <summary>
    /// Makes the grid select AnimateDelay first.
    /// </summary>
    [System.ComponentModel.DefaultProperty("AnimateDelay")]
    public class Options
    {
        int animateDelay = 100;
        [System.ComponentModel.Category("Imaging")]
        [System.ComponentModel.Description("The delay, in milliseconds, to wait before progressing to the next frame.")]
        public int AnimateDelay
        {
            get
            {
                return this.animateDelay;
            }
            set
            {
                this.animateDelay = value;
            }
        }
    }
}
