/*
 * Stand-in for the Windows API entries (user32, gdi32, kernel32, ole32) that the programs call
 * through DllImport. Mono has no Windows API; the programs' .config maps these DLL names to this
 * library with <dllmap>. Each entry answers as a Windows PC with no other window, a 96 dpi screen
 * and no PowerPoint would.
 */
#include <stdint.h>
#include <stddef.h>
#include <string.h>

#define LOGPIXELSX 88
#define LOGPIXELSY 90
#define S_OK 0
#define E_NOINTERFACE ((int32_t)0x80004002)

typedef int32_t (*EnumWindowsProc)(void *hwnd, int32_t lparam);

/* user32 */
void *GetWindowDC(void *hwnd) { return (void *)1; }
int32_t ReleaseDC(void *hwnd, void *hdc) { return 1; }
int32_t IsZoomed(void *hwnd) { return 0; }
int32_t ShowWindowAsync(void *hwnd, int32_t cmd) { return 1; }
int32_t SetForegroundWindow(void *hwnd) { return 1; }
int32_t EnumWindows(EnumWindowsProc proc, int32_t lparam) { return 1; }
uint32_t GetWindowThreadProcessId(void *hwnd, uint32_t *pid)
{
    if (pid) *pid = 0;
    return 0;
}
int32_t GetWindowText(void *hwnd, uint16_t *text, int32_t max)
{
    if (text && max > 0) text[0] = 0;
    return 0;
}
intptr_t SendMessage(void *hwnd, uint32_t msg, intptr_t wparam, intptr_t lparam) { return 0; }

/* gdi32 */
int32_t GetDeviceCaps(void *hdc, int32_t index)
{
    return (index == LOGPIXELSX || index == LOGPIXELSY) ? 96 : 0;
}

/* kernel32 */
uint32_t FormatMessageW(uint32_t flags, void *source, uint32_t id, uint32_t lang,
                        uint16_t *buffer, uint32_t size, void *args)
{
    return 0;
}
void OutputDebugString(const char *text) { }

/* ole32: every class answers with a plain object that offers only IUnknown. */
typedef struct Unknown Unknown;
typedef struct {
    int32_t (*QueryInterface)(Unknown *self, const uint8_t *iid, void **out);
    uint32_t (*AddRef)(Unknown *self);
    uint32_t (*Release)(Unknown *self);
} UnknownVtbl;
struct Unknown { const UnknownVtbl *vtbl; };

static const uint8_t IID_IUnknown[16] = {0, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46};

static int32_t Unknown_QueryInterface(Unknown *self, const uint8_t *iid, void **out)
{
    if (memcmp(iid, IID_IUnknown, 16) == 0) {
        *out = self;
        return S_OK;
    }
    *out = NULL;
    return E_NOINTERFACE;
}
static uint32_t Unknown_AddRef(Unknown *self) { return 1; }
static uint32_t Unknown_Release(Unknown *self) { return 1; }

static const UnknownVtbl unknownVtbl = {Unknown_QueryInterface, Unknown_AddRef, Unknown_Release};
static Unknown plainObject = {&unknownVtbl};

int32_t CoCreateInstance(const uint8_t *clsid, void *outer, uint32_t context, const uint8_t *iid, void **out)
{
    return Unknown_QueryInterface(&plainObject, iid, out);
}
