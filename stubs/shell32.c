/* Stand-in for the Windows shell32.dll: SHGetSpecialFolderPath only, as SimCanConfigurator calls it
 * to find the folder of SimCan.xml. The folder is taken from the environment variable
 * SHELL32_SYSTEM_DIR, or the working directory when it is unset; it is written into the caller's
 * buffer of MAX_PATH (260) characters. Returns TRUE (1), or FALSE (0) when no folder can be given. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

#define MAX_PATH 260

int32_t SHGetSpecialFolderPath(void *hwndOwner, char *lpszPath, int32_t nFolder, int32_t fCreate)
{
    const char *dir = getenv("SHELL32_SYSTEM_DIR");
    (void)hwndOwner; (void)nFolder; (void)fCreate;
    if (dir != NULL && dir[0] != '\0')
        return snprintf(lpszPath, MAX_PATH, "%s", dir) < MAX_PATH;
    return getcwd(lpszPath, MAX_PATH) != NULL;
}
