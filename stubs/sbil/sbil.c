/* Stand-in for the box's native library SBIL: the entry points SBILBridge calls, an instance
 * object with IUnknown's three methods and a real reference count, a notify sink that the bridge
 * hands in, and SBILStubNotify so that a program or test can make the box speak. It also serves
 * the three Windows heap calls the bridge imports from kernel32, over malloc/free. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct Notify Notify;

typedef struct
{
    void *pSource;
    unsigned int uCode;
    void *pParam;
    unsigned int uParam;
    void *sbilDataPtr;
} NotifyParams;

struct Notify
{
    struct
    {
        int (*QueryInterface)(Notify *self, const void *iid, void **object);
        unsigned int (*AddRef)(Notify *self);
        unsigned int (*Release)(Notify *self);
        int (*NotifyEvent)(Notify *self, NotifyParams *params);
    } *vtbl;
};

typedef struct Instance Instance;

typedef struct
{
    int (*QueryInterface)(Instance *self, const void *iid, void **object);
    unsigned int (*AddRef)(Instance *self);
    unsigned int (*Release)(Instance *self);
    int (*SetNotifySink)(Instance *self, Notify *notify);
} InstanceVtbl;

struct Instance
{
    const InstanceVtbl *vtbl;
    unsigned int refCount;
    Notify *notify;
};

#define E_NOINTERFACE ((int)0x80004002)
#define E_POINTER ((int)0x80004003)
#define E_UNEXPECTED ((int)0x8000FFFF)

static Instance *instance;

static unsigned int InstanceAddRef(Instance *self) { return ++self->refCount; }

static unsigned int InstanceRelease(Instance *self)
{
    unsigned int count = --self->refCount;
    if (0 == count)
        free(self);
    return count;
}

static int InstanceQueryInterface(Instance *self, const void *iid, void **object)
{
    (void)iid;
    *object = self;
    InstanceAddRef(self);
    return 0;
}

static int InstanceSetNotifySink(Instance *self, Notify *notify)
{
    self->notify = notify;
    return 0;
}

static const InstanceVtbl instanceVtbl =
    { InstanceQueryInterface, InstanceAddRef, InstanceRelease, InstanceSetNotifySink };

/* The library holds one reference to its instance from SBILInitialize to SBILUninitialize. */
int SBILInitialize(void *debugLog)
{
    (void)debugLog;
    if (NULL != instance)
        return 0;
    instance = calloc(1, sizeof(Instance));
    instance->vtbl = &instanceVtbl;
    instance->refCount = 1;
    return 0;
}

int SBILGetInstance(Instance **instancePtr)
{
    if (NULL == instancePtr)
        return E_POINTER;
    if (NULL == instance)
        return E_UNEXPECTED;
    InstanceAddRef(instance);
    *instancePtr = instance;
    return 0;
}

int SBILUninitialize(unsigned int flags)
{
    (void)flags;
    if (NULL == instance)
        return E_UNEXPECTED;
    instance->notify = NULL;
    InstanceRelease(instance);
    instance = NULL;
    return 0;
}

/* Raises a notification with the given code and parameter to the sink handed in; 1 when there is
 * no sink. */
int SBILStubNotify(unsigned int code, unsigned int param)
{
    NotifyParams params = { NULL, code, NULL, param, NULL };
    if (NULL == instance || NULL == instance->notify)
        return 1;
    params.sbilDataPtr = instance;
    return instance->notify->vtbl->NotifyEvent(instance->notify, &params);
}

static const char *CodeText(const char *kind, unsigned int code)
{
    static __thread char text[64];
    snprintf(text, sizeof text, "%s 0x%08X (%u)", kind, code, code);
    return text;
}

const char *SBILDbgStatusCodeA(unsigned int code) { return CodeText("status", code); }

const char *SBILDbgOperationCodeA(unsigned int code) { return CodeText("operation", code); }

const char *SBILDbgEventCodeA(unsigned int code) { return CodeText("event", code); }

void *GetProcessHeap(void) { return &instance; }

void *HeapAlloc(void *heap, unsigned int flags, unsigned int size)
{
    (void)heap;
    (void)flags;
    return malloc(size);
}

int HeapFree(void *heap, unsigned int flags, void *memory)
{
    (void)heap;
    (void)flags;
    free(memory);
    return 1;
}
