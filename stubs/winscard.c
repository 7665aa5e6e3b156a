/*
 * STAND-IN: the card reader and the chip card. Not part of the product: no device can be had
 * here, so this library answers the PC/SC calls that ICCardReader makes of WinScard.dll, with
 * the 32-bit types ICCardReader declares, for one reader holding one card. gcc builds it into
 * libWinScard.so beside the assembly, and a second time as libkernel32.so for FormatMessage,
 * which Linux lacks.
 *
 * The card is the text file named by WINSCARD_CARD, else card.txt beside this library; without
 * that file the reader is empty. Lines starting with '#' are skipped; then line 1 is the PIN
 * and lines 2-11 are the EF1001 records 1-10: 1 the bank code, 2 the card key in hex, 3-10
 * accounts; an empty line is a blank record (16 spaces); a card of fewer lines holds fewer
 * records.
 * The card answers (status word last):
 *   SELECT AID   00A4040008 A000000172950001 00         9000
 *   SELECT EF    00A4020002 1001 (after the AID)        9000
 *   READ RECORD  00B2 nn 04 00, nn 1-10 (after VERIFY)  01 length data 9000; 6602 past the
 *                                                       card's last record
 *   VERIFY       0020001008 PIN padded with F           9000; 6608 wrong PIN; 6620 once three
 *                                                       wrong PINs were given in a row
 *   TAC          00E2108055 85 bytes 00 (after VERIFY)  serial number (8) TAC (8) 9000; the
 *                TAC is the 85 bytes folded into 8 and XORed with the serial number and the key
 * A second exclusive connect is refused until the first disconnects.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SCARD_S_SUCCESS 0x00000000u
#define SCARD_E_INVALID_HANDLE 0x80100003u
#define SCARD_E_INSUFFICIENT_BUFFER 0x80100008u
#define SCARD_E_UNKNOWN_READER 0x80100009u
#define SCARD_E_SHARING_VIOLATION 0x8010000Bu
#define SCARD_E_NO_SMARTCARD 0x8010000Cu
#define SCARD_STATE_CHANGED 0x0002
#define SCARD_STATE_UNKNOWN 0x0004
#define SCARD_STATE_EMPTY 0x0010
#define SCARD_STATE_PRESENT 0x0020
#define SCARD_STATE_EXCLUSIVE 0x0080
#define SCARD_PROTOCOL_T1 2

typedef struct
{
    const char *ReaderName;
    void *UserData;
    int32_t CurrentState;
    int32_t EventState;
    int32_t cbAtr;
    unsigned char rgbAtr[36];
} SCARD_READERSTATE;

static const char READER[] = "TalvoZo Virtual Reader 0";
static const unsigned char ATR[] = { 0x3B, 0x02, 0x14, 0x50 };
static const unsigned char AID[] = { 0xA0, 0x00, 0x00, 0x01, 0x72, 0x95, 0x00, 0x01 };
#define CONTEXT ((intptr_t)0x5CA7D)
#define CARD ((intptr_t)0xCA7D)

static char pin[17];
static unsigned char record[10][64];
static int record_len[10], records;
static int connected, app_selected, ef_selected, verified, wrong_pins;
static unsigned long serial;

/* Reads the card file; returns 0 when there is no card. */
static int load_card(void)
{
    char path[4096], line[256];
    const char *name = getenv("WINSCARD_CARD");
    Dl_info info;
    if (name == NULL && dladdr((void *)load_card, &info) && info.dli_fname)
    {
        snprintf(path, sizeof path, "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        snprintf(slash ? slash + 1 : path, sizeof path - (slash ? slash + 1 - path : 0), "card.txt");
        name = path;
    }
    FILE *f = name ? fopen(name, "r") : NULL;
    if (f == NULL)
        return 0;
    int n = -1;
    while (n < 10 && fgets(line, sizeof line, f))
    {
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#')
            continue;
        if (n < 0)
        {
            snprintf(pin, sizeof pin, "%.16s", line);
            memset(pin + strlen(pin), 'F', 16 - strlen(pin));
            pin[16] = 0;
        }
        else if (n == 1)
        {
            record_len[n] = 0;
            for (const char *p = line; p[0] && p[1] && record_len[n] < 64; p += 2)
            {
                unsigned int b;
                sscanf(p, "%2x", &b);
                record[n][record_len[n]++] = (unsigned char)b;
            }
        }
        else
        {
            record_len[n] = line[0] ? (int)strnlen(line, 64) : 16;
            memcpy(record[n], line[0] ? line : "                ", record_len[n]);
        }
        n++;
    }
    fclose(f);
    records = n;
    return n >= 0;
}

uint32_t SCardEstablishContext(uint32_t scope, void *r1, void *r2, intptr_t *context)
{
    *context = CONTEXT;
    return SCARD_S_SUCCESS;
}

uint32_t SCardReleaseContext(intptr_t context)
{
    return context == CONTEXT ? SCARD_S_SUCCESS : SCARD_E_INVALID_HANDLE;
}

uint32_t SCardListReaders(intptr_t context, const char *groups, char *readers, uint32_t *length)
{
    uint32_t needed = sizeof READER + 1;
    if (context != CONTEXT)
        return SCARD_E_INVALID_HANDLE;
    if (readers != NULL)
    {
        if (*length < needed)
            return SCARD_E_INSUFFICIENT_BUFFER;
        memcpy(readers, READER, sizeof READER);
        readers[sizeof READER] = 0;
    }
    *length = needed;
    return SCARD_S_SUCCESS;
}

uint32_t SCardGetStatusChange(intptr_t context, int32_t timeout, SCARD_READERSTATE *states, int32_t count)
{
    if (context != CONTEXT)
        return SCARD_E_INVALID_HANDLE;
    for (int i = 0; i < count; i++)
    {
        states[i].cbAtr = 0;
        if (states[i].ReaderName == NULL || strcmp(states[i].ReaderName, READER) != 0)
            states[i].EventState = SCARD_STATE_CHANGED | SCARD_STATE_UNKNOWN;
        else if (!load_card())
            states[i].EventState = SCARD_STATE_CHANGED | SCARD_STATE_EMPTY;
        else
        {
            states[i].EventState = SCARD_STATE_CHANGED | SCARD_STATE_PRESENT | (connected ? SCARD_STATE_EXCLUSIVE : 0);
            states[i].cbAtr = sizeof ATR;
            memcpy(states[i].rgbAtr, ATR, sizeof ATR);
        }
    }
    return SCARD_S_SUCCESS;
}

uint32_t SCardConnect(intptr_t context, const char *reader, uint32_t share, uint32_t protocols, intptr_t *card, int32_t *protocol)
{
    if (context != CONTEXT)
        return SCARD_E_INVALID_HANDLE;
    if (reader == NULL || strcmp(reader, READER) != 0)
        return SCARD_E_UNKNOWN_READER;
    if (!load_card())
        return SCARD_E_NO_SMARTCARD;
    if (connected)
        return SCARD_E_SHARING_VIOLATION;
    connected = 1;
    app_selected = ef_selected = verified = 0;
    *card = CARD;
    *protocol = SCARD_PROTOCOL_T1;
    return SCARD_S_SUCCESS;
}

uint32_t SCardDisconnect(intptr_t card, int32_t disposition)
{
    if (card != CARD || !connected)
        return SCARD_E_INVALID_HANDLE;
    connected = 0;
    return SCARD_S_SUCCESS;
}

static int status(unsigned char *out, int n, unsigned int sw)
{
    out[n] = (unsigned char)(sw >> 8);
    out[n + 1] = (unsigned char)sw;
    return n + 2;
}

static int answer(const unsigned char *in, int len, unsigned char *out)
{
    unsigned int command = len >= 4 ? (unsigned int)(in[1] << 16 | in[2] << 8 | in[3]) : 0;
    switch (command)
    {
    case 0xA40400:
        app_selected = len >= 13 && in[4] == 8 && memcmp(in + 5, AID, 8) == 0;
        return status(out, 0, app_selected ? 0x9000 : 0x6A82);
    case 0xA40200:
        ef_selected = app_selected && len >= 7 && in[5] == 0x10 && in[6] == 0x01;
        return status(out, 0, ef_selected ? 0x9000 : 0x6A82);
    case 0x200010:
    {
        char given[17];
        if (len < 13)
            return status(out, 0, 0x6700);
        if (wrong_pins >= 3)
            return status(out, 0, 0x6620);
        for (int i = 0; i < 8; i++)
            sprintf(given + 2 * i, "%02X", in[5 + i]);
        verified = strcmp(given, pin) == 0;
        wrong_pins = verified ? 0 : wrong_pins + 1;
        return status(out, 0, verified ? 0x9000 : 0x6608);
    }
    case 0xE21080:
    {
        unsigned char *sn = out, *tac = out + 8;
        if (!verified)
            return status(out, 0, 0x6982);
        if (len < 90 || in[4] != 0x55)
            return status(out, 0, 0x6700);
        serial++;
        for (int i = 0; i < 8; i++)
            sn[i] = (unsigned char)(serial >> (8 * (7 - i)));
        memset(tac, 0, 8);
        for (int i = 0; i < 85; i++)
            tac[i % 8] ^= in[5 + i];
        for (int i = 0; i < 8; i++)
            tac[i] ^= sn[i] ^ (record_len[1] ? record[1][i % record_len[1]] : 0);
        return status(out, 16, 0x9000);
    }
    default:
        if (len >= 4 && in[1] == 0xB2 && in[3] == 0x04)
        {
            int n = in[2];
            if (!ef_selected || !verified)
                return status(out, 0, 0x6982);
            if (n < 1 || n > 10)
                return status(out, 0, 0x6A83);
            if (n > records)
                return status(out, 0, 0x6602);
            out[0] = 0x01;
            out[1] = (unsigned char)record_len[n - 1];
            memcpy(out + 2, record[n - 1], record_len[n - 1]);
            return status(out, 2 + record_len[n - 1], 0x9000);
        }
        return status(out, 0, 0x6D00);
    }
}

uint32_t SCardTransmit(intptr_t card, const void *send_pci, const unsigned char *send, int32_t send_len,
                       void *recv_pci, unsigned char *recv, int32_t *recv_len)
{
    unsigned char out[300];
    if (card != CARD || !connected)
        return SCARD_E_INVALID_HANDLE;
    int n = answer(send, send_len, out);
    if (*recv_len < n)
        return SCARD_E_INSUFFICIENT_BUFFER;
    memcpy(recv, out, n);
    *recv_len = n;
    return SCARD_S_SUCCESS;
}

/* kernel32's FormatMessage, as GetErrorMessage calls it: the text of a PC/SC error code. */
uint32_t FormatMessage(uint32_t flags, const void *source, uint32_t code, uint32_t language, char *buffer, uint32_t size, char **arguments)
{
    const char *text;
    switch (code)
    {
    case SCARD_E_INVALID_HANDLE: text = "The supplied handle was invalid."; break;
    case SCARD_E_INSUFFICIENT_BUFFER: text = "The data buffer to receive returned data is too small."; break;
    case SCARD_E_UNKNOWN_READER: text = "The specified reader name is not recognized."; break;
    case SCARD_E_SHARING_VIOLATION: text = "The smart card cannot be accessed because of other connections outstanding."; break;
    case SCARD_E_NO_SMARTCARD: text = "The operation requires a smart card, but no smart card is currently in the device."; break;
    default: text = "Unknown error."; break;
    }
    int n = snprintf(buffer, size, "%s", text);
    return n < 0 || (uint32_t)n >= size ? 0 : (uint32_t)n;
}
