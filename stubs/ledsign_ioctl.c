/*
 * Part of the LED sign stand-in (see README.md): an LD_PRELOAD wrapper for ioctl.
 * Mono's SerialPort.Open reads and sets the modem lines (DTR, RTS), which a pseudo-terminal
 * does not have; where the real call fails with ENOTTY, these four requests answer success
 * (TIOCMGET: CTS and DSR up), so the program can open and write to socat's pseudo-terminal.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_CTS | TIOCM_DSR;
        return 0;
    }
    return rc;
}
