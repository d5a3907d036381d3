/* Stand-in for Windows' user32.dll, which Mono cannot load here: only what WatchIE calls.
   There is no Windows desktop to raise a window on, so it reports success for any window handle. */
int SetForegroundWindow(int hwnd)
{
  return hwnd != 0;
}
