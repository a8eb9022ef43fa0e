/*
 * Stand-in for mwrf32.dll, the Rida RF reader's library (used by NSDCard, CRW.rf_card and
 * RFCard), built as libmwrf32.so. Not the device library: the reader works on the shared card of
 * card.h. A present card answers authentication with any key.
 */
#include "card.h"

static int open_handle;   /* the handle rf_init gave, 0 while the reader is closed */

static int reader_open(int icdev)
{
    return icdev > 0 && icdev == open_handle;
}

/* The reader is open under this handle and a card is on it. */
static int ready(int icdev)
{
    return reader_open(icdev) && card_present();
}

int rf_init(int port, long long baud)
{
    open_handle = 1;
    return open_handle;
}

short rf_exit(int icdev)
{
    open_handle = 0;
    return 0;
}

short rf_reset(int icdev, unsigned int msec)
{
    return 0;
}

short rf_halt(int icdev)
{
    return 0;
}

short rf_request(int icdev, unsigned char mode, unsigned int *tagtype)
{
    if (!ready(icdev))
        return 1;
    *tagtype = 4;   /* Mifare 1K */
    return 0;
}

short rf_card(int icdev, unsigned char mode, unsigned long long *snr)
{
    unsigned char serial[4];
    if (!reader_open(icdev) || !card_serial(serial))
        return 1;
    *snr = card_le32(serial);
    return 0;
}

int rf_select(int icdev, unsigned long long snr, unsigned char *size)
{
    unsigned char serial[4];
    if (!reader_open(icdev) || !card_serial(serial) || snr != card_le32(serial))
        return 1;
    *size = 8;
    return 0;
}

short rf_load_key(int icdev, int mode, int secnr, const unsigned char *key)
{
    return ready(icdev) ? 0 : 1;
}

short rf_authentication(int icdev, int mode, int secnr)
{
    return ready(icdev) ? 0 : 1;
}

int rf_authentication_pass(int icdev, int mode, int addr, const unsigned char *pass)
{
    return ready(icdev) ? 0 : 1;
}

/* Both the byte[] and the string forms: a whole 16-byte block. */
short rf_read(int icdev, int adr, unsigned char *data)
{
    return reader_open(icdev) && card_read_block(adr, data) ? 0 : 1;
}

short rf_write(int icdev, int adr, const unsigned char *data)
{
    return reader_open(icdev) && card_write_block(adr, data) ? 0 : 1;
}

int rf_getver(int icdev, unsigned char *buff)
{
    strcpy((char *)buff, "mwrf32 stand-in 1.0");
    return 0;
}

/* Writes sector secnr's trailer: key A, the access bytes b0..b3, key B. */
int rf_changeb3(int icdev, unsigned char secnr, const unsigned char *keya, unsigned char b0,
                unsigned char b1, unsigned char b2, unsigned char b3, unsigned char bk,
                const unsigned char *keyb)
{
    unsigned char trailer[16];
    if (!ready(icdev))
        return 1;
    memcpy(trailer, keya, 6);
    trailer[6] = b0;
    trailer[7] = b1;
    trailer[8] = b2;
    trailer[9] = b3;
    memcpy(trailer + 10, keyb, 6);
    return card_write_block(secnr * 4 + 3, trailer) ? 0 : 1;
}

int rf_initval(int icdev, int adr, unsigned long long value)
{
    return reader_open(icdev) && card_write_value(adr, (unsigned int)value) ? 0 : 1;
}

int rf_readval(int icdev, int adr, unsigned long long *value)
{
    unsigned int v;
    if (!reader_open(icdev) || !card_read_value(adr, &v))
        return 1;
    *value = v;
    return 0;
}

int rf_increment(int icdev, int adr, unsigned long long value)
{
    return reader_open(icdev) && card_add_value(adr, (unsigned int)value) ? 0 : 1;
}

int rf_decrement(int icdev, int adr, unsigned long long value)
{
    return reader_open(icdev) && card_add_value(adr, 0u - (unsigned int)value) ? 0 : 1;
}

/* Restores the value block into the transfer buffer; the card is left as it is. */
int rf_restore(int icdev, int adr)
{
    unsigned int v;
    return reader_open(icdev) && card_read_value(adr, &v) ? 0 : 1;
}
