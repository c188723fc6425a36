/* Stand-in for ContactsShim.dll, the device's contacts store (Pocket Outlook): a contact keeps the
   fields set on it, and Save appends them, tab-separated, as one line of Contacts.txt in the folder
   named by CONTACTS_DIR (else the current folder). Only the functions the device apps call. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { FIRST, LAST, TITLE, DEPT, EMAIL, PHONE, FIELDS };
typedef struct { char *f[FIELDS]; } Contact;
#define E_FAIL ((int)0x80004005)
#define E_POINTER ((int)0x80004003)

int ContactsShim_IsFailure(int hr) { return hr < 0; }
int ContactsShim_Create(void **app) { *app = malloc(1); return *app ? 0 : E_FAIL; }
int ContactsShim_ReleaseComObject(void *app) { free(app); return 0; }
int IPOutlookApp_Logon(void *app, int hwnd) { return app ? 0 : E_POINTER; }
int IPOutlookApp_CreateContact(void *app, Contact **c) { *c = calloc(1, sizeof(Contact)); return *c ? 0 : E_FAIL; }

static int put(Contact *c, int i, const char *v)
{
    if (!c) return E_POINTER;
    free(c->f[i]);
    c->f[i] = v ? strdup(v) : NULL;
    return 0;
}
int IContact_put_FirstName(Contact *c, const char *v) { return put(c, FIRST, v); }
int IContact_put_LastName(Contact *c, const char *v) { return put(c, LAST, v); }
int IContact_put_JobTitle(Contact *c, const char *v) { return put(c, TITLE, v); }
int IContact_put_Department(Contact *c, const char *v) { return put(c, DEPT, v); }
int IContact_put_Email1Address(Contact *c, const char *v) { return put(c, EMAIL, v); }
int IContact_put_BusinessTelephoneNumber(Contact *c, const char *v) { return put(c, PHONE, v); }

int IContact_Save(Contact *c)
{
    char path[4096];
    const char *dir = getenv("CONTACTS_DIR");
    FILE *f;
    if (!c) return E_POINTER;
    snprintf(path, sizeof path, "%s/Contacts.txt", dir && *dir ? dir : ".");
    if (!(f = fopen(path, "a"))) return E_FAIL;
    for (int i = 0; i < FIELDS; i++)
        fprintf(f, "%s%s", c->f[i] ? c->f[i] : "", i < FIELDS - 1 ? "\t" : "\n");
    return fclose(f) ? E_FAIL : 0;
}
