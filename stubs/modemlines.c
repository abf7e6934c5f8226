/* A stand-in for a serial port's modem lines (DTR, RTS...), loaded with LD_PRELOAD: where the
 * device answers ENOTTY, as a pseudo-terminal does, TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC
 * succeed on lines kept here, so Mono's SerialPort opens it with DtrEnable and RtsEnable.
 * Every other call goes to the real ioctl unchanged. A real port needs none of it. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    int *arg = va_arg(args, int *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY) {
        switch (request) {
        case TIOCMGET: *arg = lines; return 0;
        case TIOCMSET: lines = *arg; return 0;
        case TIOCMBIS: lines |= *arg; return 0;
        case TIOCMBIC: lines &= ~*arg; return 0;
        }
    }
    return result;
}
