/* Stand-in for the Windows DLLs (user32, kernel32, shell32) and the platform's native DLLs
   under Mono. It answers as a desktop where no other program of the suite is running. */
#include <stdint.h>
#include <time.h>

/* user32: no window of another program is found */
intptr_t FindWindow(const void *cls, const void *title) { return 0; }
intptr_t SendMessage(intptr_t hwnd, unsigned msg, intptr_t wParam, void *lParam) { return 0; }

/* kernel32: the performance counter, in nanoseconds of the monotonic clock */
int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
    return 1;
}

/* Sasm52.dll, the assembler library: the symbol data of a compiled program (.pcd). The stand-in
   reads a .pcd written as text, one symbol a line: NAME TYPE VALUE [SCOPE [FILE]], where TYPE is
   F, I, O, R, T, C, K or X and SCOPE is LOCAL, PUBLIC or EXTERN; lines starting with ';' or '#'
   are comments. The scope flags of the filter are not applied. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { char SymbolName[80]; int Type; unsigned Value; int Scope; char FileName[260]; } PCDSYM2;
typedef struct { unsigned scopeFlags; unsigned typeFlags; const char *symbolName; const char *moduleName; } PCDDATAFILTER;
typedef struct { int count; PCDSYM2 *all; int selected; PCDSYM2 **sel; } PCDLIST;

static const char *types = "FIORTCKX";
static const char *scopes[] = { "LOCAL", "PUBLIC", "EXTERN" };

void *PcdDataListOpen(const char *path, int *error)
{
    FILE *f = fopen(path, "r");
    char line[512];
    PCDLIST *list;
    if (!f) { *error = 2; return 0; }
    list = calloc(1, sizeof(PCDLIST));
    while (fgets(line, sizeof line, f)) {
        char name[80], type[8], scope[16] = "PUBLIC", file[260] = "";
        unsigned value;
        const char *t;
        int i, n;
        if (line[0] == ';' || line[0] == '#') continue;
        n = sscanf(line, "%79s %7s %u %15s %259s", name, type, &value, scope, file);
        if (n < 3 || strlen(type) != 1 || !(t = strchr(types, type[0]))) continue;
        list->all = realloc(list->all, (list->count + 1) * sizeof(PCDSYM2));
        memset(&list->all[list->count], 0, sizeof(PCDSYM2));
        strcpy(list->all[list->count].SymbolName, name);
        strcpy(list->all[list->count].FileName, file);
        list->all[list->count].Type = (int)(t - types);
        list->all[list->count].Value = value;
        for (i = 0; i < 3; i++)
            if (!strcasecmp(scope, scopes[i])) list->all[list->count].Scope = i;
        list->count++;
    }
    fclose(f);
    *error = 0;
    return list;
}

static int sortby;
static int compare(const void *a, const void *b)
{
    const PCDSYM2 *x = *(PCDSYM2 * const *)a, *y = *(PCDSYM2 * const *)b;
    if (sortby == 1 && x->Type != y->Type) return x->Type - y->Type;
    if (sortby == 2 && x->Value != y->Value) return x->Value < y->Value ? -1 : 1;
    return strcmp(x->SymbolName, y->SymbolName);
}

int PcdDataListBuild(PCDLIST *list, PCDDATAFILTER *filter, int sortBy)
{
    int i;
    if (!list) return -1;
    free(list->sel);
    list->sel = malloc((list->count + 1) * sizeof(PCDSYM2 *));
    list->selected = 0;
    for (i = 0; i < list->count; i++) {
        PCDSYM2 *s = &list->all[i];
        if (!(filter->typeFlags & (1u << s->Type))) continue;
        if (filter->symbolName && *filter->symbolName && strcmp(filter->symbolName, s->SymbolName)) continue;
        if (filter->moduleName && *filter->moduleName && strcmp(filter->moduleName, s->FileName)) continue;
        list->sel[list->selected++] = s;
    }
    sortby = sortBy;
    qsort(list->sel, list->selected, sizeof(PCDSYM2 *), compare);
    return list->selected;
}

int PcdDataListGet(PCDLIST *list, PCDSYM2 *data, int index)
{
    if (!list || !list->sel || index < 0 || index >= list->selected) return 1;
    *data = *list->sel[index];
    return 0;
}

int PcdSym2ToStr(PCDLIST *list, PCDSYM2 *data, char *type, char *value, char *scope, char *comment, char *file)
{
    sprintf(type, "%c", types[data->Type]);
    sprintf(value, "%u", data->Value);
    strcpy(scope, scopes[data->Scope]);
    comment[0] = 0;
    strcpy(file, data->FileName);
    return 0;
}

void PcdDataListClose(PCDLIST *list)
{
    if (!list) return;
    free(list->all);
    free(list->sel);
    free(list);
}
