/* Stand-in for user32.dll (Windows window functions imported by PCApp): there is no Windows
 * window manager here, so the calls answer plainly: the window is brought forward / shown,
 * and it is never minimized. BOOL results are 4-byte ints. */
int SetForegroundWindow(void *hwnd) { (void)hwnd; return 1; }
int IsIconic(void *hwnd) { (void)hwnd; return 0; }
int ShowWindowAsync(void *hwnd, int cmd) { (void)hwnd; (void)cmd; return 1; }
