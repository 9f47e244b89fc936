/* ptyserial.c - LD_PRELOAD shim for Mono's System.IO.Ports.SerialPort on a pseudo-terminal.
 *
 * Mono's SerialPort.Open asks the port for TIOCGSERIAL/TIOCSSERIAL (custom baud rates such as
 * 31250) and sets DTR/RTS with TIOCMGET + TIOCMSET (Mono 6.8 as seen with strace; TIOCMBIS/
 * TIOCMBIC are covered too). A pty answers those with ENOTTY, so Open throws "Inappropriate
 * ioctl for device". This ioctl() calls the real one and, only for those requests and only when
 * the real call fails with ENOTTY, pretends success. Every other request, and every success or
 * other error, passes through unchanged.
 *
 * When the device stand-in ends, the pty's master is gone and its slave answers with a hang-up
 * (POLLHUP, EIO), where a serial line to a silent device would only time out. For a pty slave
 * alone, that hang-up is turned into silence: poll waits out its timeout and reports nothing,
 * writes are swallowed and flushes succeed, so the program sees its reads time out.
 *
 * Built with user32.c into stubs/libstubs.so by `dotnet build stubs/Controller`.
 * Use:   LD_PRELOAD=/path/to/stubs/libstubs.so mono EPMon.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>
#include <poll.h>
#include <stdio.h>
#include <termios.h>
#include <unistd.h>

/* Modem lines as seen through TIOCMGET: carrier, DSR and CTS up; DTR/RTS follow TIOCMSET/BIS/BIC. */
static int modem_bits = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);  /* every request handled here takes one pointer */
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real_ioctl(fd, request, arg);
    if (rc != -1 || errno != ENOTTY)
        return rc;

    switch (request) {
    case TIOCGSERIAL:
        memset(arg, 0, sizeof(struct serial_struct));
        return 0;
    case TIOCSSERIAL:
        return 0;
    case TIOCMGET:
        *(int *)arg = modem_bits;
        return 0;
    case TIOCMSET:
        modem_bits = *(int *)arg;
        return 0;
    case TIOCMBIS:
        modem_bits |= *(int *)arg;
        return 0;
    case TIOCMBIC:
        modem_bits &= ~*(int *)arg;
        return 0;
    default:
        return rc;
    }
}

static int is_pty_slave(int fd)
{
    char path[64], target[64];
    int saved = errno;
    snprintf(path, sizeof path, "/proc/self/fd/%d", fd);
    ssize_t n = readlink(path, target, sizeof target - 1);
    errno = saved;
    return n > 9 && strncmp(target, "/dev/pts/", 9) == 0;
}

int poll(struct pollfd *fds, nfds_t nfds, int timeout)
{
    static int (*real_poll)(struct pollfd *, nfds_t, int);
    if (!real_poll)
        real_poll = (int (*)(struct pollfd *, nfds_t, int))dlsym(RTLD_NEXT, "poll");
    int rc = real_poll(fds, nfds, timeout);
    if (rc == 1 && nfds == 1 && (fds[0].revents & (POLLHUP | POLLERR)) && is_pty_slave(fds[0].fd)) {
        if (timeout > 0)
            usleep(timeout * 1000);
        fds[0].revents = 0;
        return 0;
    }
    return rc;
}

ssize_t write(int fd, const void *buf, size_t count)
{
    static ssize_t (*real_write)(int, const void *, size_t);
    if (!real_write)
        real_write = (ssize_t (*)(int, const void *, size_t))dlsym(RTLD_NEXT, "write");
    ssize_t rc = real_write(fd, buf, count);
    if (rc == -1 && errno == EIO && is_pty_slave(fd))
        return count;
    return rc;
}

int tcflush(int fd, int queue)
{
    static int (*real_tcflush)(int, int);
    if (!real_tcflush)
        real_tcflush = (int (*)(int, int))dlsym(RTLD_NEXT, "tcflush");
    int rc = real_tcflush(fd, queue);
    if (rc == -1 && errno == EIO && is_pty_slave(fd))
        return 0;
    return rc;
}
