/*
 * Stand-in for Phone.dll, the device's phone, built as libPhone.so for Mono. PhoneMakeCall
 * "places" a call by logging it, and the call-log calls read that log back. The log is the
 * file VSP_CALLLOG names (else <temp>/vspainter-calls.log), one call a line:
 * start and end as FILETIME, then number and called party in UTF-8, separated by tabs.
 * Strings cross as UTF-16, as on Windows CE; those handed out are allocated with malloc.
 */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <stdint.h>
#include <time.h>

typedef struct {
	uint32_t cbSize, dwFlags;
	uint16_t *pszDestAddress, *pszAppName, *pszCalledParty, *pszComment;
} PHONEMAKECALLINFO;

typedef struct {
	uint32_t cbSize;
	int64_t ftStartTime, ftEndTime;
	int32_t iom;
	uint8_t flags;
	int32_t cidt;
	uint16_t *pszNumber, *pszName, *pszNameType, *pszNote;
} CALLLOGENTRY;

typedef struct {
	char **lines;
	uint32_t count, pos;
} CALLLOG;

static const char *log_path(void)
{
	static char path[4096];
	const char *set = getenv("VSP_CALLLOG"), *tmp = getenv("TMPDIR");
	if (set && set[0])
		return set;
	snprintf(path, sizeof path, "%s/vspainter-calls.log", tmp && tmp[0] ? tmp : "/tmp");
	return path;
}

/* UTF-16 to UTF-8, tabs and line ends turned into spaces so a line stays one call. */
static void to_utf8(const uint16_t *s, char *out, size_t n)
{
	size_t o = 0;
	for (; s && *s && o + 5 < n; s++) {
		uint32_t c = *s;
		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
		if (c == '\t' || c == '\n' || c == '\r') c = ' ';
		if (c < 0x80) out[o++] = (char)c;
		else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 63); }
		else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | (c >> 6 & 63); out[o++] = 0x80 | (c & 63); }
		else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | (c >> 12 & 63); out[o++] = 0x80 | (c >> 6 & 63); out[o++] = 0x80 | (c & 63); }
	}
	out[o] = 0;
}

static uint16_t *to_utf16(const char *s)
{
	const unsigned char *p = (const unsigned char *)s;
	uint16_t *out = malloc((strlen(s) + 1) * sizeof *out), *o = out;
	while (*p) {
		uint32_t c = *p++;
		if (c >= 0xF0) { c = (c & 7) << 18; c |= (*p++ & 63) << 12; c |= (*p++ & 63) << 6; c |= *p++ & 63; }
		else if (c >= 0xE0) { c = (c & 15) << 12; c |= (*p++ & 63) << 6; c |= *p++ & 63; }
		else if (c >= 0xC0) { c = (c & 31) << 6; c |= *p++ & 63; }
		if (c >= 0x10000) { c -= 0x10000; *o++ = 0xD800 + (c >> 10); *o++ = 0xDC00 + (c & 1023); }
		else *o++ = (uint16_t)c;
	}
	*o = 0;
	return out;
}

static int64_t filetime_now(void)
{
	return ((int64_t)time(NULL) + 11644473600LL) * 10000000LL;
}

int PhoneMakeCall(PHONEMAKECALLINFO *info)
{
	char number[1024], party[1024];
	int64_t now = filetime_now();
	FILE *f;

	if (!info || !info->pszDestAddress || !info->pszDestAddress[0])
		return 1;
	to_utf8(info->pszDestAddress, number, sizeof number);
	to_utf8(info->pszCalledParty, party, sizeof party);
	if (!(f = fopen(log_path(), "a")))
		return 1;
	fprintf(f, "%lld\t%lld\t%s\t%s\n", (long long)now, (long long)now, number, party);
	fclose(f);
	return 0;
}

/* An empty or missing log gives no handle. */
void PhoneOpenCallLog(CALLLOG **handle)
{
	char line[2200];
	CALLLOG *log;
	FILE *f = fopen(log_path(), "r");

	*handle = NULL;
	if (!f)
		return;
	log = calloc(1, sizeof *log);
	while (fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		log->lines = realloc(log->lines, (log->count + 1) * sizeof *log->lines);
		log->lines[log->count++] = strdup(line);
	}
	fclose(f);
	if (log->count == 0) {
		free(log);
		return;
	}
	*handle = log;
}

void PhoneCloseCallLog(CALLLOG *log)
{
	uint32_t i;
	if (!log)
		return;
	for (i = 0; i < log->count; i++)
		free(log->lines[i]);
	free(log->lines);
	free(log);
}

/* 2 = from the beginning, 4 = from the end; the record reached comes back in *reached. */
void PhoneSeekCallLog(CALLLOG *log, int seek, uint32_t record, uint32_t *reached)
{
	if (!log)
		return;
	log->pos = seek == 4 ? (record < log->count ? log->count - 1 - record : 0) : record;
	if (log->pos >= log->count)
		log->pos = log->count - 1;
	if (reached)
		*reached = log->pos;
}

void PhoneGetCallLogEntry(CALLLOG *log, CALLLOGENTRY *e)
{
	char *line, *number, *party;
	long long start = 0, end = 0;

	if (!log || !e || log->pos >= log->count)
		return;
	line = strdup(log->lines[log->pos++]);
	sscanf(line, "%lld\t%lld", &start, &end);
	number = strchr(line, '\t');
	number = number ? strchr(number + 1, '\t') : NULL;
	number = number ? number + 1 : line + strlen(line);
	party = strchr(number, '\t');
	if (party)
		*party++ = 0;
	e->ftStartTime = start;
	e->ftEndTime = end;
	e->iom = 2;		/* outgoing */
	e->flags = 0x01 | 0x04;	/* outgoing, ended */
	e->cidt = 2;		/* available */
	e->pszNumber = to_utf16(number);
	e->pszName = to_utf16(party ? party : "");
	e->pszNameType = NULL;
	e->pszNote = NULL;
	free(line);
}
