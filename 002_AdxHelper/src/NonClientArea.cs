/*
 * Draws and hit-tests a custom frame for a FloatingForm by handling its non-client window
 * messages. WM_NCCALCSIZE shrinks the client rectangle by the border widths plus a caption header,
 * rebuilds the hit-test parts (edges, corners, close button, icon, caption) and renders the whole
 * frame into an offscreen bitmap. WM_NCPAINT and WM_NCACTIVATE then copy the four strips around
 * the client area from that bitmap onto the window DC. Mouse messages move the close button
 * between up, focused and pressed; the part's State setter raises the shared canvasChanged flag,
 * and each handler that sees it set re-renders the bitmap and sends WM_NCPAINT with wParam 1. The
 * parts exist only after a WM_NCCALCSIZE with wParam set, so mouse and paint handling relies on
 * that message having arrived first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObroVik.NativeMethods;
using static ObroVik.NativeMethods.WinAPI;

namespace AdxHelper
{
    internal class NonClientArea
    {
        private const int DCX_WINDOW = 1;
        private const int DCX_INTERSECTRGN = 128;
        private IntPtr ownerHandle = IntPtr.Zero;
        private RECT ncBorders;
        private FloatingForm owner;
        /// <summary>
        /// Set by NonClientPart.State when a part's state really changes; each handler clears it,
        /// updates states, then repaints only if it became true.
        /// </summary>
        private bool canvasChanged = false;
        private int ncHeader = Utils.GetDPISize(20);
        private int ncButton = Utils.GetDPISize(20);
        /// <summary>
        /// Border thickness on every side; replaced by the scaled value of 8 when Utils.DPI is
        /// below 120.
        /// </summary>
        private int ncBorder = Utils.GetDPISize(6);
        private int offset2 = Utils.GetDPISize(2);
        private int offset4 = Utils.GetDPISize(4);
        private NonClientPart ncClose;
        private NonClientPart ncIcon;
        private NonClientPart ncCaption;
        /// <summary>
        /// Parts in hit-test priority order, rebuilt on each WM_NCCALCSIZE.
        /// </summary>
        private List<NonClientPart> ncParts;
        /// <summary>
        /// Offscreen image of the whole window frame in window-relative coordinates, replaced on
        /// every Paint.
        /// </summary>
        private Bitmap bitmap;

        internal NonClientArea(FloatingForm form)
        {
            this.owner = form;
            this.ownerHandle = form.ThisHandle;
            this.ncParts = new List<NonClientPart>();
            if (Utils.DPI < 120) ncBorder = Utils.GetDPISize(8);
            this.ncBorders.Left = this.ncBorder;
            this.ncBorders.Right = this.ncBorder;
            this.ncBorders.Top = this.ncBorder;
            this.ncBorders.Bottom = this.ncBorder;
        }

        #region Message handlers

        /// <summary>
        /// Message is taken by value here, so any Result or handled set by the handlers is not
        /// returned to the caller.
        /// </summary>
        internal void ProcessMessage(Message m)
        {
            bool handled = false;
            ProcessMessage(ref m, ref handled);
        }

        /// <summary>
        /// handled becomes true only for WM_NCPAINT with a non-zero wParam, WM_NCACTIVATE, hit
        /// tests outside the client area of a flat form, and presses on the close button; other
        /// messages leave it unchanged.
        /// </summary>
        internal void ProcessMessage(ref Message m, ref bool handled)
        {
            switch (m.Msg)
            {
                case (int)Messages.WM_NCPAINT:
                    // Only the non-zero-wParam form of WM_NCPAINT is painted here; the handlers
                    // below send it with wParam 1 after re-rendering.
                    if (m.WParam != IntPtr.Zero)
                    {
                        OnPaint(IntPtr.Zero);
                        m.Result = IntPtr.Zero;
                        handled = true;
                    }
                    break;
                case (int)Messages.WM_NCACTIVATE:
                    OnPaint(IntPtr.Zero);
                    // Returning 1 (TRUE) for WM_NCACTIVATE lets the activation change go ahead.
                    m.Result = (IntPtr)1;
                    handled = true;
                    break;
                case (int)Messages.WM_NCCALCSIZE:
                    // Only the wParam-TRUE form carries an NCCALCSIZE_PARAMS structure whose first
                    // rectangle can be reshaped.
                    if (m.WParam != IntPtr.Zero)
                    {
                        OnCalcSize(ref m);
                    }
                    break;
                case (int)Messages.WM_NCHITTEST:
                    OnHitTest(ref m, ref handled);
                    break;
                case (int)Messages.WM_NCMOUSEMOVE:
                    OnNcMouseMove(ref m);
                    break;
                case (int)Messages.WM_SETCURSOR:
                    OnSetCursor(ref m);
                    break;
                case (int)Messages.WM_NCLBUTTONDOWN:
                    OnMouseDown(ref m, ref handled);
                    break;
                case (int)Messages.WM_NCMOUSELEAVE:
                    OnMouseLeave(ref m);
                    break;
                case (int)Messages.WM_NCLBUTTONUP:
                    OnMouseUp(ref m);
                    break;
            }
        }

        #endregion

        #region Paint methods

        /// <summary>
        /// Drawing is clipped to exclude the client rectangle so only the frame is touched; the
        /// clip region is reset afterwards.
        /// </summary>
        internal void OnPaint(IntPtr hdc, IntPtr hrgn)
        {
            var painter = FormsManager.GetInstance().Painter;
            WINDOWINFO wInfo;

            GetWindowInfo(this.ownerHandle, out wInfo);
            var rect = wInfo.rcWindow;
            // Both rectangles are shifted so the window's top-left is (0,0), matching the window
            // DC and the bitmap's coordinates.
            OffsetRect(ref rect, -wInfo.rcWindow.Left, -wInfo.rcWindow.Top);
            var rectClient = wInfo.rcClient;
            OffsetRect(ref rectClient, -wInfo.rcWindow.Left, -wInfo.rcWindow.Top);
            ExcludeClipRect(hdc, rectClient.Left, rectClient.Top, rectClient.Right, rectClient.Bottom);
            var col1 = painter.GetSkinColor(Painter.SkinColor.clBackground);

            // Copy the image from the offscreen bitmap onto the screen.

            if (this.bitmap != null)
            {
                Graphics g = Graphics.FromHdc(hdc);

                // Four strips cover the frame: the top between the client's left and right edges,
                // full-height left and right columns, and the bottom between the client edges.
                // Source and destination rectangles are equal because the bitmap already uses
                // window coordinates.
                Rectangle rcPaint = Rectangle.FromLTRB(rectClient.Left, 0, rectClient.Right, rectClient.Top);
                g.DrawImage(this.bitmap, rcPaint, rcPaint, GraphicsUnit.Pixel);

                rcPaint = Rectangle.FromLTRB(0, 0, rectClient.Left, rect.Bottom);
                g.DrawImage(this.bitmap, rcPaint, rcPaint, GraphicsUnit.Pixel);

                rcPaint = Rectangle.FromLTRB(rectClient.Right, 0, rect.Right, rect.Bottom);
                g.DrawImage(this.bitmap, rcPaint, rcPaint, GraphicsUnit.Pixel);

                rcPaint = Rectangle.FromLTRB(rectClient.Left, rectClient.Bottom, rectClient.Right, rect.Bottom);
                g.DrawImage(this.bitmap, rcPaint, rcPaint, GraphicsUnit.Pixel);

                g.Dispose();
            }
            SelectClipRgn(hdc, IntPtr.Zero);
        }

        internal void OnPaint(IntPtr hrgn)
        {
            // Uses the whole-window DC so drawing can reach the non-client area; the DC is
            // released after painting.
            var hdc = GetWindowDC(this.ownerHandle);
            this.OnPaint(hdc, hrgn);
            ReleaseDC(this.ownerHandle, hdc);
        }

        private void Paint(WINDOWINFO wInfo)
        {
            var rcWindow = wInfo.rcWindow.ToRectangle();
            var rcClient = wInfo.rcClient.ToRectangle();
            // The client rectangle must be shifted before rcWindow is moved to the origin, because
            // the offset is read from rcWindow's original Left and Top.
            rcClient.Offset(-rcWindow.Left, -rcWindow.Top);
            rcWindow.Offset(-rcWindow.Left, -rcWindow.Top);
            this.Paint(rcWindow, rcClient);
        }

        private void Paint(Rectangle rcWindow, Rectangle rcClient)
        {
            var painter = FormsManager.GetInstance().Painter;

            // The previous bitmap is disposed before a new one sized to the current window is
            // made.
            if (this.bitmap != null) this.bitmap.Dispose();
            this.bitmap = new Bitmap(rcWindow.Width, rcWindow.Height);
            Graphics g = Graphics.FromImage(this.bitmap);
            var col1 = painter.GetSkinColor(Painter.SkinColor.clBackground);
            Rectangle rect = this.ncClose.Bounds;
            g.Clear(Color.White);
            var smoothingMode = g.SmoothingMode;
            painter.DrawWindowBorder(g, new Rectangle(Point.Empty, rcWindow.Size), rcClient);
            // The close button is drawn with its current State, so state changes become visible
            // only after the next Paint.
            painter.DrawButton(g, rect, Painter.SkinPartKind.CloseButton, this.ncClose.State);
            rect = this.ncCaption.Bounds;
            painter.DrawText(g, rect, this.owner.Text, Painter.ButtonState.isUp, this.owner.Font, this.owner.ForeColor, col1, TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis);

            if (this.owner != null && this.owner.ShowIcon)
            {
                Image im = this.owner.IconImage;
                if (im != null)
                {
                    Size size = im.Size;
                    // The icon sits at the icon part's left edge, centred vertically: a 16-pixel
                    // image in a 26-pixel-high part starts 5 pixels below its top.
                    rect = new Rectangle(new Point(this.ncIcon.Bounds.Left, this.ncIcon.Bounds.Top + (this.ncIcon.Bounds.Height - size.Height) / 2), size);
                    FormsManager.GetInstance().Painter.DrawImage(g, im, rect);
                }
            }

            g.Dispose();
        }


        #endregion

        #region OnMessages (handlers)

        private void OnHitTest(ref Message m, ref bool handled)
        {
            // Non-flat forms keep default hit testing.
            if (!this.owner.Flat) return;

            WINDOWINFO inInfo;
            GetWindowInfo(this.ownerHandle, out inInfo);
            var rcWindow = inInfo.rcWindow.ToRectangle();
            var rcClient = inInfo.rcClient.ToRectangle();
            // lParam holds screen coordinates as two signed 16-bit words; the shifts sign-extend
            // them so points left of or above the primary monitor stay negative. For x -5 and y
            // 200, lp is 0x00C8FFFB and yields (-5, 200).
            int lp = unchecked((int)m.LParam.ToInt64());
            Point pt = new Point(lp << 16 >> 16, lp >> 16);
            if (!rcClient.Contains(pt))
            {
                pt.Offset(-rcWindow.Left, -rcWindow.Top);
                // Parts are searched in insertion order, so the top border band, which overlaps
                // the close and caption parts, takes priority over them.
                var part = this.ncParts.FirstOrDefault(x => x.Bounds.Contains(pt));
                if (part != null)
                {
                    var hitTest = part.HitTest;
                    // Caption and close always apply. Resize edges and corners apply to a docked
                    // form only if the owner's CheckHitTest accepts that edge; otherwise Result
                    // keeps its value.
                    if (hitTest == HitTestValues.HTCAPTION || hitTest == HitTestValues.HTCLOSE)
                    {
                        m.Result = (IntPtr)(int)hitTest;
                    }
                    else
                    {
                        if (this.owner != null && this.owner.IsDocked)
                        {
                            if (this.owner.CheckHitTest(hitTest))
                                m.Result = (IntPtr)(int)hitTest;
                        }
                        else m.Result = (IntPtr)(int)part.HitTest;
                    }
                }
                // handled is set for every point outside the client area, including points over no
                // part, where Result is left as it was.
                handled = true;
            }

        }

        private void OnCalcSize(ref Message m)
        {
            // With wParam TRUE, rect0 holds the proposed window rectangle in parent coordinates
            // and becomes the client rectangle when written back.
            NCCalcSizePARAM ncs = (NCCalcSizePARAM)(Marshal.PtrToStructure(m.LParam, typeof(NCCalcSizePARAM)));
            var r0 = ncs.rect0;
            ncs.rect0.Left += this.ncBorders.Left;
            ncs.rect0.Top += this.ncBorders.Top + this.ncHeader;
            ncs.rect0.Right -= this.ncBorders.Right;
            ncs.rect0.Bottom -= this.ncBorders.Bottom;
            // rc and r0 are the same rectangles moved to window-relative coordinates for the parts
            // and the bitmap. Example: window (100,100,400,300), border 6 and header 20 give rect0
            // (106,126,394,294), rc (6,26,294,194) and r0 (0,0,300,200).
            var rc = r0;
            rc.Left += this.ncBorders.Left;
            rc.Top += this.ncBorders.Top + this.ncHeader;
            rc.Right -= this.ncBorders.Right;
            rc.Bottom -= this.ncBorders.Bottom;
            OffsetRect(ref rc, -r0.Left, -r0.Top);
            OffsetRect(ref r0, -r0.Left, -r0.Top);

            Marshal.StructureToPtr(ncs, m.LParam, false);
            // Parts must be rebuilt before Paint, since Paint reads the close, caption and icon
            // bounds.
            this.CalculateParts(r0, rc);
            this.Paint(r0.ToRectangle(), rc.ToRectangle());
            m.Result = IntPtr.Zero;
        }

        /// <summary>
        /// Splits the frame between window rectangle rw and client rectangle rc into resize bands,
        /// corners and header pieces. With rc (6,26,294,194), header 20 and offset2 2, close is
        /// (274,0,294,26), icon (6,0,28,26) and caption (28,0,272,26).
        /// </summary>
        private void CalculateParts(RECT rw, RECT rc)
        {
            this.ncParts.Clear();
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTTOP, rc.Left, rw.Top, rc.Right, rw.Top + this.ncBorders.Top));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTTOPLEFT, rw.Left, rw.Top, rc.Left, rw.Top + this.ncBorders.Top));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTTOPRIGHT, rc.Right, rw.Top, rw.Right, rw.Top + this.ncBorders.Top));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTBOTTOM, rc.Left, rc.Bottom, rc.Right, rw.Bottom));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTBOTTOMLEFT, rw.Left, rc.Bottom, rc.Left, rw.Bottom));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTBOTTOMRIGHT, rc.Right, rw.Bottom - this.ncBorders.Bottom, rw.Right, rw.Bottom));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTLEFT, rw.Left, rw.Top + this.ncBorders.Top, rc.Left, rw.Bottom - this.ncBorders.Bottom));
            this.ncParts.Add(new NonClientPart(this, HitTestValues.HTRIGHT, rc.Right, rw.Top + this.ncBorders.Top, rw.Right, rw.Bottom - this.ncBorders.Bottom));
            this.ncParts.Add(this.ncClose = new NonClientPart(this, HitTestValues.HTCLOSE, rc.Right - this.ncHeader, rw.Top, rc.Right, rc.Top));
            this.ncParts.Add(this.ncIcon = new NonClientPart(this, HitTestValues.HTNOWHERE, rc.Left, rw.Top, rc.Left + this.ncHeader + offset2, rc.Top));
            this.ncParts.Add(this.ncCaption = new NonClientPart(this, HitTestValues.HTCAPTION, rc.Left + this.ncHeader + offset2, rw.Top, rc.Right - this.ncHeader - offset2, rc.Top));
        }

        /// <summary>
        /// A press on the close button marks it pressed and sets handled; a press anywhere else
        /// returns the button to up and leaves handled unchanged.
        /// </summary>
        private void OnMouseDown(ref Message m, ref bool handled)
        {
            int lp = unchecked((int)m.LParam.ToInt64());
            Point pt = new Point(lp << 16 >> 16, lp >> 16);
            WINDOWINFO inInfo;
            GetWindowInfo(this.ownerHandle, out inInfo);
            pt.Offset(-inInfo.rcWindow.Left, -inInfo.rcWindow.Top);
            this.canvasChanged = false;
            if (this.ncClose.UpdateState(pt, Painter.ButtonState.isPressed)) handled = true;
            else this.ncClose.State = Painter.ButtonState.isUp;
            if (this.canvasChanged)
            {
                this.Paint(inInfo);
                Messages.WM_NCPAINT.Send(ownerHandle, (IntPtr)1, IntPtr.Zero);
            }
        }

        private void OnMouseLeave(ref Message m)
        {
            // Leaving the non-client area always resets the close button to up, repainting only if
            // it was not already up.
            this.canvasChanged = false;
            this.ncClose.State = Painter.ButtonState.isUp;
            if (this.canvasChanged)
            {
                WINDOWINFO inInfo;
                GetWindowInfo(this.ownerHandle, out inInfo);
                this.Paint(inInfo);
                Messages.WM_NCPAINT.Send(ownerHandle, (IntPtr)1, IntPtr.Zero);
            }
        }

        private void OnNcMouseMove(ref Message m)
        {
            int lp = unchecked((int)m.LParam.ToInt64());
            Point pt = new Point(lp << 16 >> 16, lp >> 16);
            WINDOWINFO inInfo;
            GetWindowInfo(this.ownerHandle, out inInfo);
            pt.Offset(-inInfo.rcWindow.Left, -inInfo.rcWindow.Top);
            this.canvasChanged = false;
            // A pressed button stays pressed while the mouse moves, so dragging off and back keeps
            // the press; otherwise the button is focused while hovered and up elsewhere.
            if (this.ncClose.State != Painter.ButtonState.isPressed && !this.ncClose.UpdateState(pt, Painter.ButtonState.isFocused))
                this.ncClose.State = Painter.ButtonState.isUp;
            if (this.canvasChanged)
            {
                this.Paint(inInfo);
                Messages.WM_NCPAINT.Send(ownerHandle, (IntPtr)1, IntPtr.Zero);
            }
        }

        private void OnSetCursor(ref Message m)
        {
            // The low word of lParam is the hit-test code. Over the close button the state is left
            // to the mouse handlers; elsewhere it is reset to up.
            if ((m.LParam.ToInt32() & 0xFFFF) == (int)HitTestValues.HTCLOSE) return;
            this.canvasChanged = false;
            this.ncClose.State = Painter.ButtonState.isUp;
            if (this.canvasChanged)
            {
                WINDOWINFO inInfo;
                GetWindowInfo(this.ownerHandle, out inInfo);
                this.Paint(inInfo);
                Messages.WM_NCPAINT.Send(ownerHandle, (IntPtr)1, IntPtr.Zero);
            }
        }

        private void OnMouseUp(ref Message m)
        {
            // Uses the current cursor position rather than lParam, converted to window
            // coordinates.
            Point pt = Control.MousePosition;
            WINDOWINFO inInfo;
            GetWindowInfo(this.ownerHandle, out inInfo);
            pt.Offset(-inInfo.rcWindow.Left, -inInfo.rcWindow.Top);
            this.canvasChanged = false;
            var localState = this.ncClose.State;
            // The form closes only when the button was pressed beforehand and the release falls
            // inside its bounds; the button then shows as focused. A release outside returns it to
            // up.
            if (!this.ncClose.UpdateState(pt, Painter.ButtonState.isFocused))
                this.ncClose.State = Painter.ButtonState.isUp;
            else if (localState == Painter.ButtonState.isPressed && this.owner != null)
                this.owner.Close();
            if (this.canvasChanged)
            {
                this.Paint(inInfo);
                Messages.WM_NCPAINT.Send(ownerHandle, (IntPtr)1, IntPtr.Zero);
            }
        }

        #endregion

        #region NonClientPart

        /// <summary>
        /// One rectangular piece of the frame, with its hit-test code and button state.
        /// </summary>
        internal class NonClientPart
        {
            private NonClientArea owner;
            private Painter.ButtonState state;

            internal Rectangle Bounds
            {
                get;
                set;
            }

            public HitTestValues HitTest
            {
                get; private set;
            }

            public System.Windows.Forms.Cursor Cursor
            {
                get;
                private set;
            }

            internal Painter.ButtonState State
            {
                get { return state; }

                set
                {
                    if (state != value)
                    {
                        state = value;
                        // Tells the owning area that the bitmap needs redrawing; assigning the
                        // same state does not.
                        owner.canvasChanged = true;
                    }
                }
            }

            internal NonClientPart(NonClientArea area)
            {
                this.owner = area;
                this.HitTest = HitTestValues.HTNOWHERE;
                this.Cursor = Cursors.Default;
                this.State = Painter.ButtonState.isUp;
            }

            public NonClientPart(NonClientArea area, HitTestValues hitTest, int left, int top, int right, int bottom)
            {
                this.owner = area;
                this.Bounds = Rectangle.FromLTRB(left, top, right, bottom);
                this.HitTest = hitTest;
                this.Cursor = Cursors.Default;
                this.State = Painter.ButtonState.isUp;
            }

            /// <summary>
            /// Changes the state only when pt, in window coordinates, lies inside Bounds, and
            /// reports whether it did.
            /// </summary>
            internal bool UpdateState(Point pt, Painter.ButtonState newState)
            {
                bool result = false;
                if (this.Bounds.Contains(pt))
                {
                    this.State = newState;
                    result = true;
                }
                return result;
            }
        }

        #endregion
    }
}
