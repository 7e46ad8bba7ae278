/*
 * Stand-in for coredll.dll, the Windows CE system library, built as libcoredll.so for Mono.
 * Only the calls the program makes: GetCapture, LocalAlloc/LocalFree, GetDiskFreeSpaceEx,
 * GetSystemPowerStatusEx, CreateMutex, GetAsyncKeyState and AllKeys.
 * Strings arrive as UTF-8 with '\' as the path separator.
 */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <stdint.h>
#include <errno.h>
#include <fcntl.h>
#include <unistd.h>
#include <dirent.h>
#include <sys/file.h>
#include <sys/statvfs.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

#define LMEM_ZEROINIT 0x0040
#define ERROR_ALREADY_EXISTS 183

static void unix_path(const char *in, char *out, size_t n)
{
	size_t i;
	for (i = 0; in[i] && i + 1 < n; i++)
		out[i] = in[i] == '\\' ? '/' : in[i];
	out[i] = 0;
}

/* Mono's runtime, resolved from the running process. */
extern void *mono_image_loaded(const char *name);
extern void *mono_class_from_name(void *image, const char *name_space, const char *name);
extern void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
extern void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);

/* The window that holds the mouse capture: Mono keeps it in XplatUI.GrabInfo. */
void *GetCapture(void)
{
	void *image = mono_image_loaded("System.Windows.Forms");
	void *klass, *method, *exc = NULL;
	void *handle = NULL;
	int32_t confined = 0;
	int32_t area[4] = { 0, 0, 0, 0 };
	void *args[3] = { &handle, &confined, area };

	if (!image)
		return NULL;
	klass = mono_class_from_name(image, "System.Windows.Forms", "XplatUI");
	method = klass ? mono_class_get_method_from_name(klass, "GrabInfo", 3) : NULL;
	if (!method)
		return NULL;
	mono_runtime_invoke(method, NULL, args, &exc);
	return exc ? NULL : handle;
}

void *LocalAlloc(unsigned int flags, unsigned int bytes)
{
	return (flags & LMEM_ZEROINIT) ? calloc(1, bytes ? bytes : 1) : malloc(bytes ? bytes : 1);
}

void *LocalFree(void *mem)
{
	free(mem);
	return NULL;
}

int GetDiskFreeSpaceEx(const char *dir, uint64_t *avail, uint64_t *total, uint64_t *freeb)
{
	char path[4096];
	struct statvfs st;

	unix_path(dir ? dir : ".", path, sizeof path);
	if (statvfs(path[0] ? path : ".", &st) != 0)
		return 0;
	if (avail) *avail = (uint64_t)st.f_bavail * st.f_frsize;
	if (total) *total = (uint64_t)st.f_blocks * st.f_frsize;
	if (freeb) *freeb = (uint64_t)st.f_bfree * st.f_frsize;
	return 1;
}

typedef struct {
	uint8_t ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
	uint32_t BatteryLifeTime, BatteryFullLifeTime;
	uint8_t Reserved2, BackupBatteryFlag, BackupBatteryLifePercent, Reserved3;
	uint32_t BackupBatteryLifeTime, BackupBatteryFullLifeTime;
} SYSTEM_POWER_STATUS_EX;

static int read_line(const char *dir, const char *entry, const char *file, char *buf, size_t n)
{
	char path[4096];
	FILE *f;
	snprintf(path, sizeof path, "%s/%s/%s", dir, entry, file);
	if (!(f = fopen(path, "r")))
		return 0;
	if (!fgets(buf, (int)n, f))
		buf[0] = 0;
	fclose(f);
	buf[strcspn(buf, "\r\n")] = 0;
	return 1;
}

/* The first battery of the power-supply folder (VSP_POWER_SUPPLY, else /sys/class/power_supply). */
int GetSystemPowerStatusEx(SYSTEM_POWER_STATUS_EX *s, int update)
{
	const char *dir = getenv("VSP_POWER_SUPPLY") ? getenv("VSP_POWER_SUPPLY") : "/sys/class/power_supply";
	char buf[64];
	struct dirent *e;
	DIR *d;

	memset(s, 0, sizeof *s);
	s->ACLineStatus = s->BatteryFlag = s->BatteryLifePercent = 255;
	s->BackupBatteryFlag = s->BackupBatteryLifePercent = 255;
	s->BatteryLifeTime = s->BatteryFullLifeTime = 0xFFFFFFFF;
	s->BackupBatteryLifeTime = s->BackupBatteryFullLifeTime = 0xFFFFFFFF;
	if (!(d = opendir(dir)))
		return 1;
	while ((e = readdir(d))) {
		if (e->d_name[0] == '.' || !read_line(dir, e->d_name, "type", buf, sizeof buf))
			continue;
		if (strcmp(buf, "Battery") == 0 && read_line(dir, e->d_name, "capacity", buf, sizeof buf)) {
			int c = atoi(buf);
			s->BatteryLifePercent = (uint8_t)(c < 0 ? 0 : c > 100 ? 100 : c);
			s->BatteryFlag = c < 33 ? 2 : 1; /* low or high */
			break;
		}
	}
	closedir(d);
	return 1;
}

/* A named lock other processes see: flock on <temp>/<name>.lock, kept open. */
void *CreateMutex(void *attributes, int owner, const char *name)
{
	char path[4096];
	const char *tmp = getenv("TMPDIR");
	int fd;

	snprintf(path, sizeof path, "%s/%s.lock", tmp && tmp[0] ? tmp : "/tmp", name ? name : "mutex");
	fd = open(path, O_CREAT | O_RDWR, 0666);
	if (fd < 0)
		return NULL;
	if (flock(fd, LOCK_EX | LOCK_NB) != 0) {
		close(fd);
		errno = ERROR_ALREADY_EXISTS;
		return (void *)(intptr_t)-1;
	}
	errno = 0;
	return (void *)(intptr_t)(fd + 1);
}

static Display *keys_display;

/* Left/Right as VK 37/39, the hardware buttons 1-4 (VK 193-196) as F1-F4. */
short GetAsyncKeyState(int vk)
{
	char map[32];
	KeySym sym;
	KeyCode code;

	switch (vk) {
	case 37: sym = XK_Left; break;
	case 39: sym = XK_Right; break;
	case 193: sym = XK_F1; break;
	case 194: sym = XK_F2; break;
	case 195: sym = XK_F3; break;
	case 196: sym = XK_F4; break;
	default: return 0;
	}
	if (!keys_display && !(keys_display = XOpenDisplay(NULL)))
		return 0;
	code = XKeysymToKeycode(keys_display, sym);
	XQueryKeymap(keys_display, map);
	return (code && (map[code >> 3] & (1 << (code & 7)))) ? (short)0x8000 : 0;
}

int AllKeys(int all)
{
	return 1;
}
