/* user32.c - stand-in for the four user32.dll calls with which SettingForm.OnLoad trims the
 * window menu (GetSystemMenu, GetMenuItemCount, RemoveMenu, DrawMenuBar). Windows itself is the
 * host there; under Mono the window has no such menu, so GetMenuItemCount answers 0 and
 * SettingForm removes nothing. It is built into the preload library (see Controller.csproj), and
 * EPMon.exe.config maps user32.dll to "__Internal" off Windows, so Mono finds these there.
 */
void *GetSystemMenu(void *hWnd, int bRevert) { return 0; }
int GetMenuItemCount(void *hMenu) { return 0; }
int RemoveMenu(void *hMenu, unsigned int uPosition, unsigned int uFlags) { return 0; }
int DrawMenuBar(void *hWnd) { return 0; }
