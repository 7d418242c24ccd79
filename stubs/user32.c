/* Stand-in for Windows' user32.dll: only SetFocus, which FrmRow calls. It takes the window
   handle and returns the one that had the focus before. Built by src/ReportCAD.csproj into
   libuser32.so, where Mono looks for user32.dll. */
static void *focused;

void *SetFocus(void *hwnd)
{
    void *previous = focused;
    focused = hwnd;
    return previous;
}
