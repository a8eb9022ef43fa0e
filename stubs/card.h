/*
 * Stand-in support, not a device library: the one card that all the device stand-ins in stubs/
 * share. The files live in the folder named by CARD_STUB_DIR (default: the working folder).
 * card.bin is the card on the reader (no file: no card): its 4 serial bytes, then its 1024 bytes
 * of memory, 64 blocks of 16 bytes; a shorter file reads as if padded with zeros. The serial as a
 * number is the 4 bytes read little-endian. Value blocks keep their value little-endian in the
 * block's first 4 bytes.
 */
#ifndef CARD_STUB_H
#define CARD_STUB_H

#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define CARD_BLOCKS 64
#define CARD_SIZE (4 + CARD_BLOCKS * 16)

static inline void stub_path(char *path, size_t size, const char *name)
{
    const char *dir = getenv("CARD_STUB_DIR");
    snprintf(path, size, "%s/%s", dir && *dir ? dir : ".", name);
}

static inline FILE *stub_open(const char *name, const char *mode)
{
    char path[4096];
    stub_path(path, sizeof path, name);
    return fopen(path, mode);
}

/* Loads the card into card[CARD_SIZE]; returns 0 when no card is on the reader. */
static inline int card_load(unsigned char *card)
{
    FILE *f = stub_open("card.bin", "rb");
    if (!f)
        return 0;
    memset(card, 0, CARD_SIZE);
    fread(card, 1, CARD_SIZE, f);
    fclose(f);
    return 1;
}

static inline int card_save(const unsigned char *card)
{
    FILE *f = stub_open("card.bin", "wb");
    if (!f)
        return 0;
    size_t n = fwrite(card, 1, CARD_SIZE, f);
    return fclose(f) == 0 && n == CARD_SIZE;
}

static inline int card_present(void)
{
    unsigned char card[CARD_SIZE];
    return card_load(card);
}

/* The serial's 4 bytes into serial[4]; returns 0 without a card. */
static inline int card_serial(unsigned char *serial)
{
    unsigned char card[CARD_SIZE];
    if (!card_load(card))
        return 0;
    memcpy(serial, card, 4);
    return 1;
}

/* Four bytes read little-endian, as the serial and the value blocks keep them. */
static inline unsigned int card_le32(const unsigned char *bytes)
{
    return bytes[0] | bytes[1] << 8 | bytes[2] << 16 | (unsigned int)bytes[3] << 24;
}

/* Reads block blk into data[16]; returns 0 without a card or for a block past the card's end. */
static inline int card_read_block(int blk, unsigned char *data)
{
    unsigned char card[CARD_SIZE];
    if (blk < 0 || blk >= CARD_BLOCKS || !card_load(card))
        return 0;
    memcpy(data, card + 4 + blk * 16, 16);
    return 1;
}

static inline int card_write_block(int blk, const unsigned char *data)
{
    unsigned char card[CARD_SIZE];
    if (blk < 0 || blk >= CARD_BLOCKS || !card_load(card))
        return 0;
    memcpy(card + 4 + blk * 16, data, 16);
    return card_save(card);
}

static inline int card_read_value(int blk, unsigned int *value)
{
    unsigned char data[16];
    if (!card_read_block(blk, data))
        return 0;
    *value = card_le32(data);
    return 1;
}

static inline int card_write_value(int blk, unsigned int value)
{
    unsigned char data[16];
    if (!card_read_block(blk, data))
        return 0;
    for (int i = 0; i < 4; i++)
        data[i] = (unsigned char)(value >> (8 * i));
    return card_write_block(blk, data);
}

/* Adds delta to a value block; a decrement adds the negated amount, wrapping as 32 bits do. */
static inline int card_add_value(int blk, unsigned int delta)
{
    unsigned int value;
    return card_read_value(blk, &value) && card_write_value(blk, value + delta);
}

#endif
