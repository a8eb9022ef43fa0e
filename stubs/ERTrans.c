/*
 * Stand-in for ERTrans, the East reader's library (used by EastCard through
 * SendCard.ERTrans_API), built as libERTrans.so. Not the device library: the reader reads the
 * serial of the shared card of card.h while it is open.
 */
#include "card.h"

static int reader_open;

unsigned char OpenReaderXML(const char *reader)
{
    reader_open = 1;
    return 1;
}

int CloseReader(void)
{
    reader_open = 0;
    return 1;
}

/* Writes the serial in decimal; 1 on success, 0 without a card or an open reader. */
unsigned char ReadERSerialNoStr(char *sn)
{
    unsigned char serial[4];
    if (!reader_open || !card_serial(serial))
        return 0;
    sprintf(sn, "%u", card_le32(serial));
    return 1;
}
