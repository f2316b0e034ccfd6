/*
 * Stand-in for the modem-line control of a real serial port, on pseudo-terminals.
 *
 * Mono's System.IO.Ports.SerialPort sets and reads the DTR/RTS lines (ioctl TIOCMBIS, TIOCMBIC,
 * TIOCMGET, TIOCMSET) when it opens a port. A pseudo-terminal (for instance one end of a socat
 * pair) has no such lines and answers "Inappropriate ioctl for device", so Open() fails. This
 * library, preloaded into mono, lets those four calls succeed on a pseudo-terminal; every other
 * call goes to the C library unchanged.
 *
 * Use:  bash scripts/natives.sh          (builds stubs/ptyshim/libptyshim.so)
 *       socat pty,raw,echo=0,link=/tmp/ttyA pty,raw,echo=0,link=/tmp/ttyB &
 *       LD_PRELOAD=$PWD/stubs/ptyshim/libptyshim.so mono Program.exe      (port name /tmp/ttyA)
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stdlib.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

/* Unix98 pseudo-terminal slaves have majors 136..143, the master /dev/ptmx has major 5. */
static int is_pty(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    unsigned int m = major(st.st_rdev);
    return (m >= 136 && m <= 143) || m == 5;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int r = real_ioctl(fd, request, arg);
    if (r == -1 && (errno == ENOTTY || errno == EINVAL) && is_pty(fd)) {
        switch (request) {
        case TIOCMGET: /* report the lines of a connected null-modem cable */
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
            return 0;
        case TIOCMBIS:
        case TIOCMBIC:
        case TIOCMSET:
            return 0;
        }
    }
    return r;
}
