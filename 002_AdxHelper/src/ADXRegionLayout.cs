/*
 * Layered overlay form that fills its whole surface with solid green and reports a fixed Alpha of
 * 63.
 */
namespace AdxHelper
{
    internal class ADXRegionLayout : ObroVik.NativeMethods.LayeredForm
    {
        public override byte Alpha { get { return 63; } }
        protected override void Draw(System.Drawing.Graphics canvas, System.Drawing.Rectangle rect)
        {
            canvas.Clear(System.Drawing.Color.Green);
        }
    }
}
