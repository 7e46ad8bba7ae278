/*
 * Stand-in for VSGRAPH.dll, the device's full-screen renderer, built as libVSGRAPH.so for Mono.
 * A plain software renderer on one 240x320 buffer of RGB565 pixels, shown on the form's X
 * window. Only the calls the program makes.
 *
 * Data blocks come from malloc with their length in a hidden prefix. A sprite in a block:
 * u16 width, u16 height, width*height RGB565 pixels, then width*height alpha bytes when the
 * block is long enough (else the sprite is opaque).
 * Art file: u32 count, count u32 offsets from the start of the file, then the entries.
 */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <stdint.h>
#include <time.h>
#include <jpeglib.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define W 240
#define H 320

typedef uint16_t u16;
typedef uint8_t u8;

static u16 buffer[W * H];

/* ---- data blocks ---- */

#define MAGIC 0x56534442u
typedef struct { size_t len; uint32_t magic; uint32_t pad; } head;

static void **live;
static size_t nlive, caplive;

void *VsAllocData(int n)
{
	head *h;
	if (n < 0)
		return NULL;
	if (!(h = calloc(1, sizeof *h + n)))
		return NULL;
	h->len = n;
	h->magic = MAGIC;
	if (nlive == caplive) {
		caplive = caplive ? caplive * 2 : 256;
		live = realloc(live, caplive * sizeof *live);
	}
	live[nlive++] = h + 1;
	return h + 1;
}

int VsFreeData(void *d)
{
	size_t i;
	for (i = 0; d && i < nlive; i++)
		if (live[i] == d) {
			live[i] = live[--nlive];
			free((head *)d - 1);
			return 1;
		}
	return 0;
}

static size_t blen(const void *d)
{
	return d ? ((const head *)d - 1)->len : 0;
}

/* ---- sprites ---- */

typedef struct { int w, h; u16 *px; u8 *alpha; } sprite;

static int sprite_of(void *d, sprite *s)
{
	size_t n = blen(d);
	if (!d || n < 4)
		return 0;
	s->w = ((u16 *)d)[0];
	s->h = ((u16 *)d)[1];
	if (4 + (size_t)2 * s->w * s->h > n)
		return 0;
	s->px = (u16 *)d + 2;
	s->alpha = 4 + (size_t)3 * s->w * s->h <= n ? (u8 *)d + 4 + 2 * s->w * s->h : NULL;
	return 1;
}

static void *new_sprite(int w, int h, int alpha)
{
	u16 *d = VsAllocData(4 + (2 + (alpha ? 1 : 0)) * w * h);
	if (d) {
		d[0] = (u16)w;
		d[1] = (u16)h;
	}
	return d;
}

static int inside(int x, int y)
{
	return x >= 0 && y >= 0 && x < W && y < H;
}

#define R5(c) (((c) >> 11) & 31)
#define G6(c) (((c) >> 5) & 63)
#define B5(c) ((c) & 31)
#define RGB(r, g, b) ((u16)(((r) << 11) | ((g) << 5) | (b)))

static int clamp(int v, int hi)
{
	return v < 0 ? 0 : v > hi ? hi : v;
}

static u16 blend(u16 dst, u16 src, int a)
{
	return RGB((R5(src) * a + R5(dst) * (255 - a)) / 255,
		(G6(src) * a + G6(dst) * (255 - a)) / 255,
		(B5(src) * a + B5(dst) * (255 - a)) / 255);
}

/* Draws sprite d at (x,y): mode 0 opaque, 1 alpha blend, 2 colour c with alpha as coverage. */
static void draw(void *d, int x, int y, int t, int mode, int c)
{
	sprite s;
	int i, j;
	if (!sprite_of(d, &s))
		return;
	for (j = 0; j < s.h; j++)
		for (i = 0; i < s.w; i++) {
			int a, k = j * s.w + i;
			u16 *p;
			if (!inside(x + i, y + j))
				continue;
			p = &buffer[(y + j) * W + x + i];
			a = (mode == 0 || !s.alpha) ? 255 : s.alpha[k];
			a = a * t / 255;
			if (a > 0)
				*p = blend(*p, mode == 2 ? (u16)c : s.px[k], a);
		}
}

void *GetBuffer(void) { return buffer; }

int VsFillScreen(int c)
{
	int i;
	for (i = 0; i < W * H; i++)
		buffer[i] = (u16)c;
	return 1;
}

int VsPutPixel(int x, int y, int c)
{
	if (inside(x, y))
		buffer[y * W + x] = (u16)c;
	return 1;
}

int VsGetPixel(int x, int y)
{
	return inside(x, y) ? buffer[y * W + x] : 0;
}

int VsDrawLine(int x1, int y1, int x2, int y2, int c)
{
	int dx = abs(x2 - x1), dy = -abs(y2 - y1), sx = x1 < x2 ? 1 : -1, sy = y1 < y2 ? 1 : -1, e = dx + dy;
	for (;;) {
		int e2 = 2 * e;
		VsPutPixel(x1, y1, c);
		if (x1 == x2 && y1 == y2)
			break;
		if (e2 >= dy) { e += dy; x1 += sx; }
		if (e2 <= dx) { e += dx; y1 += sy; }
	}
	return 1;
}

int VsDrawRect(int x1, int y1, int x2, int y2, int c)
{
	VsDrawLine(x1, y1, x2, y1, c);
	VsDrawLine(x2, y1, x2, y2, c);
	VsDrawLine(x2, y2, x1, y2, c);
	VsDrawLine(x1, y2, x1, y1, c);
	return 1;
}

int VsCaptureBuffer(void *d)
{
	if (blen(d) < 4 + sizeof buffer)
		return 0;
	((u16 *)d)[0] = W;
	((u16 *)d)[1] = H;
	memcpy((u16 *)d + 2, buffer, sizeof buffer);
	return 1;
}

int VsSprite(void *d, int x, int y) { draw(d, x, y, 255, 0, 0); return 1; }
int VsRawToBuffer(void *d) { return VsSprite(d, 0, 0); }
int VsSpriteAlphaChannel(void *d, int x, int y) { draw(d, x, y, 255, 1, 0); return 1; }
int VsSpriteAlphaChannelTransparent(void *d, int x, int y, int t) { draw(d, x, y, clamp(t, 255), 1, 0); return 1; }
int VsSpriteAlphaChannelColor(void *d, int x, int y, int c) { draw(d, x, y, 255, 2, c); return 1; }
int VsSpriteAlphaChannelTransparentColor(void *d, int x, int y, int t, int c) { draw(d, x, y, clamp(t, 255), 2, c); return 1; }
int VsSpriteAlphaChannelTransparentColor2(void *d, int x, int y, int t, int c) { draw(d, x, y, clamp(t, 255), 2, c); return 1; }

void *VsGetSprite(int x1, int y1, int x2, int y2)
{
	int w = x2 - x1 + 1, h = y2 - y1 + 1, i, j;
	u16 *d;
	if (w <= 0 || h <= 0 || !(d = new_sprite(w, h, 0)))
		return NULL;
	for (j = 0; j < h; j++)
		for (i = 0; i < w; i++)
			d[2 + j * w + i] = (u16)VsGetPixel(x1 + i, y1 + j);
	return d;
}

int VsGetSpriteAlphaSwap(void *d, int x1, int y1, int x2, int y2)
{
	sprite s;
	int i, j;
	if (!sprite_of(d, &s))
		return 0;
	for (j = 0; j < s.h; j++)
		for (i = 0; i < s.w; i++)
			s.px[j * s.w + i] = (u16)VsGetPixel(x1 + i, y1 + j);
	return 1;
}

/* The zoom panel's preview: the buffer shrunk by 5, 48x64. */
int VsGetSpriteBuffer(void *d)
{
	int i, j;
	if (blen(d) < 4 + 2 * (W / 5) * (H / 5))
		return 0;
	((u16 *)d)[0] = W / 5;
	((u16 *)d)[1] = H / 5;
	for (j = 0; j < H / 5; j++)
		for (i = 0; i < W / 5; i++)
			((u16 *)d)[2 + j * (W / 5) + i] = buffer[j * 5 * W + i * 5];
	return 1;
}

int VsGetPixelFromSpriteRaw(void *d, int x, int y)
{
	sprite s;
	if (!sprite_of(d, &s) || x < 0 || y < 0 || x >= s.w || y >= s.h)
		return 0;
	return s.px[y * s.w + x];
}

/* Hover highlight: lightens the buffer by up to a quarter under the sprite's alpha. */
int VsSpriteAlphaLightning(void *d, int x, int y)
{
	sprite s;
	int i, j;
	if (!sprite_of(d, &s))
		return 0;
	for (j = 0; j < s.h; j++)
		for (i = 0; i < s.w; i++) {
			int a = s.alpha ? s.alpha[j * s.w + i] : 255;
			if (inside(x + i, y + j) && a)
				buffer[(y + j) * W + x + i] = blend(buffer[(y + j) * W + x + i], 0xFFFF, a / 4);
		}
	return 1;
}

int VsSpriteLightningTransparent(void *d, int x, int y, int t)
{
	sprite s;
	int i, j;
	if (!sprite_of(d, &s))
		return 0;
	for (j = 0; j < s.h; j++)
		for (i = 0; i < s.w; i++) {
			u16 c = s.px[j * s.w + i], *p;
			if (!inside(x + i, y + j))
				continue;
			p = &buffer[(y + j) * W + x + i];
			*p = RGB(clamp(R5(*p) + R5(c) * t / 255, 31), clamp(G6(*p) + G6(c) * t / 255, 63), clamp(B5(*p) + B5(c) * t / 255, 31));
		}
	return 1;
}

int VsSpriteScale(void *src, void *dst, int w, int h)
{
	sprite s;
	int i, j;
	if (!sprite_of(src, &s) || w <= 0 || h <= 0 || blen(dst) < 4 + (size_t)2 * w * h)
		return 0;
	((u16 *)dst)[0] = (u16)w;
	((u16 *)dst)[1] = (u16)h;
	for (j = 0; j < h; j++)
		for (i = 0; i < w; i++)
			((u16 *)dst)[2 + j * w + i] = s.px[(j * s.h / h) * s.w + i * s.w / w];
	return 1;
}

/* The zoomed view: the sprite enlarged f times at (0,0). */
int VsSpriteScaleFast(void *src, int f)
{
	sprite s;
	int x, y;
	if (!sprite_of(src, &s) || f <= 0)
		return 0;
	for (y = 0; y < H && y / f < s.h; y++)
		for (x = 0; x < W && x / f < s.w; x++)
			buffer[y * W + x] = s.px[(y / f) * s.w + x / f];
	return 1;
}

/* Sprite d onto the quadrilateral top-left, top-right, bottom-right, bottom-left. */
int VsSpriteDistorsion(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, void *d)
{
	sprite s;
	int i, j, nu, nv, top, bottom, left, right;
	if (!sprite_of(d, &s))
		return 0;
	top = abs(x2 - x1) + abs(y2 - y1);
	bottom = abs(x3 - x4) + abs(y3 - y4);
	left = abs(x4 - x1) + abs(y4 - y1);
	right = abs(x3 - x2) + abs(y3 - y2);
	nu = 2 * (top > bottom ? top : bottom) + 2;
	nv = 2 * (left > right ? left : right) + 2;
	for (j = 0; j <= nv; j++)
		for (i = 0; i <= nu; i++) {
			double u = (double)i / nu, v = (double)j / nv;
			double px = (1 - v) * ((1 - u) * x1 + u * x2) + v * ((1 - u) * x4 + u * x3);
			double py = (1 - v) * ((1 - u) * y1 + u * y2) + v * ((1 - u) * y4 + u * y3);
			int sx = (int)(u * (s.w - 1) + 0.5), sy = (int)(v * (s.h - 1) + 0.5);
			VsPutPixel((int)(px + 0.5), (int)(py + 0.5), s.px[sy * s.w + sx]);
		}
	return 1;
}

int VsBufferFlipX(void)
{
	int x, y;
	for (y = 0; y < H; y++)
		for (x = 0; x < W / 2; x++) {
			u16 t = buffer[y * W + x];
			buffer[y * W + x] = buffer[y * W + W - 1 - x];
			buffer[y * W + W - 1 - x] = t;
		}
	return 1;
}

/* Adds n steps (of 32 over the range) to the given channels, clamped. */
static void shift(int r, int g, int b)
{
	int i;
	for (i = 0; i < W * H; i++) {
		u16 c = buffer[i];
		buffer[i] = RGB(clamp(R5(c) + r, 31), clamp(G6(c) + 2 * g, 63), clamp(B5(c) + b, 31));
	}
}

int VsScreenBrightness(int n) { shift(n, n, n); return 1; }
int VsScreenDarkness(int n) { shift(-n, -n, -n); return 1; }
int VsScreenBrightnessRGB(int r, int g, int b) { shift(r, g, b); return 1; }
int VsScreenDarknessRGB(int r, int g, int b) { shift(-r, -g, -b); return 1; }

static int contrast(int v, int bits, int n)
{
	int max = (1 << bits) - 1, v8 = v * 255 / max;
	v8 = clamp((v8 - 128) * (256 + n) / 256 + 128, 255);
	return (v8 * max + 127) / 255;
}

int VsScreenConstrastAdd(int n)
{
	int i;
	for (i = 0; i < W * H; i++) {
		u16 c = buffer[i];
		buffer[i] = RGB(contrast(R5(c), 5, n), contrast(G6(c), 6, n), contrast(B5(c), 5, n));
	}
	return 1;
}

/* ---- files ---- */

static FILE *open_file(const char *name, const char *mode)
{
	char path[4096];
	size_t i;
	if (!name)
		return NULL;
	for (i = 0; name[i] && i + 1 < sizeof path; i++)
		path[i] = name[i] == '\\' ? '/' : name[i];
	path[i] = 0;
	return fopen(path, mode);
}

static uint32_t *table;
static uint32_t table_count;

int VsLoadVsd(const char *f)
{
	FILE *fp = open_file(f, "rb");
	uint32_t n = 0;
	free(table);
	table = NULL;
	table_count = 0;
	if (!fp)
		return 0;
	if (fread(&n, 4, 1, fp) == 1 && n < 100000 && (table = calloc(n ? n : 1, 4)))
		table_count = (uint32_t)fread(table, 4, n, fp);
	fclose(fp);
	return (int)table_count;
}

int VsGetTabVsd(int i)
{
	return i >= 0 && (uint32_t)i < table_count ? (int)table[i] : 0;
}

void *VsLoadData(const char *f, int off, int n)
{
	FILE *fp = open_file(f, "rb");
	u16 *d = NULL;
	u16 wh[2];
	long size;
	if (!fp)
		return NULL;
	if (n == -1) {
		fseek(fp, 0, SEEK_END);
		size = ftell(fp) - off;
		if (size >= 0 && fseek(fp, off, SEEK_SET) == 0 && (d = VsAllocData((int)size)))
			if (fread(d, 1, size, fp) != (size_t)size) { VsFreeData(d); d = NULL; }
	} else if (fseek(fp, off, SEEK_SET) == 0 && fread(wh, 2, 2, fp) == 2 && (d = new_sprite(wh[0], wh[1], 1))) {
		size_t body = (size_t)3 * wh[0] * wh[1];
		if (fread(d + 2, 1, body, fp) != body) { VsFreeData(d); d = NULL; }
	}
	fclose(fp);
	return d;
}

static uint32_t le32(const u8 *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

/* The 8-bit BMP at off, as an opaque sprite. */
void *VsLoadBmp8(const char *f, int off)
{
	FILE *fp = open_file(f, "rb");
	u8 hdr[54], pal[1024], *row = NULL;
	u16 *d = NULL;
	int w, h, flip, x, y, stride, colours;
	if (!fp)
		return NULL;
	if (fseek(fp, off, SEEK_SET) != 0 || fread(hdr, 1, 54, fp) != 54 || hdr[0] != 'B' || hdr[1] != 'M' || hdr[28] != 8)
		goto done;
	w = (int)le32(hdr + 18);
	h = (int)le32(hdr + 22);
	flip = h > 0;
	h = abs(h);
	colours = le32(hdr + 46) ? (int)le32(hdr + 46) : 256;
	if (w <= 0 || w > 4096 || h > 4096 || colours > 256)
		goto done;
	fseek(fp, off + 14 + (long)le32(hdr + 14), SEEK_SET);
	if (fread(pal, 4, colours, fp) != (size_t)colours)
		goto done;
	stride = (w + 3) & ~3;
	row = malloc(stride);
	fseek(fp, off + (long)le32(hdr + 10), SEEK_SET);
	if (!(d = new_sprite(w, h, 0)))
		goto done;
	for (y = 0; y < h; y++) {
		if (fread(row, 1, stride, fp) != (size_t)stride)
			break;
		for (x = 0; x < w; x++) {
			u8 *q = pal + 4 * row[x];
			d[2 + (flip ? h - 1 - y : y) * w + x] = RGB(q[2] >> 3, q[1] >> 2, q[0] >> 3);
		}
	}
done:
	free(row);
	fclose(fp);
	return d;
}

int VsSaveData(const char *f, void *d, int n)
{
	FILE *fp;
	int ok;
	if (!d || n < 0 || (size_t)n > blen(d) || !(fp = open_file(f, "wb")))
		return 0;
	ok = fwrite(d, 1, n, fp) == (size_t)n;
	return fclose(fp) == 0 && ok;
}

/* Decodes the JPEG at off, scales it so that the width is dx, or else the height dy (the
   nearest pixel; neither above 0 keeps the size), then turns it rot degrees clockwise. */
void *VsLoadJpeg(const char *f, int off, int dx, int dy, int rot)
{
	struct jpeg_decompress_struct cinfo;
	struct jpeg_error_mgr jerr;
	FILE *fp = open_file(f, "rb");
	u8 *img, *line;
	u16 *d;
	int w, h, sw, sh, x, y;
	if (!fp)
		return NULL;
	fseek(fp, off, SEEK_SET);
	cinfo.err = jpeg_std_error(&jerr);
	jpeg_create_decompress(&cinfo);
	jpeg_stdio_src(&cinfo, fp);
	jpeg_read_header(&cinfo, TRUE);
	cinfo.out_color_space = JCS_RGB;
	jpeg_start_decompress(&cinfo);
	w = cinfo.output_width;
	h = cinfo.output_height;
	img = malloc((size_t)w * h * 3);
	while (cinfo.output_scanline < cinfo.output_height) {
		line = img + (size_t)cinfo.output_scanline * w * 3;
		jpeg_read_scanlines(&cinfo, &line, 1);
	}
	jpeg_finish_decompress(&cinfo);
	jpeg_destroy_decompress(&cinfo);
	fclose(fp);
	sw = w; sh = h;
	if (dx > 0) { sw = dx; sh = (int)((long)h * dx / w); }
	else if (dy > 0) { sh = dy; sw = (int)((long)w * dy / h); }
	if (sw < 1) sw = 1;
	if (sh < 1) sh = 1;
	rot = ((rot % 360) + 360) % 360;
	d = (rot == 90 || rot == 270) ? new_sprite(sh, sw, 0) : new_sprite(sw, sh, 0);
	for (y = 0; d && y < sh; y++)
		for (x = 0; x < sw; x++) {
			u8 *p = img + ((size_t)(y * h / sh) * w + x * w / sw) * 3;
			u16 c = RGB(p[0] >> 3, p[1] >> 2, p[2] >> 3);
			int tx = x, ty = y, tw = sw;
			if (rot == 90) { tx = sh - 1 - y; ty = x; tw = sh; }
			else if (rot == 180) { tx = sw - 1 - x; ty = sh - 1 - y; }
			else if (rot == 270) { tx = y; ty = sw - 1 - x; tw = sh; }
			d[2 + ty * tw + tx] = c;
		}
	free(img);
	return d;
}

void *VsSaveJpeg(const char *f, void *d, int q)
{
	struct jpeg_compress_struct cinfo;
	struct jpeg_error_mgr jerr;
	sprite s;
	FILE *fp;
	u8 *line;
	int x;
	if (!sprite_of(d, &s) || !(fp = open_file(f, "wb")))
		return NULL;
	cinfo.err = jpeg_std_error(&jerr);
	jpeg_create_compress(&cinfo);
	jpeg_stdio_dest(&cinfo, fp);
	cinfo.image_width = s.w;
	cinfo.image_height = s.h;
	cinfo.input_components = 3;
	cinfo.in_color_space = JCS_RGB;
	jpeg_set_defaults(&cinfo);
	jpeg_set_quality(&cinfo, q, TRUE);
	jpeg_start_compress(&cinfo, TRUE);
	line = malloc((size_t)s.w * 3);
	while (cinfo.next_scanline < cinfo.image_height) {
		u16 *p = s.px + (size_t)cinfo.next_scanline * s.w;
		for (x = 0; x < s.w; x++) {
			line[3 * x] = (u8)(R5(p[x]) * 255 / 31);
			line[3 * x + 1] = (u8)(G6(p[x]) * 255 / 63);
			line[3 * x + 2] = (u8)(B5(p[x]) * 255 / 31);
		}
		jpeg_write_scanlines(&cinfo, &line, 1);
	}
	jpeg_finish_compress(&cinfo);
	jpeg_destroy_compress(&cinfo);
	free(line);
	fclose(fp);
	return d;
}

/* ---- display ---- */

static Display *display;
static Window window;
static GC gc;
static XImage *image;
static unsigned int frame_us;
static struct timespec last_frame;
static int (*other_handler)(Display *, XErrorEvent *);

/* Errors on this connection are ignored; Mono's own go to its handler. */
static int on_error(Display *d, XErrorEvent *e)
{
	return d == display || !other_handler ? 0 : other_handler(d, e);
}

void VsOpenDisplay(void *hwnd, unsigned int flags, unsigned int fps)
{
	Window root, parent, *children, top;
	unsigned int n;
	XWindowAttributes wa;
	int bpp;

	if (!display && !(display = XOpenDisplay(NULL)))
		return;
	if (!other_handler)
		other_handler = XSetErrorHandler(on_error);
	window = (Window)(uintptr_t)hwnd;
	for (top = window; XQueryTree(display, top, &root, &parent, &children, &n); top = parent) {
		if (children)
			XFree(children);
		if (parent == root)
			break;
	}
	XMapWindow(display, top);
	XMapWindow(display, window);
	XSync(display, False);
	XSetInputFocus(display, window, RevertToParent, CurrentTime);
	if (!XGetWindowAttributes(display, window, &wa))
		return;
	if (image)
		XDestroyImage(image);
	bpp = wa.depth > 16 ? 4 : 2;
	image = XCreateImage(display, wa.visual, wa.depth, ZPixmap, 0, calloc(W * H, bpp), W, H, bpp * 8, 0);
	if (!gc)
		gc = XCreateGC(display, window, 0, NULL);
	frame_us = fps ? 1000000 / fps : 0;
	clock_gettime(CLOCK_MONOTONIC, &last_frame);
	XSync(display, False);
}

/* Paces frames to the rate VsOpenDisplay was given. */
int VsBeginBufferToScreen(void)
{
	struct timespec now;
	long spent;
	clock_gettime(CLOCK_MONOTONIC, &now);
	spent = (now.tv_sec - last_frame.tv_sec) * 1000000L + (now.tv_nsec - last_frame.tv_nsec) / 1000;
	if (spent >= 0 && spent < (long)frame_us) {
		struct timespec rest = { 0, (frame_us - spent) * 1000L };
		nanosleep(&rest, NULL);
	}
	clock_gettime(CLOCK_MONOTONIC, &last_frame);
	return 1;
}

int VsBufferToScreen(void)
{
	int x, y;
	if (!display || !image)
		return 0;
	for (y = 0; y < H; y++)
		for (x = 0; x < W; x++) {
			u16 c = buffer[y * W + x];
			unsigned long r = R5(c) * 255 / 31, g = G6(c) * 255 / 63, b = B5(c) * 255 / 31;
			XPutPixel(image, x, y, image->bits_per_pixel == 16 ? c :
				((r << 16) & image->red_mask) | ((g << 8) & image->green_mask) | (b & image->blue_mask));
		}
	XPutImage(display, window, gc, image, 0, 0, 0, 0, W, H);
	XFlush(display);
	return 1;
}

void VsCloseDisplay(void)
{
	if (!display)
		return;
	if (image)
		XDestroyImage(image);
	if (gc)
		XFreeGC(display, gc);
	XCloseDisplay(display);
	display = NULL;
	image = NULL;
	gc = NULL;
}
