/*
 * Stand-in for the named-pipe functions of the Windows libraries kernel32.dll (CreateNamedPipe,
 * ConnectNamedPipe, CreateFile of a pipe, FlushFileBuffers, DisconnectNamedPipe, GetLastError) and
 * advapi32.dll (InitializeSecurityDescriptor, SetSecurityDescriptorDacl), for the SDK's pipe classes
 * (quateza.Sdk.Kiosk WindowsNamedPipeHandle, quateza.Sdk.RemoteChannel SyncNamedPipe). Mono maps both
 * library names to this one through the dllmap in each assembly's .config.
 *
 * The pipe "\\.\pipe\<name>" is the Unix socket that Mono's System.IO.Pipes uses for <name>
 * ($TMPDIR or /tmp, file CoreFxPipe_<name>), so the other end may also be a NamedPipeServerStream or
 * NamedPipeClientStream. A server takes one client (one instance): once connected, its socket file is
 * removed. No security descriptor is kept; the socket file belongs to this user.
 *
 * The SDK wraps each handle in a FileStream, and Mono's FileStream takes only a descriptor that Mono
 * opened itself: each handle is therefore a descriptor that Mono opens on /dev/null (File.Open, called
 * through Mono's embedding API) with the socket put in its place (dup2).
 *
 * Errors come back through errno, which Mono gives as the last Win32 error: 2 (ERROR_FILE_NOT_FOUND)
 * when no server listens, 535 (ERROR_PIPE_CONNECTED) when a client is already connected.
 */

#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_GEN_FAILURE 31
#define ERROR_PIPE_CONNECTED 535

static void *mono(const char *name)
{
    return dlsym(RTLD_DEFAULT, name);
}

/* A descriptor opened by Mono (File.Open("/dev/null", Open, ReadWrite, ReadWrite, ReadWrite)), released by its FileStream. */
static int mono_descriptor(void)
{
    void *(*corlib)(void) = mono("mono_get_corlib");
    void *(*domain)(void) = mono("mono_domain_get");
    void *(*class_of)(void *, const char *, const char *) = mono("mono_class_from_name");
    void *(*method_of)(void *, const char *, int) = mono("mono_class_get_method_from_name");
    void *(*invoke)(void *, void *, void **, void **) = mono("mono_runtime_invoke");
    void *(*string_new)(void *, const char *) = mono("mono_string_new");
    void *(*unbox)(void *) = mono("mono_object_unbox");
    void *image, *safe_handle, *stream, *handle, *raw, *exc = NULL;
    int mode = 3, access = 3, share = 3;
    void *args[4];

    if (!corlib || !domain || !class_of || !method_of || !invoke || !string_new || !unbox)
        return -1;
    image = corlib();
    safe_handle = class_of(image, "System.Runtime.InteropServices", "SafeHandle");
    args[0] = string_new(domain(), "/dev/null");
    args[1] = &mode;
    args[2] = &access;
    args[3] = &share;
    stream = invoke(method_of(class_of(image, "System.IO", "File"), "Open", 4), NULL, args, &exc);
    if (exc || !stream)
        return -1;
    handle = invoke(method_of(class_of(image, "System.IO", "FileStream"), "get_SafeFileHandle", 0), stream, NULL, &exc);
    if (exc || !handle)
        return -1;
    raw = invoke(method_of(safe_handle, "DangerousGetHandle", 0), handle, NULL, &exc);
    if (exc || !raw)
        return -1;
    invoke(method_of(safe_handle, "SetHandleAsInvalid", 0), handle, NULL, &exc);
    return (int)*(intptr_t *)unbox(raw);
}

static intptr_t adopt(int sock)
{
    int fd = mono_descriptor();

    if (fd < 0 || dup2(sock, fd) < 0)
    {
        close(sock);
        errno = ERROR_GEN_FAILURE;
        return -1;
    }
    close(sock);
    return fd;
}

static void pipe_address(const char *name, struct sockaddr_un *address)
{
    const char *tmp = getenv("TMPDIR");
    size_t n;

    if (strncmp(name, "\\\\.\\pipe\\", 9) == 0)
        name += 9;
    if (!tmp || !*tmp)
        tmp = "/tmp";
    n = strlen(tmp);
    while (n > 1 && tmp[n - 1] == '/')
        n--;
    memset(address, 0, sizeof *address);
    address->sun_family = AF_UNIX;
    snprintf(address->sun_path, sizeof address->sun_path, "%.*s/CoreFxPipe_%s", (int)n, tmp, name);
}

intptr_t CreateNamedPipe(const char *name, uint32_t openMode, uint32_t pipeMode, uint32_t maxInstances,
                         uint32_t outBufferSize, uint32_t inBufferSize, uint32_t timeout, void *securityAttributes)
{
    struct sockaddr_un address;
    int sock = socket(AF_UNIX, SOCK_STREAM, 0);

    pipe_address(name, &address);
    unlink(address.sun_path);
    if (sock < 0 || bind(sock, (struct sockaddr *)&address, sizeof address) != 0 || listen(sock, 1) != 0)
    {
        if (sock >= 0)
            close(sock);
        errno = ERROR_GEN_FAILURE;
        return -1;
    }
    return adopt(sock);
}

int ConnectNamedPipe(intptr_t pipe, void *overlapped)
{
    struct sockaddr_un address;
    socklen_t length = sizeof address;
    int client;

    if (getsockname((int)pipe, (struct sockaddr *)&address, &length) != 0)
    {
        errno = ERROR_GEN_FAILURE;
        return 0;
    }
    do
        client = accept((int)pipe, NULL, NULL);
    while (client < 0 && errno == EINTR);
    if (client < 0)
    {
        errno = errno == EINVAL ? ERROR_PIPE_CONNECTED : ERROR_GEN_FAILURE;
        return 0;
    }
    unlink(address.sun_path);
    dup2(client, (int)pipe);
    close(client);
    return 1;
}

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *securityAttributes,
                    uint32_t disposition, uint32_t flags, intptr_t templateFile)
{
    struct sockaddr_un address;
    int sock = socket(AF_UNIX, SOCK_STREAM, 0);

    pipe_address(name, &address);
    if (sock < 0)
    {
        errno = ERROR_GEN_FAILURE;
        return -1;
    }
    if (connect(sock, (struct sockaddr *)&address, sizeof address) != 0)
    {
        int error = errno;
        close(sock);
        errno = error == ENOENT || error == ECONNREFUSED ? ERROR_FILE_NOT_FOUND : ERROR_GEN_FAILURE;
        return -1;
    }
    return adopt(sock);
}

int FlushFileBuffers(intptr_t file)
{
    return 1;
}

int DisconnectNamedPipe(intptr_t pipe)
{
    shutdown((int)pipe, SHUT_RDWR);
    return 1;
}

uint32_t GetLastError(void)
{
    return (uint32_t)errno;
}

int InitializeSecurityDescriptor(void *descriptor, uint32_t revision)
{
    return 1;
}

int SetSecurityDescriptorDacl(void *descriptor, int daclPresent, void *dacl, int daclDefaulted)
{
    return 1;
}
