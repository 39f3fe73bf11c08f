/*
 * Wraps user32 window functions so callers can find top-level windows by class or title and then
 * close, hide or show them. The string overloads of CloseWindow and DestroyWindow look the window
 * up by title and forward the handle to their handle overloads. No state is kept between calls
 * apart from constant message and show codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TalvaTo
{
    public class Windows    
    {
        
        #region WindowsQuestión
        const UInt32 WM_IME_NOTIFY = 0x282;
        const UInt32 WM_DESTROY = 0x2;
        const UInt32 WM_NCDESTROY = 0x82;
        const UInt32 WM_CLOSE = 0x10;
        const UInt32 IMN_CLOSESTATUSWINDOW = 0x1;
        const UInt32 WM_KILLFOCUS = 0x8;
        const UInt32 WM_COMMAND = 0x0011;
        const int WM_SYSCOMMAND = 0x0112;
        const int SC_CLOSE = 0xF060;

        const int SW_HIDE = 0;
        const int SW_SHOWNORMAL = 1;
        const int SW_SHOWMINIMIZED = 2;
        const int SW_SHOWMAXIMIZED = 3;
        const int SW_SHOWNOACTIVATE = 4;
        const int SW_RESTORE = 9;
        const int SW_SHOWDEFAULT = 10;

        [DllImport("User32.Dll", EntryPoint = "FindWindow")]
        static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        [DllImport("User32.Dll", EntryPoint = "GetClassName")]
        static extern Int32 GetClassName(Int32 hwnd, StringBuilder lpClassName, Int32 nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern Int32 SendMessage(IntPtr hWnd, UInt32 Msg, Int32 wParam, Int32 lParam);

        [DllImport("user32.dll", SetLastError = false)]
        static extern bool PostMessage(IntPtr hWnd, UInt32 Msg, Int32 wParam, Int32 lParam);

        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        #endregion

        #region Functions
        public static IntPtr FindWindowByClass(string ClassName)
        {
            // Passing null as the title makes FindWindow match on class name alone; it returns a
            // zero handle when nothing matches.
            return FindWindow(ClassName, null);
        }

        public static IntPtr FindWindowByName(string WindowName)
        {
            return FindWindow(null, WindowName);
        }

        public static bool CloseWindow(string WindowName)
        {
            IntPtr WindowToCLose = FindWindow(null, WindowName);
            return CloseWindow(WindowToCLose);
        }

        public static bool CloseWindow(IntPtr WindowHandle)
        {
            // PostMessage queues WM_CLOSE and returns at once, so true means the message was
            // posted, not that the window closed.
            return PostMessage(WindowHandle, WM_CLOSE, 0, 0);
        }

        public static bool DestroyWindow(string WindowName)
        {
            IntPtr WindowToCLose = FindWindow(null, WindowName);
            return DestroyWindow(WindowToCLose);
        }

        public static bool DestroyWindow(IntPtr WindowHandle)
        {
            // SendMessage waits until the window has handled WM_CLOSE; success here means its
            // returned value is above zero.
            return (SendMessage(WindowHandle, WM_CLOSE, 0, 0) > 0);
        }

        public static bool HideWindow(IntPtr WindowHandle)
        {
            // ShowWindowAsync does not wait for the window's thread; true means the request was
            // started.
            return ShowWindowAsync(WindowHandle, SW_HIDE);
        }

        public static bool ShowWindow(IntPtr WindowHandle)
        {
            return ShowWindowAsync(WindowHandle, SW_SHOWDEFAULT);
        }
        #endregion
    }
}
