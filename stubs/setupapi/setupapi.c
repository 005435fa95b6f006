/*
 * Stand-in for Windows' setupapi.dll, for CabHelper on Linux (setupapi is part of Windows and does not exist here).
 * It exports the one function that CabHelper calls, SetupIterateCabinet, with the signature of CabHelper's DllImport
 * and of SetupapiManaged.cs's PSP_FILE_CALLBACK, and extracts through Debian's libmspack. For each file in the
 * cabinet it sends SPFILENOTIFY_FILEINCABINET: the callback names the target in FullTargetName and answers
 * FILEOP_DOIT, FILEOP_SKIP or FILEOP_ABORT; after an extraction it sends SPFILENOTIFY_FILEEXTRACTED.
 * Strings are UTF-8: Mono marshals CharSet.Auto as ANSI on Linux. Built as libsetupapi.so, the name Mono probes
 * for "setupapi.dll".
 */
#include <stdint.h>
#include <string.h>
#include <mspack.h>

#define SPFILENOTIFY_FILEINCABINET 0x00000011
#define SPFILENOTIFY_FILEEXTRACTED 0x00000013
#define FILEOP_ABORT 0
#define FILEOP_DOIT 1
#define MAX_PATH 260

typedef struct
{
    const char *NameInCabinet;
    uint32_t FileSize;
    uint32_t Win32Error;
    uint16_t DosDate;
    uint16_t DosTime;
    uint16_t DosAttribs;
    char FullTargetName[MAX_PATH];
} FILE_IN_CABINET_INFO;

typedef struct
{
    const char *Target;
    const char *Source;
    uint32_t Win32Error;
    uint32_t Flags;
} FILEPATHS;

typedef uint32_t (*PSP_FILE_CALLBACK)(uint32_t context, uint32_t notification, void *param1, void *param2);

/* Returns non-zero when every file was extracted or skipped, 0 when the cabinet cannot be read, an extraction fails
 * or the callback aborts. */
int SetupIterateCabinet(const char *cabinetFile, uint32_t reserved, PSP_FILE_CALLBACK msgHandler, uint32_t context)
{
    struct mscab_decompressor *cabd = mspack_create_cab_decompressor(NULL);
    struct mscabd_cabinet *cab = cabd == NULL ? NULL : cabd->open(cabd, cabinetFile);
    struct mscabd_file *file;
    int ok = cab != NULL;
    (void)reserved;

    for (file = ok ? cab->files : NULL; file != NULL && ok; file = file->next)
    {
        FILE_IN_CABINET_INFO info;
        memset(&info, 0, sizeof info);
        info.NameInCabinet = file->filename;
        info.FileSize = file->length;
        switch (msgHandler(context, SPFILENOTIFY_FILEINCABINET, &info, (void *)cabinetFile))
        {
        case FILEOP_DOIT:
            ok = cabd->extract(cabd, file, info.FullTargetName) == MSPACK_ERR_OK;
            if (ok)
            {
                FILEPATHS paths = { info.FullTargetName, cabinetFile, 0, 0 };
                msgHandler(context, SPFILENOTIFY_FILEEXTRACTED, &paths, NULL);
            }
            break;
        case FILEOP_ABORT:
            ok = 0;
            break;
        default: /* FILEOP_SKIP */
            break;
        }
    }

    if (cab != NULL)
    {
        cabd->close(cabd, cab);
    }
    if (cabd != NULL)
    {
        mspack_destroy_cab_decompressor(cabd);
    }
    return ok;
}
