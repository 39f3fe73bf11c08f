/*
 * Stand-in for the third-party sde61 DBF engine (C:\Windows\SysWOW64\sde61.dll), which no registry
 * serves. It holds only the functions that TalvaTo/src/Dbf.cs calls, with the signatures of
 * TalvaTo/src/SDE.cs, and hands the .dbf format on to shapelib's DBF functions (libshp).
 * TalvaTo.dll.config maps the DLL's Windows path onto this library (libsde61.so) for Mono.
 *
 * Work areas are numbered from 1; sx_Use and sx_CreateExec open a table in a free one and select
 * it, the other functions act on the selected one. Values go in and out as strings, trimmed; a
 * Logical reads T or F and a Date reads and writes as stored (YYYYMMDD). A field name nobody
 * declared reads as "" (type "", width and decimals 0) and is not written, and nothing is written at Eof.
 * Each write goes to the file at once. sx_Index writes the record numbers, one a line, in the
 * order of the field the expression names.
 * Strings returned belong to the library and stay valid until the next call, as in sde61.
 */
#include <ctype.h>
#include <shapefil.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define AREAS 255

static struct { DBFHandle h; int rec; } areas[AREAS + 1];
static int selected;
static char *new_name;
static struct { char name[12], type; int width, decimals; } new_fields[256];
static int new_count;

static char *upper(char *s)
{
    for (char *c = s; *c; c++) *c = toupper((unsigned char)*c);
    return s;
}

static char *owned(const char *s) { static char *last; free(last); return last = strdup(s); }

static DBFHandle current(void) { return selected > 0 && selected <= AREAS ? areas[selected].h : NULL; }

static int field(DBFHandle h, const char *name) { return h && name ? DBFGetFieldIndex(h, name) : -1; }

static int open_area(const char *name, const char *access)
{
    for (int i = 1; i <= AREAS; i++)
        if (!areas[i].h)
        {
            if (!(areas[i].h = DBFOpen(name, access))) return 0;
            areas[i].rec = 0;
            return selected = i;
        }
    return 0;
}

int sx_Use(const char *DbfName, const char *Alias, int OpenMode, int RdeType)
{
    return open_area(DbfName, OpenMode == 1 ? "rb" : "rb+");
}

int sx_Select(int BaseArea)
{
    int previous = selected;
    selected = BaseArea;
    return previous;
}

int sx_Close(void)
{
    DBFHandle h = current();
    if (!h) return 0;
    DBFClose(h);
    areas[selected].h = NULL;
    return 1;
}

int sx_FieldCount(void) { return current() ? DBFGetFieldCount(current()) : 0; }

char *sx_FieldName(int FieldNum)
{
    char name[XBASE_FLDNAME_LEN_READ + 1] = "";
    if (current() && FieldNum >= 1 && FieldNum <= DBFGetFieldCount(current()))
        DBFGetFieldInfo(current(), FieldNum - 1, name, NULL, NULL);
    return owned(upper(name));
}

char *sx_FieldType(const char *FieldName)
{
    int f = field(current(), FieldName);
    char type[2] = { f < 0 ? 0 : DBFGetNativeFieldType(current(), f), 0 };
    return owned(type);
}

int sx_FieldWidth(const char *FieldName)
{
    int f = field(current(), FieldName), width = 0;
    if (f >= 0) DBFGetFieldInfo(current(), f, NULL, &width, NULL);
    return width;
}

int sx_FieldDecimals(const char *FieldName)
{
    int f = field(current(), FieldName), decimals = 0;
    if (f >= 0) DBFGetFieldInfo(current(), f, NULL, NULL, &decimals);
    return decimals;
}

int sx_Eof(void) { return !current() || areas[selected].rec >= DBFGetRecordCount(current()); }

void sx_GoTop(void) { if (current()) areas[selected].rec = 0; }

void sx_Skip(int NumRecords)
{
    if (!current()) return;
    int rec = areas[selected].rec + NumRecords, count = DBFGetRecordCount(current());
    areas[selected].rec = rec < 0 ? 0 : rec > count ? count : rec;
}

char *sx_GetVariant(const char *FieldName)
{
    DBFHandle h = current();
    int f = field(h, FieldName);
    if (f < 0 || sx_Eof()) return owned("");
    const char *value = DBFReadStringAttribute(h, areas[selected].rec, f);
    if (DBFGetNativeFieldType(h, f) == 'L')
        value = strchr("TtYy", *value) && *value ? "T" : strchr("FfNn", *value) && *value ? "F" : "";
    return owned(value ? value : "");
}

void sx_PutVariant(const char *FieldName, const char *Value)
{
    DBFHandle h = current();
    int f = field(h, FieldName), rec = areas[selected].rec;
    char *end;
    if (f < 0 || sx_Eof() || !Value) return;
    switch (DBFGetNativeFieldType(h, f))
    {
        case 'N':
        case 'F':
        {
            double number = strtod(Value, &end);
            if (end != Value && !*end) DBFWriteDoubleAttribute(h, rec, f, number);
            else DBFWriteAttributeDirectly(h, rec, f, "");
            break;
        }
        case 'L':
            DBFWriteAttributeDirectly(h, rec, f, strchr("TtYy", *Value) && *Value ? "T" : *Value ? "F" : "");
            break;
        default:
            DBFWriteAttributeDirectly(h, rec, f, (void *)Value);
    }
    DBFUpdateHeader(h);
}

int sx_CreateNew(const char *DbfName, const char *Alias, int RdeType, int NumFields)
{
    free(new_name);
    new_name = strdup(DbfName);
    new_count = 0;
    return 1;
}

void sx_CreateField(const char *FieldName, const char *FieldType, int FieldLength, int DecimalPlaces)
{
    if (new_count == 256) return;
    snprintf(new_fields[new_count].name, sizeof new_fields[0].name, "%s", FieldName);
    upper(new_fields[new_count].name);
    new_fields[new_count].type = toupper((unsigned char)*FieldType);
    new_fields[new_count].width = FieldLength;
    new_fields[new_count++].decimals = DecimalPlaces;
}

int sx_CreateExec(void)
{
    DBFHandle h = new_name ? DBFCreate(new_name) : NULL;
    if (!h) return 0;
    for (int i = 0; i < new_count; i++)
        DBFAddNativeFieldType(h, new_fields[i].name, new_fields[i].type, new_fields[i].width, new_fields[i].decimals);
    DBFClose(h);
    return open_area(new_name, "rb+");
}

static DBFHandle sorting;
static int sort_field;

static int compare(const void *a, const void *b)
{
    int ra = *(const int *)a, rb = *(const int *)b, order;
    if (DBFGetNativeFieldType(sorting, sort_field) == 'N')
    {
        double da = DBFReadDoubleAttribute(sorting, ra, sort_field), db = DBFReadDoubleAttribute(sorting, rb, sort_field);
        order = (da > db) - (da < db);
    }
    else
    {
        char *sa = strdup(DBFReadStringAttribute(sorting, ra, sort_field));
        order = strcmp(sa, DBFReadStringAttribute(sorting, rb, sort_field));
        free(sa);
    }
    return order ? order : ra - rb;
}

int sx_Index(const char *IndexName, const char *IndexExpression, int Option, int Descend, int Condition)
{
    DBFHandle h = current();
    int f = field(h, IndexExpression), count = h ? DBFGetRecordCount(h) : 0;
    FILE *out = f < 0 ? NULL : fopen(IndexName, "w");
    if (!out) return 0;
    int *order = malloc(sizeof(int) * (count + 1));
    for (int i = 0; i < count; i++) order[i] = i;
    sorting = h;
    sort_field = f;
    qsort(order, count, sizeof(int), compare);
    for (int i = 0; i < count; i++) fprintf(out, "%d\n", order[i] + 1);
    free(order);
    fclose(out);
    return 1;
}
