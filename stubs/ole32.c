/* Stand-in for the Windows COM runtime (ole32.dll) under Mono: a table of registered class
   objects and the activation call that an automation client makes. Only the calls that the
   component and its clients make are here. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { unsigned char bytes[16]; } GUID;
typedef struct Unknown Unknown;

/* IUnknown's slots, followed by IClassFactory's CreateInstance. */
typedef struct {
    HRESULT (*QueryInterface)(Unknown *self, const GUID *iid, void **object);
    uint32_t (*AddRef)(Unknown *self);
    uint32_t (*Release)(Unknown *self);
    HRESULT (*CreateInstance)(Unknown *self, Unknown *outer, const GUID *iid, void **object);
} UnknownVtbl;

struct Unknown { const UnknownVtbl *vtbl; };

#define SLOTS 64
#define REGCLS_SUSPENDED 4
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_OUTOFMEMORY ((HRESULT)0x8007000E)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define CO_E_OBJNOTREG ((HRESULT)0x800401FB)

static const GUID IID_IClassFactory = {{1, 0, 0, 0, 0, 0, 0, 0, 0xC0, 0, 0, 0, 0, 0, 0, 0x46}};

/* The cookie of a registration is its slot number plus one. */
static struct { GUID clsid; Unknown *object; uint32_t context; int suspended; } table[SLOTS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

HRESULT CoRegisterClassObject(const GUID *clsid, Unknown *object, uint32_t context, uint32_t flags, uint32_t *cookie)
{
    HRESULT hr = E_OUTOFMEMORY;
    if (object == NULL || cookie == NULL)
        return E_INVALIDARG;
    pthread_mutex_lock(&lock);
    for (int slot = 0; slot < SLOTS; slot++) {
        if (table[slot].object == NULL) {
            table[slot].clsid = *clsid;
            table[slot].object = object;
            table[slot].context = context;
            table[slot].suspended = (flags & REGCLS_SUSPENDED) != 0;
            object->vtbl->AddRef(object);
            *cookie = (uint32_t)slot + 1;
            hr = 0;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return hr;
}

HRESULT CoResumeClassObjects(void)
{
    pthread_mutex_lock(&lock);
    for (int slot = 0; slot < SLOTS; slot++)
        table[slot].suspended = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}

/* The reference taken at registration is not given back: the component revokes from its finalizer,
   and Mono aborts when a COM callable wrapper is released on the finalizer thread, or finds it
   already freed when the runtime finalizes everything at shutdown. */
HRESULT CoRevokeClassObject(uint32_t cookie)
{
    Unknown *object = NULL;
    pthread_mutex_lock(&lock);
    if (cookie >= 1 && cookie <= SLOTS) {
        object = table[cookie - 1].object;
        table[cookie - 1].object = NULL;
    }
    pthread_mutex_unlock(&lock);
    return object == NULL ? CO_E_OBJNOTREG : 0;
}

/* Finds the class object registered for the class and context, asks it for IClassFactory and
   creates the instance through it. */
HRESULT CoCreateInstance(const GUID *clsid, Unknown *outer, uint32_t context, const GUID *iid, void **instance)
{
    Unknown *object = NULL, *factory = NULL;
    HRESULT hr;
    *instance = NULL;
    pthread_mutex_lock(&lock);
    for (int slot = 0; slot < SLOTS; slot++) {
        if (table[slot].object != NULL && !table[slot].suspended && (table[slot].context & context) != 0
            && memcmp(&table[slot].clsid, clsid, sizeof(GUID)) == 0) {
            object = table[slot].object;
            object->vtbl->AddRef(object);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    if (object == NULL)
        return REGDB_E_CLASSNOTREG;
    hr = object->vtbl->QueryInterface(object, &IID_IClassFactory, (void **)&factory);
    object->vtbl->Release(object);
    if (hr != 0)
        return hr;
    hr = factory->vtbl->CreateInstance(factory, outer, iid, instance);
    factory->vtbl->Release(factory);
    return hr;
}
