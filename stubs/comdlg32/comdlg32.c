/* Stand-in for the Windows common-dialog library (Comdlg32.dll): no dialog is shown. The user's
 * pick is the path in the environment variable COMDLG32_FILE; unset means the user cancelled. */
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* The OPENFILENAME layout of src/OpenFileName.cs; strings are UTF-8 under .NET on Linux. */
typedef struct {
    int structSize;
    void *dlgOwner;
    void *instance;
    char *filter;
    char *customFilter;
    int maxCustFilter;
    int filterIndex;
    char *file;
    int maxFile;
    char *fileTitle;
    int maxFileTitle;
    char *initialDir;
    char *title;
    int flags;
    short fileOffset;
    short fileExtension;
    char *defExt;
    void *custData;
    void *hook;
    char *templateName;
    void *reservedPtr;
    int reservedInt;
    int flagsEx;
} OPENFILENAME;

static void copy(char *to, int max, const char *from)
{
    if (to == NULL || max <= 0)
        return;
    strncpy(to, from, max - 1);
    to[max - 1] = '\0';
}

static int pick(OPENFILENAME *ofn, int mustExist)
{
    const char *path = getenv("COMDLG32_FILE");
    struct stat st;
    if (path == NULL || (mustExist && (stat(path, &st) != 0 || !S_ISREG(st.st_mode))))
        return 0;
    const char *title = strrchr(path, '/');
    copy(ofn->file, ofn->maxFile, path);
    copy(ofn->fileTitle, ofn->maxFileTitle, title ? title + 1 : path);
    return 1;
}

int GetOpenFileName(OPENFILENAME *ofn) { return pick(ofn, 1); }

int GetSaveFileName(OPENFILENAME *ofn) { return pick(ofn, 0); }
