/* Stand-in for the Excel ODBC driver ("Microsoft Excel Driver (*.xls)"), which is Windows-only:
   registered under that name with unixODBC, it hands every call to the SQLite ODBC driver
   (libsqliteodbc), with the workbook named by DBQ= as its database file and a sheet [name$]
   as the table name. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>

/* The ODBC types of sql.h, for a build without the ODBC headers. */
typedef short SQLRETURN;
typedef short SQLSMALLINT;
typedef unsigned short SQLUSMALLINT;
typedef int SQLINTEGER;
typedef unsigned char SQLCHAR;
typedef void *SQLHDBC, *SQLHSTMT, *SQLHWND;
#define SQL_API
#define SQL_NTS (-3)

/* "[symbol$]" names the sheet "symbol": the table that CREATE TABLE symbol made
   (outside quoted values). */
static SQLCHAR *SheetToTable(SQLCHAR *sql, SQLINTEGER len)
{
    size_t n = len == SQL_NTS ? strlen((char *)sql) : (size_t)len;
    char *s = malloc(n + 1), *d = s;
    int quoted = 0;
    for (size_t i = 0; i < n; i++)
    {
        if (sql[i] == '\'')
            quoted = !quoted;
        if (quoted || !(sql[i] == '$' && i + 1 < n && sql[i + 1] == ']'))
            *d++ = sql[i];
    }
    *d = 0;
    return (SQLCHAR *)s;
}

SQLRETURN SQL_API SQLExecDirect(SQLHSTMT stmt, SQLCHAR *sql, SQLINTEGER len)
{
    SQLRETURN (*real)(SQLHSTMT, SQLCHAR *, SQLINTEGER) = dlsym(RTLD_NEXT, "SQLExecDirect");
    SQLCHAR *s = SheetToTable(sql, len);
    SQLRETURN r = real(stmt, s, SQL_NTS);
    free(s);
    return r;
}

SQLRETURN SQL_API SQLPrepare(SQLHSTMT stmt, SQLCHAR *sql, SQLINTEGER len)
{
    SQLRETURN (*real)(SQLHSTMT, SQLCHAR *, SQLINTEGER) = dlsym(RTLD_NEXT, "SQLPrepare");
    SQLCHAR *s = SheetToTable(sql, len);
    SQLRETURN r = real(stmt, s, SQL_NTS);
    free(s);
    return r;
}

/* The workbook file (DBQ=) becomes the SQLite database file. */
SQLRETURN SQL_API SQLDriverConnect(SQLHDBC dbc, SQLHWND hwnd, SQLCHAR *connIn, SQLSMALLINT connInLen,
    SQLCHAR *connOut, SQLSMALLINT connOutMax, SQLSMALLINT *connOutLen, SQLUSMALLINT completion)
{
    SQLRETURN (*real)(SQLHDBC, SQLHWND, SQLCHAR *, SQLSMALLINT, SQLCHAR *, SQLSMALLINT, SQLSMALLINT *, SQLUSMALLINT) =
        dlsym(RTLD_NEXT, "SQLDriverConnect");
    size_t n = connInLen == SQL_NTS ? strlen((char *)connIn) : (size_t)connInLen;
    char *in = strndup((char *)connIn, n), *conn = malloc(2 * n + 16), *p;
    strcpy(conn, in);
    for (p = in; *p; p++)
        if ((p == in || p[-1] == ';') && strncasecmp(p, "DBQ=", 4) == 0)
        {
            size_t v = strcspn(p + 4, ";");
            sprintf(conn, "Database=%.*s;%s", (int)v, p + 4, in);
        }
    SQLRETURN r = real(dbc, hwnd, (SQLCHAR *)conn, SQL_NTS, connOut, connOutMax, connOutLen, completion);
    free(in);
    free(conn);
    return r;
}
