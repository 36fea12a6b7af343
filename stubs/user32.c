/* Stand-in for the two user32.dll functions MainForm_Load calls, which Mono lacks. There is no
   Windows system menu under X11: the handle is a dummy and the items are not shown. */
void *GetSystemMenu(void *hWnd, int bRevert)
{
    return hWnd;
}

int InsertMenuW(void *hMenu, int wPosition, int wFlags, int wIDNewItem, const void *lpNewItem)
{
    return 1;
}
