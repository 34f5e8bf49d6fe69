/*
 * Stand-in for the label printer SDK's CDFPSK.dll (built as libCDFPSK.so for Mono), with the
 * functions zdDeviceTool.PrintLab calls only. No printer is driven: OpenPort opens a printer that
 * CUPS lists, the PTK_ calls build the label, and PTK_PrintLabel writes it, every element with its
 * position and content, to labels/<printer name>.txt under the current folder.
 * Return codes: 0 done, 1 no such printer, 2 port not open, 3 port already open, 4 bad parameter,
 * 5 output file cannot be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <sys/stat.h>
#include <cups/cups.h>

static char printer[256];
static int open_port;
static unsigned speed, darkness, height, gap, width;
static char *elements;
static size_t used, room;

static void add(const char *text)
{
    size_t n = strlen(text);
    if (used + n + 1 > room) {
        room = (used + n + 1) * 2;
        elements = realloc(elements, room);
    }
    memcpy(elements + used, text, n + 1);
    used += n;
}

/* UTF-16 text (as Mono passes a CharSet.Unicode string) to UTF-8 */
static void utf8(const uint16_t *s, char *out, size_t size)
{
    size_t o = 0;
    for (; s && *s && o + 5 < size; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
        if (c < 0x80) out[o++] = c;
        else if (c < 0x800) { out[o++] = 0xC0 | c >> 6; out[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { out[o++] = 0xE0 | c >> 12; out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xF0 | c >> 18; out[o++] = 0x80 | (c >> 12 & 0x3F); out[o++] = 0x80 | (c >> 6 & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

int OpenPort(const char *name)
{
    if (open_port)
        return 3;
    cups_dest_t *dest = name && *name ? cupsGetNamedDest(CUPS_HTTP_DEFAULT, name, NULL) : NULL;
    if (!dest)
        return 1;
    cupsFreeDests(1, dest);
    snprintf(printer, sizeof printer, "%s", name);
    open_port = 1;
    used = 0;
    return 0;
}

int ClosePort(void)
{
    if (!open_port)
        return 2;
    open_port = 0;
    return 0;
}

int PTK_ClearBuffer(void)
{
    if (!open_port)
        return 2;
    used = 0;
    return 0;
}

int PTK_PcxGraphicsDel(const char *pid)
{
    return open_port ? (pid ? 0 : 4) : 2;
}

int PTK_SetPrintSpeed(unsigned px)
{
    if (!open_port)
        return 2;
    speed = px;
    return 0;
}

int PTK_SetDarkness(unsigned id)
{
    if (!open_port)
        return 2;
    darkness = id;
    return 0;
}

int PTK_SetLabelHeight(unsigned lheight, unsigned gapH, int gapOffset, int bFlag)
{
    if (!open_port)
        return 2;
    height = lheight;
    gap = gapH;
    return 0;
}

int PTK_SetLabelWidth(unsigned lwidth)
{
    if (!open_port)
        return 2;
    width = lwidth;
    return 0;
}

int PTK_DrawBar2D_QREx(unsigned x, unsigned y, unsigned o, unsigned r, unsigned g, unsigned v, unsigned s, const char *id, const char *data)
{
    if (!open_port)
        return 2;
    if (!id || !data || !*data)
        return 4;
    char line[4096];
    snprintf(line, sizeof line, "QR x=%u y=%u size=%u ec=%u mask=%u id=%s data=%s\n", x, y, r, g, s, id, data);
    add(line);
    return 0;
}

int PTK_DrawTextTrueTypeW(int x, int y, int FHeight, int FWidth, const uint16_t *FType, int Fspin, int FWeight,
                          int FItalic, int FUnline, int FStrikeOut, const uint16_t *id_name, const uint16_t *data)
{
    if (!open_port)
        return 2;
    if (!id_name || !data)
        return 4;
    char font[256], id[256], text[2048], line[4096];
    utf8(FType, font, sizeof font);
    utf8(id_name, id, sizeof id);
    utf8(data, text, sizeof text);
    snprintf(line, sizeof line, "TEXT x=%d y=%d height=%d font=%s weight=%d id=%s data=%s\n", x, y, FHeight, font, FWeight, id, text);
    add(line);
    return 0;
}

int PTK_PrintLabel(unsigned number, unsigned cpnumber)
{
    if (!open_port)
        return 2;
    char path[512];
    mkdir("labels", 0755);
    snprintf(path, sizeof path, "labels/%s.txt", printer);
    FILE *f = fopen(path, "a");
    if (!f)
        return 5;
    fprintf(f, "LABEL width=%u height=%u gap=%u speed=%u darkness=%u number=%u copies=%u\n%s\n",
            width, height, gap, speed, darkness, number, cpnumber, used ? elements : "");
    fclose(f);
    return 0;
}
