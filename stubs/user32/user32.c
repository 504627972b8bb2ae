/* Stand-in for user32.dll (Windows windowing, missing here): FindWindowW, GetWindowThreadProcessId and
 * PostMessageA for the calls the Standalone gateway makes to close the EtherCAT master's window.
 * A window is a file named by its process id in $TMPDIR/user32-windows (default /tmp), holding the
 * window title in UTF-8; the window handle is the process id. A process opens its window by writing
 * that file (see stubs/EtherCatMaster). */
#include <dirent.h>
#include <errno.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/types.h>
#include <unistd.h>

#define WM_SYSCOMMAND 0x0112
#define SC_CLOSE 0xF060

static void windows_folder(char *buffer, size_t size)
{
    const char *tmp = getenv("TMPDIR");
    snprintf(buffer, size, "%s/user32-windows", tmp && *tmp ? tmp : "/tmp");
}

static void window_file(intptr_t hwnd, char *buffer, size_t size)
{
    char folder[4096];
    windows_folder(folder, sizeof folder);
    snprintf(buffer, size, "%s/%ld", folder, (long)hwnd);
}

/* UTF-16 (as the runtime passes strings of CharSet.Unicode) to UTF-8. */
static void to_utf8(const uint16_t *text, char *buffer, size_t size)
{
    size_t n = 0;
    for (; *text && n + 4 < size; text++) {
        uint32_t c = *text;
        if (c < 0x80) {
            buffer[n++] = (char)c;
        } else if (c < 0x800) {
            buffer[n++] = (char)(0xC0 | (c >> 6));
            buffer[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            buffer[n++] = (char)(0xE0 | (c >> 12));
            buffer[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            buffer[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    buffer[n] = 0;
}

static int process_alive(pid_t pid)
{
    return kill(pid, 0) == 0 || errno == EPERM;
}

/* The first window whose title is windowName (any title when it is null); windows of ended processes
 * are dropped. The class name is not kept and not compared. */
intptr_t FindWindowW(const uint16_t *className, const uint16_t *windowName)
{
    char folder[4096], title[1024], wanted[1024], path[4352];
    (void)className;
    if (windowName)
        to_utf8(windowName, wanted, sizeof wanted);
    windows_folder(folder, sizeof folder);
    DIR *dir = opendir(folder);
    if (!dir)
        return 0;
    intptr_t found = 0;
    struct dirent *entry;
    while (!found && (entry = readdir(dir)) != NULL) {
        char *end;
        long pid = strtol(entry->d_name, &end, 10);
        if (*end || pid <= 0)
            continue;
        snprintf(path, sizeof path, "%s/%s", folder, entry->d_name);
        if (!process_alive((pid_t)pid)) {
            unlink(path);
            continue;
        }
        FILE *file = fopen(path, "r");
        if (!file)
            continue;
        size_t length = fread(title, 1, sizeof title - 1, file);
        fclose(file);
        title[length] = 0;
        if (!windowName || strcmp(title, wanted) == 0)
            found = (intptr_t)pid;
    }
    closedir(dir);
    return found;
}

uint32_t GetWindowThreadProcessId(intptr_t hwnd, uint32_t *processId)
{
    if (processId)
        *processId = (uint32_t)hwnd;
    return (uint32_t)hwnd;
}

/* WM_SYSCOMMAND with SC_CLOSE closes the window: its file goes and its process is asked to end
 * (SIGTERM); the call gives nonzero. Other messages and windows are not handled and give 0. */
int PostMessageA(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    char path[4352];
    (void)lParam;
    if (msg == WM_SYSCOMMAND && (wParam & 0xFFF0) == SC_CLOSE && hwnd > 0) {
        window_file(hwnd, path, sizeof path);
        if (unlink(path) == 0)
            return kill((pid_t)hwnd, SIGTERM) == 0;
    }
    return 0;
}
