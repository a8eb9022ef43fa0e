/*
 * Stand-in for MFTR32.dll, the Natec reader's library (used by NatecCard through CRW), built as
 * libMFTR32.so. Not the device library: the reader works on the shared card of card.h once its
 * port is open.
 */
#include "card.h"

static int comm_port;   /* the open port, 0 while closed */

int OpenComm(int port)
{
    comm_port = port;
    return 0;
}

int CloseComm(void)
{
    comm_port = 0;
    return 0;
}

/* Fills serial with the card's 4 serial bytes and data with the block; 1 on success. */
int ReadCard(int sector, int block, unsigned char *serial, unsigned char *data)
{
    if (!comm_port || !card_serial(serial))
        return 0;
    return card_read_block(sector * 4 + block, data);
}

/* Writes the block; 1 on success, 0 without a card. */
int WriteCard(int sector, int block, const unsigned char *data)
{
    return comm_port && card_write_block(sector * 4 + block, data);
}
