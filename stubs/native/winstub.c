/* Stand-in for the Windows DLLs (user32, kernel32, shell32) and the platform's native DLLs
   under Mono. It answers as a desktop where no other program of the suite is running, but for
   the project manager's stand-in (below) when LANVEREX_SPM_PROJECT is set. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* user32: no window of another program is found, but the project manager's (below) */
#define SPM_WINDOW ((intptr_t)0x53504D)
static const char *spm_project(void) { return getenv("LANVEREX_SPM_PROJECT"); }
intptr_t FindWindow(const char *cls, const void *title) { return cls && spm_project() && !strcmp(cls, "Lanverex52:SpmWClass") ? SPM_WINDOW : 0; }
intptr_t spm_message(unsigned msg, void *lParam);
intptr_t SendMessage(intptr_t hwnd, unsigned msg, intptr_t wParam, void *lParam) { return hwnd == SPM_WINDOW ? spm_message(msg, lParam) : 0; }
intptr_t PostMessage(intptr_t hwnd, unsigned msg, intptr_t wParam, intptr_t lParam) { return 0; }
int EnumWindows(void *callback, intptr_t lParam) { return 1; }
int GetWindowText(intptr_t hwnd, char *text, int max) { if (max > 0) text[0] = 0; return 0; }
int EnableWindow(intptr_t hwnd, int enable) { return 0; }
int IsWindowEnabled(intptr_t hwnd) { return 1; }

/* Names kept in the process: registered window messages (distinct ids from 0xC000, the same id for
   the same name), global atoms and the platform's molecules (long atoms, spglib52) */
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#define NAMES 512
static char *names[NAMES];
static int refs[NAMES];

static unsigned name_add(const char *name, int counted)
{
    int i, free_slot = -1;
    for (i = 0; i < NAMES; i++) {
        if (names[i] && !strcasecmp(names[i], name)) { refs[i] += counted; return 0xC000 + i; }
        if (!names[i] && free_slot < 0) free_slot = i;
    }
    if (free_slot < 0) return 0;
    names[free_slot] = strdup(name);
    refs[free_slot] = 1;
    return 0xC000 + free_slot;
}

static int name_get(unsigned id, char *buffer, int size)
{
    const char *name = id >= 0xC000 && id < 0xC000 + NAMES ? names[id - 0xC000] : 0;
    if (!name || size <= 0) return 0;
    strncpy(buffer, name, size - 1);
    buffer[size - 1] = 0;
    return (int)strlen(buffer);
}

static void name_delete(unsigned id)
{
    int i = (int)id - 0xC000;
    if (i < 0 || i >= NAMES || !names[i] || --refs[i] > 0) return;
    free(names[i]);
    names[i] = 0;
}

unsigned RegisterWindowMessage(const char *name) { return name_add(name, 0); }
unsigned short GlobalAddAtom(const char *name) { return (unsigned short)name_add(name, 1); }
unsigned GlobalGetAtomName(unsigned short atom, char *buffer, int size) { return name_get(atom, buffer, size); }
unsigned short GlobalDeleteAtom(unsigned short atom) { name_delete(atom); return 0; }
unsigned short GlobalAddMolecule(const char *name) { return (unsigned short)name_add(name, 1); }
int GlobalGetMoleculeName(unsigned short molecule, char *buffer, int size) { return name_get(molecule, buffer, size); }
void GlobalDeleteMolecule(unsigned short molecule) { name_delete(molecule); }
/* spglib52: no project manager runs to be told of a saved file */
unsigned short SPGNotifyFileSaved(const char *cpu, const char *files) { return 0; }

/* The system menu of a window: its items kept by position (id, flags, text) */
typedef struct { intptr_t hwnd; int count; struct { int id, flags; char text[64]; } item[32]; } MENU;
static MENU menus[16];

intptr_t GetSystemMenu(intptr_t hwnd, int revert)
{
    int i;
    for (i = 0; i < 16; i++)
        if (menus[i].hwnd == hwnd || !menus[i].hwnd) break;
    if (i == 16) return 0;
    menus[i].hwnd = hwnd;
    if (revert) menus[i].count = 0;
    return (intptr_t)&menus[i];
}

int InsertMenu(MENU *menu, int position, int flags, int id, const char *text)
{
    if (!menu || menu->count == 32) return 0;
    if (position < 0 || position > menu->count) position = menu->count;
    memmove(&menu->item[position + 1], &menu->item[position], (menu->count - position) * sizeof menu->item[0]);
    menu->item[position].id = id;
    menu->item[position].flags = flags;
    strncpy(menu->item[position].text, text ? text : "", 63);
    menu->item[position].text[63] = 0;
    menu->count++;
    return 1;
}

int EnableMenuItem(MENU *menu, int id, int enable) { return menu ? 0 : -1; }

typedef struct { unsigned cbSize, fMask, fType, fState, wID; void *hSubMenu, *hbmpChecked, *hbmpUnchecked, *dwItemData; char *dwTypeData; unsigned cch; void *hbmpItem; } MENUITEMINFO;

int SetMenuItemInfo(MENU *menu, unsigned position, int byPosition, MENUITEMINFO *info)
{
    if (!menu || !byPosition || position >= (unsigned)menu->count) return 0;
    if (info->fMask & 0x2) menu->item[position].id = (int)info->wID;
    if ((info->fMask & 0x10) && info->dwTypeData) {
        strncpy(menu->item[position].text, info->dwTypeData, 63);
        menu->item[position].text[63] = 0;
    }
    return 1;
}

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

/* shell32: splits a command line (UTF-16) into arguments by the Windows rules (quotes group,
   2n backslashes before a quote give n and a quote opens or closes, 2n+1 give n and a quote);
   one block that kernel32's LocalFree frees. */
void *CommandLineToArgvW(const uint16_t *line, int *count)
{
    size_t len = 0, n = 0, size;
    const uint16_t *p;
    uint16_t **argv, *out;
    int quoted = 0, inarg = 0;
    while (line[len]) len++;
    size = (len + 1) * sizeof(void *) + (len * 2 + 2) * sizeof(uint16_t);
    argv = malloc(size);
    out = (uint16_t *)(argv + len + 1);
    for (p = line; ; p++) {
        if (!*p || (!quoted && (*p == ' ' || *p == '\t'))) {
            if (inarg) { *out++ = 0; inarg = 0; }
            if (!*p) break;
            continue;
        }
        if (!inarg) { argv[n++] = out; inarg = 1; }
        if (*p == '\\') {
            size_t b = 0;
            while (p[b] == '\\') b++;
            if (p[b] == '"') {
                size_t i;
                for (i = 0; i < b / 2; i++) *out++ = '\\';
                p += b;
                if (b % 2) *out++ = '"'; else quoted = !quoted;
            } else {
                size_t i;
                for (i = 0; i < b; i++) *out++ = '\\';
                p += b - 1;
            }
        } else if (*p == '"') quoted = !quoted;
        else *out++ = *p;
    }
    *count = (int)n;
    return argv;
}

/* kernel32 */
void *LocalFree(void *mem) { free(mem); return 0; }
/* Sasm52.dll: the cross-reference window of the assembler library is a host dialog, not rebuilt;
   it shows nothing and reports no error. */
int PcdCreateXrefDlg(void *hwnd, const char *project, PCDSYM2 *sym, const char *source) { return 0; }
/* user32: a window of another program is never there to be shown or replied to */
int ReplyMessage(intptr_t result) { return 0; }
int InSendMessage(void) { return 0; }
int ShowWindow(intptr_t hwnd, int cmd) { return 0; }
int SetForegroundWindow(intptr_t hwnd) { return 0; }
int IsWindow(intptr_t hwnd) { return hwnd == SPM_WINDOW && spm_project(); }
unsigned short GlobalFindAtom(const char *name)
{
    int i;
    for (i = 0; i < NAMES; i++)
        if (names[i] && !strcasecmp(names[i], name)) return (unsigned short)(0xC000 + i);
    return 0;
}

/* kernel32: the INI files ("[section]" and "key=value" lines, names without case; a path with '\'
   as on Windows). Reads give the value or the default; a write replaces or adds the key (a NULL
   value deletes it, a NULL key the section, a NULL section only flushes, which is nothing here). */
#define INI_LINES 4096
static void unix_path(char *s) { for (; *s; s++) if (*s == '\\') *s = '/'; }

static int ini_load(const char *file, char **lines, char *path)
{
    char buf[1024];
    int n = 0;
    FILE *f;
    strncpy(path, file, 1023);
    path[1023] = 0;
    unix_path(path);
    if (!(f = fopen(path, "r"))) return 0;
    while (n < INI_LINES && fgets(buf, sizeof buf, f)) {
        buf[strcspn(buf, "\r\n")] = 0;
        lines[n++] = strdup(buf);
    }
    fclose(f);
    return n;
}

static int ini_is_section(const char *line, const char *section)
{
    size_t len = strlen(section);
    while (*line == ' ' || *line == '\t') line++;
    return line[0] == '[' && !strncasecmp(line + 1, section, len) && line[len + 1] == ']';
}

static const char *ini_is_key(const char *line, const char *key)
{
    size_t len = strlen(key);
    while (*line == ' ' || *line == '\t') line++;
    if (strncasecmp(line, key, len)) return 0;
    line += len;
    while (*line == ' ' || *line == '\t') line++;
    return *line == '=' ? line + 1 : 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *file)
{
    static char *lines[INI_LINES];
    char path[1024];
    const char *value = def ? def : "";
    int n = ini_load(file, lines, path), in = 0, i;
    for (i = 0; i < n; i++) {
        const char *v;
        if (lines[i][strspn(lines[i], " \t")] == '[') in = section && ini_is_section(lines[i], section);
        else if (in && key && (v = ini_is_key(lines[i], key)) && value == (def ? def : "")) value = v;
    }
    if (size > 0) {
        strncpy(out, value, size - 1);
        out[size - 1] = 0;
    }
    for (i = 0; i < n; i++) free(lines[i]);
    return size > 0 ? (int)strlen(out) : 0;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    static char *lines[INI_LINES];
    char path[1024];
    int n, i, in = 0, found = 0, done = 0;
    FILE *f;
    if (!section) return 1;
    n = ini_load(file, lines, path);
    if (!(f = fopen(path, "w"))) { for (i = 0; i < n; i++) free(lines[i]); return 0; }
    for (i = 0; i <= n; i++) {
        int header = i < n && lines[i][strspn(lines[i], " \t")] == '[';
        if ((header || i == n) && in && key && value && !done) {
            fprintf(f, "%s=%s\n", key, value);
            done = 1;
        }
        if (i == n) break;
        if (header) found |= in = ini_is_section(lines[i], section);
        if (in && (!key || (!header && ini_is_key(lines[i], key)))) {
            if (key && value && !done) { fprintf(f, "%s=%s\n", key, value); done = 1; }
        }
        else fprintf(f, "%s\n", lines[i]);
        free(lines[i]);
    }
    if (!found && key && value) fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    fclose(f);
    return 1;
}

/* The project manager (SPM), a host program that is not rebuilt: a plain stand-in in the process,
   whose window FindWindow finds only while LANVEREX_SPM_PROJECT names the project file
   (<project>/<project>.lanverex5pj) that it has open. It answers the project's path (an atom),
   "Lock" and "Unlock" with the count of locks held, and the device changes that S-RIO sends:
   fields ended by U+007F (action, manager, device or its path, name, address, description and
   four flags). A device is <project>/<name>/<name>.lanverex5pc with its files <name>.*: New
   copies the project's "Default RIO Configuration" files and takes the PcdType of its .5hw, Copy
   copies the device's files, Modify renames its folder and files, Delete deletes the folder and
   Remove leaves it; each writes the description. It answers 1 when done, 0 when refused. */
#include <dirent.h>
#include <sys/stat.h>
#include <unistd.h>
typedef struct { int dwData; int cbData; const char *lpData; } COPYDATA;
static int spm_locks;

static int copy_file(const char *src, const char *dst)
{
    FILE *in = fopen(src, "rb"), *out = in ? fopen(dst, "wb") : 0;
    char buf[4096];
    size_t n;
    if (!out) { if (in) fclose(in); return 0; }
    while ((n = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, n, out);
    fclose(in);
    fclose(out);
    return 1;
}

/* copies (or moves) the files <from>/<old>.* to <to>/<name>.*; gives their count */
static int spm_files(const char *from, const char *old, const char *to, const char *name, int move)
{
    DIR *d = opendir(from);
    struct dirent *e;
    size_t len = strlen(old);
    int n = 0;
    if (!d) return 0;
    while ((e = readdir(d))) {
        char src[1024], dst[1024];
        if (strncasecmp(e->d_name, old, len) || e->d_name[len] != '.') continue;
        snprintf(src, sizeof src, "%s/%s", from, e->d_name);
        snprintf(dst, sizeof dst, "%s/%s%s", to, name, e->d_name + len);
        n += move ? !rename(src, dst) : copy_file(src, dst);
    }
    closedir(d);
    return n;
}

static void remove_tree(const char *dir)
{
    DIR *d = opendir(dir);
    struct dirent *e;
    if (!d) return;
    while ((e = readdir(d))) {
        char p[1024];
        if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, "..")) continue;
        snprintf(p, sizeof p, "%s/%s", dir, e->d_name);
        if (remove(p)) remove_tree(p);
    }
    closedir(d);
    rmdir(dir);
}

static intptr_t spm_device(char *text)
{
    char *f[10], *p = text, *q, project[1024], from[1024], old[256], to[1024], device[1024], type[16], description[1024];
    int n;
    for (n = 0; n < 10 && (f[n] = p) && (p = strchr(p, 0x7F)); n++) *p++ = 0;
    if (n < 10) return 0;
    snprintf(project, sizeof project, "%s", spm_project());
    unix_path(project);
    if ((p = strrchr(project, '/'))) *p = 0; else strcpy(project, ".");
    unix_path(f[2]);
    if ((p = strrchr(f[2], '/'))) {
        snprintf(from, sizeof from, "%.*s", (int)(p - f[2]), f[2]);
        snprintf(old, sizeof old, "%s", p + 1);
        if ((p = strrchr(old, '.'))) *p = 0;
    } else {
        snprintf(from, sizeof from, "%s/%s", project, f[2]);
        snprintf(old, sizeof old, "%s", f[2]);
    }
    snprintf(to, sizeof to, "%s/%s", project, f[3]);
    snprintf(device, sizeof device, "%s/%s.lanverex5pc", to, f[3]);
    if (!strcmp(f[0], "Delete")) remove_tree(from);
    if (!strcmp(f[0], "Delete") || !strcmp(f[0], "Remove")) return 1;
    if (!strcmp(f[0], "New")) {
        if (mkdir(to, 0777) || !spm_files(project, "Default RIO Configuration", to, f[3], 0)) return 0;
        snprintf(from, sizeof from, "%s/%s.5hw", to, f[3]);
        GetPrivateProfileString("Pcd", "PcdType", "0", type, sizeof type, from);
        WritePrivateProfileString("Device", "PcdType", type, device);
    }
    else if (!strcmp(f[0], "Copy")) {
        if (mkdir(to, 0777) || !spm_files(from, old, to, f[3], 0)) return 0;
    }
    else if (strcmp(f[0], "Modify")) return 0;
    else if (strcmp(from, to) && (rename(from, to) || !spm_files(to, old, to, f[3], 1))) return 0;
    if (access(device, F_OK)) return 0;
    /* a line break of the description is kept as the two characters \n */
    for (p = f[5], q = description; *p && q < description + sizeof description - 3; p++)
        if (*p == '\n') { *q++ = '\\'; *q++ = 'n'; } else if (*p != '\r') *q++ = *p;
    *q = 0;
    WritePrivateProfileString("Device", "Description", description, device);
    return 1;
}

intptr_t spm_message(unsigned msg, void *lParam)
{
    const COPYDATA *cd = lParam;
    char *text;
    intptr_t result = 0;
    if (!spm_project()) return 0;
    if (msg == RegisterWindowMessage("Lanverex52.GetProjectPath")) return GlobalAddAtom(spm_project());
    if (msg != 0x4A || !cd || !cd->lpData || (cd->dwData != 0x5352494F && cd->dwData != 0x53424D4F)) return 0;
    if (!strcmp(cd->lpData, "Lock")) return ++spm_locks;
    if (!strcmp(cd->lpData, "Unlock")) return spm_locks > 0 ? --spm_locks : 0;
    text = strdup(cd->lpData);
    result = spm_device(text);
    free(text);
    return result;
}
