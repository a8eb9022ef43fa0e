/*
 * Stand-in for CT_ReWrite.dll, the rewritable-card printer's library (used by NatecCard through
 * CRW), built as libCT_ReWrite.so. Not the printer: the card's face is printout.txt in
 * CARD_STUB_DIR (card.h), one printed line each, as "<x> <y> <text>".
 */
#include "card.h"

#define MAX_LINES 32

static struct { int x, y; char text[256]; } lines[MAX_LINES];
static int line_count;

/* Puts the buffered lines on the card's face. */
static long long print_face(void)
{
    FILE *face = stub_open("printout.txt", "w");
    if (!face)
        return 1;
    for (int i = 0; i < line_count; i++)
        fprintf(face, "%d %d %s\n", lines[i].x, lines[i].y, lines[i].text);
    return fclose(face) == 0 ? 0 : 1;
}

int ReWriteStartUp(void)
{
    return 0;
}

int ReWriteConnect(const char *name)
{
    return 1;
}

int ReWriteDisConnect(int dhl)
{
    return 0;
}

unsigned int ReWriteSetPrintMode(int dhl, int fonttype, int sspace, int wspace, int space,
                                 int *printpower, int *erasepower, int printcomp, int printpos,
                                 int *poss, int *pose)
{
    return 0;
}

long long P_ReWriteTextOut(int x, int y, const char *font, int size, int style, int angle,
                           const char *data)
{
    if (line_count == MAX_LINES)
        return 1;
    lines[line_count].x = x;
    lines[line_count].y = y;
    snprintf(lines[line_count].text, sizeof lines[line_count].text, "%s", data);
    line_count++;
    return 0;
}

long long P_ReWritePrint(int dhl)
{
    return print_face();
}

long long ReWritePrint(int dhl)
{
    return print_face();
}

long long P_ReWriteClear(void)
{
    line_count = 0;
    return 0;
}

long long ReWriteClearBuffer(int dhl)
{
    line_count = 0;
    return 0;
}

/* Blanks the card's face. */
long long ReWriteEraseCard(int dhl)
{
    FILE *face = stub_open("printout.txt", "w");
    return face && fclose(face) == 0 ? 0 : 1;
}

long long ReWriteCardOut(int dhl)
{
    return 0;
}

long long ReWriteCardCancel(int dhl)
{
    return 0;
}
