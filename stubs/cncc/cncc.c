/* Stand-in for the native CNC-Connect library cncc.dll (a CNC-Controller this machine lacks): only the
   entry points CncService reaches. A plain controller that runs, keeps PLC variables in memory (a variable
   is created by its first Set) and has no parameters. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <time.h>

enum { OK = 0, TIMEOUT = 1, WRONG_TYPE = 13, NOT_FOUND = 14, STRING_LENGTH_EXCEEDED = 15, OUT_OF_MEMORY = 12 };
enum { BOOL, FLOAT, INT, STRING };

static struct var { char name[64]; int type; double f; int i; char s[256]; } vars[256];
static int count;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;

static struct var *find(const char *name, int create)
{
  for (int n = 0; n < count; n++)
    if (strcmp(vars[n].name, name) == 0) return &vars[n];
  if (!create || count == 256 || strlen(name) >= sizeof vars[0].name) return 0;
  strcpy(vars[count].name, name);
  return &vars[count++];
}

/* Reads the variable under the lock; fills *v when it exists with the wanted type. */
static int get(const char *name, int type, struct var *v)
{
  pthread_mutex_lock(&lock);
  struct var *p = find(name, 0);
  int res = !p ? NOT_FOUND : p->type != type ? WRONG_TYPE : OK;
  if (res == OK) *v = *p;
  pthread_mutex_unlock(&lock);
  return res;
}

static int set(const char *name, int type, double f, int i, const char *s)
{
  if (s && strlen(s) >= sizeof vars[0].s) return STRING_LENGTH_EXCEEDED;
  pthread_mutex_lock(&lock);
  struct var *p = find(name, 1);
  if (p) { p->type = type; p->f = f; p->i = i; if (s) strcpy(p->s, s); pthread_cond_broadcast(&changed); }
  pthread_mutex_unlock(&lock);
  return p ? OK : OUT_OF_MEMORY;
}

uint64_t CnccSystemGetVersion(void) { return 1ULL << 48; } /* 1.0.0.0 */
char CnccSystemIsRunning(void) { return 1; }

int CnccVariableGetBoolEx(const char *name, char *value) { struct var v; int r = get(name, BOOL, &v); if (!r) *value = (char)v.i; return r; }
int CnccVariableGetFloatEx(const char *name, double *value) { struct var v; int r = get(name, FLOAT, &v); if (!r) *value = v.f; return r; }
int CnccVariableGetIntEx(const char *name, int *value) { struct var v; int r = get(name, INT, &v); if (!r) *value = v.i; return r; }
int CnccVariableGetStringEx(const char *name, char *value, uint32_t size)
{
  struct var v; int r = get(name, STRING, &v);
  if (r) return r;
  if (strlen(v.s) >= size) return STRING_LENGTH_EXCEEDED;
  strcpy(value, v.s);
  return OK;
}

int CnccVariableSetBoolEx(const char *name, char value) { return set(name, BOOL, 0, value != 0, 0); }
int CnccVariableSetFloatEx(const char *name, double value) { return set(name, FLOAT, value, 0, 0); }
int CnccVariableSetIntEx(const char *name, int value) { return set(name, INT, 0, value, 0); }
int CnccVariableSetStringEx(const char *name, const char *value) { return set(name, STRING, 0, 0, value); }

/* Waits until the boolean variable has the level, or the timeout (ms, 0xFFFFFFFF = forever) ends. */
int CnccVariableWaitBoolEx(const char *name, char level, uint32_t timeout)
{
  struct timespec end;
  clock_gettime(CLOCK_REALTIME, &end);
  end.tv_sec += timeout / 1000;
  end.tv_nsec += (long)(timeout % 1000) * 1000000;
  if (end.tv_nsec >= 1000000000) { end.tv_sec++; end.tv_nsec -= 1000000000; }
  pthread_mutex_lock(&lock);
  int res = OK;
  for (;;)
  {
    struct var *p = find(name, 0);
    if (p && p->type != BOOL) { res = WRONG_TYPE; break; }
    if (p && (p->i != 0) == (level != 0)) break;
    if (timeout == 0xFFFFFFFF) pthread_cond_wait(&changed, &lock);
    else if (pthread_cond_timedwait(&changed, &lock, &end)) { res = TIMEOUT; break; }
  }
  pthread_mutex_unlock(&lock);
  return res;
}

/* The controller holds no parameters: every key reads as not found. */
int CnccParameterGetBool(const char *key, const char *class_, char *value) { return NOT_FOUND; }
int CnccParameterGetFloat(const char *key, const char *class_, double *value) { return NOT_FOUND; }
int CnccParameterGetInt(const char *key, const char *class_, uint32_t *value) { return NOT_FOUND; }
int CnccParameterGetString(const char *key, const char *class_, char *value, uint32_t size) { return NOT_FOUND; }
