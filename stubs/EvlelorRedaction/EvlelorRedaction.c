/*
 * Stand-in for EvlelorRedaction.dll, the product's own native library, which is not available.
 * Mono resolves "EvlelorRedaction.dll" to libEvlelorRedaction.so beside the assemblies.
 *
 * Licence: the setters store their strings; serial and trial keys are computed from what was
 * stored (and the days). The licence check stays in force: CSVerifyOfflineLicenseKey always
 * refuses and writes zeros to its outputs.
 *
 * Detector: a plain stand-in, as no served package can run the product's detection model. It hands
 * out a handle that its dispose frees, says whether the model file exists, keeps the last error
 * text, gives no output image and no detections. Returned strings stay valid after the call.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <unistd.h>

static char machine_uuid[256];
static char serial_number[256];
static char offline_key[1024];
static char serial_key[64];
static char trial_key[64];

static void store(char *target, size_t size, const char *value)
{
    snprintf(target, size, "%s", value ? value : "");
}

void CSSetMachineUUID(const char *uuid) { store(machine_uuid, sizeof machine_uuid, uuid); }
void CSSetSerialNumber(const char *serial) { store(serial_number, sizeof serial_number, serial); }
void CSSetOfflineLicenseKey(const char *key) { store(offline_key, sizeof offline_key, key); }

/* FNV-1a over the stored machine id and serial number, then the extra text. */
static uint64_t key_hash(const char *extra)
{
    const char *parts[] = { machine_uuid, "|", serial_number, "|", extra };
    uint64_t hash = 14695981039346656037ULL;
    for (size_t i = 0; i < sizeof parts / sizeof parts[0]; i++)
        for (const char *c = parts[i]; *c; c++)
            hash = (hash ^ (unsigned char)*c) * 1099511628211ULL;
    return hash;
}

static void format_key(char *target, size_t size, const char *prefix, uint64_t hash)
{
    snprintf(target, size, "%s%04X-%04X-%04X-%04X", prefix, (unsigned)(hash >> 48) & 0xFFFF,
             (unsigned)(hash >> 32) & 0xFFFF, (unsigned)(hash >> 16) & 0xFFFF, (unsigned)hash & 0xFFFF);
}

const char *CSGenerateSerialKey(void)
{
    format_key(serial_key, sizeof serial_key, "", key_hash("serial"));
    return serial_key;
}

const char *CSGenerateTrialKey(int days)
{
    char text[32], prefix[32];
    snprintf(text, sizeof text, "trial:%d", days);
    snprintf(prefix, sizeof prefix, "T%d-", days);
    format_key(trial_key, sizeof trial_key, prefix, key_hash(text));
    return trial_key;
}

int CSVerifyOfflineLicenseKey(int *items, int *year, int *month, int *day, int *licensed)
{
    *items = *year = *month = *day = *licensed = 0;
    return 0;
}

typedef struct
{
    char model_path[1024];
    char message[1100];
    char last_error[256];
} detector;

static void set_error(detector *handle)
{
    store(handle->last_error, sizeof handle->last_error, "object detection is not available in this stand-in");
}

detector *CSEvlelorObjectDetection(const char *model_path, char **error)
{
    detector *handle = calloc(1, sizeof *handle);
    store(handle->model_path, sizeof handle->model_path, model_path);
    *error = NULL;
    return handle;
}

const char *CSEvlelorObjectDetection_LoadDnnModel(detector *handle)
{
    snprintf(handle->message, sizeof handle->message, "%s: %s",
             access(handle->model_path, R_OK) == 0 ? "model file found" : "model file missing", handle->model_path);
    return handle->message;
}

const char *CSEvlelorObjectGetExceptionErrors(detector *handle)
{
    return handle->last_error;
}

void *CSEvlelorObjectDetection_DetectSingleCamera(detector *handle, void *input, void **output)
{
    set_error(handle);
    *output = NULL;
    return NULL;
}

void *CSEvlelorObjectDetection_DetectSingleBlobDetection(detector *handle, void *input, void **output)
{
    set_error(handle);
    *output = NULL;
    return NULL;
}

void CSEvlelorObjectDetection_DetectMultiCamera(detector *handle, void **frames, int count, int *found, void **output)
{
    set_error(handle);
    *found = 0;
    *output = NULL;
}

const char *CSEvlelorObjectDetection_TrackCamera(void *output, int target_size, int source_size, int head, int body, int plate)
{
    return "";
}

void CSEvlelorObjectDetectionDispose(detector *handle)
{
    free(handle);
}
