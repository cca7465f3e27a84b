/*
 * Holds the Win32 parts that let the self-delivery picker close itself when the user clicks
 * anywhere else. OnLoad installs MouseLLHookProc as a low-level mouse hook through
 * SetWindowsHookEx, and OnClosing removes it. The hook handle lives in the static m_hHook. On each
 * left-button press while a SelectSelfDeliveryFrm is the active form, the hook compares the cursor
 * with the form's bounds. When the cursor lies outside, it sets DialogResult to Cancel, which ends
 * a modal ShowDialog. Every path passes the event on through CallNextHookEx.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using TelbeLia.Shipment;
using TelbeLia.Utilities;

namespace AlbumMaker
{
    partial class SelectSelfDeliveryFrm : System.Windows.Forms.Form
    {
        #region Controls borders and colors

        /// <summary>
        /// Added to the window class style by the CreateParams getter, and only outside design
        /// mode.
        /// </summary>
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WS_EX_LAYOUTRTL = 0x400000;
        private const int WS_EX_NOINHERITLAYOUT = 0x100000;

        #endregion

        #region Mouse Hook

        //Our private members we need for the Hook Procedure

        [DllImport("user32.dll")]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance,
            int threadId);

        [DllImport("user32.dll")]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode,
            IntPtr wParam, IntPtr lParam);


        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }
        [StructLayout(LayoutKind.Sequential)]
        public class MouseHookStruct
        {
            public POINT pt;
            public int hwnd;
            public int wHitTestCode;
            public int dwExtraInfo;
        }
        [StructLayout(LayoutKind.Sequential)]
        public class MouseLLHookStruct
        {
            public POINT pt;
            public int mouseData;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }

        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public const int WH_MOUSE = 7; //Hook-type WH_MOUSE
        public const int WH_MOUSE_LL = 14; //Hook-type WH_MOUSE_LL
        public const uint WM_LBUTTONDOWN = 0x0201;

        /// <summary>
        /// Static, so all instances share one handle: OnLoad installs the hook only while this is
        /// zero, and OnClosing resets it to zero after unhooking.
        /// </summary>
        static int m_hHook = 0; //Implicit Hook-Handle

        public static int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseHookStruct MyMouseHookStruct = (MouseHookStruct)
            Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));

            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }

            return CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }

        public static int MouseLLHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            MouseLLHookStruct MyMouseHookStruct = (MouseLLHookStruct)Marshal.PtrToStructure(
                lParam, typeof(MouseLLHookStruct));

            // A negative code must be passed straight on without being processed.
            if (nCode < 0)
            {
                return CallNextHookEx(m_hHook, nCode, wParam, lParam);
            }

            Form currentActiveForm = Form.ActiveForm;
            if (currentActiveForm is SelectSelfDeliveryFrm)
            {
                int message = wParam.ToInt32();
                if (message == WM_LBUTTONDOWN)
                {
                    // A top-level form's Location and Control.MousePosition are both screen
                    // coordinates. For example, a form at (100,200) sized 654x192 contains x 100
                    // to 753 and y 200 to 391, so a press at (800,250) cancels the dialog.
                    Rectangle formRect = new Rectangle(currentActiveForm.Location, currentActiveForm.Size);
                    Point mousePosition = Control.MousePosition;
                    if (!formRect.Contains(mousePosition))
                    {
                        currentActiveForm.DialogResult = DialogResult.Cancel;
                    }
                }
            }

            return CallNextHookEx(m_hHook, nCode, wParam, lParam);
        }

        #endregion
    }
}
