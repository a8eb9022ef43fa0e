/*
 * Stand-in for AxCardDeal.dll, the AX reader's library (used by AxCardDealApi), built as
 * libAxCardDeal.so, with only the functions that AxCard's and ViewCardBase's jobs reach. Not the
 * device library: the reader works on the shared card of card.h. A present card answers
 * authentication with any key. The format fields are kept on the card as plain text, the name in
 * block 8 and the work number in block 9.
 */
#include <stdint.h>
#include "card.h"

#define RET_SUCESS 0
#define RET_FAIL (-1)   /* no card, or the reader is not open; never RET_TIMEOUT (1) */
#define NAME_BLOCK 8
#define WORKNO_BLOCK 9

static intptr_t open_handle = -1;       /* the handle OpenReader gave, -1 while closed */
static unsigned char hid_buf[256][16];  /* the reader's own memory */
static unsigned char hid_seq[8];
static unsigned short hid_devid;
static char format_name[17], format_workno[17];

static int reader_open(intptr_t handle)
{
    return handle >= 0 && handle == open_handle;
}

/* The reader is open and a card is on it. */
static int ready(intptr_t handle)
{
    return reader_open(handle) && card_present();
}

intptr_t OpenReader(void)
{
    open_handle = 1;
    return open_handle;
}

int CloseReader(intptr_t handle)
{
    open_handle = -1;
    return RET_SUCESS;
}

int requestCard(intptr_t handle, unsigned char *cardtype, unsigned int *phyno)
{
    unsigned char serial[4];
    if (!reader_open(handle) || !card_serial(serial))
        return RET_FAIL;
    *cardtype = 1;
    *phyno = card_le32(serial);
    return RET_SUCESS;
}

int requestCardEx(intptr_t handle, unsigned char *phyno, unsigned char *phynolen,
                  unsigned char *depth, unsigned short *atqa)
{
    if (!reader_open(handle) || !card_serial(phyno))
        return RET_FAIL;
    *phynolen = 4;
    *depth = 1;
    *atqa = 4;
    return RET_SUCESS;
}

int M1_Auth(intptr_t handle, unsigned char blk, int mode, const unsigned char *key)
{
    return ready(handle) ? RET_SUCESS : RET_FAIL;
}

int M1_ReadBlk(intptr_t handle, unsigned char blk, unsigned char *buf)
{
    return reader_open(handle) && card_read_block(blk, buf) ? RET_SUCESS : RET_FAIL;
}

int M1_WriteBlk(intptr_t handle, unsigned char blk, const unsigned char *buf)
{
    return reader_open(handle) && card_write_block(blk, buf) ? RET_SUCESS : RET_FAIL;
}

int M1_ReadValue(intptr_t handle, unsigned char blk, unsigned int *value)
{
    return reader_open(handle) && card_read_value(blk, value) ? RET_SUCESS : RET_FAIL;
}

int M1_WriteValue(intptr_t handle, unsigned char blk, unsigned int value)
{
    return reader_open(handle) && card_write_value(blk, value) ? RET_SUCESS : RET_FAIL;
}

int M1_Inc(intptr_t handle, unsigned char blk, unsigned int value)
{
    return reader_open(handle) && card_add_value(blk, value) ? RET_SUCESS : RET_FAIL;
}

int M1_Dec(intptr_t handle, unsigned char blk, unsigned int value)
{
    return reader_open(handle) && card_add_value(blk, 0u - value) ? RET_SUCESS : RET_FAIL;
}

int M1_Copy(intptr_t handle, unsigned char blkto, unsigned char blkfrom)
{
    unsigned char data[16];
    if (!reader_open(handle) || !card_read_block(blkfrom, data))
        return RET_FAIL;
    return card_write_block(blkto, data) ? RET_SUCESS : RET_FAIL;
}

/* A CPU card's or a PSAM's reset answers with the card's serial bytes. */
static int reset(intptr_t handle, unsigned char *outbuf, int *outbufsize)
{
    if (!reader_open(handle) || !card_serial(outbuf))
        return RET_FAIL;
    *outbufsize = 4;
    return RET_SUCESS;
}

/* Each command is answered with its own bytes followed by the status word 90 00. */
static int transceive(intptr_t handle, const unsigned char *inbuf, int inbufsize,
                      unsigned char *outbuf, int *outbufsize)
{
    if (!ready(handle) || inbufsize < 0 || inbufsize > 254)
        return RET_FAIL;
    memcpy(outbuf, inbuf, inbufsize);
    outbuf[inbufsize] = 0x90;
    outbuf[inbufsize + 1] = 0x00;
    *outbufsize = inbufsize + 2;
    return RET_SUCESS;
}

int iso14443_reset(intptr_t handle, unsigned char *outbuf, int *outbufsize)
{
    return reset(handle, outbuf, outbufsize);
}

int iso14443_transceive(intptr_t handle, const unsigned char *inbuf, int inbufsize,
                        unsigned char *outbuf, int *outbufsize)
{
    return transceive(handle, inbuf, inbufsize, outbuf, outbufsize);
}

int iso14443_halt(intptr_t handle)
{
    return ready(handle) ? RET_SUCESS : RET_FAIL;
}

int iso7816_reset(intptr_t handle, int slot, unsigned char *outbuf, int *outbufsize)
{
    return reset(handle, outbuf, outbufsize);
}

int iso7816_transceive(intptr_t handle, int slot, const unsigned char *inbuf, int inbufsize,
                       unsigned char *outbuf, int *outbufsize)
{
    return transceive(handle, inbuf, inbufsize, outbuf, outbufsize);
}

int Hid_ReadBuf(intptr_t handle, unsigned char index, unsigned char *buf)
{
    if (!reader_open(handle))
        return RET_FAIL;
    memcpy(buf, hid_buf[index], 16);
    return RET_SUCESS;
}

int Hid_WriteBuf(intptr_t handle, unsigned char index, const unsigned char *buf)
{
    if (!reader_open(handle))
        return RET_FAIL;
    memcpy(hid_buf[index], buf, 16);
    return RET_SUCESS;
}

int Hid_GetSeq(intptr_t handle, unsigned char *seq, unsigned short *devid)
{
    if (!reader_open(handle))
        return RET_FAIL;
    memcpy(seq, hid_seq, 8);
    *devid = hid_devid;
    return RET_SUCESS;
}

int Hid_SetSeq(intptr_t handle, const unsigned char *seq, unsigned short devid)
{
    if (!reader_open(handle))
        return RET_FAIL;
    memcpy(hid_seq, seq, 8);
    hid_devid = devid;
    return RET_SUCESS;
}

int Hid_Led(intptr_t handle, unsigned int ms, int count)
{
    return reader_open(handle) ? RET_SUCESS : RET_FAIL;
}

int Hid_Beep(intptr_t handle, unsigned int ms, int count)
{
    return reader_open(handle) ? RET_SUCESS : RET_FAIL;
}

int FormatSetName(intptr_t handle, const char *name)
{
    snprintf(format_name, sizeof format_name, "%s", name);
    return RET_SUCESS;
}

int FormatSetWorkNo(intptr_t handle, const char *workno)
{
    snprintf(format_workno, sizeof format_workno, "%s", workno);
    return RET_SUCESS;
}

const char *FormatGetName(intptr_t handle)
{
    return format_name;
}

const char *FormatGetWorkNo(intptr_t handle)
{
    return format_workno;
}

/* A field in its block, zero-padded to 16 bytes. */
static int write_field(int blk, const char *text)
{
    unsigned char data[16] = { 0 };
    memcpy(data, text, strlen(text));
    return card_write_block(blk, data);
}

static int read_field(int blk, char *text)
{
    if (!card_read_block(blk, (unsigned char *)text))
        return 0;
    text[16] = 0;
    return 1;
}

int FormatWriteCard(intptr_t handle)
{
    return reader_open(handle) && write_field(NAME_BLOCK, format_name)
        && write_field(WORKNO_BLOCK, format_workno) ? RET_SUCESS : RET_FAIL;
}

int FormatReadCard(intptr_t handle, const char *formatname)
{
    return reader_open(handle) && read_field(NAME_BLOCK, format_name)
        && read_field(WORKNO_BLOCK, format_workno) ? RET_SUCESS : RET_FAIL;
}

/* Initialising and recycling a card both clear its fields. */
static int clear_fields(intptr_t handle)
{
    return reader_open(handle) && write_field(NAME_BLOCK, "")
        && write_field(WORKNO_BLOCK, "") ? RET_SUCESS : RET_FAIL;
}

int FormatInitCard(intptr_t handle, const char *formatname)
{
    return clear_fields(handle);
}

int FormatRecyleCard(intptr_t handle, const char *formatname)
{
    return clear_fields(handle);
}
