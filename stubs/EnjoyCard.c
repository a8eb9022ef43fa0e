/*
 * Stand-in for EnjoyCard.dll, the NSD CRM client (used by NSDCard), built as libEnjoyCard.so.
 * Not the CRM: the card is the one on the reader (card.h), its number its decimal serial, and
 * the CRM's accounts are the lines "<card number> <balance>" of crm.txt.
 */
#include "card.h"

/* Answers the query with the card's number in bytes 22-41, left-aligned, and its balance in
   bytes 172-183, right-aligned as amounts are, both space-padded; 0 on success, non-zero without
   a card or without its account. */
int ECQryEx(const char *request, unsigned char *reply)
{
    unsigned char serial[4];
    char number[32], account[64], balance[64];
    int found = 0;
    if (!card_serial(serial))
        return 1;
    snprintf(number, sizeof number, "%u", card_le32(serial));

    FILE *crm = stub_open("crm.txt", "r");
    if (!crm)
        return 2;
    while (!found && fscanf(crm, "%63s %63s", account, balance) == 2)
        found = strcmp(account, number) == 0;
    fclose(crm);
    if (!found)
        return 3;

    memset(reply, ' ', 184);
    memcpy(reply + 22, number, strlen(number));
    size_t length = strlen(balance) < 12 ? strlen(balance) : 12;
    memcpy(reply + 172 + 12 - length, balance, length);
    return 0;
}

/* The checkout's deduction and refund are settled by the CRM itself; the stand-in answers the
   consume as it answers the query, with the card's number and its account's balance. */
int ECConsume(const char *request, unsigned char *reply)
{
    return ECQryEx(request, reply);
}
