/*
 * Stands in for the two INI calls of the Windows kernel32.dll that 005 AppConfiguration and
 * 008 LocalConfig declare ([DllImport("kernel32.dll", CharSet = CharSet.Unicode)]):
 * GetPrivateProfileStringW and WritePrivateProfileStringW. Strings come in as UTF-16
 * (uint16_t: wchar_t is 4 bytes here); the INI file is read and written as UTF-8 text.
 * Sections and keys match case-insensitively, ';' starts a comment line, the first matching
 * section counts, as on Windows. The file's folder must exist (as on Windows).
 * Built by kernel32.targets (imported by 005 and 008) into libkernel32.dll.so, the name .NET on Linux looks
 * for when code imports "kernel32.dll". The functions are exported under their plain names too:
 * .NET on Linux looks a CharSet.Unicode import up by the name as declared, without the W.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <pthread.h>

typedef uint16_t WCHAR;

static pthread_mutex_t ini_lock = PTHREAD_MUTEX_INITIALIZER;

/* UTF-16 to a new UTF-8 string; NULL stays NULL. */
static char *to_utf8(const WCHAR *w)
{
    if (!w)
        return NULL;
    size_t n = 0;
    while (w[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = c;
        } else if (c < 0x800) {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        } else {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    return out;
}

/* Copies UTF-8 text into buf as UTF-16, at most size - 1 units and a terminating zero;
 * returns the number of units copied. */
static int copy_utf16(const char *s, size_t len, WCHAR *buf, uint32_t size)
{
    uint32_t n = 0;
    if (!buf || size == 0)
        return 0;
    for (size_t i = 0; i < len && n < size - 1;) {
        unsigned char b = s[i];
        uint32_t c;
        int k;
        if (b < 0x80) { c = b; k = 1; }
        else if ((b & 0xE0) == 0xC0) { c = b & 0x1F; k = 2; }
        else if ((b & 0xF0) == 0xE0) { c = b & 0x0F; k = 3; }
        else { c = b & 0x07; k = 4; }
        if (i + k > len)
            break;
        for (int j = 1; j < k; j++)
            c = c << 6 | (s[i + j] & 0x3F);
        i += k;
        if (c >= 0x10000) {
            if (n + 2 > size - 1)
                break;
            c -= 0x10000;
            buf[n++] = 0xD800 | c >> 10;
            buf[n++] = 0xDC00 | (c & 0x3FF);
        } else {
            buf[n++] = c;
        }
    }
    buf[n] = 0;
    return n;
}

static char *read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    *len = 0;
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *data = malloc(size + 1);
    *len = fread(data, 1, size, f);
    data[*len] = 0;
    fclose(f);
    if (*len >= 3 && memcmp(data, "\xEF\xBB\xBF", 3) == 0) {
        memmove(data, data + 3, *len - 2);
        *len -= 3;
    }
    return data;
}

static void trim(const char *d, size_t *a, size_t *b)
{
    while (*a < *b && (d[*a] == ' ' || d[*a] == '\t' || d[*a] == '\r'))
        (*a)++;
    while (*b > *a && (d[*b - 1] == ' ' || d[*b - 1] == '\t' || d[*b - 1] == '\r'))
        (*b)--;
}

static int span_eq(const char *s, size_t n, const char *z)
{
    return strlen(z) == n && strncasecmp(s, z, n) == 0;
}

struct hit {
    int section_found, key_found;
    size_t insert_at;            /* after the section's last non-empty line */
    size_t line_start, line_end; /* the key's line, with its newline */
    size_t val_start, val_end;   /* the key's value, trimmed */
};

static void scan(const char *d, size_t len, const char *sec, const char *key, struct hit *h)
{
    int in = 0;
    memset(h, 0, sizeof *h);
    for (size_t pos = 0; pos < len;) {
        size_t ls = pos, le = pos;
        while (le < len && d[le] != '\n')
            le++;
        size_t next = le < len ? le + 1 : len;
        size_t a = ls, b = le;
        trim(d, &a, &b);
        if (a < b && d[a] == '[') {
            if (in)
                break;
            size_t c = a + 1, e = c;
            while (e < b && d[e] != ']')
                e++;
            trim(d, &c, &e);
            in = span_eq(d + c, e - c, sec);
            if (in) {
                h->section_found = 1;
                h->insert_at = next;
            }
        } else if (in && a < b) {
            h->insert_at = next;
            const char *eq = memchr(d + a, '=', b - a);
            if (d[a] != ';' && eq && !h->key_found) {
                size_t ks = a, ke = eq - d;
                trim(d, &ks, &ke);
                if (span_eq(d + ks, ke - ks, key)) {
                    h->key_found = 1;
                    h->line_start = ls;
                    h->line_end = next;
                    h->val_start = eq - d + 1;
                    h->val_end = b;
                    trim(d, &h->val_start, &h->val_end);
                }
            }
        }
        pos = next;
    }
}

/* Copies the key's value (quotes around it dropped) or else the default (trailing blanks dropped)
 * into buf; returns the number of characters copied, so a value cut to fit gives size - 1. */
int32_t GetPrivateProfileStringW(const WCHAR *app, const WCHAR *key, const WCHAR *def, WCHAR *buf, uint32_t size, const WCHAR *file)
{
    char *sec = to_utf8(app), *k = to_utf8(key), *path = to_utf8(file);
    char *dv = def ? to_utf8(def) : strdup("");
    size_t len = 0, a = 0, b = strlen(dv);
    char *data = NULL;
    int n;

    pthread_mutex_lock(&ini_lock);
    if (path)
        data = read_file(path, &len);
    pthread_mutex_unlock(&ini_lock);

    struct hit h;
    if (data && sec && k && (scan(data, len, sec, k, &h), h.key_found)) {
        a = h.val_start;
        b = h.val_end;
        if (b - a >= 2 && (data[a] == '"' || data[a] == '\'') && data[b - 1] == data[a]) {
            a++;
            b--;
        }
        n = copy_utf16(data + a, b - a, buf, size);
    } else {
        while (b > 0 && (dv[b - 1] == ' ' || dv[b - 1] == '\t'))
            b--;
        n = copy_utf16(dv, b, buf, size);
    }
    free(sec);
    free(k);
    free(path);
    free(dv);
    free(data);
    return n;
}

/* Sets key=value in the section (adding the section or key when missing, a NULL value removes
 * the key); returns nonzero on success, 0 when the file cannot be written. */
int64_t WritePrivateProfileStringW(const WCHAR *app, const WCHAR *key, const WCHAR *value, const WCHAR *file)
{
    if (!app || !key || !file)
        return 0;
    char *sec = to_utf8(app), *k = to_utf8(key), *v = to_utf8(value), *path = to_utf8(file);
    int64_t ok = 0;
    size_t len;

    pthread_mutex_lock(&ini_lock);
    char *data = read_file(path, &len);
    if (!data)
        data = strdup("");
    struct hit h;
    scan(data, len, sec, k, &h);

    size_t cut_from = len, cut_to = len;
    char *add = malloc(strlen(sec) + strlen(k) + (v ? strlen(v) : 0) + 16);
    add[0] = 0;
    if (h.key_found) {
        cut_from = h.line_start;
        cut_to = h.line_end;
        if (v)
            sprintf(add, "%s=%s\r\n", k, v);
    } else if (v) {
        const char *nl = len > 0 && data[(h.section_found ? h.insert_at : len) - 1] != '\n' ? "\r\n" : "";
        if (h.section_found) {
            cut_from = cut_to = h.insert_at;
            sprintf(add, "%s%s=%s\r\n", nl, k, v);
        } else {
            sprintf(add, "%s[%s]\r\n%s=%s\r\n", nl, sec, k, v);
        }
    }

    FILE *f = fopen(path, "wb");
    if (f) {
        ok = fwrite(data, 1, cut_from, f) == cut_from
            && fwrite(add, 1, strlen(add), f) == strlen(add)
            && fwrite(data + cut_to, 1, len - cut_to, f) == len - cut_to;
        ok = (fclose(f) == 0) && ok;
    }
    pthread_mutex_unlock(&ini_lock);

    free(sec);
    free(k);
    free(v);
    free(path);
    free(data);
    free(add);
    return ok;
}

int32_t GetPrivateProfileString(const WCHAR *, const WCHAR *, const WCHAR *, WCHAR *, uint32_t, const WCHAR *)
    __attribute__((alias("GetPrivateProfileStringW")));
int64_t WritePrivateProfileString(const WCHAR *, const WCHAR *, const WCHAR *, const WCHAR *)
    __attribute__((alias("WritePrivateProfileStringW")));
